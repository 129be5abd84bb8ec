/*
 * A settings page that lays its controls out in rows. Each control shows the value stored under its
 * section and key in Program.SettingsFile and writes a change back at once.
 */
using System;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using CompactHelper;

namespace Launcher
{
	public class SettingsTabPage : TabPage
	{
		private const int Spacing = 6;
		private const int RowHeight = 26;
		private const int LabelWidth = 110;
		private Point next = new Point(Spacing, Spacing);

		public SettingsTabPage(string title) : base(title)
		{
			AutoScroll = true;
		}

		private T Place<T>(T control) where T : Control
		{
			control.Location = next;
			Controls.Add(control);
			next.X += control.Width + Spacing;
			return control;
		}

		public void NewLine()
		{
			next = new Point(Spacing, next.Y + RowHeight);
		}

		public Label AddLabel(string text, string description)
		{
			var label = Place(new Label { Text = text, Width = LabelWidth, TextAlign = ContentAlignment.MiddleLeft });
			label.AddTooltip(text, description);
			return label;
		}

		/// <summary>
		/// Stores 1 when ticked and 0 when not.
		/// </summary>
		public CheckBox AddCheckBox(string text, string section, string key, string description)
		{
			var checkBox = new CheckBox { Text = text, AutoSize = true };
			checkBox.Checked = NativeMethods.GetSetting(section, key, Program.SettingsFile, typeof(int), 0) != 0;
			checkBox.CheckedChanged += (sender, e) => NativeMethods.SetSetting(section, key, checkBox.Checked ? 1 : 0, Program.SettingsFile);
			checkBox.AddTooltip(text, description);
			return Place(checkBox);
		}

		/// <summary>
		/// Shows the labels and stores the value of the same index.
		/// </summary>
		public ComboBox AddComboBox(string[] values, string[] labels, string section, string key)
		{
			var comboBox = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Width = 120 };
			comboBox.Items.AddRange(labels);
			comboBox.SelectedIndex = Math.Max(0, Array.IndexOf(values, (string)NativeMethods.GetSetting(section, key, Program.SettingsFile, typeof(string), values[0])));
			comboBox.SelectedIndexChanged += (sender, e) => NativeMethods.SetSetting(section, key, values[comboBox.SelectedIndex], Program.SettingsFile);
			return Place(comboBox);
		}

		/// <summary>
		/// Stores the text only when it converts to the type.
		/// </summary>
		public TextBox AddTextBox(string section, string key, Type type)
		{
			var textBox = new TextBox { Width = 120 };
			textBox.Text = Convert.ToString(NativeMethods.GetSetting(section, key, Program.SettingsFile, type, ""), CultureInfo.InvariantCulture);
			textBox.TextChanged += (sender, e) =>
			{
				try
				{
					NativeMethods.SetSetting(section, key, Convert.ChangeType(textBox.Text, type, CultureInfo.InvariantCulture), Program.SettingsFile);
				}
				catch (Exception) { }
			};
			return Place(textBox);
		}
	}
}
