// Stands in for UnityEngine.SystemInfo: facts about the machine the program runs on (a desktop without a graphics device).
using System;
using System.IO;
using System.Runtime.InteropServices;

namespace UnityEngine
{
	public static class SystemInfo
	{
		private static readonly object s_Lock = new object();
		private static string s_DeviceUniqueIdentifier;
		private static string s_DeviceUniqueIdentifierPath;

		public static string deviceName
		{
			get { return Environment.MachineName; }
		}

		public static string deviceModel
		{
			get { return RuntimeInformation.OSArchitecture + " " + RuntimeInformation.FrameworkDescription; }
		}

		public static DeviceType deviceType
		{
			get { return DeviceType.Desktop; }
		}

		public static string operatingSystem
		{
			get { return RuntimeInformation.OSDescription; }
		}

		/// <summary>The program draws nothing, so there is no graphics device; Unity names that case "Null Device".</summary>
		public static string graphicsDeviceName
		{
			get { return "Null Device"; }
		}

		public static string graphicsDeviceVendor
		{
			get { return string.Empty; }
		}

		/// <summary>An id of this installation: 32 hex digits made once and kept in a file under Application.persistentDataPath (so each data folder is one device).</summary>
		public static string deviceUniqueIdentifier
		{
			get
			{
				string path = Path.Combine(Application.persistentDataPath, "deviceUniqueIdentifier");
				lock (s_Lock)
				{
					if (s_DeviceUniqueIdentifier != null && s_DeviceUniqueIdentifierPath == path)
					{
						return s_DeviceUniqueIdentifier;
					}
					string id = null;
					if (File.Exists(path))
					{
						id = File.ReadAllText(path).Trim();
					}
					if (string.IsNullOrEmpty(id))
					{
						id = Guid.NewGuid().ToString("N");
						File.WriteAllText(path, id);
					}
					s_DeviceUniqueIdentifier = id;
					s_DeviceUniqueIdentifierPath = path;
					return id;
				}
			}
		}
	}
}
