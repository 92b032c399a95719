/*
 * Plays background music from a remote song list on a scene-surviving object and falls back to a
 * local cache when offline. PlaySongs waits out the Splash scene, runs GetSongsInfo, decides
 * offline mode, then repeatedly calls GetNewSong and plays the clip it prepares. The coroutines
 * coordinate only through the status string: empty while pending, then 'loaded', 'failed',
 * 'downloading' once a clip is set, or 'playing'. Cached songs are stored with every byte
 * inverted.
 */
using UnityEngine;
using System.Collections;
using System.IO;

[System.Serializable]
public class RadioStation : MonoBehaviour{

private string song;
private float tduration;

 private string status = string.Empty;
 private ArrayList playedSongs = new ArrayList();
 private  WWW www;

 private string songfilename;
 [System.NonSerialized]
 public static string gameName = "Backgammon";
 private string songspath;
 
 private string separator;
 private bool offline;
 
/// <summary>
/// Keeps this object across scene loads so the music continues.
/// </summary>
void Awake(){
  DontDestroyOnLoad(transform.gameObject);
}
void Start(){
// Mobile builds switch to MP3 and a different audioURL; other platforms keep the OGG defaults set
// on the fields.
if(Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer) {
 ext = ".mp3";
 audioURL = "http://www.baknogames.com/audio/bbackgammonurl.txt";
 }
if(Application.platform == RuntimePlatform.OSXEditor) {
     songspath    = System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal) +  "/Library/Application Support/quabeTix Games/" + gameName + "/Songs";
    if(!System.IO.Directory.Exists(songspath)) System.IO.Directory.CreateDirectory(songspath);
 }
 offline = false;
 separator = "/";
   if(Application.platform == RuntimePlatform.OSXPlayer) {
     songspath    = System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal) +  "/Library/Application Support/quabeTix Games/" + gameName + "/Songs";
    if(!System.IO.Directory.Exists(songspath)) System.IO.Directory.CreateDirectory(songspath);
   }
if(Application.platform == RuntimePlatform.IPhonePlayer) {songspath    = System.IO.Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal),"Library/Caches")+"/"+ gameName + "/Songs";
if(!System.IO.Directory.Exists(songspath)) System.IO.Directory.CreateDirectory(songspath);
 }
 if(Application.platform == RuntimePlatform.Android) {songspath  = Application.persistentDataPath + "/Songs";
if(!System.IO.Directory.Exists(songspath)) System.IO.Directory.CreateDirectory(songspath);
 }
 
 if(Application.platform == RuntimePlatform.WindowsPlayer){
    string tempstr = Application.dataPath;
     tempstr= tempstr.Replace("/", "\\");
     songspath = tempstr + "\\Songs";
     separator = "\\";
     System.IO.Directory.CreateDirectory(songspath);
     System.IO.File.SetAttributes(songspath, System.IO.File.GetAttributes(songspath) | FileAttributes.Hidden);
     }
     
   if(Application.platform == RuntimePlatform.LinuxPlayer) {
     songspath    = System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal) +  "/Library/Application Support/quabeTix Games/" + gameName + "/Songs";
    if(!System.IO.Directory.Exists(songspath)) System.IO.Directory.CreateDirectory(songspath);
   }
  StartCoroutine(PlaySongs());

}

 public IEnumerator PlaySongs(){
 while(Application.loadedLevelName == "Splash")
 yield return new WaitForSeconds(1 *Time.timeScale);
 StartCoroutine (GetSongsInfo());
  float starttime =Time.time;
 while(status == string.Empty && Time.time - starttime <  10*Time.timeScale) yield return null;
 if(status == "failed" ||!(Time.time - starttime <  10*Time.timeScale)) offline = true;
	else if(Application.internetReachability != NetworkReachability.ReachableViaLocalAreaNetwork) offline = true;
	else offline = false;
	
	
 StartCoroutine(GetNewSong());
 while(status == string.Empty) yield return null;
 if(status == "failed") yield break;
 while(true){
  
   // Plays only a clip that GetNewSong marked 'downloading', after a three-second pause. With
   // background volume at zero the status stays unchanged and this check keeps repeating.
   if(song != string.Empty && GetComponent<AudioSource>().clip.isReadyToPlay && status == "downloading") {
   yield return new WaitForSeconds(3*Time.timeScale);
  if(GUISettingss.volumeBG>0) {
   GetComponent<AudioSource>().Play(); 
   status = "playing";
   // Waits the listed duration before preparing the next song; 'playing' keeps the check above
   // from restarting the same clip meanwhile.
   yield return new WaitForSeconds(tduration*Time.timeScale);
   StartCoroutine(GetNewSong());
   }
  }
  yield return null;
  }
}

void Update(){
 if (Application.loadedLevelName == "Settings") GetComponent<AudioSource>().volume = GUISettingss.volumeBG*0.5f;
}


