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

		public static bool HasRelaunched(this Process process)
		{
			// The current process reads its own command line; a process this one started reads
			// the arguments it was given.
			string[] arguments = process.Id == Process.GetCurrentProcess().Id ? Environment.GetCommandLineArgs() : process.StartInfo.Arguments.Split(' ');
			return arguments.Contains(RelaunchMark);
		}

		public static Process RelaunchAsAdministrator()
		{
			return Process.Start(new ProcessStartInfo(Assembly.GetEntryAssembly().Location, RelaunchMark) { UseShellExecute = true, Verb = "runas" });
		}
	}
}
