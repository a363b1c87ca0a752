// Stand-in for UnityEngine.SystemInfo: this machine's facts (CPU, memory, name); no GPU, as Unity's null device.
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Text;

namespace UnityEngine
{
	public sealed class SystemInfo
	{
		public static string operatingSystem { get { return RuntimeInformation.OSDescription; } }

		public static string processorType
		{
			get
			{
				// Without /proc/cpuinfo, as on any system but Linux, this returns the architecture
				// name (for example X64), not the processor name that Unity reports.
				string name = ReadLineStarting("/proc/cpuinfo", "model name");
				if (name != null && name.IndexOf(':') >= 0) return name.Substring(name.IndexOf(':') + 1).Trim();
				return RuntimeInformation.ProcessArchitecture.ToString();
			}
		}

		public static int processorCount { get { return Environment.ProcessorCount; } }

		// Megabytes.
		public static int systemMemorySize { get { return (int)(GC.GetGCMemoryInfo().TotalAvailableMemoryBytes / (1024 * 1024)); } }

		public static int graphicsMemorySize { get { return 0; } }
		public static string graphicsDeviceName { get { return "Null Device"; } }
		public static string graphicsDeviceVendor { get { return "Unity Technologies"; } }
		public static string graphicsDeviceVersion { get { return "NULL 1.0 [1.0]"; } }
		public static int graphicsShaderLevel { get { return 0; } }
		public static int graphicsPixelFillrate { get { return -1; } }
		public static bool supportsShadows { get { return false; } }
		public static bool supportsRenderTextures { get { return false; } }
		public static bool supportsImageEffects { get { return false; } }
		public static int supportedRenderTargetCount { get { return 0; } }
		public static bool supportsLocationService { get { return false; } }
		public static bool supportsAccelerometer { get { return false; } }
		public static bool supportsGyroscope { get { return false; } }
		public static bool supportsVibration { get { return false; } }

		public static string deviceName { get { return Environment.MachineName; } }

		public static string deviceModel
		{
			get
			{
				string product = ReadLineStarting("/sys/class/dmi/id/product_name", "");
				return string.IsNullOrEmpty(product) ? "PC" : product.Trim();
			}
		}

		// Stable for this machine: a hash of its name.
		public static string deviceUniqueIdentifier
		{
			get
			{
				// This depends only on the machine name, so machines with the same name get the
				// same value, while Unity builds it from other system identifiers.
				using (SHA1 sha = SHA1.Create())
				{
					byte[] h = sha.ComputeHash(Encoding.UTF8.GetBytes(Environment.MachineName));
					StringBuilder sb = new StringBuilder();
					foreach (byte b in h) sb.Append(b.ToString("x2"));
					return sb.ToString();
				}
			}
		}

		static string ReadLineStarting(string file, string prefix)
		{
			try
			{
				if (!File.Exists(file)) return null;
				foreach (string line in File.ReadLines(file)) if (line.StartsWith(prefix)) return line;
			}
			catch (Exception) { }
			return null;
		}
	}
}
