/*
 * The Windows calls the launcher makes, and the Settings.ini access that the launcher shares with
 * the hook: one INI file of [section] headers and key=value lines.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using Microsoft.Win32;

namespace Launcher
{
	public static class NativeMethods
	{
		public const uint PROCESS_ALL_ACCESS = 0x001F0FFF;
		public const uint MEM_COMMIT = 0x1000;
		public const uint MEM_RESERVE = 0x2000;
		public const uint PAGE_READWRITE = 0x04;

		[DllImport("user32.dll")]
		public static extern bool ReleaseCapture();

		[DllImport("user32.dll")]
		public static extern IntPtr SendMessage(IntPtr hWnd, int msg, int wParam, int lParam);

		[DllImport("kernel32")]
		public static extern uint GetTickCount();

		[DllImport("wininet.dll", CharSet = CharSet.Auto, SetLastError = true)]
		public static extern bool InternetGetCookie(string url, string cookieName, StringBuilder cookieData, ref int size);

		[DllImport("kernel32", SetLastError = true)]
		public static extern IntPtr OpenProcess(uint desiredAccess, bool inheritHandle, int processId);

		[DllImport("kernel32", SetLastError = true)]
		public static extern IntPtr VirtualAllocEx(IntPtr process, IntPtr address, uint size, uint allocationType, uint protect);

		[DllImport("kernel32", SetLastError = true)]
		public static extern bool WriteProcessMemory(IntPtr process, IntPtr baseAddress, byte[] buffer, uint size, out UIntPtr written);

		[DllImport("kernel32", CharSet = CharSet.Ansi)]
		public static extern IntPtr GetModuleHandle(string moduleName);

		[DllImport("kernel32", CharSet = CharSet.Ansi)]
		public static extern IntPtr GetProcAddress(IntPtr module, string procName);

		[DllImport("kernel32", SetLastError = true)]
		public static extern IntPtr CreateRemoteThread(IntPtr process, IntPtr attributes, uint stackSize, IntPtr startAddress, IntPtr parameter, uint creationFlags, IntPtr threadId);

		[DllImport("kernel32")]
		public static extern uint WaitForSingleObject(IntPtr handle, uint milliseconds);

		[DllImport("kernel32")]
		public static extern bool CloseHandle(IntPtr handle);

		/// <summary>
		/// Reads one key of an INI file as the given type (invariant culture). Gives the default when
		/// the file, the section, the key or a value of that type is missing.
		/// </summary>
		public static dynamic GetSetting(string section, string key, string file, Type type, object defaultValue)
		{
			if (!File.Exists(file)) return defaultValue;

			string value = FindKey(File.ReadAllLines(file).ToList(), section, key, out _);
			if (value == null) return defaultValue;

			try
			{
				return Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
			}
			catch (Exception)
			{
				return defaultValue;
			}
		}

		/// <summary>
		/// Writes one key of an INI file, creating the file, the section and the key as needed and
		/// keeping every other line.
		/// </summary>
		public static void SetSetting(string section, string key, object value, string file)
		{
			var lines = File.Exists(file) ? File.ReadAllLines(file).ToList() : new List<string>();
			string line = key + "=" + Convert.ToString(value, CultureInfo.InvariantCulture);

			if (FindKey(lines, section, key, out int index) != null)
				lines[index] = line;
			else if (index >= 0)
				lines.Insert(index, line);
			else
				lines.AddRange(new[] { "[" + section + "]", line });

			File.WriteAllLines(file, lines);
		}

		/// <summary>
		/// Gives the key's value, or null. index is the key's line; for a missing key, the line after
		/// the section's last key, or -1 when the section is missing.
		/// </summary>
		private static string FindKey(List<string> lines, string section, string key, out int index)
		{
			index = -1;
			bool inSection = false;

			for (int i = 0; i < lines.Count; i++)
			{
				string line = lines[i].Trim();
				if (line.StartsWith("["))
				{
					inSection = string.Equals(line.Trim('[', ']'), section, StringComparison.OrdinalIgnoreCase);
					if (inSection) index = i + 1;
					continue;
				}
				if (!inSection || line.Length == 0 || line.StartsWith(";")) continue;

				index = i + 1;
				int separator = line.IndexOf('=');
				if (separator > 0 && string.Equals(line.Substring(0, separator).Trim(), key, StringComparison.OrdinalIgnoreCase))
				{
					index = i;
					return line.Substring(separator + 1).Trim();
				}
			}

			return null;
		}

		/// <summary>
		/// Makes the launcher's WebBrowser controls use the newest Internet Explorer mode.
		/// </summary>
		public static void UpdateFeatureBrowserEmulation()
		{
			using (var key = Registry.CurrentUser.CreateSubKey(@"Software\Microsoft\Internet Explorer\Main\FeatureControl\FEATURE_BROWSER_EMULATION"))
			{
				key.SetValue(AppDomain.CurrentDomain.FriendlyName, 11001, RegistryValueKind.DWord);
			}
		}
	}
}
