/*
 * A borderless login window that collects a user name, password and one-time code and hands them
 * to the shared context to check and start the game. OnShown restores saved details. Each text
 * change writes the user name, and a password encoded with Encrypt64, to application settings at
 * once. The Enter key moves focus forward and can fire StartButtonClick. StartButtonClick saves
 * the settings, locks the controls and validates. On success it hides the form and runs the game;
 * on failure it shows the error and unlocks the controls.
 */
using CompactHelper;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Launcher
{
    public class FFXIVLoginForm : Form
    {
        /// <summary>
        /// Supplied by the caller and used only in StartButtonClick for ValidateUser, GameVersion,
        /// Arguments and Run.
        /// </summary>
        private readonly FFXIVContext _context;

        private IContainer components;
        private Label UserNameLabel;
        public CompactHelper.Forms.ImageButton StartButton;
        private CompactHelper.Forms.ImageTextBox PasswordTextBox;
        private CompactHelper.Forms.ImageButton ExitButton;
        private CheckBox SaveDetailsCheckbox;
        private CompactHelper.Forms.LinkLabel LodestoneLabel;
        private CompactHelper.Forms.LinkLabel ForumsLabel;
        private CompactHelper.Forms.LinkLabel MogstationLabel;
        private Label PasswordLabel;
        private CompactHelper.Forms.ImageTextBox OneTimeTextBox;
        private Label OneTimeLabel;
        private CompactHelper.Forms.ImageTextBox UserNameTextBox;
        private Label titleLabel;

        protected override CreateParams CreateParams
        {
            get
            {
                // This Win32 extended style makes the window paint itself and its children
                // bottom-to-top with double buffering, which reduces flicker when transparent
                // controls sit over the background image.
                const Int32 WS_EX_COMPOSITED = 0x02000000;
                var cp = base.CreateParams;
                cp.ExStyle |= WS_EX_COMPOSITED;
                return cp;
            }
        }

        public FFXIVLoginForm(FFXIVContext context)
        {
            InitializeComponent();

            _context = context;

            // Handlers go on each wrapper's inner TextBox, so they can only be attached after
            // InitializeComponent has created the controls.
            UserNameTextBox.TextBox.KeyPress += UserNameTextBoxKeyPress;
            UserNameTextBox.TextBox.TextChanged += UserNameTextBoxTextChanged;
            PasswordTextBox.TextBox.KeyPress += PasswordTextBoxKeyPress;
            PasswordTextBox.TextBox.TextChanged += PasswordTextBoxTextChanged;
            OneTimeTextBox.TextBox.KeyPress += OneTimeTextBoxKeyPress;
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            // Only the left button goes on; capture is released before the message is sent to this
            // form's own handle.
            if (e.Button != MouseButtons.Left) return;
            NativeMethods.ReleaseCapture();
            NativeMethods.SendMessage(Handle, 0xa1, 0x02, 0);
        }

        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);

            try
            {
                // Setting Checked raises SaveDetailsCheckboxCheckedChanged, which saves back the
                // same value.
                SaveDetailsCheckbox.Checked = Properties.Settings.Default.FFXIV_SaveDetails;

                if (Properties.Settings.Default.FFXIV_SaveDetails && Properties.Settings.Default.FFXIV_Login_User != "")
                {
                    UserNameTextBox.Text = Properties.Settings.Default.FFXIV_Login_User;

                    if (Properties.Settings.Default.FFXIV_Login_User != "")
                    {
                        // Decrypt64 must get the same key, 84, that Encrypt64 gets elsewhere in
                        // this form. If decoding throws, the catch below wipes the saved user and
                        // password and turns saving off.
                        PasswordTextBox.Text = ExtString.Decrypt64(Properties.Settings.Default.FFXIV_Login_Password, 84);
                    }

                    PasswordTextBox.Focus();
                }
                else
                {
                    UserNameTextBox.Focus();
                }
            }
            catch (Exception)
            {
                Properties.Settings.Default.FFXIV_Login_User = "";
                Properties.Settings.Default.FFXIV_Login_Password = "";
                Properties.Settings.Default.FFXIV_SaveDetails = false;
                Properties.Settings.Default.Save();
            }
        }

        private void UserNameTextBoxKeyPress(object sender, KeyPressEventArgs e)
        {
            // An empty user name leaves Enter unhandled. Otherwise focus moves to the password,
            // and Handled stops the box from treating the key further.
            if (e.KeyChar != '\r' || UserNameTextBox.Text == "") return;
            PasswordTextBox.Focus();
            e.Handled = true;
        }

        private void UserNameTextBoxTextChanged(object sender, EventArgs e)
        {
            try
            {
                // Runs on every keystroke. With the box unchecked it stores an empty string, so
                // the name is kept only while saving is on.
                Properties.Settings.Default.FFXIV_Login_User = SaveDetailsCheckbox.Checked ? UserNameTextBox.Text : "";
                Properties.Settings.Default.Save();
            }
            catch (Exception)
            {
                Properties.Settings.Default.FFXIV_Login_User = "";
                Properties.Settings.Default.Save();
            }
        }

        private void PasswordTextBoxKeyPress(object sender, KeyPressEventArgs e)
        {
            // The checks run in order: an empty user name sends focus back to it, and an empty
            // password leaves the key unhandled. Otherwise the login starts, but only while
            // StartButton is enabled, since StartButtonClick disables it during a login.
            if (e.KeyChar != '\r') return;

            if (UserNameTextBox.Text == "")
            {
                UserNameTextBox.Focus();
                e.Handled = true;
                return;
            }

            if (PasswordTextBox.Text == "") return;
            if (StartButton.Enabled) StartButtonClick(this, new EventArgs());
            e.Handled = true;
        }

        private void PasswordTextBoxTextChanged(object sender, EventArgs e)
        {
            try
            {
                // The key 84 pairs with the Decrypt64 call in OnShown.
                Properties.Settings.Default.FFXIV_Login_Password = SaveDetailsCheckbox.Checked ? ExtString.Encrypt64(PasswordTextBox.Text, 84) : "";
                Properties.Settings.Default.Save();
            }
            catch (Exception)
            {
                Properties.Settings.Default.FFXIV_Login_Password = "";
                Properties.Settings.Default.Save();
            }
        }

        private void OneTimeTextBoxKeyPress(object sender, KeyPressEventArgs e)
        {
            if (e.KeyChar != '\r') return;
            // Unlike the password box, this box submits without checking whether any field is
            // empty.
            if (StartButton.Enabled) StartButtonClick(this, new EventArgs());
            e.Handled = true;
        }

        private void ExitButtonClick(object sender, EventArgs e)
        {
            DialogResult = DialogResult.Cancel;
            Close();
        }

        private void SaveDetailsCheckboxCheckedChanged(object sender, EventArgs e)
        {
            // Only the flag is stored here; the saved user and password change on the next text
            // edit or start.
            Properties.Settings.Default.FFXIV_SaveDetails = SaveDetailsCheckbox.Checked;
            Properties.Settings.Default.Save();
        }

        private void StartButtonClick(object sender, EventArgs e)
        {
            try
            {
                // Reads the saved flag rather than the checkbox; the two match because
                // CheckedChanged writes the flag.
                if (Properties.Settings.Default.FFXIV_SaveDetails)
                {
                    Properties.Settings.Default.FFXIV_Login_User = UserNameTextBox.TextBox.Text;
                    Properties.Settings.Default.FFXIV_Login_Password = ExtString.Encrypt64(PasswordTextBox.Text, 84);
                }
                else
                {
                    Properties.Settings.Default.FFXIV_Login_User = "";
                    Properties.Settings.Default.FFXIV_Login_Password = "";
                }
                Properties.Settings.Default.Save();
            }
            catch (Exception)
            {
                Properties.Settings.Default.FFXIV_Login_User = "";
                Properties.Settings.Default.FFXIV_Login_Password = "";
                Properties.Settings.Default.FFXIV_SaveDetails = false;
            }

            foreach (Control item in Controls)
            {
                // GetType compares the exact type, so only plain Label instances are skipped; the
                // link labels, buttons, checkbox and text boxes are all disabled.
                if (item.GetType() == typeof(Label)) continue;
                item.Enabled = false;
            }

            // Runs synchronously on the UI thread, so the window does not respond until validation
            // returns.
            var login = _context.ValidateUser(UserNameTextBox.Text, PasswordTextBox.Text, OneTimeTextBox.Text);

            if (login.LoggedIn)
            {
                Hide();
                // The format values are filled in this order: tick count, session id, language,
                // game version.
                _context.Arguments = String.Format(Properties.Resources.Arguments_FFXIV, NativeMethods.GetTickCount(), login.SessionId, FFXIVContext.GameLanguage, _context.GameVersion);
                _context.Run();
                // If the form was opened with ShowDialog, setting DialogResult closes it once Run
                // has returned.
                DialogResult = DialogResult.OK;
            }
            else
            {
                MessageBox.Show(login.ErrorMessage, Properties.Resources.MessageBox_Title, MessageBoxButtons.OK, MessageBoxIcon.Error);

                // Re-enables every control, labels included.
                foreach (Control item in Controls) item.Enabled = true;
            }
        }

        private void titleLabel_MouseDown(object sender, MouseEventArgs e)
        {
            // A press on the title label is handled as if it landed on the form itself.
            OnMouseDown(e);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null) components.Dispose();
            base.Dispose(disposing);
        }

        /// <summary>
        /// Tab order runs from user name (0) through password, one-time code and checkbox to
        /// StartButton (4). Magenta is set as the transparency key for the borderless window.
        /// </summary>
        private void InitializeComponent()
        {
            var resources = new ComponentResourceManager(typeof(FFXIVLoginForm));
            var uiFont = new Font("Segoe UI Symbol", 9.75F, FontStyle.Regular, GraphicsUnit.Point, 0);
            var focusColor = Color.FromArgb(243, 48, 37);

            UserNameLabel = new Label();
            SaveDetailsCheckbox = new CheckBox();
            PasswordLabel = new Label();
            OneTimeLabel = new Label();
            titleLabel = new Label();
            OneTimeTextBox = new CompactHelper.Forms.ImageTextBox();
            MogstationLabel = new CompactHelper.Forms.LinkLabel();
            ForumsLabel = new CompactHelper.Forms.LinkLabel();
            LodestoneLabel = new CompactHelper.Forms.LinkLabel();
            ExitButton = new CompactHelper.Forms.ImageButton();
            PasswordTextBox = new CompactHelper.Forms.ImageTextBox();
            UserNameTextBox = new CompactHelper.Forms.ImageTextBox();
            StartButton = new CompactHelper.Forms.ImageButton();
            SuspendLayout();

            // UserNameLabel
            UserNameLabel.AutoSize = true;
            UserNameLabel.BackColor = Color.Transparent;
            UserNameLabel.Font = uiFont;
            UserNameLabel.ForeColor = Color.White;
            UserNameLabel.Location = new Point(52, 240);
            UserNameLabel.Name = "UserNameLabel";
            UserNameLabel.Size = new Size(92, 17);
            UserNameLabel.TabIndex = 10;
            UserNameLabel.Text = "Square Enix ID";

            // SaveDetailsCheckbox
            SaveDetailsCheckbox.AutoSize = true;
            SaveDetailsCheckbox.BackColor = Color.Transparent;
            SaveDetailsCheckbox.Font = uiFont;
            SaveDetailsCheckbox.ForeColor = Color.White;
            SaveDetailsCheckbox.Location = new Point(297, 280);
            SaveDetailsCheckbox.Name = "SaveDetailsCheckbox";
            SaveDetailsCheckbox.Size = new Size(133, 21);
            SaveDetailsCheckbox.TabIndex = 3;
            SaveDetailsCheckbox.Text = "Save Login Details";
            SaveDetailsCheckbox.UseVisualStyleBackColor = false;
            SaveDetailsCheckbox.CheckedChanged += SaveDetailsCheckboxCheckedChanged;

            // PasswordLabel
            PasswordLabel.AutoSize = true;
            PasswordLabel.BackColor = Color.Transparent;
            PasswordLabel.Font = uiFont;
            PasswordLabel.ForeColor = Color.White;
            PasswordLabel.Location = new Point(7, 263);
            PasswordLabel.Name = "PasswordLabel";
            PasswordLabel.Size = new Size(136, 17);
            PasswordLabel.TabIndex = 11;
            PasswordLabel.Text = "Square Enix Password";

            // OneTimeLabel
            OneTimeLabel.AutoSize = true;
            OneTimeLabel.BackColor = Color.Transparent;
            OneTimeLabel.Font = uiFont;
            OneTimeLabel.ForeColor = Color.White;
            OneTimeLabel.Location = new Point(18, 286);
            OneTimeLabel.Name = "OneTimeLabel";
            OneTimeLabel.Size = new Size(125, 17);
            OneTimeLabel.TabIndex = 17;
            OneTimeLabel.Text = "One-Time Password";

            // titleLabel
            titleLabel.AutoSize = true;
            titleLabel.BackColor = Color.Transparent;
            titleLabel.Font = new Font("MS Gothic", 9F, FontStyle.Regular, GraphicsUnit.Point, 0);
            titleLabel.ForeColor = Color.White;
            titleLabel.Location = new Point(31, 9);
            titleLabel.Name = "titleLabel";
            titleLabel.Size = new Size(215, 12);
            titleLabel.TabIndex = 24;
            titleLabel.Text = "Obsarix - FINAL FANTASY XIV Launcher";
            titleLabel.MouseDown += titleLabel_MouseDown;

            // OneTimeTextBox
            OneTimeTextBox.BorderColor = Color.LightGray;
            OneTimeTextBox.BorderColorFocused = focusColor;
            OneTimeTextBox.Font = uiFont;
            OneTimeTextBox.Location = new Point(145, 286);
            OneTimeTextBox.Name = "OneTimeTextBox";
            OneTimeTextBox.PasswordChar = '\0';
            OneTimeTextBox.Size = new Size(130, 20);
            OneTimeTextBox.TabIndex = 2;

            // MogstationLabel
            MogstationLabel.BackColor = Color.Transparent;
            MogstationLabel.Cursor = Cursors.Hand;
            MogstationLabel.Font = uiFont;
            MogstationLabel.ForeColor = Color.White;
            MogstationLabel.Image = (Image)resources.GetObject("MogstationLabel.Image");
            MogstationLabel.ImageAlign = ContentAlignment.MiddleLeft;
            MogstationLabel.Location = new Point(307, 318);
            MogstationLabel.Name = "MogstationLabel";
            MogstationLabel.Size = new Size(93, 20);
            MogstationLabel.TabIndex = 22;
            MogstationLabel.Text = "Mogstation";
            MogstationLabel.TextAlign = ContentAlignment.MiddleRight;
            MogstationLabel.Url = "https://secure.square-enix.com/account/app/svc/mogstation";

            // ForumsLabel
            ForumsLabel.BackColor = Color.Transparent;
            ForumsLabel.Cursor = Cursors.Hand;
            ForumsLabel.Font = uiFont;
            ForumsLabel.ForeColor = Color.White;
            ForumsLabel.Image = (Image)resources.GetObject("ForumsLabel.Image");
            ForumsLabel.ImageAlign = ContentAlignment.BottomLeft;
            ForumsLabel.Location = new Point(186, 318);
            ForumsLabel.Name = "ForumsLabel";
            ForumsLabel.Size = new Size(69, 20);
            ForumsLabel.TabIndex = 21;
            ForumsLabel.Text = "Forums";
            ForumsLabel.TextAlign = ContentAlignment.MiddleRight;
            ForumsLabel.Url = "http://forum.square-enix.com/ffxiv/forum.php";

            // LodestoneLabel
            LodestoneLabel.BackColor = Color.Transparent;
            LodestoneLabel.Cursor = Cursors.Hand;
            LodestoneLabel.Font = uiFont;
            LodestoneLabel.ForeColor = Color.White;
            LodestoneLabel.Image = (Image)resources.GetObject("LodestoneLabel.Image");
            LodestoneLabel.ImageAlign = ContentAlignment.BottomLeft;
            LodestoneLabel.Location = new Point(42, 318);
            LodestoneLabel.Name = "LodestoneLabel";
            LodestoneLabel.Size = new Size(85, 20);
            LodestoneLabel.TabIndex = 20;
            LodestoneLabel.Text = "Lodestone";
            LodestoneLabel.TextAlign = ContentAlignment.MiddleRight;
            LodestoneLabel.Url = "http://na.finalfantasyxiv.com/lodestone";

            // ExitButton
            ExitButton.BackColor = Color.Transparent;
            ExitButton.CenterText = false;
            ExitButton.ClickAction = null;
            ExitButton.DisabledImage = null;
            ExitButton.Font = uiFont;
            ExitButton.Image = (Image)resources.GetObject("ExitButton.Image");
            ExitButton.Location = new Point(410, 5);
            ExitButton.MouseDownImage = (Image)resources.GetObject("ExitButton.MouseDownImage");
            ExitButton.MouseEnterImage = (Image)resources.GetObject("ExitButton.MouseEnterImage");
            ExitButton.MouseLeaveImage = (Image)resources.GetObject("ExitButton.MouseLeaveImage");
            ExitButton.Name = "ExitButton";
            ExitButton.SelectedImage = null;
            ExitButton.Size = new Size(20, 20);
            ExitButton.TabIndex = 17;
            ExitButton.Text = null;
            ExitButton.Click += ExitButtonClick;

            // PasswordTextBox
            PasswordTextBox.BorderColor = Color.LightGray;
            PasswordTextBox.BorderColorFocused = focusColor;
            PasswordTextBox.Font = uiFont;
            PasswordTextBox.Location = new Point(145, 262);
            PasswordTextBox.Name = "PasswordTextBox";
            PasswordTextBox.PasswordChar = '*';
            PasswordTextBox.Size = new Size(130, 20);
            PasswordTextBox.TabIndex = 1;

            // UserNameTextBox
            UserNameTextBox.BorderColor = Color.LightGray;
            UserNameTextBox.BorderColorFocused = focusColor;
            UserNameTextBox.Font = uiFont;
            UserNameTextBox.Location = new Point(145, 238);
            UserNameTextBox.Name = "UserNameTextBox";
            UserNameTextBox.PasswordChar = '\0';
            UserNameTextBox.Size = new Size(130, 20);
            UserNameTextBox.TabIndex = 0;

            // StartButton
            StartButton.BackColor = Color.Transparent;
            StartButton.CenterText = false;
            StartButton.ClickAction = null;
            StartButton.Cursor = Cursors.Hand;
            StartButton.DisabledImage = null;
            StartButton.Font = uiFont;
            StartButton.Image = (Image)resources.GetObject("StartButton.Image");
            StartButton.Location = new Point(297, 238);
            StartButton.MouseDownImage = (Image)resources.GetObject("StartButton.MouseDownImage");
            StartButton.MouseEnterImage = (Image)resources.GetObject("StartButton.MouseEnterImage");
            StartButton.MouseLeaveImage = (Image)resources.GetObject("StartButton.MouseLeaveImage");
            StartButton.Name = "StartButton";
            StartButton.SelectedImage = null;
            StartButton.Size = new Size(130, 34);
            StartButton.TabIndex = 4;
            StartButton.Text = null;
            StartButton.Click += StartButtonClick;

            // FFXIVLoginForm
            AutoScaleDimensions = new SizeF(7F, 15F);
            AutoScaleMode = AutoScaleMode.Font;
            AutoSize = true;
            BackgroundImage = (Image)resources.GetObject("$this.BackgroundImage");
            BackgroundImageLayout = ImageLayout.None;
            ClientSize = new Size(439, 347);
            Controls.Add(titleLabel);
            Controls.Add(OneTimeTextBox);
            Controls.Add(OneTimeLabel);
            Controls.Add(MogstationLabel);
            Controls.Add(ForumsLabel);
            Controls.Add(LodestoneLabel);
            Controls.Add(SaveDetailsCheckbox);
            Controls.Add(ExitButton);
            Controls.Add(PasswordTextBox);
            Controls.Add(UserNameTextBox);
            Controls.Add(PasswordLabel);
            Controls.Add(UserNameLabel);
            Controls.Add(StartButton);
            DoubleBuffered = true;
            Font = new Font("Microsoft Sans Serif", 9F, FontStyle.Regular, GraphicsUnit.Point, 0);
            FormBorderStyle = FormBorderStyle.None;
            Icon = (Icon)resources.GetObject("$this.Icon");
            Name = "FFXIVLoginForm";
            StartPosition = FormStartPosition.CenterScreen;
            Text = "FFXIVLauncher";
            TransparencyKey = Color.Magenta;
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
