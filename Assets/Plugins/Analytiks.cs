/*
 * Sets up a log folder for each platform and then describes the device it runs on. Start picks a
 * log path and path separator for the current platform and creates that folder. It then reads the
 * stored run count from PlayerPrefs and starts two coroutines. Each coroutine joins SystemInfo
 * values into a slash-separated string and passes it through Encrypt with a fixed prefix. All
 * state is static, so every instance shares it.
 */
using System;
using System.IO;
using System.Collections;
using UnityEngine;
using System.Collections.Generic;
using System.Security.Cryptography;
[System.Serializable]
public partial class Analytiks : MonoBehaviour
{
    [System.NonSerialized]
    public static int totalsessions;
    [System.NonSerialized]
    public static int runs;
    [System.NonSerialized]
    public static string logDate;
    [System.NonSerialized]
    public static string timeZone;
	[System.NonSerialized]
	public static string gameName="Backgammon";
	[System.NonSerialized]
	public static bool uploadOk;
	[System.NonSerialized]
	public static int session=1;
	[System.NonSerialized]
	public static string logspath;
	[System.NonSerialized]
	public static string separator;



    public void Start()
    {
		// Forward slash is the default, and only the Windows editor branch switches it to a
		// backslash.
		separator = "/";
		// Each platform is tested with its own if statement, and since the platform is a single
		// value at most one branch runs. On a platform not listed here, logspath keeps its
		// previous value, which is null on first use.
		if (Application.platform == RuntimePlatform.WindowsPlayer)
		{
			logspath = Environment.GetFolderPath(System.Environment.SpecialFolder.Personal)+ "/Library/Application Support/quabeTix Games/"+gameName+ "/Logs";
			if (!System.IO.Directory.Exists(logspath)) System.IO.Directory.CreateDirectory(logspath);
		}
		if (Application.platform == RuntimePlatform.OSXPlayer)
		{
			logspath = Environment.GetFolderPath(System.Environment.SpecialFolder.Personal)+ "/Library/Application Support/quabeTix Games/"+gameName+ "/Logs";
			if (!System.IO.Directory.Exists(logspath)) System.IO.Directory.CreateDirectory(logspath);
		}
		if (Application.platform == RuntimePlatform.IPhonePlayer)
		{
			// Path.Combine joins only the first two parts, and the rest are added by string
			// concatenation.
			logspath = Path.Combine(Environment.GetFolderPath(System.Environment.SpecialFolder.Personal),"Library/Caches")+ "/"+gameName+"/Logs";
			if (!System.IO.Directory.Exists(logspath)) System.IO.Directory.CreateDirectory(logspath);
		}
		if (Application.platform == RuntimePlatform.Android)
		{
			logspath = Application.persistentDataPath+ "/Logs";
			if (!System.IO.Directory.Exists(logspath)) System.IO.Directory.CreateDirectory(logspath);
		}
		if (Application.platform == RuntimePlatform.WindowsEditor)
		{
			// The slashes in dataPath become backslashes, so "C:/Proj/Assets" gives
			// "C:\Proj\Assets\Logs".
			string replace=Application.dataPath;
			replace=replace.Replace("/","\\");
			logspath = replace+"\\Logs";
			separator="\\";
			// CreateDirectory does nothing when the folder already exists, so no Exists check is
			// needed here.
			System.IO.Directory.CreateDirectory(logspath);
		}
		if (Application.platform == RuntimePlatform.OSXWebPlayer)
		{
			logspath = Environment.GetFolderPath(System.Environment.SpecialFolder.Personal)+ "/Library/Application Support/quabeTix Games/"+gameName+ "/Logs";
			if (!System.IO.Directory.Exists(logspath)) System.IO.Directory.CreateDirectory(logspath);
		}
		// The run count falls back to 0 when the "Runs" key has never been saved.
		runs = PlayerPrefs.GetInt("Runs",0);
        StartCoroutine(LogEvent("Start Game"));
        StartCoroutine(reportDevice());
    }
    
    public static IEnumerator reportDevice()
    { 
		    // The values are joined in a fixed order, so the same hardware and OS always give the
		    // same string.
		    string deviceIdx = SystemInfo.deviceModel +"/"+ SystemInfo.deviceType+"/"+SystemInfo.graphicsDeviceID.ToString()+"/"+SystemInfo.graphicsDeviceName+"/"+SystemInfo.graphicsDeviceVendorID.ToString()+"/"+SystemInfo.graphicsDeviceVendor+"/"+SystemInfo.graphicsDeviceVersion+"/"+SystemInfo.graphicsMemorySize.ToString()+"/"+SystemInfo.graphicsPixelFillrate.ToString()+"/"+SystemInfo.graphicsShaderLevel.ToString()+"/"+SystemInfo.supportedRenderTargetCount.ToString()+"/"+SystemInfo.operatingSystem+"/"+SystemInfo.processorType+"/"+SystemInfo.processorCount.ToString()+"/"+SystemInfo.processorFrequency.ToString()+"/"+SystemInfo.systemMemorySize.ToString()+"/2127";

		    string deviceId = "YOUR_APP_KEY"+Encrypt(deviceIdx);
		    // yield break ends the coroutine on its first step, so all of its work happens inside
		    // the StartCoroutine call.
		    yield break;
    }
    public static IEnumerator LogEvent(string @event)
    { 
		    // This builds the same string as reportDevice, so both coroutines produce the same
		    // result on a given device.
		    string deviceIdx= SystemInfo.deviceModel +"/"+ SystemInfo.deviceType+"/"+SystemInfo.graphicsDeviceID.ToString()+"/"+SystemInfo.graphicsDeviceName+"/"+SystemInfo.graphicsDeviceVendorID.ToString()+"/"+SystemInfo.graphicsDeviceVendor+"/"+SystemInfo.graphicsDeviceVersion+"/"+SystemInfo.graphicsMemorySize.ToString()+"/"+SystemInfo.graphicsPixelFillrate.ToString()+"/"+SystemInfo.graphicsShaderLevel.ToString()+"/"+SystemInfo.supportedRenderTargetCount.ToString()+"/"+SystemInfo.operatingSystem+"/"+SystemInfo.processorType+"/"+SystemInfo.processorCount.ToString()+"/"+SystemInfo.processorFrequency.ToString()+"/"+SystemInfo.systemMemorySize.ToString()+"/2127";
		    string deviceId = "YOUR_APP_KEY"+Encrypt(deviceIdx);		   
		    yield break;
    }
}
