/*
 * Holds one account's identity, device, binding and login fields, and persists small subsets of
 * them in three ways: an encoded id file per source area on Android storage, a plain JSON file at
 * a path the caller gives, and Unity PlayerPrefs. The Android id file stores only the id and mail.
 * Loading it tells an older plain-JSON layout apart by a marker near the start of the file, and
 * otherwise passes the bytes through the native decoder. The JSON file and PlayerPrefs both store
 * the id, WTGT and password. Every loader builds a fresh instance, so fields that are not stored
 * come back as Clear left them.
 */
using UnityEngine;
using System;
using System.Runtime.InteropServices;
using System.IO;
using System.Text;
using LitJson;
using ICSharpCode.SharpZipLib.Zip.Compression.Streams;
public class DranenexUser
{
	
	//account info
	public string _dranenex_id;
	public string _dranenex_WTGT;
	public string _dranenex_macid;
	public string _dranenex_lang;
	public string _dranenex_platform; //OS Version
	public string _dranenex_device_model; //Device Model
	public string _dranenex_appid;
	public string _dranenex_app_secret;
	public string _dranenex_service;
	
	// mail bind info
	public byte _dranenex_isbind;     //1:already bind 0:no bind
	public byte _dranenex_SelfAccount;
	/// <summary>
	/// This and the id are the only two fields the Android id file keeps.
	/// </summary>
	public string _dranenex_wsmail;   //mail or userName for login or register
	public string _dranenex_wsPassword;
	public string _dranenex_username;
	
	//login info
	public string _loginTicket;
	public string _loginCommand;
	public string _serverUrlPrefix;
	
	public string _WST;
	/// <summary>
	/// Clear sets this to -1, so every new or loaded user carries -1 until a caller assigns a type.
	/// </summary>
	public int _dranenex_login_type;
	public string _dranenex_sourceArea;
	public string _dranenex_version;
	public string _fenlenor_source; 
	public string _dranenex_registerPlatform;
	public string _dranenex_device_id;
	public string _dranenex_open_udid;
	public string _dranenex_advertising_id;
	public string _dranenex_for_vendor_id;
	public string _dranenex_androidID;
	public string _dranenex_IMEI;
	public string _dranenex_SimSerialNumber;
	
	/// <summary>
	/// The caller passes the output buffer's capacity in the ref size and reads back the number of
	/// bytes actually written. A return of 1 is treated as success. Both call sites pass empty
	/// strings for the device info and key.
	/// </summary>
	[DllImport ("wsplugin")]
	private static extern int Encode_Text (string strText, string strDeviceInfo, string strKey, byte[] arrBuff, ref int nBuffSize) ;
	[DllImport ("wsplugin")]
	private static extern int Decode_Text (byte[] arrBuff, int nBuffSize, string strDeviceInfo, string strKey, byte[] arrText, ref int nTextSize);
	
	/// <summary>
	/// Running Clear here means no string field starts as null.
	/// </summary>
	public DranenexUser ()
	{
		Clear();
	}
	
	/// <summary>
	/// Strings become empty, the two bind flags become 0 and the login type becomes -1, so an
	/// instance can be reused as if newly built.
	/// </summary>
	public void Clear()
	{
		_dranenex_id = string.Empty;
		_dranenex_WTGT = string.Empty;
		_dranenex_isbind = 0;
		_dranenex_SelfAccount = 0;
		_dranenex_wsmail = string.Empty;
		_dranenex_username = string.Empty;
		_dranenex_macid = string.Empty;
		_dranenex_lang = string.Empty;
		_dranenex_platform = string.Empty;
		_dranenex_device_model = string.Empty;
		_dranenex_appid = string.Empty;
		_dranenex_app_secret = string.Empty;
		_dranenex_service = string.Empty;
		_loginTicket = string.Empty;
		_loginCommand = string.Empty;
		_serverUrlPrefix = string.Empty;
		_dranenex_wsPassword = string.Empty;
		_WST = string.Empty;
		_dranenex_login_type = -1;
		_dranenex_sourceArea = string.Empty;
		_dranenex_version = string.Empty;
		_fenlenor_source = string.Empty;
		_dranenex_registerPlatform = string.Empty;
		_dranenex_open_udid = string.Empty;
		_dranenex_advertising_id = string.Empty;
		_dranenex_for_vendor_id = string.Empty;
		_dranenex_device_id = string.Empty;
		_dranenex_androidID = string.Empty;
		_dranenex_IMEI = string.Empty;
		_dranenex_SimSerialNumber = string.Empty;
	}
	
