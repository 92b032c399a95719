/*
 * Keeps translated UI text in a static key-to-text table that GetText reads. Start picks a
 * per-platform folder. StartSequence then copies the bundled language files there, loads the
 * default language, downloads any language file whose remote version rose, and reloads the
 * default. The static fields are shared by every caller, and allDone turns true only after that
 * whole sequence ends.
 */
using UnityEngine;
using System;
using System.IO;
using System.Collections;


[System.Serializable]
public class LanguageManager : MonoBehaviour{

public TextAsset[] langFiles;
[System.NonSerialized]
public static string langspath;
[System.NonSerialized]
public static string separator;
private string langsURL;
[System.NonSerialized]
public  static string[] langNames={"English","French","German","Italian","Portuguese","Spanish","Russian","Japanese","Chinese","Korean","Arabic","Hindi"};
[System.NonSerialized]
public static Hashtable langPack = new Hashtable();
[System.NonSerialized]
public static string gameName = "Backgammon";
[System.NonSerialized]
public static bool allDone;
private bool getDone;
[System.NonSerialized]
public static int loadedLang;

public void Start () {

  langsURL = "http://www.baknogames.com/" + gameName + "/Languages/" ; 
  getDone = false; 
  allDone = false;
  // Only the Windows player branch switches this to a backslash; all paths are built as langspath
  // + separator + name.
  separator = "/";
  if(Application.platform == RuntimePlatform.OSXEditor){
    langspath    = Environment.GetFolderPath(System.Environment.SpecialFolder.Personal) +  "/Library/Application Support/quabeTix Games/" + gameName + "/Languages";
    if(!System.IO.Directory.Exists(langspath)) System.IO.Directory.CreateDirectory(langspath);
    }
    
    if(Application.platform == RuntimePlatform.OSXPlayer){
    langspath    = Environment.GetFolderPath(System.Environment.SpecialFolder.Personal) +  "/Library/Application Support/quabeTix Games/" + gameName + "/Languages";
    if(!System.IO.Directory.Exists(langspath)) System.IO.Directory.CreateDirectory(langspath);
    }
     if(Application.platform == RuntimePlatform.IPhonePlayer){
    langspath    = System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal),"Library/Caches")+"/"+ gameName + "/Languages";
    if(!System.IO.Directory.Exists(langspath)) System.IO.Directory.CreateDirectory(langspath);
     }
      if(Application.platform == RuntimePlatform.Android){
    langspath    = Application.persistentDataPath + "/Languages";
    if(!System.IO.Directory.Exists(langspath)) System.IO.Directory.CreateDirectory(langspath);
      }
       if(Application.platform == RuntimePlatform.WindowsPlayer){
    string tempstr = Application.dataPath;
     tempstr= tempstr.Replace("/", "\\");
     langspath = tempstr + "\\Languages";
     separator = "\\";
     System.IO.Directory.CreateDirectory(langspath);
     }
   if(Application.platform == RuntimePlatform.LinuxPlayer) {
     langspath    = Environment.GetFolderPath(System.Environment.SpecialFolder.Personal) +  "/Library/Application Support/quabeTix Games/" + gameName + "/Languages";
    if(!System.IO.Directory.Exists(langspath)) System.IO.Directory.CreateDirectory(langspath);
   }
  
  StartCoroutine(StartSequence());
}

/// <summary>
/// Loads the default language before and after GetNewLangs, so text shows at once and any file it
/// replaced is then read fresh.
/// </summary>
public IEnumerator StartSequence(){

 SaveLangs();
 StartCoroutine(LoadLanguage(GUISettingss.defaultLanguage));
 StartCoroutine(GetNewLangs());
  while(!getDone) yield return null;
  yield return StartCoroutine(LoadLanguage(GUISettingss.defaultLanguage));
  
 allDone = true;
}

/// <summary>
/// Copies each bundled file only when it is absent, so a newer downloaded copy is never
/// overwritten.
/// </summary>
public void SaveLangs(){
 for(int i = 0;i<langFiles.Length; i++)

 if(!File.Exists(langspath + separator +langFiles[i].name+".txt"))
 File.WriteAllBytes(langspath + separator + langFiles[i].name + ".txt", langFiles[i].bytes); 
}

