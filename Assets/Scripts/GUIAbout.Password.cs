using System;
using System.Text;
using System.Security.Cryptography;

public partial class GUIAbout {
static string keySecret="KEY_SECRET_PLACEHOLDER";
//the key code of an address for a product: one character of AsciiChars (spaces left out) for each byte of a hash of both and the secret
public static string generatePassword(string email, string product){
	string keyChars=AsciiChars.Replace(" ","");
	// The address is lowercased so its case cannot change the key. A 32-byte hash gives a
	// 32-character key, which passes the 30-character minimum in OnGUI.
	byte[] hash=SHA256.HashData(Encoding.UTF8.GetBytes(email.ToLower() + "|" + product + "|" + keySecret));
	StringBuilder key=new StringBuilder();
	foreach (byte b in hash) key.Append(keyChars[b % keyChars.Length]);
	return key.ToString();
}
}
