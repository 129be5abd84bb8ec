/*
 * Builds an installed game's context in a fixed order: first the menu action, then the settings
 * tab, then the regional edition. The menu action asks the user to confirm, then deletes the
 * game's XML settings files and chat config files from ProcessDirectory and reports how many were
 * removed. The edition is picked from which subfolder exists under ProcessDirectory. For two of
 * the editions, MainForm is replaced by a browser login form that receives this context.
 */
using CompactHelper;
using Launcher.Properties;
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;

namespace Launcher
{
    public class TOSContext : HookContext
    {
        protected sealed override void SetupSettingsTab()
        {
            base.SetupSettingsTab();
        }

        protected void SetupMenu()
        {
            var xmlFixMenuItem = new ToolStripMenuItem("Fix XML Bug");
            xmlFixMenuItem.Click += (sender, e) =>
            {
                // No is the default button, so pressing Enter cancels the action. counter counts
                // only the files that were actually deleted.
                var action = MessageBox.Show(Resources.MessageBox_TOS_XMLFix, Resources.MessageBox_Title, MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button2);
                int counter = 0;

                if (action != DialogResult.Yes)
                    return;

                var items = new ListCollection<string>();
                items.Add("uilayout.xml");
                items.Add("user.xml");
                items.Add("user_c.xml");
                items.Add("serverlist_recent.xml");

                // Builds full paths under ProcessDirectory and skips files that don't exist, so a
                // missing file neither fails nor adds to the count.
                foreach (var item in items.Select((fileItem) => { return ProcessDirectory + "\\" + fileItem; }).Where(File.Exists))
                {
                    // If a delete fails, for example because the file is locked, the exception is
                    // swallowed and the remaining files are still tried.
                    try
                    {
                        File.Delete(item);
                        counter++;
                    }
                    catch (System.Exception) { }
                }

                var chatDirectory = new DirectoryInfo(ProcessDirectory);

                // Per-chat settings files matching chat_config_*.xml are removed by the same rules
                // and add to the same counter.
                foreach (var chatConfig in chatDirectory.EnumerateFiles("chat_config_*.xml"))
                {
                    try
                    {
                        chatConfig.Delete();
                        counter++;
                    }
                    catch (System.Exception) { }
                }

                // For example, deleting user.xml and two chat config files gives counter 3 and the
                // count message. If nothing was deleted, the zero message is shown instead.
                MessageBox.Show(counter > 0 ? string.Format(Resources.MessageBox_TOS_XMLFix_Count, counter) : Resources.MessageBox_TOS_XMLFix_Zero, Resources.MessageBox_Title, MessageBoxButtons.OK, MessageBoxIcon.Information, MessageBoxDefaultButton.Button1);
            };
            Menu.Items.Add(new ToolStripSeparator());
            Menu.Items.Add(xmlFixMenuItem);
            Menu.PerformLayout();
        }

        public TOSContext(string name, string title, string[] uninstallDisplay, string[] executables, string arguments, HookType hookMode, Form mainForm, int steamId = 0, FeatureFlags flags = FeatureFlags.None, bool hasTabPage = true) : base(name, title, uninstallDisplay, executables, arguments, hookMode, mainForm, steamId, flags, hasTabPage)
        {
            // A game that isn't installed gets no menu action, no settings tab and no edition
            // detection, and its TitleAffix is left unset.
            if (!IsInstalled)
                return;

            SetupMenu();

            if (HasTabPage)
                SetupSettingsTab();

            // The folders are checked in order: Taiwan, then Japan, then Thailand. If several
            // exist, the first match wins. If none exists, the last branch's affix is used.
            if (Directory.Exists(Path.Combine(ProcessDirectory, "xigncode_tw_live\\")))
            {
                TitleAffix = " (Taiwan)";
                // Only the Taiwan and Japan editions route their launch through a login form.
                // Thailand and the fallback edition keep the existing MainForm.
                MainForm = new TreeOfSaviorTaiwanLogin(this);
            }
            else if (Directory.Exists(Path.Combine(ProcessDirectory, "xigncode_jp_live\\")))
            {
                TitleAffix = " (Japan)";
                MainForm = new TreeOfSaviorJapanLogin(this);
            }
            else
            if (Directory.Exists(Path.Combine(ProcessDirectory, "xigncode_thi_live\\")))
            {
                TitleAffix = " (Thailand)";
            }
            else
            {
                TitleAffix = " (Steam)";
            }
        }

        protected override bool OnRelaunch()
        {
            Run();

            return true;
        }
    }
}