	/// <summary>
	/// With the value "China" this gives the sd-card prefix plus ".../dranenexid.dat". Any other
	/// area, for example "Japan", gives ".../Japan_dranenexid.dat", so each area keeps its own
	/// file.
	/// </summary>
	public static string DranenexIdFilePath(string sourceArea)
	{
		string  filepath = string.Empty;
		if(sourceArea == "China"){
			filepath = Game.getGame()._AndroidSdCardPath + LoginSDK.AndroidDranenexPath + "/dranenexid.dat";
		}
		else{
			filepath = Game.getGame()._AndroidSdCardPath + LoginSDK.AndroidDranenexPath + "/" + sourceArea +"_dranenexid.dat";
		}
		
		return filepath;
	}
	public static bool ExistsAndroidDranenexId(string sourceArea)
	{
		string filepath = DranenexIdFilePath(sourceArea);
		return File.Exists(filepath);
	}
	
	/// <summary>
	/// Only the first 13 characters are read. The file counts as the old plain-text layout when
	/// characters 2 through 11 match a fixed ten-character marker.
	/// </summary>
	public static bool isOldEditionAndroidDranenexId(string sourceArea)
	{
		string filepath = DranenexIdFilePath(sourceArea);
		
		try
		{			
			if(File.Exists(filepath))
			{
			    StreamReader reader = new StreamReader(filepath);
				// If the file is shorter than 12 characters, the unread slots stay '\0', so the
				// comparison fails and the method returns false.
				char[] dybuff = new char[13];
				reader.Read(dybuff, 0, dybuff.Length);
				reader.Close();
				reader.Dispose();
		
				if(dybuff[2] == 'w' &&
				   dybuff[3] == 'i' &&
				   dybuff[4] == 's' &&
				   dybuff[5] == 't' &&
				   dybuff[6] == 'o' &&
				   dybuff[7] == 'n' &&
				   dybuff[8] == 'e' &&
				   dybuff[9] == '_' &&
				   dybuff[10] == 'i' &&
				   dybuff[11] == 'd'){
					return true;
				}
				else{
					return false;
				}
			}
		}
		catch (Exception e)
		{			
			// Read errors are logged, and the method falls through to false, so a broken file is
			// then treated as the encoded layout.
			LoginSDK.DebugLog("error", e.ToString());
		}
		
		return false;
	}
	
