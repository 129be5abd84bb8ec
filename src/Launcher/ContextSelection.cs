/*
 * The main window: the installed games, a Start button (or a double-click) that starts the chosen
 * one, a right-click that shows its menu, and a Settings button.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using CompactHelper;
using Launcher.Properties;

namespace Launcher
{
	public class ContextSelection : Form
	{
		private readonly ListBox contextList = new ListBox { Dock = DockStyle.Fill, IntegralHeight = false };
		private ListCollection<HookContext> installed = new ListCollection<HookContext>();

		public ContextSelection()
		{
			Text = "Launcher";
			ClientSize = new Size(300, 260);
			StartPosition = FormStartPosition.CenterScreen;

			var buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, Height = 36, FlowDirection = FlowDirection.RightToLeft };
			var startButton = new Button { Text = "&Start" };
			var settingsButton = new Button { Text = "S&ettings" };
			startButton.Click += (sender, e) => StartSelected();
			settingsButton.Click += (sender, e) => Program.SettingsForm.ShowDialog(this);
			buttons.Controls.Add(startButton);
			buttons.Controls.Add(settingsButton);

			contextList.DoubleClick += (sender, e) => StartSelected();
			contextList.MouseUp += ContextListMouseUp;

			Controls.Add(contextList);
			Controls.Add(buttons);
			AcceptButton = startButton;
		}

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);
			installed = new ListCollection<HookContext>(Program.Contexts.Where(context => context.IsInstalled));
			contextList.Items.AddRange(installed.Select(context => context.Title + context.TitleAffix).ToArray());
		}

		protected override void OnShown(EventArgs e)
		{
			base.OnShown(e);
			if (Program.Warnings.Count > 0)
				MessageBox.Show(string.Join(Environment.NewLine, Program.Warnings), Resources.MessageBox_Title_Error, MessageBoxButtons.OK, MessageBoxIcon.Warning);
		}

		private void StartSelected()
		{
			HookContext context = installed[contextList.SelectedIndex];
			if (context == null)
			{
				MessageBox.Show(Resources.MessageBox_Context_Invalid, Resources.MessageBox_Title_Error, MessageBoxButtons.OK, MessageBoxIcon.Error);
				return;
			}

			Program.Context = context.Name;
			context.Start();
		}

		private void ContextListMouseUp(object sender, MouseEventArgs e)
		{
			if (e.Button != MouseButtons.Right) return;

			contextList.SelectedIndex = contextList.IndexFromPoint(e.Location);
			installed[contextList.SelectedIndex]?.Menu.Show(contextList, e.Location);
		}
	}
}
