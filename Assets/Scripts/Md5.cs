using System.Text;
using System.Security.Cryptography;

public class Md5
{
	//lowercase hex MD5 of the UTF-8 bytes of the string
	public static string Md5Sum(string strToEncrypt)
	{
		byte[] hashBytes = MD5.HashData(Encoding.UTF8.GetBytes(strToEncrypt));
		string hashString = "";
		for (int i = 0; i < hashBytes.Length; i++)
			hashString += hashBytes[i].ToString("x2");
		return hashString;
	}
}
