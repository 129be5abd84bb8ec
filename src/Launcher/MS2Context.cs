/*
 * Finds the game's install folder by reading the publisher launcher's installed-apps database, a
 * JSON file under the user's roaming application data. If a matching entry is found, it sets the
 * executable name and the folder. Relaunching just calls the base Run again.
 */
using System.IO;
using System.Web;
using CompactHelper;

namespace Launcher
{
    public class MS2Context : HookContext
    {
        protected sealed override void SetupSettingsTab()
        {
            base.SetupSettingsTab();
        }

        public MS2Context(string name, string title, string[] uninstallDisplay, string[] executables, string arguments, HookType hookMode, System.Windows.Forms.Form mainForm, int steamId = 0, FeatureFlags flags = FeatureFlags.None, bool hasTabPage = true) : base(name, title, uninstallDisplay, executables, arguments, hookMode, mainForm, steamId, flags, hasTabPage)
        {
            dynamic json = null;
            var path = System.Environment.GetFolderPath(System.Environment.SpecialFolder.ApplicationData) + "\\NexonLauncher\\installed-apps.db";

            // If the database is missing, ProcessExecutable and ProcessDirectory keep whatever the
            // base constructor set.
            if (!File.Exists(path))
                return;

            using (var stream = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            {
                json = DynamicJson.Parse(stream);

                foreach (var installedApp in json.installedApps)
                {
                    // Each entry's Value is turned back into text and parsed again, so its name
                    // and installPath can be read as dynamic members.
                    var installed = DynamicJson.Parse(installedApp.Value.ToString());

                    if (installed.name == "maplestory2")
                    {
                        ProcessExecutable = "MapleStory2.exe";
                        // Only the first matching entry is used. Its path gets a trailing
                        // backslash, so "C:\Games\X" becomes "C:\Games\X\".
                        ProcessDirectory = string.Format("{0}\\", installed.installPath);
                        break;
                    }
                }
            }
        }

        protected override bool OnRelaunch()
        {
            Run();

            return true;
        }
    }
}
