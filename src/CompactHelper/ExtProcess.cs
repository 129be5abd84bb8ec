/*
 * The relaunch mark: a launcher that starts itself again (as administrator) puts the mark on the
 * new process's command line, so that it reaches an elevated process too.
 */
using System;
using System.Diagnostics;
using System.Linq;
using System.Reflection;

namespace CompactHelper
{
	public static class ExtProcess
	{
		public const string RelaunchMark = "-relaunched";

		/// <summary>
		/// The mark is read from the command line of the current process.
		/// </summary>
		public static bool HasRelaunched(this Process process)
		{
			return process.Id == Process.GetCurrentProcess().Id && Environment.GetCommandLineArgs().Contains(RelaunchMark);
		}

		public static Process RelaunchAsAdministrator()
		{
			return Process.Start(new ProcessStartInfo(Assembly.GetEntryAssembly().Location, RelaunchMark) { UseShellExecute = true, Verb = "runas" });
		}
	}
}
