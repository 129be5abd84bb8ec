/*
 * Tells whether this operating system is one the launcher supports: Windows NT 6.1 (Windows 7) and
 * later.
 */
using System;

namespace CompactHelper
{
	public static class System
	{
		public static bool IsSupportedOS => Environment.OSVersion.Platform == PlatformID.Win32NT && Environment.OSVersion.Version >= new Version(6, 1);
	}
}
