// Stand-in for the ArabicSupport library (ArabicFixer): joins Arabic letters into their presentation forms and reverses them for a left-to-right renderer.
using System.Text;

namespace ArabicSupport
{
	public class ArabicFixer
	{
		// Number of presentation forms for U+0621..U+064A (0 = none, 1 = isolated, 2 = isolated/final, 4 = all four).
		// Isolated forms are laid out consecutively from U+FE80 in this order: isolated, final, initial, medial.
		private const string FormCounts = "122224242444442222444444440000004444444224";
		private const char First = '\u0621';
		private const char Last = '\u064A';
		private const char Lam = '\u0644';
		private const char Tatweel = '\u0640';
		private static readonly char[] IsolatedForms = BuildIsolatedForms();

		public static string Fix(string text)
		{
			if (string.IsNullOrEmpty(text))
			{
				return text;
			}
			string[] lines = text.Split('\n');
			for (int i = 0; i < lines.Length; i++)
			{
				lines[i] = FixLine(lines[i]);
			}
			return string.Join("\n", lines);
		}

		private static char[] BuildIsolatedForms()
		{
			var forms = new char[FormCounts.Length];
			int code = 0xFE80;
			for (int i = 0; i < FormCounts.Length; i++)
			{
				int count = FormCounts[i] - '0';
				forms[i] = count > 0 ? (char)code : '\0';
				code += count;
			}
			return forms;
		}

		private static int Forms(char c)
		{
			return c >= First && c <= Last ? FormCounts[c - First] - '0' : 0;
		}

		private static bool IsHaraka(char c)
		{
			return c >= '\u064B' && c <= '\u0652';
		}

		private static bool IsAlef(char c)
		{
			return c == '\u0627' || c == '\u0623' || c == '\u0625' || c == '\u0622';
		}

		private static bool JoinsForward(char c)
		{
			return Forms(c) == 4 || c == Tatweel;
		}

		private static bool JoinsBackward(char c)
		{
			return Forms(c) >= 2 || c == Tatweel;
		}

		private static int Neighbour(string s, int i, int step)
		{
			for (i += step; i >= 0 && i < s.Length; i += step)
			{
				if (!IsHaraka(s[i]))
				{
					return i;
				}
			}
			return -1;
		}

		private static string FixLine(string line)
		{
			string end = line.EndsWith('\r') ? "\r" : "";
			line = line.Substring(0, line.Length - end.Length);
			bool hasArabic = false;
			foreach (char c in line)
			{
				hasArabic |= Forms(c) > 0;
			}
			if (!hasArabic)
			{
				return line + end;
			}
			return Reverse(Shape(line)) + end;
		}

		private static string Shape(string s)
		{
			var sb = new StringBuilder(s.Length);
			for (int i = 0; i < s.Length; i++)
			{
				char c = s[i];
				int forms = Forms(c);
				if (forms == 0)
				{
					sb.Append(c);
					continue;
				}
				int prev = Neighbour(s, i, -1);
				bool joinPrev = forms >= 2 && prev >= 0 && JoinsForward(s[prev]);
				int next = Neighbour(s, i, 1);
				if (c == Lam && next >= 0 && IsAlef(s[next]))
				{
					int ligature = s[next] switch { '\u0622' => 0xFEF5, '\u0623' => 0xFEF7, '\u0625' => 0xFEF9, _ => 0xFEFB };
					sb.Append((char)(ligature + (joinPrev ? 1 : 0)));
					sb.Append(s, i + 1, next - i - 1);
					i = next;
					continue;
				}
				bool joinNext = forms == 4 && next >= 0 && JoinsBackward(s[next]);
				int offset = joinPrev ? (joinNext ? 3 : 1) : (joinNext ? 2 : 0);
				sb.Append((char)(IsolatedForms[c - First] + offset));
			}
			return sb.ToString();
		}

		private static bool IsLeftToRight(char c)
		{
			return (c >= '0' && c <= '9') || (c >= '\u0660' && c <= '\u0669') || (c >= '\u06F0' && c <= '\u06F9')
				|| (c < '\u0250' && char.IsLetter(c));
		}

		private static bool IsRightToLeft(char c)
		{
			return !IsLeftToRight(c) && ((c >= '\u0590' && c <= '\u08FF') || (c >= '\uFB1D' && c <= '\uFDFF') || (c >= '\uFE70' && c <= '\uFEFF'));
		}

		private static char Mirror(char c)
		{
			return c switch { '(' => ')', ')' => '(', '[' => ']', ']' => '[', '{' => '}', '}' => '{', '<' => '>', '>' => '<', _ => c };
		}

		// Reverses the line, keeping runs of digits/Latin letters (with any neutral characters strictly inside them) in reading order.
		private static string Reverse(string s)
		{
			var runStart = new int[s.Length];
			int start = -1;
			int lastStrong = -1;
			for (int i = 0; i < s.Length; i++)
			{
				runStart[i] = -1;
				if (IsLeftToRight(s[i]))
				{
					if (start < 0)
					{
						start = i;
					}
					lastStrong = i;
				}
				else if (IsRightToLeft(s[i]) && start >= 0)
				{
					runStart[lastStrong] = start;
					start = -1;
				}
			}
			if (start >= 0)
			{
				runStart[lastStrong] = start;
			}
			var sb = new StringBuilder(s.Length);
			for (int i = s.Length - 1; i >= 0; i--)
			{
				if (runStart[i] >= 0)
				{
					sb.Append(s, runStart[i], i - runStart[i] + 1);
					i = runStart[i];
				}
				else
				{
					sb.Append(Mirror(s[i]));
				}
			}
			return sb.ToString();
		}
	}
}