private string songs = string.Empty;
private string theurl ;
private string ext = ".ogg";
private string audioURL ="http://www.baknogames.com/audio/backgammonurl.txt";
private string songsURL ="http://www.baknogames.com/audio/backgammonsongs.txt";
/// <summary>
/// Fetches the base audio URL, then the song list, and caches the list as songs.txt for offline
/// runs. Any error or an empty list sets 'failed', otherwise 'loaded'.
/// </summary>
public IEnumerator GetSongsInfo(){
 song = string.Empty;
  songfilename = string.Empty;
 tduration =0;

  WWW urlsongs = new WWW(audioURL);
  yield return urlsongs;
  if (!string.IsNullOrEmpty(urlsongs.error))  { 
 
   status = "failed";
   yield break;
  }
    theurl = urlsongs.text; 
 
   WWW getsongs = new WWW(songsURL);
   yield return getsongs;
   if (!string.IsNullOrEmpty(getsongs.error))  {  
    
   status = "failed";
   yield break;
   }
     songs = getsongs.text;
	File.WriteAllBytes(songspath + separator +"songs.txt", getsongs.bytes);
     if(songs != string.Empty) status = "loaded";
     else status = "failed";
  
}

IEnumerator GetNewSong(){  
status = string.Empty;

if(offline){
 if(!File.Exists(songspath+separator+"songs.txt")){
 status = "failed"; 
 yield break;
 }
 
 www = new WWW("file://"+songspath+separator+"songs.txt");
 yield return www;
 songs = www.text;
 if(Directory.GetFiles(songspath).Length<3) {
	 status = "failed"; 
	 yield break;
	 }
}

// A line such as 'My Song,x,185' becomes file MySong.ogg, with spaces removed, and tduration 185
// from the third field.
string []  listsongs = songs.Split("\n"[0]);
string song1 = listsongs[Random.Range (0, listsongs.Length)];
string[] songinfo = song1.Split(","[0]);
string nameonly = Path.GetFileName(songinfo[0].Replace(" ",string.Empty));
songfilename = nameonly + ext;

// Redraws at random, one draw per frame, while the line was already played, has fewer than three
// fields, or is not cached offline. Rejected lines are marked played, and the record clears once
// it holds as many entries as the list.
while(played(song1) || songinfo.Length<3 || (offline && !File.Exists(songspath+separator+songfilename))){
 if(!played(song1)) playedSongs.Add(song1);
 if(listsongs.Length == playedSongs.Count) playedSongs.Clear();
 song1 = listsongs[Random.Range (0, listsongs.Length)];
 songinfo = song1.Split(","[0]);
 nameonly = Path.GetFileName(songinfo[0].Replace(" ",string.Empty));
 songfilename = nameonly + ext;  
 yield return null;
}


playedSongs.Add(song1);
	if(listsongs.Length == playedSongs.Count) playedSongs.Clear();
song = songinfo[0];
if(songinfo.Length<3) yield break;
tduration = int.Parse(songinfo[2]); 

 // A song not yet cached plays straight from the download while SaveSong stores it in the
 // background.
 if(!File.Exists(songspath+separator+songfilename)){
 www = new WWW(theurl+ songfilename);
 yield return www;  
 StartCoroutine(SaveSong());
 }
 else {
 www = new WWW("file://"+songspath+separator+songfilename);
 yield return www;
  byte[] theFile = www.bytes;
  // Inverting every byte again restores the file, e.g. 0xB0 back to 0x4F; the temporary copy
  // exists only to load the clip.
  for(int i = 0;i< theFile.Length;i++) theFile[i] =(byte) ~theFile[i];
  File.WriteAllBytes(songspath+separator+"Temp"+ext, theFile);
  www = new WWW("file://"+songspath+separator+"Temp"+ext);
  yield return www;
  File.Delete(songspath+separator+"Temp"+ext);
 }
  if(ext == ".mp3") GetComponent<AudioSource>().clip =  www.GetAudioClip(false,true,AudioType.MPEG);
  else if(ext == ".ogg") GetComponent<AudioSource>().clip =  www.GetAudioClip(false,true,AudioType.OGGVORBIS); 
  else yield break;
  GetComponent<AudioSource>().volume = GUISettingss.volumeBG*0.5f;
 status = "downloading"; 
  
  }
 
 /// <summary>
 /// Inverts the finished download byte by byte and writes it under songfilename only when the
 /// request had no error.
 /// </summary>
 IEnumerator SaveSong(){
  
  while(!www.isDone) yield return new WaitForSeconds(0.5f *Time.timeScale);
  byte[] theFile = www.bytes;
  for(int i = 0;i< theFile.Length;i++) theFile[i] =(byte) ~theFile[i];
  if(string.IsNullOrEmpty(www.error)) File.WriteAllBytes(songspath + separator + songfilename , theFile);
  }

 public bool played(object songline){
 bool p = false;
 for(int i = 0;i<playedSongs.Count;i++)
 if(object.Equals(playedSongs[i], songline)) p = true;
 return p;
 
}

 
}
