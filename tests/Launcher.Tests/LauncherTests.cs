/*
 * Exercises the launcher against real side effects: it writes uninstall entries to the machine
 * registry, copies a stub executable into a fresh temp folder, edits the shared settings file and
 * starts helper processes. Each test gets a new instance, so the constructor resets Program's
 * static state first and Dispose removes the registry keys, folder and settings file afterwards.
 * Install records every name it registers so that cleanup can find it. Parallel runs are disabled
 * because every test shares Program's statics, the settings file and the registry.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Windows.Forms;
using Microsoft.Win32;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Launcher.Tests
{
	/// <summary>
	/// Each test builds contexts through ContextList, which reads the registry entries and files
	/// prepared here.
	/// </summary>
	public class LauncherTests : IDisposable
	{
		private const string UninstallKey = @"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall\";
		/// <summary>
		/// Five levels above the test output directory; the stubs folder is read from there.
		/// </summary>
		private static readonly string Root = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "..", "..", "..", "..", "..");
		/// <summary>
		/// A new name per instance keeps every test's install location separate.
		/// </summary>
		private readonly string folder = Path.Combine(Path.GetTempPath(), "launcher-test-" + Guid.NewGuid().ToString("N"));
		private readonly System.Collections.Generic.List<string> registered = new System.Collections.Generic.List<string>();

		/// <summary>
		/// Deleting the settings file makes every setting read back as its default until the test
		/// writes one.
		/// </summary>
		public LauncherTests()
		{
			File.Delete(Program.SettingsFile);
			Program.SettingsForm = new ContextSettings();
			Program.Warnings.Clear();
		}

		public void Dispose()
		{
			// The false argument lets a key that was never created pass without an exception.
			registered.ForEach(name => Registry.LocalMachine.DeleteSubKeyTree(UninstallKey + name, false));
			if (Directory.Exists(folder)) Directory.Delete(folder, true);
			File.Delete(Program.SettingsFile);
		}

		/// <summary>
		/// Installs the stand-in game as stubs/install-game does, in this process's registry, and
		/// gives its folder.
		/// </summary>
		private string Install(string displayName, string executable)
		{
			// The name is recorded before the key is created, so a failure part-way through is
			// still cleaned up.
			registered.Add(displayName);
			using (var key = Registry.LocalMachine.CreateSubKey(UninstallKey + displayName))
			{
				key.SetValue("DisplayName", displayName);
				key.SetValue("InstallLocation", folder);
			}
			// The executable path may hold subfolders, such as game/client; they must exist before
			// the copy.
			Directory.CreateDirectory(Path.GetDirectoryName(Path.Combine(folder, executable)));
			// File.Copy throws if the target exists, so a test can install a given executable only
			// once.
			File.Copy(Path.Combine(Root, "stubs", "game"), Path.Combine(folder, executable));
			return folder;
		}

		/// <summary>
		/// Waits a little for the stand-in game to write launched.txt, and gives its lines.
		/// </summary>
		private static string[] Launched(string directory)
		{
			string file = Path.Combine(directory, "launched.txt");
			// Polls up to 50 times at 100 ms, about five seconds; if the file never appears,
			// ReadAllLines throws and fails the test.
			for (int i = 0; i < 50 && !File.Exists(file); i++) Thread.Sleep(100);
			return File.ReadAllLines(file);
		}

		[Fact]
		public void SkipToGameStartsItWithArgumentsAndHook()
		{
			// The executable sits in game/client, so the launched process is expected to run with
			// that folder as its working directory.
			string directory = Path.Combine(Install("The Elder Scrolls Online", "game/client/eso64.exe"), "game", "client");

			// A failure would stop Main at a message box, so it must return.
			var main = new Thread(() => Program.Main(new[] { "-skiptogame", "ESO", "-arguments", "x", "-console", "1" }));
			// Windows Forms dialogs need a single-threaded apartment.
			main.SetApartmentState(ApartmentState.STA);
			main.Start();
			// Join returns false after 30 seconds, which means Main is still blocked.
			Assert.True(main.Join(30000), "Program.Main shows a message box");

			// Exactly one launch must be logged; splitting once on " args=" keeps everything after
			// it. The expected text is the default language arguments, then the user's "x", then
			// cwd, then the console flag.
			Assert.Equal($"Language.2=en viewer_id= onetime_token= x cwd={directory} Hook64_UseConsole=1", Assert.Single(Launched(directory)).Split(new[] { " args=" }, 2, StringSplitOptions.None)[1]);
			Assert.Equal("ESO", Program.Context);
		}

		[Fact]
		public void CommandLineGivesValuesOfEachParameter()
		{
			// The -, -- and / prefixes are all accepted, and "--Arguments" is found under
			// "arguments".
			var arguments = new Arguments(new[] { "-skiptogame", "ESO", "--Arguments", "a b", "/console" });
			Assert.Equal("ESO", arguments["skiptogame"][0]);
			Assert.Equal("a b", arguments["arguments"][0]);
			Assert.NotNull(arguments["console"]);
			// A switch with no value gives a list whose first entry is null, while an unknown name
			// gives null.
			Assert.Null(arguments["console"][0]);
			Assert.Null(arguments["missing"]);
		}

		[Fact]
		public void SettingsAreWrittenAndReadBackWithTheirType()
		{
			string file = Program.SettingsFile;
			// With no settings file, the default passed in is returned.
			Assert.Equal(1, NativeMethods.GetSetting("FFXIV_General", "Language", file, typeof(int), 1));

			// Includes a comment, a blank line and two sections, to check that writes keep the
			// layout.
			File.WriteAllLines(file, new[] { "; hook settings", "[ESO_Graphics]", "EnableFog=1", "", "[Other]", "Key=value" });
			NativeMethods.SetSetting("ESO_Graphics", "ObjectDrawDistanceMax", 1.5f, file);
			NativeMethods.SetSetting("ESO_Graphics", "EnableFog", 0, file);
			NativeMethods.SetSetting("General", "Context", "ESO", file);

			Assert.Equal(1.5f, NativeMethods.GetSetting("ESO_Graphics", "ObjectDrawDistanceMax", file, typeof(float), 0f));
			Assert.Equal(0, NativeMethods.GetSetting("ESO_Graphics", "EnableFog", file, typeof(int), 1));
			Assert.Equal("ESO", Program.Context);
			Assert.Equal(7, NativeMethods.GetSetting("ESO_Graphics", "Missing", file, typeof(int), 7));
			// "value" cannot be read as a float, so the default 2 comes back.
			Assert.Equal(2f, NativeMethods.GetSetting("Other", "Key", file, typeof(float), 2f));
			// An existing key is replaced in place, a new key goes at the end of its section
			// before the blank line, and a new section is added at the end of the file.
			Assert.Equal(new[] { "; hook settings", "[ESO_Graphics]", "EnableFog=0", "ObjectDrawDistanceMax=1.5", "", "[Other]", "Key=value", "[General]", "Context=ESO" }, File.ReadAllLines(file));
		}

		[Fact]
		public void ContextListFindsRegisteredGamesOnly()
		{
			string installed = Install("The Elder Scrolls Online", "game/client/eso64.exe");

			var contexts = new ContextList();

			HookContext eso = contexts.GetContextByName("ESO");
			Assert.True(eso.IsInstalled);
			Assert.Equal(Path.Combine(installed, "game", "client"), eso.ProcessDirectory);
			Assert.Equal("eso64.exe", eso.ProcessExecutable);
			// Only the registry entry for ESO was created, so FFXIV is not installed.
			Assert.False(contexts.GetContextByName("FFXIV").IsInstalled);
			Assert.Null(contexts.GetContextByName("Unknown"));
			Assert.Empty(Program.Warnings);
		}

		[Theory]
		[InlineData("fr", "default", true, "Language.2=fr viewer_id= onetime_token= product_id=215828 is_steam=true")]
		[InlineData("de", "user", true, "Language.2=de viewer_id= onetime_token= ")]
		[InlineData("de", "steam", false, "Language.2=de viewer_id= onetime_token= product_id=215828 is_steam=true")]
		[InlineData("es", "default", false, "Language.2=en viewer_id= onetime_token= ")]
		[InlineData("default", "default", false, "")]
		public void EsoArgumentsFollowLanguageAndLoginType(string language, string loginType, bool steamInstall, string expected)
		{
			NativeMethods.SetSetting("ESO_General", "Language", language, Program.SettingsFile);
			NativeMethods.SetSetting("ESO_General", "LoginType", loginType, Program.SettingsFile);
			// The executable is one folder deeper than in the other tests.
			string installed = Install("The Elder Scrolls Online", "The Elder Scrolls Online/game/client/eso64.exe");
			// An empty installScript.vdf in the install folder is enough to mark that install
			// kind.
			if (steamInstall) File.WriteAllText(Path.Combine(installed, "installScript.vdf"), "");

			Assert.Equal(expected, new ContextList().GetContextByName("ESO").Arguments);
		}

		[Fact]
		public void EsoSettingsPageShowsAndWritesSettings()
		{
			File.WriteAllLines(Program.SettingsFile, new[] { "[ESO_General]", "Language=fr", "[ESO_Graphics]", "EnableFog=1", "ObjectDrawDistanceMin=0.4" });
			Install("The Elder Scrolls Online", "game/client/eso64.exe");

			var page = new ContextList().GetContextByName("ESO").SettingsTab;
			// Building SettingsTab adds the page to the settings form, and it is the form's only
			// tab.
			Assert.Same(page, Assert.Single(Program.SettingsForm.SettingsTabs.TabPages.Cast<TabPage>()));
			var checkBoxes = page.Controls.OfType<CheckBox>().ToList();
			var comboBoxes = page.Controls.OfType<ComboBox>().ToList();
			var textBoxes = page.Controls.OfType<TextBox>().ToList();
			Assert.Equal(new[] { 12, 2, 4 }, new[] { checkBoxes.Count, comboBoxes.Count, textBoxes.Count });
			Assert.True(checkBoxes.Single(box => box.Text == "Enable Fog").Checked);
			Assert.False(checkBoxes.Single(box => box.Text == "Enable Grass").Checked);
			Assert.Equal("French", comboBoxes[0].Text);
			Assert.Equal("0.4", textBoxes[0].Text);

			checkBoxes.Single(box => box.Text == "Enable Grass").Checked = true;
			// Index 2 of the second combo box is saved as LoginType=steam.
			comboBoxes[1].SelectedIndex = 2;
			textBoxes[1].Text = "1.5";
			// The expected file shows that the non-numeric "far" writes no entry.
			textBoxes[2].Text = "far";

			// Each control change is written to the file at once, without any separate save step.
			Assert.Equal(new[] { "[ESO_General]", "Language=fr", "LoginType=steam", "[ESO_Graphics]", "EnableFog=1", "ObjectDrawDistanceMin=0.4", "EnableGrass=1", "ObjectDrawDistanceMax=1.5" }, File.ReadAllLines(Program.SettingsFile));
		}

		[Theory]
		[InlineData("xigncode_tw_live", " (Taiwan)", typeof(TreeOfSaviorTaiwanLogin))]
		[InlineData("xigncode_jp_live", " (Japan)", typeof(TreeOfSaviorJapanLogin))]
		[InlineData("xigncode_thi_live", " (Thailand)", null)]
		[InlineData(null, " (Steam)", null)]
		public void TosEditionFollowsItsFolder(string editionFolder, string affix, Type form)
		{
			string installed = Install("Tree of Savior", "release/Client_tos.exe");
			// The edition subfolder under release selects the title affix and login form; with
			// none, the affix is " (Steam)" and there is no main form.
			if (editionFolder != null) Directory.CreateDirectory(Path.Combine(installed, "release", editionFolder));

			HookContext tos = new ContextList().GetContextByName("TOS");
			Assert.Equal(affix, tos.TitleAffix);
			Assert.Equal(form, tos.MainForm?.GetType());
		}

		[Theory]
		[InlineData(true)]
		[InlineData(false)]
		public void Ms2IsFoundThroughThePublisherDatabase(bool listed)
		{
			string game = Path.Combine(folder, "MapleStory 2");
			Directory.CreateDirectory(Path.Combine(folder, "NexonLauncher"));
			Directory.CreateDirectory(game);
			File.Copy(Path.Combine(Root, "stubs", "game"), Path.Combine(game, "MapleStory2.exe"));
			// A JSON list with an unrelated entry and, when listed is true, an entry whose
			// installPath points at the game folder.
			File.WriteAllText(Path.Combine(folder, "NexonLauncher", "installed-apps.db"), "{\"installedApps\":{\"1\":{\"name\":\"other\",\"installPath\":\"/other\"}" +
				(listed ? ",\"2\":{\"name\":\"maplestory2\",\"installPath\":\"" + game + "\"}" : "") + "}}");
			string config = Environment.GetEnvironmentVariable("XDG_CONFIG_HOME");
			// The environment variable is set for the whole process, so the finally block restores
			// it even if an assertion fails.
			Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", folder);
			try
			{
				HookContext ms2 = new ContextList().GetContextByName("MS2");
				Assert.Equal(listed, ms2.IsInstalled);
				// The directory comes back with a trailing backslash added to the listed path.
				Assert.Equal(listed ? game + "\\" : null, ms2.ProcessDirectory);
			}
			finally
			{
				Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", config);
			}
		}

		[Fact]
		public void FfxivSignsInWithTheLoginService()
		{
			// Binding to port 0 lets the system pick a free port, which is then released for the
			// server to use.
			var free = new TcpListener(IPAddress.Loopback, 0);
			free.Start();
			int port = ((IPEndPoint)free.LocalEndpoint).Port;
			free.Stop();
			// The script takes the port, the game version it accepts, an account, a password and a
			// one-time code.
			var server = Process.Start(new ProcessStartInfo("python3", $"\"{Path.Combine(Root, "stubs", "ffxiv-login")}\" {port} 2026.12.01.0000.0000 alice secret 123456") { UseShellExecute = false });
			try
			{
				// Up to 50 failed connects, 100 ms apart, are retried; after that the filter no
				// longer matches and the SocketException fails the test.
				for (int i = 0; ; i++)
				{
					try { new TcpClient("127.0.0.1", port).Close(); break; }
					catch (SocketException) when (i < 50) { Thread.Sleep(100); }
				}
				NativeMethods.SetSetting("FFXIV_General", "LoginServer", $"http://127.0.0.1:{port}", Program.SettingsFile);
				string version = Path.Combine(Install("FINAL FANTASY XIV ONLINE", "game/ffxiv_dx11.exe"), "game", "ffxivgame.ver");
				// The local version file must match the version the server was started with.
				File.WriteAllText(version, "2026.12.01.0000.0000");
				var ffxiv = (FFXIVContext)new ContextList().GetContextByName("FFXIV");
				Assert.IsType<FFXIVLoginForm>(ffxiv.MainForm);

				var login = ffxiv.ValidateUser("alice", "secret", "123456");
				Assert.True(login.LoggedIn);
				// A successful sign-in gives a 56-character lowercase hex session id.
				Assert.Matches("^[0-9a-f]{56}$", login.SessionId);

				login = ffxiv.ValidateUser("alice", "wrong", "123456");
				Assert.False(login.LoggedIn);
				// The server's rejection text is placed into the resource's message format.
				Assert.Equal(string.Format(Properties.Resources.MessageBox_Authentication_FFXIV_Invalid_Details, "ID or password is incorrect."), login.ErrorMessage);

				// An older local version makes the next sign-in fail with the version error.
				File.WriteAllText(version, "2026.01.01.0000.0000");
				Assert.Equal(Properties.Resources.MessageBox_Authentication_Version_Error, ffxiv.ValidateUser("alice", "secret", "123456").ErrorMessage);
			}
			finally
			{
				// Killed in finally, so the server process does not outlive a failed test.
				server.Kill();
			}
		}
	}
}
