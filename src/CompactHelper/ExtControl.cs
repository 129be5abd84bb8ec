/*
 * Control extensions that run a UI update on the control's own thread and attach an info tooltip
 * that shows next to the cursor on hover.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace CompactHelper
{
	public static class ExtControl
	{
		public static void SafeInvoke(this Control uiElement, Action updater, bool forceSynchronous = false)
		{
			if (uiElement == null) {  throw new ArgumentNullException(); }

			if (uiElement.InvokeRequired)
			{
				if (forceSynchronous)
				{
					// Re-enters SafeInvoke on the UI thread so the IsDisposed check runs there;
					// Invoke waits for the update, while BeginInvoke queues it and returns.
					uiElement.Invoke((Action)delegate { uiElement.SafeInvoke(updater, forceSynchronous); });
				}
				else
				{
					uiElement.BeginInvoke((Action)delegate { uiElement.SafeInvoke(updater, forceSynchronous); });
				}
			}
			else
			{
				if (uiElement.IsDisposed) { return; }

				updater();
			}
		}

		public static void AddTooltip(this Control control, string title, string description)
		{
			// An empty description adds no tooltip.
			if (description.Length <= 0 || control == null) { return; }

			ToolTip labelTip = new ToolTip();
			labelTip.ToolTipTitle = title;
			labelTip.ToolTipIcon = ToolTipIcon.Info;
			labelTip.UseAnimation = true;
			labelTip.SetToolTip(control, description);
			// Shows the tooltip 8 px right of and 4 px below the cursor, converted to the
			// control's client coordinates.
			control.MouseHover += delegate { labelTip.Show(labelTip.GetToolTip(control), control, control.PointToClient(new Point(Cursor.Position.X + 8, Cursor.Position.Y + 4))); };
			control.MouseLeave += delegate { labelTip.Hide(control); };
		}
	}
}