	/// <summary>
	/// Returns null when the file is missing, empty, fails to decode or throws. Otherwise it
	/// returns a user with only the id and mail filled in.
	/// </summary>
	public static DranenexUser LoadAndroidDranenexId(string sourceArea)
	{
		string  filepath = DranenexIdFilePath(sourceArea);

		LoginSDK.DebugLog(string.Empty, filepath);
		
		try
		{			
			if(File.Exists(filepath))
			{
				// The old layout is plain JSON text, so it is read directly without decoding.
				if(isOldEditionAndroidDranenexId(sourceArea)){
				    StreamReader reader = new StreamReader(filepath);
				    string dyData = reader.ReadToEnd();
				    reader.Close();
					reader.Dispose();
				
				    // An empty file is deleted, so a later ExistsAndroidDranenexId reports false.
				    if(dyData == null || dyData == string.Empty){
				    	File.Delete(filepath);
					    return null;
				    }
				
				    JSONObject jsonObj = new JSONObject();
				    jsonObj.ParseJson(dyData);
				    if(jsonObj == null){
				    	File.Delete(filepath);
					    return null;
				    }
				    
				    DranenexUser item = new DranenexUser();
				    item._dranenex_id = jsonObj.GetField("dranenex_id", JSONObject.Type.NULL).str;
				    item._dranenex_wsmail = jsonObj.GetField("dranenex_wsmail", JSONObject.Type.NULL).str;
				    
					return item;
				}
				else{
					// The new layout is read as raw bytes, in whole, and passed to the decoder.
					FileStream filestream = new FileStream(filepath, FileMode.Open);
					byte[] dybuff = new byte[filestream.Length];
					filestream.Read(dybuff, 0, dybuff.Length);
					filestream.Close();
					filestream.Dispose();
					
				    // The decoded text must fit in 2048 bytes. id_size goes in as that capacity
				    // and comes back as the decoded length.
				    byte[] dytext = new byte[2048];
					int id_size = 2048;
				    int ret = Decode_Text(dybuff, dybuff.Length, string.Empty, string.Empty, dytext, ref id_size);
				    // A failed decode returns null but leaves the file in place, unlike the
				    // empty-text case below.
				    if(ret != 1) //decode faile
				    {
					    return null ;
				    }
					
				    byte[] realid = new byte[id_size];
				    Array.Copy(dytext, realid, id_size);
					
					// Only the decoded length is turned into text. If the decoder reports 40
					// bytes, bytes 0 to 39 are read as UTF-8 and the rest of the buffer is
					// ignored.
					string dyData = System.Text.Encoding.UTF8.GetString(dytext, 0, id_size);
				    if(dyData == null || dyData == string.Empty){
					    File.Delete(filepath);
					    return null;
				    }
					
				    JSONObject jsonObj = new JSONObject();
				    jsonObj.ParseJson(dyData);
				    if(jsonObj == null){
				    	File.Delete(filepath);
					    return null;
				    }
				    
				    DranenexUser item = new DranenexUser();
					item._dranenex_id = jsonObj.GetField("dranenex_id", JSONObject.Type.NULL).str;
				    item._dranenex_wsmail = jsonObj.GetField("dranenex_wsmail", JSONObject.Type.NULL).str;
					
					LoginSDK.DebugLog("LoadAndroidDranenexId", filepath);
				    return item;
				}
			}
		}
		catch (Exception e)
		{			
			LoginSDK.DebugLog("error", e.ToString());
		}
		
		return null;
	}
	
	/// <summary>
	/// Writes the id and mail as JSON, encoded through the native plugin, to the area's file.
	/// </summary>
	public static bool SaveAndroidDranenexId(DranenexUser item, string sourceArea)
	{
		string  dyfilepath = Game.getGame()._AndroidSdCardPath + LoginSDK.AndroidDranenexPath;
		string dyfilename = DranenexIdFilePath(sourceArea);
		
		try
		{
			JSONObject jo = new JSONObject(JSONObject.Type.OBJECT);
			jo.AddField("dranenex_id", item._dranenex_id);
			jo.AddField("dranenex_wsmail", item._dranenex_wsmail);
			// The folder is created first, because FileStream cannot create missing directories.
			if(!Directory.Exists(dyfilepath))
			{
				Directory.CreateDirectory(dyfilepath);
			}
			
			string dySaveData = jo.print();
			byte[] dytext = new byte[2048];
			int id_size = 2048;
			// If encoding fails, nothing is written, and any existing file stays as it was.
			int ret = Encode_Text(dySaveData, string.Empty, string.Empty, dytext, ref id_size);
			if(ret == 1)
			{
			    // FileMode.Create truncates an existing file, so the old contents are fully
			    // replaced.
			    using(FileStream file = new FileStream(dyfilename, FileMode.Create))
			    {
				    byte[] dydata = new byte[id_size];
				    Array.Copy(dytext, dydata, id_size);
				    file.Write(dydata, 0, dydata.Length);
				    file.Close();
				    file.Dispose();
				    LoginSDK.DebugLog("SaveAndroidDranenexId", dyfilename);
				    return true;
			    }
			}
		}
		catch (Exception e)
		{
			
			LoginSDK.DebugLog("error", e.ToString());
		}
		
		return false;
	}
	
	
	/// <summary>
	/// Reads the plain JSON file holding the id, WTGT and password. A missing file or an error
	/// gives null. An empty file is deleted and also gives null.
	/// </summary>
	public static DranenexUser LoadDranenexUser(string filePath)
	{
		try 
		{
			if(File.Exists(filePath)) 
			{
				StreamReader sr = new StreamReader(filePath);
				string dyData = sr.ReadToEnd();
				sr.Close();
				sr.Dispose ();
			
				if(dyData == null || dyData == string.Empty)
				{
					File.Delete(filePath);
					return null;
				}
			
				JSONObject jsonObj = new JSONObject();
				jsonObj.ParseJson(dyData);
				if(jsonObj == null)
				{
					File.Delete(filePath);
					return null;
				}
				
				// 解析
				DranenexUser dyItems = new DranenexUser();
				dyItems._dranenex_id = jsonObj.GetField("dranenex_id", JSONObject.Type.NULL).str;
				dyItems._dranenex_WTGT = jsonObj.GetField("dranenex_WTGT", JSONObject.Type.NULL).str;
				dyItems._dranenex_wsPassword = jsonObj.GetField("dranenex_wsPassword", JSONObject.Type.NULL).str;
			
				LoginSDK.DebugLog(string.Empty, "load CalbeliaUser finsh!!" + filePath);
				return dyItems;
			}
		}
		catch (Exception e) 
		{
			LoginSDK.DebugLog("error", e.ToString());
		}
		
		return null;
	}

