using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

using CompactHelper;

namespace Launcher
{
	partial class TreeOfSaviorTaiwanLogin
	{
		/// <summary>
		/// Required field for Windows Form Designer support
		/// </summary>
		private IContainer components;
		private WebBrowser tosTaiwanBrowser;
		private Panel loginPanel;
		private Label changeLabel;
		private Label loginLabel;
		private Button changeButton;
		private Button loginButton;
		private Label loadingLabel;

		protected override void Dispose(bool disposing)
		{
			if (disposing && (this.components != null)) { this.components.Dispose(); }
			base.Dispose(disposing);
		}
		
		/// <summary>
		/// This method is required for Windows Forms designer support.
		/// Do not change the method contents inside the source code editor. The Forms designer might
		/// not be able to load this method if it was changed manually.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(TreeOfSaviorTaiwanLogin));
			this.tosTaiwanBrowser = new System.Windows.Forms.WebBrowser();
			this.loginPanel = new System.Windows.Forms.Panel();
			this.loadingLabel = new System.Windows.Forms.Label();
			this.changeLabel = new System.Windows.Forms.Label();
			this.loginLabel = new System.Windows.Forms.Label();
			this.changeButton = new System.Windows.Forms.Button();
			this.loginButton = new System.Windows.Forms.Button();
			this.loginPanel.SuspendLayout();
			this.SuspendLayout();
			// 
			// tosTaiwanBrowser
			// 
			this.tosTaiwanBrowser.IsWebBrowserContextMenuEnabled = false;
			this.tosTaiwanBrowser.Location = new System.Drawing.Point(-8, -12);
			this.tosTaiwanBrowser.MinimumSize = new System.Drawing.Size(20, 20);
			this.tosTaiwanBrowser.Name = "tosTaiwanBrowser";
			this.tosTaiwanBrowser.ScriptErrorsSuppressed = true;
			this.tosTaiwanBrowser.ScrollBarsEnabled = false;
			this.tosTaiwanBrowser.Size = new System.Drawing.Size(715, 639);
			this.tosTaiwanBrowser.TabIndex = 0;
			this.tosTaiwanBrowser.Url = new System.Uri("", System.UriKind.Relative);
			this.tosTaiwanBrowser.DocumentCompleted += new System.Windows.Forms.WebBrowserDocumentCompletedEventHandler(this.tosTaiwanBrowser_DocumentCompleted);
			this.tosTaiwanBrowser.Navigated += new System.Windows.Forms.WebBrowserNavigatedEventHandler(this.tosTaiwanBrowser_Navigated);
			// 
			// loginPanel
			// 
			this.loginPanel.Controls.Add(this.loadingLabel);
			this.loginPanel.Controls.Add(this.changeLabel);
			this.loginPanel.Controls.Add(this.loginLabel);
			this.loginPanel.Controls.Add(this.changeButton);
			this.loginPanel.Controls.Add(this.loginButton);
			this.loginPanel.Dock = System.Windows.Forms.DockStyle.Fill;
			this.loginPanel.Location = new System.Drawing.Point(0, 0);
			this.loginPanel.Name = "loginPanel";
			this.loginPanel.Size = new System.Drawing.Size(584, 583);
			this.loginPanel.TabIndex = 1;
			// 
			// loadingLabel
			// 
			this.loadingLabel.BackColor = System.Drawing.SystemColors.Control;
			this.loadingLabel.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.loadingLabel.Image = ((System.Drawing.Image)(resources.GetObject("loadingLabel.Image")));
			this.loadingLabel.Location = new System.Drawing.Point(3, 236);
			this.loadingLabel.Name = "loadingLabel";
			this.loadingLabel.Size = new System.Drawing.Size(578, 56);
			this.loadingLabel.TabIndex = 4;
			this.loadingLabel.Text = "Loading page, please wait...";
			this.loadingLabel.TextAlign = System.Drawing.ContentAlignment.BottomCenter;
			this.loadingLabel.Visible = false;
			// 
			// changeLabel
			// 
			this.changeLabel.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.changeLabel.Location = new System.Drawing.Point(319, 269);
			this.changeLabel.Name = "changeLabel";
			this.changeLabel.Size = new System.Drawing.Size(209, 53);
			this.changeLabel.TabIndex = 3;
			this.changeLabel.Text = "Select this if you\'re already logged in and want to change accounts.";
			// 
			// loginLabel
			// 
			this.loginLabel.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.loginLabel.Location = new System.Drawing.Point(43, 269);
			this.loginLabel.Name = "loginLabel";
			this.loginLabel.Size = new System.Drawing.Size(236, 53);
			this.loginLabel.TabIndex = 2;
			this.loginLabel.Text = "Select this if you want to login or launch using your previously used account.";
			// 
			// changeButton
			// 
			this.changeButton.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.changeButton.Location = new System.Drawing.Point(361, 226);
			this.changeButton.Name = "changeButton";
			this.changeButton.Size = new System.Drawing.Size(120, 40);
			this.changeButton.TabIndex = 1;
			this.changeButton.Text = "&Change Account";
			this.changeButton.UseVisualStyleBackColor = true;
			this.changeButton.Click += new System.EventHandler(this.changeButton_Click);
			// 
			// loginButton
			// 
			this.loginButton.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.loginButton.Location = new System.Drawing.Point(97, 226);
			this.loginButton.Name = "loginButton";
			this.loginButton.Size = new System.Drawing.Size(120, 40);
			this.loginButton.TabIndex = 0;
			this.loginButton.Text = "&Launch / Login";
			this.loginButton.UseVisualStyleBackColor = true;
			this.loginButton.Click += new System.EventHandler(this.loginButton_Click);
			// 
			// TreeOfSaviorTaiwanLogin
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(584, 583);
			this.Controls.Add(this.loginPanel);
			this.Controls.Add(this.tosTaiwanBrowser);
			this.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MaximizeBox = false;
			this.Name = "TreeOfSaviorTaiwanLogin";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Tree of Savior - Login";
			this.Shown += new System.EventHandler(this.TreeOfSaviorTaiwanLogin_Shown);
			this.loginPanel.ResumeLayout(false);
			this.ResumeLayout(false);
		}
	}
}
