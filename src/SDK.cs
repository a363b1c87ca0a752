/*
 * Holds static wrappers that forward alert requests to four native functions. The "__Internal"
 * DllImport binds them to code linked into the player itself, as statically linked iOS plugins
 * are. Each wrapper skips the native call when running in the macOS Unity editor, so there it does
 * nothing and no callback comes.
 */
using System.Collections.Generic; //Required for using Lists
using System.IO; //Required for using StreamReader
using System.Runtime.InteropServices;
using UnityEngine;

public class SDK {
	/// <summary>
	/// Callers pass an object name and a method name as modeName and funName, as Main does.
	/// </summary>
	[DllImport ("__Internal")]
	private static extern void _CreateAlert (string modeName, string funName, string title, string message);
	
	[DllImport ("__Internal")]
	private static extern void _CreateAlert1 (string modeName, string funName, string title, string message);
	
	[DllImport ("__Internal")]
	private static extern void _CreateAlert2 (string modeName, string funName, string title, string message);
	
	[DllImport ("__Internal")]
	private static extern void _CreateAlert3 (string modeName, string funName, string title, string message);

	/// <summary>
	/// Only OSXEditor is excluded; on any other platform the native function is called.
	/// </summary>
	public static void CreateAlert(string modeName, string funName, string title, string message)
	{
		if (Application.platform != RuntimePlatform.OSXEditor)
		{
			_CreateAlert(modeName, funName, title, message);
		}
	}
	
	public static void CreateAlert1(string modeName, string funName, string title, string message)
	{
		if (Application.platform != RuntimePlatform.OSXEditor)
		{
			_CreateAlert1(modeName, funName, title, message);
		}
	}
	
	public static void CreateAlert2(string modeName, string funName, string title, string message)
	{
		if (Application.platform != RuntimePlatform.OSXEditor)
		{
			_CreateAlert2(modeName, funName, title, message);
		}
	}
	
	public static void CreateAlert3(string modeName, string funName, string title, string message)
	{
		if (Application.platform != RuntimePlatform.OSXEditor)
		{
			_CreateAlert3(modeName, funName, title, message);
		}
	}
}
