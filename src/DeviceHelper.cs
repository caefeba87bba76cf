using System.Security.Cryptography;
using System.Text;
using UnityEngine;

/// <summary>
/// The device facts that the requests send: the app version, the install id per bundle, the
/// device id, and the folder the downloaded contents live in.
/// </summary>
public static class DeviceHelper
{
	public static string AppVersion()
	{
		return Application.version;
	}

	/// <summary>
	/// An id of this device for the given bundle, the same on every call.
	/// </summary>
	public static string Uiid(string bundle)
	{
		byte[] hash = MD5.HashData(Encoding.UTF8.GetBytes(bundle + ":" + SystemInfo.deviceUniqueIdentifier));
		return System.BitConverter.ToString(hash).Replace("-", string.Empty).ToLowerInvariant();
	}

	public static string Udid()
	{
		return SystemInfo.deviceUniqueIdentifier;
	}

	/// <summary>
	/// The app's files folder, ending with "/".
	/// </summary>
	public static string GetFilesDir()
	{
		return Application.persistentDataPath + "/";
	}
}
