/*
 * Runs the sign-in window. The constructor fills in the logo and the last remembered user name.
 * The Load handler can fetch an update notice from a configured address, and the login button
 * checks the typed name and password against USERS. A match saves the name, hides this window and
 * opens Mainpage with the user's comma-separated page codes. When that main window closes, this
 * form closes too.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using Dapper;
using LOCALPOS.CustomObjects;
using LOCALPOS.Forms;
using LOCALPOS.Helpers;
using LOCALPOS.Helpers.Settings;

namespace LOCALPOS
{
    /// <summary>
    /// The first window: user name and password are checked against USERS, and a right login opens
    /// the main window with that user's page codes. At load it also asks for an update notice.
    /// </summary>
    public class Login : Form
    {
        private System.ComponentModel.IContainer components = null;
        private PictureBox pbLogo;
        private Label lblTitle;
        private RoundTextBox rtbUserName;
        private RoundTextBox rtbPassword;
        private RoundButton btnLogin;

        public Login()
        {
            InitializeComponent();
            GeneralHelper.SetFormIconFromLoginLogo(this);
            // The picture is loaded only when the file exists, so a missing logo leaves the box
            // empty instead of throwing.
            if (File.Exists(GeneralHelper.LoginLogoPath))
                pbLogo.Image = Image.FromFile(GeneralHelper.LoginLogoPath);
            rtbUserName.Texts = Setting.Get().LastSuccesfullyLoggedUser;
        }

        private async void Login_Load(object sender, EventArgs e)
        {
            string updateUrl = Setting.Get().UpdateUrl;
            // With no update address set, no request is made at all.
            if (string.IsNullOrWhiteSpace(updateUrl))
                return;

            RemoteUpdateInfo update = await RemoteUpdateHelper.CheckForUpdateAsync(updateUrl);
            // When the check returns null, no notice is shown.
            if (update == null)
                return;

            string text = update.Message + Environment.NewLine + Environment.NewLine +
                "Mevcut sürüm: " + update.CurrentVersion + Environment.NewLine +
                "Yeni sürüm: " + update.LatestVersion;
            // Without a download address the notice only informs. Otherwise the user is asked
            // whether to open the page, and a failure to start it is shown as an error instead of
            // being thrown.
            if (string.IsNullOrWhiteSpace(update.DownloadUrl))
            {
                MessageBox.Show(text, update.Title, MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
            else if (MessageBox.Show(text + Environment.NewLine + Environment.NewLine + "İndirme sayfası açılsın mı?", update.Title, MessageBoxButtons.YesNo, MessageBoxIcon.Information) == DialogResult.Yes)
            {
                try
                {
                    Process.Start(update.DownloadUrl);
                }
                catch (Exception ex)
                {
                    MessageBox.Show("İndirme sayfası açılamadı: " + update.DownloadUrl + Environment.NewLine + ex.Message, "HATA", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }

            // A mandatory update ends the program once the notice is read.
            if (update.IsMandatory)
                Application.Exit();
        }

        private async void btnLogin_Click(object sender, EventArgs e)
        {
            // The name is trimmed but the password is taken exactly as typed, so spaces around a
            // password count.
            string userName = rtbUserName.Texts.Trim();
            string password = rtbPassword.Texts;
            if (userName.Length == 0 || password.Length == 0)
            {
                MessageBox.Show("Kullanıcı adı ve şifre boş bırakılamaz.", "UYARI", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }

            SettingType settings = Setting.Get();
            string pageCodes;
            // IFNULL turns a NULL PAGECODES into an empty string, so any matching user gives a
            // non-null value and a null result means no row matched.
            using (var conn = await DbHelper.OpenAsync(settings.Sql.ConnectionString()))
                pageCodes = await conn.QueryFirstOrDefaultAsync<string>(
                    "SELECT IFNULL(PAGECODES, '') FROM USERS WHERE USERNAME = @USERNAME AND PASSWORD = @PASSWORD",
                    new { USERNAME = userName, PASSWORD = password });

            if (pageCodes == null)
            {
                MessageBox.Show("Kullanıcı adı veya şifre hatalı.", "HATA", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }

            // Only a successful login changes the remembered name that the constructor puts back
            // next time.
            settings.LastSuccesfullyLoggedUser = userName;
            Setting.Save(settings);

            Hide();
            // Codes are split on commas and empty entries are dropped: 'SALES,,STOCKS' gives two
            // codes, and an empty PAGECODES gives an empty array.
            Mainpage mainpage = new Mainpage(userName, pageCodes.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries));
            // Closing the main window ends the program.
            mainpage.FormClosed += (_, __) => Close();
            mainpage.Show();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            pbLogo = new PictureBox();
            lblTitle = new Label();
            rtbUserName = new RoundTextBox();
            rtbPassword = new RoundTextBox();
            btnLogin = new RoundButton();
            ((System.ComponentModel.ISupportInitialize)pbLogo).BeginInit();
            SuspendLayout();
            // 
            // pbLogo
            // 
            pbLogo.Location = new Point(115, 20);
            pbLogo.Name = "pbLogo";
            pbLogo.Size = new Size(150, 120);
            pbLogo.SizeMode = PictureBoxSizeMode.Zoom;
            pbLogo.TabStop = false;
            // 
            // lblTitle
            // 
            lblTitle.AutoSize = true;
            lblTitle.Font = new Font("Segoe UI", 16F, FontStyle.Bold);
            lblTitle.ForeColor = Color.White;
            lblTitle.Location = new Point(60, 150);
            lblTitle.Name = "lblTitle";
            lblTitle.Text = "KULLANICI GİRİŞİ";
            // 
            // rtbUserName
            // 
            rtbUserName.BackColor = Color.White;
            rtbUserName.BorderColor = Color.White;
            rtbUserName.BorderFocusColor = Color.FromArgb(129, 222, 125);
            rtbUserName.BorderRadius = 6;
            rtbUserName.BorderSize = 2;
            rtbUserName.Font = new Font("Segoe UI", 12F);
            rtbUserName.ForeColor = Color.FromArgb(1, 39, 103);
            rtbUserName.Location = new Point(40, 200);
            rtbUserName.Name = "rtbUserName";
            rtbUserName.PlaceholderColor = Color.DarkGray;
            rtbUserName.PlaceholderText = "Kullanıcı adı";
            rtbUserName.Size = new Size(300, 42);
            rtbUserName.TabIndex = 0;
            // 
            // rtbPassword
            // 
            rtbPassword.BackColor = Color.White;
            rtbPassword.BorderColor = Color.White;
            rtbPassword.BorderFocusColor = Color.FromArgb(129, 222, 125);
            rtbPassword.BorderRadius = 6;
            rtbPassword.BorderSize = 2;
            rtbPassword.Font = new Font("Segoe UI", 12F);
            rtbPassword.ForeColor = Color.FromArgb(1, 39, 103);
            rtbPassword.Location = new Point(40, 255);
            rtbPassword.Name = "rtbPassword";
            rtbPassword.PasswordChar = true;
            rtbPassword.PlaceholderColor = Color.DarkGray;
            rtbPassword.PlaceholderText = "Şifre";
            rtbPassword.Size = new Size(300, 42);
            rtbPassword.TabIndex = 1;
            // 
            // btnLogin
            // 
            btnLogin.BackColor = Color.FromArgb(129, 222, 125);
            btnLogin.FlatAppearance.BorderSize = 0;
            btnLogin.FlatStyle = FlatStyle.Flat;
            btnLogin.Font = new Font("Segoe UI", 13F, FontStyle.Bold);
            btnLogin.ForeColor = Color.Black;
            btnLogin.Location = new Point(40, 315);
            btnLogin.Name = "btnLogin";
            btnLogin.Size = new Size(300, 50);
            btnLogin.TabIndex = 2;
            btnLogin.Text = "GİRİŞ";
            btnLogin.UseVisualStyleBackColor = false;
            btnLogin.Click += btnLogin_Click;
            // 
            // Login
            // 
            AcceptButton = btnLogin;
            AutoScaleDimensions = new SizeF(8F, 20F);
            AutoScaleMode = AutoScaleMode.Font;
            BackColor = Color.FromArgb(0, 74, 173);
            ClientSize = new Size(380, 400);
            Controls.Add(pbLogo);
            Controls.Add(lblTitle);
            Controls.Add(rtbUserName);
            Controls.Add(rtbPassword);
            Controls.Add(btnLogin);
            FormBorderStyle = FormBorderStyle.FixedSingle;
            MaximizeBox = false;
            Name = "Login";
            StartPosition = FormStartPosition.CenterScreen;
            Text = "LOCALPOS GİRİŞ";
            Load += Login_Load;
            ((System.ComponentModel.ISupportInitialize)pbLogo).EndInit();
            ResumeLayout(false);
        }
    }
}
