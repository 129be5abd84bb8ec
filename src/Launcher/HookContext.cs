/*
 * One game: where it is installed (found through its uninstall entry), how it is started, and the
 * hook library that is loaded into it. Start shows the game's own form when it has one (the form
 * calls Run), else runs the game. Run relaunches the launcher as administrator when it lacks the
 * rights, starts the executable and, for HookType.Inject, loads Hook64.dll into the new process.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Security.Principal;
using System.Text;
using System.Windows.Forms;
using CompactHelper;
using Launcher.Properties;
using Microsoft.Win32;

namespace Launcher
{
	public class HookContext
	{
		public enum HookType { None, Inject }

		[Flags]
		public enum FeatureFlags { None = 0 }

		private static readonly string[] UninstallKeys = { @"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall", @"SOFTWARE\WOW6432Node\Microsoft\Windows\CurrentVersion\Uninstall" };

		public string Name { get; }
		public string Title { get; }
		public string TitleAffix { get; set; } = "";
		public string Arguments { get; set; }
		public HookType HookMode { get; }
		public Form MainForm { get; set; }
		public bool HasTabPage { get; }
		public string ProcessDirectory { get; set; }
		public string ProcessExecutable { get; set; }
		public ContextMenuStrip Menu { get; } = new ContextMenuStrip();
		public SettingsTabPage SettingsTab { get; private set; }

		public bool IsInstalled => ProcessDirectory != null && ProcessExecutable != null && File.Exists(Path.Combine(ProcessDirectory, ProcessExecutable));

		public HookContext(string name, string title, string[] uninstallDisplay, string[] executables, string arguments, HookType hookMode, Form mainForm, int steamId = 0, FeatureFlags flags = FeatureFlags.None, bool hasTabPage = true)
		{
			Name = name;
			Title = title;
			Arguments = arguments;
			HookMode = hookMode;
			MainForm = mainForm;
			HasTabPage = hasTabPage;

			var startItem = new ToolStripMenuItem("Start");
			startItem.Click += (sender, e) => { Program.Context = Name; Start(); };
			Menu.Items.Add(startItem);

			string executable = FindInstallLocations(uninstallDisplay, steamId).SelectMany(folder => executables.Select(file => Path.Combine(folder, file))).FirstOrDefault(File.Exists);
			if (executable == null) return;

			ProcessDirectory = Path.GetDirectoryName(executable);
			ProcessExecutable = Path.GetFileName(executable);
		}

		/// <summary>
		/// The InstallLocation of each uninstall entry whose DisplayName is one of the given names, or
		/// that is the Steam entry of the app id.
		/// </summary>
		private static string[] FindInstallLocations(string[] uninstallDisplay, int steamId)
		{
			return UninstallKeys.Select(path => Registry.LocalMachine.OpenSubKey(path)).Where(key => key != null)
				.SelectMany(key => key.GetSubKeyNames().Select(key.OpenSubKey))
				.Where(entry => uninstallDisplay.Contains(entry.GetValue("DisplayName") as string) || (steamId != 0 && entry.Name.EndsWith(@"\Steam App " + steamId, StringComparison.OrdinalIgnoreCase)))
				.Select(entry => entry.GetValue("InstallLocation") as string).Where(folder => !string.IsNullOrEmpty(folder)).ToArray();
		}

		protected virtual void SetupSettingsTab()
		{
			SettingsTab = new SettingsTabPage(Title);
		}

		/// <summary>
		/// Lets a context take over the start of a relaunched launcher; returns true when it did.
		/// </summary>
		protected virtual bool OnRelaunch()
		{
			return false;
		}

		public void Start()
		{
			if (MainForm != null)
				MainForm.ShowDialog();
			else if (!ExtProcess.HasRelaunched(Process.GetCurrentProcess()) || !OnRelaunch())
				Run();
		}

		public void Run()
		{
			string hookLibrary = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Hook64.dll");
			if (HookMode == HookType.Inject && !File.Exists(hookLibrary))
			{
				MessageBox.Show(string.Format(Resources.MessageBox_Dependancy_Error, hookLibrary), Resources.MessageBox_Title_Error_Dependancy, MessageBoxButtons.OK, MessageBoxIcon.Error);
				return;
			}

			if (!new WindowsPrincipal(WindowsIdentity.GetCurrent()).IsInRole(WindowsBuiltInRole.Administrator) && !ExtProcess.HasRelaunched(Process.GetCurrentProcess()))
			{
				Program.Context = Name;
				ExtProcess.RelaunchAsAdministrator();
				Environment.Exit(0);
			}

			// A Windows folder (MS2's database gives one) also works where the separator is '/'.
			string directory = (ProcessDirectory ?? "").Replace('\\', Path.DirectorySeparatorChar);
			string executable = Path.Combine(directory, ProcessExecutable ?? "");
			if (!File.Exists(executable))
			{
				MessageBox.Show(string.Format(Resources.MessageBox_Context_File_Not_Found, executable), Resources.MessageBox_Title_Error, MessageBoxButtons.OK, MessageBoxIcon.Error);
				return;
			}

			Process process;
			try
			{
				process = Process.Start(new ProcessStartInfo(executable, Arguments ?? "") { WorkingDirectory = directory, UseShellExecute = false });
			}
			catch (Win32Exception exception)
			{
				MessageBox.Show(string.Format(Resources.MessageBox_Run_Error, executable, exception.Message), Resources.MessageBox_Title_Error, MessageBoxButtons.OK, MessageBoxIcon.Error);
				return;
			}

			if (HookMode != HookType.Inject) return;

			try
			{
				Inject(process.Id, hookLibrary);
			}
			catch (Exception exception)
			{
				MessageBox.Show(string.Format(Resources.MessageBox_Inject_Exception, exception.GetStackTrace()), Resources.MessageBox_Title_Error, MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
		}

		/// <summary>
		/// Loads the library into the process: its path is written into the process, then a thread
		/// there runs LoadLibraryA on it.
		/// </summary>
		private static void Inject(int processId, string library)
		{
			IntPtr process = NativeMethods.OpenProcess(NativeMethods.PROCESS_ALL_ACCESS, false, processId);
			if (process == IntPtr.Zero) throw new Win32Exception();

			try
			{
				byte[] path = Encoding.ASCII.GetBytes(library + "\0");
				IntPtr address = NativeMethods.VirtualAllocEx(process, IntPtr.Zero, (uint)path.Length, NativeMethods.MEM_COMMIT | NativeMethods.MEM_RESERVE, NativeMethods.PAGE_READWRITE);
				if (address == IntPtr.Zero || !NativeMethods.WriteProcessMemory(process, address, path, (uint)path.Length, out UIntPtr written)) throw new Win32Exception();

				IntPtr loadLibrary = NativeMethods.GetProcAddress(NativeMethods.GetModuleHandle("kernel32.dll"), "LoadLibraryA");
				IntPtr thread = NativeMethods.CreateRemoteThread(process, IntPtr.Zero, 0, loadLibrary, address, 0, IntPtr.Zero);
				if (thread == IntPtr.Zero) throw new Win32Exception();

				NativeMethods.WaitForSingleObject(thread, 10000);
				NativeMethods.CloseHandle(thread);
			}
			finally
			{
				NativeMethods.CloseHandle(process);
			}
		}
	}
}