	public static bool SaveDranenexUser(string filePath, DranenexUser item)
	{
		try
		{
			JSONObject jo = new JSONObject(JSONObject.Type.OBJECT);
			jo.AddField("dranenex_id", item._dranenex_id);
			jo.AddField("dranenex_WTGT", item._dranenex_WTGT);
			jo.AddField("dranenex_wsPassword", item._dranenex_wsPassword);
			
			// CreateText overwrites any existing file, and WriteLine adds a line break after the
			// JSON.
			StreamWriter sw = File.CreateText(filePath);
			if(sw == null) 
			{
				return false;
			}
			
			sw.WriteLine(jo.print());
			sw.Close();
			sw.Dispose();			
			
			LoginSDK.DebugLog(string.Empty, "Save CalbeliaUser finsh!!");
		}
		catch (Exception e)
		{
			LoginSDK.DebugLog("error", e.ToString());
			// Any write error is logged and reported as false.
			return false;
		}
		
		return true;
	}
	
	/// <summary>
	/// Returns true when the file is absent as well, so the result means "no file remains" unless
	/// an error is thrown.
	/// </summary>
	public static bool DeleteDranenexUser(string filePath)
	{
		try
		{
			if(File.Exists(filePath)) 
			{
				File.Delete(filePath);
			}
		}
		catch (Exception e)
		{
			LoginSDK.DebugLog("error", e.ToString());
			return false;
		}
		
		return true;
	}

	//player prefs save and load operation
	public static DranenexUser LoadDranenexUserFormPlayerPrefs()
	{
		// The id key decides whether a stored user exists. Without it, null is returned even if
		// the other keys are present.
		if(PlayerPrefs.HasKey("dranenex_id")) {
			DranenexUser item = new DranenexUser();
			item._dranenex_id = PlayerPrefs.GetString("dranenex_id");
			// WTGT and password are optional. When their keys are missing they keep the empty
			// value set in the constructor.
			if(PlayerPrefs.HasKey("dranenex_WTGT")) {
			    item._dranenex_WTGT = PlayerPrefs.GetString("dranenex_WTGT");
			}
			if(PlayerPrefs.HasKey("dranenex_wsPassword")) {
			    item._dranenex_wsPassword = PlayerPrefs.GetString("dranenex_wsPassword");
			}
			
			return item;
		}
		
		return null;
	}
	
	/// <summary>
	/// Always returns true.
	/// </summary>
	public static bool SaveDranenexUserToPlayerPrefs(DranenexUser item)
	{
		PlayerPrefs.SetString("dranenex_id", item._dranenex_id);
		PlayerPrefs.SetString("dranenex_WTGT", item._dranenex_WTGT);
		PlayerPrefs.SetString("dranenex_wsPassword", item._dranenex_wsPassword);
		
		return true;
	}
	
	/// <summary>
	/// Removes each of the three keys if present. It returns true whether or not any key existed.
	/// </summary>
	public static bool DeleteDranenexUserFormPlayerPrefs()
	{
		if(PlayerPrefs.HasKey("dranenex_id")) {
			PlayerPrefs.DeleteKey("dranenex_id");
		}
		if(PlayerPrefs.HasKey("dranenex_WTGT")) {
			PlayerPrefs.DeleteKey("dranenex_WTGT");
		}
		if(PlayerPrefs.HasKey("dranenex_wsPassword")) {
			PlayerPrefs.DeleteKey("dranenex_wsPassword");
		}
		
		return true;
	}
}
