/*
 * Converts strings to and from lowercase hex through the native wisdes library. EncryptDES gives
 * the text to WISEncode and hex-encodes the bytes it writes. DecryptDES hex-decodes its input,
 * gives the bytes to WISDecode and reads the result as UTF-8. Both return null for empty input,
 * input over MAX_LEN bytes, or an exception from the native call.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;
using UnityEngine;

public class WSDes
{
	/// <summary>
	/// Size in bytes of the native output buffers, and the cap on input size.
	/// </summary>
	private const int MAX_LEN = 2048;

	[DllImport("wisdes")]
	private static extern int MyADD(int x, int y);
	
	[DllImport("wisdes")]
	private static extern int WISEncode(string strText, byte[] arrBuff, ref int nBuffSize);
	
	[DllImport("wisdes")]
	private static extern int WISDecode(byte[] arrBuff, int nBuffSize, byte[] arrText, ref int nTextSize);
	
	//DES加密
	public static string EncryptDES(string encryptString)
	{
		if (string.IsNullOrEmpty(encryptString)) {
			return null;
		}
		if (System.Text.Encoding.UTF8.GetBytes(encryptString).Length > MAX_LEN) {
			return null;
		}
		
		// Passed by ref: it goes in as the buffer capacity and comes back as the byte count
		// written, which sets the result length.
		int nBuffSize = MAX_LEN;
		byte[] arrByte = new byte[nBuffSize];
		
		try {
			WISEncode(encryptString, arrByte, ref nBuffSize);
		} catch (Exception e) {
			Debug.Log(e.ToString());
			return null;
		}

		byte[] arrResultByte = new byte[nBuffSize];
		Array.Copy(arrByte, arrResultByte, nBuffSize);
		return byteToHexStr(arrResultByte);
	}
	
	//DES解密，返回解密后的数据
	public static string DecryptDES(string decryptString)
	{
		if (string.IsNullOrEmpty(decryptString)) {
			return null;
		}
		byte[] data = strToToHexByte(decryptString);
		
		// The size check happens after hex decoding, so a 4096-character hex string (2048 bytes)
		// is still accepted.
		if (data.Length > MAX_LEN) {
			return null;
		}
		
		// Same in/out use as nBuffSize; only the first nTextSize bytes are decoded as UTF-8.
		int nTextSize = MAX_LEN;
		byte[] arrText = new byte[nTextSize];
		
		try {
			WISDecode(data, data.Length,arrText,  ref nTextSize);
		} catch (Exception e) {
			Debug.Log(e.ToString());
			return null;
		}
		
		byte[] arrResult = new byte[nTextSize];
		Array.Copy(arrText, arrResult, nTextSize);
		return System.Text.Encoding.UTF8.GetString(arrText, 0, nTextSize);
	}
	
	//字符转转16进制byte 
	public static byte[] strToToHexByte(string hexString)
	{
		// Spaces are removed first, then each pair of characters becomes one byte; "0a ff" gives
		// {0x0a, 0xff}.
		hexString = hexString.Replace(" ", "");
		if ((hexString.Length % 2) != 0)
			hexString += " ";
		byte[] returnBytes = new byte[hexString.Length / 2];
		for (int i = 0; i < returnBytes.Length; i++)
			returnBytes[i] = Convert.ToByte(hexString.Substring(i * 2, 2), 16);
		return returnBytes;
	}
	
	//字节数组转16进制字符串  
	public static string byteToHexStr(byte[] bytes)
	{
		// Each byte becomes two lowercase digits, so {10,255} gives "0aff"; null gives an empty
		// string.
		string returnStr = "";
		if (bytes != null)
		{
			for (int i = 0; i < bytes.Length; i++)
			{
				returnStr += bytes[i].ToString("x2");
			}
		}
		return returnStr;
	}
}
