/*
 * Entry point: it sets up browser emulation, creates the shared forms and context list, and parses
 * the command line. On a first launch it may set a console environment variable, may start a named
 * or saved context directly and exit, and otherwise warns on an unsupported OS and shows the
 * selection window. A relaunched process restarts the saved context without any UI, or falls back
 * to the selection window.
 */
using System;
using System.Diagnostics;
using System.Windows.Forms;

using Microsoft.Win32;
using CompactHelper;
using Launcher.Properties;

namespace Launcher
{
	public static class Program
	{
		public static ContextList Contexts;
		public static ContextSelection SelectionForm;
		public static ContextSettings SettingsForm;
		public static ListCollection<string> Warnings = new ListCollection<string>();
		public static Arguments Arguments;

		/// <summary>
		/// BaseDirectory ends with a separator, so the file name is appended without one.
		/// </summary>
		public static string SettingsFile => $"{AppDomain.CurrentDomain.BaseDirectory}Settings.ini";
		public static string Context
		{
			get => (string)NativeMethods.GetSetting("General", "Context", Program.SettingsFile, typeof(string), "Invalid");
			set => NativeMethods.SetSetting("General", "Context", value, Program.SettingsFile);
		}
		
		[STAThread]
		public static void Main(string[] args)
		{
			Application.EnableVisualStyles();
			Application.SetCompatibleTextRenderingDefault(false);
			
			//Setup NativeMethods
			NativeMethods.UpdateFeatureBrowserEmulation();

			Program.SelectionForm = new ContextSelection();
			Program.SettingsForm = new ContextSettings();
			Program.Contexts = new ContextList();
			Program.Arguments = new Arguments(args);
			
			//Relaunch setting check
			if (!ExtProcess.HasRelaunched(Process.GetCurrentProcess()))
			{
				if (Arguments["console"] != null)
				{
					Environment.SetEnvironmentVariable("Hook64_UseConsole", Arguments["console"][0]);
				}
				
				if (Arguments["skiptogame"] != null)
				{
					//Skip to game if arguments 'skiptogame' is true, or it's a context name that exists
					string contextargs = Arguments["skiptogame"][0];
					// "true" means the last-saved context; any other value is taken as a context
					// name. If nothing matches, startup continues to the normal window.
					HookContext context = Contexts.GetContextByName(contextargs == "true" ? Context : contextargs);
					if (context != null)
					{
						// Saved before starting, so a relaunched process (the else branch) resumes
						// the same context.
						Program.Context = context.Name;
						//Collect user arguments and save context
						if (Arguments["arguments"] != null)
						{
							// Only the first value is used, added after a space to the context's
							// own arguments.
							context.Arguments = context.Arguments + " " + Arguments["arguments"][0];
						}
						context.Start();
						return;
					}
				}
				
				// Only a warning; the selection window still opens.
				if (!CompactHelper.System.IsSupportedOS)
				{
					MessageBox.Show(Resources.MessageBox_OS_Not_Supported, Resources.MessageBox_Title_Error, MessageBoxButtons.OK, MessageBoxIcon.Error);
				}
				
				Application.Run(SelectionForm);
			}
			else
			{
				HookContext context = Contexts.GetContextByName(Program.Context);
				if (context != null)
				{
					context.Start();
				}
				else
				{
					Application.Run(SelectionForm);
				}
			}
		}
	}
}
