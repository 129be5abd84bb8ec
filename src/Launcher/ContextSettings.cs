/*
 * The settings window: one tab page for each game that has settings.
 */
using System.Drawing;
using System.Windows.Forms;
using CompactHelper;

namespace Launcher
{
	public class ContextSettings : Form
	{
		public TabControl SettingsTabs = new TabControl { Dock = DockStyle.Fill };

		public ContextSettings()
		{
			Text = "Settings";
			ClientSize = new Size(420, 520);
			StartPosition = FormStartPosition.CenterParent;
			Controls.Add(SettingsTabs);
		}

		public static void AddTabPage(TabControl tabControl, TabPage tabPage)
		{
			tabControl.SafeInvoke(() => tabControl.TabPages.Add(tabPage));
		}
	}
}
