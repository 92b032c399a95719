// Indexes of the languages in LanguageManager.langNames.
public class gLanguages
{
	/// <summary>
	/// Must equal Spanish's index in LanguageManager.langNames.
	/// </summary>
	public const int Spanish = 5;
}
