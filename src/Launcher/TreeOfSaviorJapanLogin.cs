/*
 * Shows a dialog with an embedded browser that opens the Japanese login page. The loading panel is
 * hidden once a page with a host has navigated. After each page finishes loading, the page's
 * cookies are read through the native InternetGetCookie call. When a cookie named NPP with more
 * than 10 characters appears, its URL-decoded value is appended to the context's Arguments. The
 * game is then started through Run and the dialog closes with OK. hasRun ensures this happens at
 * most once.
 */
using System;
using System.Net;
using System.Text;
using System.Windows.Forms;
using System.Web;
using CompactHelper;

namespace Launcher
{
    public class TreeOfSaviorJapanLogin : Form
    {
        private readonly TOSContext _context;
        private bool hasRun = false;

        private System.ComponentModel.IContainer components = null;
        private WebBrowser tosBrowser;
        private Panel loginPanel;
        private Label loadingLabel;

        public TreeOfSaviorJapanLogin(TOSContext context)
        {
            InitializeComponent();
            _context = context;
        }

        private void tosBrowser_DocumentCompleted(object sender, WebBrowserDocumentCompletedEventArgs e)
        {
            int size = 256;
            var cookieData = new StringBuilder(size);

            // The first call uses a buffer of 256 characters. If it fails, the size returned by
            // ref becomes the new buffer capacity and the call is retried once. If it fails again,
            // or size is negative, the page is ignored.
            if (!NativeMethods.InternetGetCookie(tosBrowser.Url.ToString(), null, cookieData, ref size))
            {
                if (size < 0)
                    return;

                cookieData = new StringBuilder(size);
                if (!NativeMethods.InternetGetCookie(tosBrowser.Url.ToString(), null, cookieData, ref size))
                {
                    return;
                }
            }

            if (cookieData.Length > 0)
            {
                var cookies = new CookieContainer();
                // SetCookies splits cookies on commas, so the semicolon-separated cookie string is
                // converted to commas first.
                cookies.SetCookies(tosBrowser.Url, cookieData.ToString().Replace(';', ','));

                foreach (Cookie item in cookies.GetCookies(tosBrowser.Url))
                {
                    if (item.Name == "NPP" && item.Value.Length > 10 && !hasRun)
                    {
                        hasRun = true;
                        tosBrowser.Stop();

                        _context.Arguments += HttpUtility.UrlDecode(item.Value);

                        _context.Run();

                        DialogResult = DialogResult.OK;
                        break;
                    }
                }
            }            
        }

        private void tosBrowser_Navigated(object sender, WebBrowserNavigatedEventArgs e)
        {
            // A navigation with an empty host leaves the loading panel showing. The first
            // navigation with a host reveals the browser behind the panel.
            if (tosBrowser.Url.Host == "")
                return;

            loginPanel.Hide();
        }

        private void TreeOfSaviorJapanLogin_Shown(object sender, EventArgs e)
        {
            tosBrowser.Navigate(new Uri("https://login.nexon.co.jp/login/?gm=tos"));
            loadingLabel.Visible = true;
        }

        private void loginPanel_Paint(object sender, PaintEventArgs e)
        {

        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
                components.Dispose();

            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            var resources = new System.ComponentModel.ComponentResourceManager(typeof(TreeOfSaviorJapanLogin));
            tosBrowser = new WebBrowser();
            loginPanel = new Panel();
            loadingLabel = new Label();
            loginPanel.SuspendLayout();
            SuspendLayout();

            tosBrowser.AllowWebBrowserDrop = false;
            tosBrowser.IsWebBrowserContextMenuEnabled = false;
            tosBrowser.Location = new System.Drawing.Point(-200, -325);
            tosBrowser.MinimumSize = new System.Drawing.Size(20, 20);
            tosBrowser.Name = "tosBrowser";
            tosBrowser.ScriptErrorsSuppressed = true;
            tosBrowser.ScrollBarsEnabled = false;
            tosBrowser.Size = new System.Drawing.Size(891, 834);
            tosBrowser.TabIndex = 0;
            tosBrowser.Url = new Uri("", UriKind.Relative);
            tosBrowser.WebBrowserShortcutsEnabled = false;
            tosBrowser.DocumentCompleted += tosBrowser_DocumentCompleted;
            tosBrowser.Navigated += tosBrowser_Navigated;

            loginPanel.Controls.Add(loadingLabel);
            loginPanel.Dock = DockStyle.Fill;
            loginPanel.Location = new System.Drawing.Point(0, 0);
            loginPanel.Name = "loginPanel";
            loginPanel.Size = new System.Drawing.Size(494, 275);
            loginPanel.TabIndex = 1;
            loginPanel.Paint += loginPanel_Paint;

            loadingLabel.Font = new System.Drawing.Font("Verdana", 8.25f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
            loadingLabel.Image = (System.Drawing.Image)resources.GetObject("loadingLabel.Image");
            loadingLabel.Location = new System.Drawing.Point(4, 88);
            loadingLabel.Name = "loadingLabel";
            loadingLabel.Size = new System.Drawing.Size(487, 49);
            loadingLabel.TabIndex = 4;
            loadingLabel.Text = "Loading page, please wait...";
            loadingLabel.TextAlign = System.Drawing.ContentAlignment.BottomCenter;
            loadingLabel.Visible = false;

            AutoScaleDimensions = new System.Drawing.SizeF(6f, 13f);
            AutoScaleMode = AutoScaleMode.Font;
            ClientSize = new System.Drawing.Size(494, 275);
            Controls.Add(loginPanel);
            Controls.Add(tosBrowser);
            Font = new System.Drawing.Font("Tahoma", 8.25f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            Icon = (System.Drawing.Icon)resources.GetObject("$this.Icon");
            MaximizeBox = false;
            Name = "TreeOfSaviorJapanLogin";
            StartPosition = FormStartPosition.CenterParent;
            Text = "Tree of Savior - Login";
            Shown += TreeOfSaviorJapanLogin_Shown;
            loginPanel.ResumeLayout(false);
            ResumeLayout(false);
        }
    }
}
