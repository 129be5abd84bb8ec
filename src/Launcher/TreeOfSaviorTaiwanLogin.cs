/*
 * Drives the portal sign-in dialog: a panel with two buttons sits over an embedded browser, and
 * either button sends the browser to a portal page and hides the choices. Once the browser reaches
 * a real host the panel is hidden so the user can sign in in the page itself. Every completed
 * HTTPS page is searched for a byte key and a hex-encoded command between text markers. The first
 * decoded command that names the game executable has its arguments appended to the shared context,
 * the game is started and the dialog closes with OK.
 */
using System;
using System.Diagnostics;
using System.Linq;
using System.Text;
using System.Windows.Forms;

using CompactHelper;

namespace Launcher
{
	public partial class TreeOfSaviorTaiwanLogin : Form
	{
		#region ### Fields ###

		private readonly TOSContext _context;

		/// <summary>
		/// Ensures the game is launched at most once, because DocumentCompleted fires for every
		/// page and frame and a later page can carry the same command.
		/// </summary>
		private bool hasRun = false;

		#endregion

		public TreeOfSaviorTaiwanLogin(TOSContext context)
		{
			this.InitializeComponent();
			this._context = context;
		}

		#region ### Events ###

		/// <summary>
		/// Handles the DocumentCompleted event of the tosTaiwanBrowser control.
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">The <see cref="WebBrowserDocumentCompletedEventArgs"/> instance containing the event data.</param>
		private void tosTaiwanBrowser_DocumentCompleted(object sender, WebBrowserDocumentCompletedEventArgs e)
		{
			// Only HTTPS documents are parsed, so the blank initial page and any non-secure pages
			// are ignored.
			if (e.Url == null || e.Url.Scheme != Uri.UriSchemeHttps)
				return;

			// Any failure here is swallowed and treated as a page without a command: a missing
			// marker (split[1] out of range), a key that is not a number or is above 255, or an
			// odd-length hex string.
			try
			{
				//Split byte xor key off
				string[] split = this.tosTaiwanBrowser.DocumentText.Split(new string[] { "GAND" }, StringSplitOptions.RemoveEmptyEntries);
				// split[1] is the text after the first marker, up to the next marker or the end of
				// the text; with RemoveEmptyEntries, a document that starts with the marker shifts
				// this by one. Colons become spaces so Trim can strip them, e.g. ":42" becomes
				// "42" and then the byte 42; anything else left beside the number makes ToByte
				// throw.
				split[1] = split[1].Replace(':', ' ');
				byte xorValue = Convert.ToByte(split[1].Trim());
						
				//Split and clean encrypted command line
				split = this.tosTaiwanBrowser.DocumentText.Split(new string[] { "GAFE" }, StringSplitOptions.RemoveEmptyEntries);
				split[1] = split[1].Replace(':', ' ');
				string encrypted = split[1].Trim();
						
				//Decrypt command line
				var encryptedData = Enumerable.Range(0, encrypted.Length).Where(x => x % 2 == 0).Select(x => Convert.ToByte(encrypted.Substring(x, 2), 16)).ToArray();
				// Xors each byte with the key, e.g. 0x0A ^ 42 = 0x20, before the bytes are read as
				// ASCII.
				for (int i = 0; i < encryptedData.Length; i++)
				    encryptedData[i] ^= xorValue;
				string command = Encoding.ASCII.GetString(encryptedData);
				
				// The match needs the trailing space, so only a command that has arguments after
				// the executable path is accepted.
				if (command.Contains("release/patch/tos.exe ") && !hasRun)
				{
					// Set before stopping the browser and running, so events raised during those
					// calls cannot start a second launch.
					hasRun = true;
					
					//Stop loader
					this.tosTaiwanBrowser.Stop();
					
					// Append command line args from command
					this._context.Arguments += command.Replace("release/patch/tos.exe ", "");
					
					//Launch game
					this._context.Run();
					
					// Setting DialogResult on a modal form closes it and returns OK to the caller.
					this.DialogResult = DialogResult.OK;
				}
			}
			catch (Exception) { /*Just means we don't have a command line yet*/ }
		}

		/// <summary>
		/// Handles the Click event of the loginButton control.
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
		private void loginButton_Click(object sender, EventArgs e)
		{
			// Sends the browser to GameStart; the DocumentCompleted scan then checks each page
			// that loads.
			this.tosTaiwanBrowser.Navigate(new Uri("https://tos.x2game.com.tw/Portal/GameStart"));
			this.loadingLabel.Visible = true;
			this.loginLabel.Visible = false;
			this.loginButton.Visible = false;
			this.changeButton.Visible = false;
			this.changeLabel.Visible = false;
		}

		/// <summary>
		/// Handles the Click event of the changeButton control.
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
		private void changeButton_Click(object sender, EventArgs e)
		{
			// Same as login except the browser goes to the portal's Logout path; the same scan
			// applies to whatever pages follow.
			this.tosTaiwanBrowser.Navigate(new Uri("https://tos.x2game.com.tw/Portal/Logout"));
			this.loadingLabel.Visible = true;
			this.loginLabel.Visible = false;
			this.loginButton.Visible = false;
			this.changeButton.Visible = false;
			this.changeLabel.Visible = false;
		}

		/// <summary>
		/// Handles the Navigated event of the tosTaiwanBrowser control.
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">The <see cref="WebBrowserNavigatedEventArgs"/> instance containing the event data.</param>
		private void tosTaiwanBrowser_Navigated(object sender, WebBrowserNavigatedEventArgs e)
		{
			// The designer sets an empty relative Url, which has an empty Host, so the panel stays
			// up until a real portal page arrives.
			if (this.tosTaiwanBrowser.Url.Host == "")
				return;

			this.loginPanel.Hide();
		}

		/// <summary>
		/// Handles the Shown event of the TreeOfSaviorTaiwanLogin control.
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
		private void TreeOfSaviorTaiwanLogin_Shown(object sender, EventArgs e)
		{
			// A relaunched process signs in without a click; otherwise the login button gets focus
			// so Enter activates it.
			if (ExtProcess.HasRelaunched(Process.GetCurrentProcess()))
			{
				this.loginButton_Click(sender, e);
			}
			else
				this.loginButton.Select();
		}

		#endregion
	}
}