/// <summary>
/// Remote lines read 'name,version'. Remote 'French,3' against stored 'French,2' downloads
/// French.txt, and a language missing from GUISettingss.langsVersions counts as version 1.
/// </summary>
public IEnumerator GetNewLangs () {
WWW urllangs = new WWW(langsURL +  "version.txt");
yield return urllangs;
try {
if (!string.IsNullOrEmpty(urllangs.error)) Debug.Log(urllangs.error);
	else 
	{
		string newLangVersions =urllangs.text;
	
		if(newLangVersions!= GUISettingss.langsVersions)
		{
		
		
		string[] onlines  = newLangVersions.Split("\n"[0]);
		string[] lines  = GUISettingss.langsVersions.Split("\n"[0]);
		for(int i = 0;i<onlines.Length;i++)
		{
			string[] newLangInfo = onlines[i].Split(","[0]);
			if (newLangInfo.Length<2) continue;
			string[] langInfo = (Array.Find(lines, line => line.Split(","[0])[0] == newLangInfo[0]) ?? string.Empty).Split(","[0]);
			int newVer = int.Parse(newLangInfo[1]);
			int oldVer;
			if (langInfo.Length>1) oldVer = int.Parse(langInfo[1]);
			 else oldVer = 1;
			
				if(newVer>oldVer)
				{
				
				WWW www = new WWW(langsURL + newLangInfo[0]+ ".txt");
				yield return www;
				if (!string.IsNullOrEmpty(www.error)) Debug.Log( www.error);
					else {
					byte[] theFile = www.bytes; 
					// GetFileName strips any folder part from the remote name, keeping the file
					// inside langspath.
					File.WriteAllBytes(langspath + separator + Path.GetFileName(newLangInfo[0])+".txt", theFile); 
					 
					}
				}
		
		}
		GUISettingss.langsVersions = newLangVersions;
		}
	}	
} finally {
// Set in finally so StartSequence stops waiting even when a request fails or a version fails to
// parse.
getDone = true;
}
} 

/// <summary>
/// Empties langPack first, so GetText returns bare keys until the file is read. 'Play = Jouer'
/// stores 'Jouer' under 'Play'. '#n' becomes a newline, text after a second ' = ' is dropped, and a
/// repeated key keeps its last value.
/// </summary>
public static IEnumerator LoadLanguage(int lang){ 
	loadedLang = lang;
		langPack = new Hashtable(); 
		string filePath =langspath + separator +  langNames[lang] + ".txt"; 
		WWW www = new WWW("file://" + filePath);  
		yield return www; 
		string tex = www.text;  
		string[] lines = tex.Split("\n"[0]);  
 
		for(int i = 0; i < lines.Length; i++) 
			if(lines[i].Contains(" = ")) 
			{ 
				string Key = lines[i].Split(new String[]{" = "}, StringSplitOptions.None)[0]; 
				string Trn = lines[i].Split(new String[]{" = "}, StringSplitOptions.None)[1];  
				Trn = Trn.Replace("#n","\n") ;
				langPack[Key] = Trn; 
			} 
} 

/// <summary>
/// Falls back to the key itself; only found translations go through ArabicFixer.Fix, and only while
/// Arabic is loaded.
/// </summary>
public static string GetText(string key) 
{ 
   string val = langPack[key] as string; 
   if(val == null) 
   val = key;
 else if(langNames[loadedLang]=="Arabic") val = ArabicSupport.ArabicFixer.Fix(val);
   
   return val; 
} 

/// <summary>
/// Within each space-separated word, swaps every vowel sign I (U+093F) with the character before
/// it, so a consonant followed by the sign becomes the sign then the consonant.
/// </summary>
public static string HindiFixer(string originalText ){
string[] words = originalText.Split(' ');
char vowelSignI = 'ि';
string vowelSignIText = '\u093F'+string.Empty;
for(int i = 0;i<words.Length;i++){
 if(words[i].Contains(vowelSignIText)){
 char[] tempBuff = words[i].ToCharArray();

 for(int j = 0 ; j< tempBuff.Length;j++){
     if(tempBuff[j] == vowelSignI){
  tempBuff[j] = tempBuff[j-1];
  tempBuff[j-1] = vowelSignI;
  }
     }
    words[i] = new string(tempBuff);

 }
}
return string.Join(" ",words);
}

}
