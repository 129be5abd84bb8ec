/*
 * A label, usually with an image, that opens its Url when clicked.
 */
using System;
using System.Diagnostics;
using System.Windows.Forms;

namespace CompactHelper.Forms
{
	public class LinkLabel : Label
	{
		public string Url { get; set; }

		protected override void OnClick(EventArgs e)
		{
			base.OnClick(e);
			if (!string.IsNullOrEmpty(Url)) Process.Start(Url);
		}
	}
}
