/*
 * Lets the user choose whether USD and euro amounts appear on the sales screen, shown as a
 * borderless child form that fills its host container. On load, the stored settings fill two
 * checkboxes. On save, the settings are read again, only those two flags are overwritten and the
 * result is persisted. Every open Sales form is then told to refresh its currency visibility, so
 * the change takes effect without reopening those screens.
 */
using LOCALPOS.Helpers;
using LOCALPOS.Helpers.Settings;
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace LOCALPOS.Forms
{
    public class CurrencyDisplaySettings : Form
    {
        private readonly Panel pnlContent = new Panel();
        private readonly Label lblTitle = new Label();
        private readonly Label lblDescription = new Label();
        private readonly CheckBox cbShowUsd = new CheckBox();
        private readonly CheckBox cbShowEuro = new CheckBox();
        private readonly Button btnSave = new Button();

        public CurrencyDisplaySettings()
        {
            InitializeUi();
            GeneralHelper.SetFormIconFromLoginLogo(this);
            // The checkboxes are filled on Load rather than in the constructor, so they reflect
            // the settings as stored when the form is first shown, not when it was built.
            Load += CurrencyDisplaySettings_Load;
        }

        private void InitializeUi()
        {
            BackColor = Color.FromArgb(0, 74, 173);
            FormBorderStyle = FormBorderStyle.None;
            // With TopLevel false the form cannot stand alone as a window; it has to be added to a
            // parent container's Controls, and Dock Fill then sizes it to that container.
            TopLevel = false;
            TopMost = true;
            Dock = DockStyle.Fill;

            pnlContent.BackColor = Color.FromArgb(0, 74, 173);
            pnlContent.Dock = DockStyle.Fill;
            Controls.Add(pnlContent);

            lblTitle.AutoSize = true;
            lblTitle.Font = new Font("Segoe UI", 22F, FontStyle.Bold);
            lblTitle.ForeColor = Color.White;
            lblTitle.Location = new Point(56, 48);
            lblTitle.Text = "PARA BİRİMİ";

            lblDescription.AutoSize = true;
            lblDescription.Font = new Font("Segoe UI", 12F, FontStyle.Regular);
            lblDescription.ForeColor = Color.White;
            lblDescription.Location = new Point(60, 112);
            lblDescription.Text = "Satış ekranında hangi döviz tutarları gösterilsin?";

            cbShowUsd.AutoSize = true;
            cbShowUsd.Font = new Font("Segoe UI", 14F, FontStyle.Bold);
            cbShowUsd.ForeColor = Color.White;
            cbShowUsd.Location = new Point(64, 182);
            cbShowUsd.Text = "USD göster";
            cbShowUsd.UseVisualStyleBackColor = true;

            cbShowEuro.AutoSize = true;
            cbShowEuro.Font = new Font("Segoe UI", 14F, FontStyle.Bold);
            cbShowEuro.ForeColor = Color.White;
            cbShowEuro.Location = new Point(64, 232);
            cbShowEuro.Text = "EURO göster";
            cbShowEuro.UseVisualStyleBackColor = true;

            btnSave.BackColor = Color.FromArgb(129, 222, 125);
            btnSave.FlatAppearance.BorderSize = 0;
            btnSave.FlatStyle = FlatStyle.Flat;
            btnSave.Font = new Font("Segoe UI", 13F, FontStyle.Bold);
            btnSave.ForeColor = Color.Black;
            btnSave.Location = new Point(64, 300);
            btnSave.Name = "btnSave";
            btnSave.Size = new Size(220, 52);
            btnSave.Text = "KAYDET";
            btnSave.UseVisualStyleBackColor = false;
            btnSave.Click += btnSave_Click;

            pnlContent.Controls.Add(lblTitle);
            pnlContent.Controls.Add(lblDescription);
            pnlContent.Controls.Add(cbShowUsd);
            pnlContent.Controls.Add(cbShowEuro);
            pnlContent.Controls.Add(btnSave);
        }

        private void CurrencyDisplaySettings_Load(object sender, EventArgs e)
        {
            SettingType values = Setting.Get();
            cbShowUsd.Checked = values.ShowUsdOnSales;
            cbShowEuro.Checked = values.ShowEuroOnSales;
        }

        private void btnSave_Click(object sender, EventArgs e)
        {
            // Settings are fetched again here instead of reusing the Load values, so any other
            // fields saved elsewhere since then are kept and only the two currency flags are
            // replaced.
            SettingType values = Setting.Get();
            values.ShowUsdOnSales = cbShowUsd.Checked;
            values.ShowEuroOnSales = cbShowEuro.Checked;
            Setting.Save(values);

            // ToList copies the open Sales forms first, so the loop does not walk OpenForms
            // directly if a refresh opens or closes a form.
            foreach (Sales sales in Application.OpenForms.OfType<Sales>().ToList())
                sales.RefreshCurrencyVisibilityFromSettings();

            // The confirmation appears only after saving and every refresh call have returned.
            MessageBox.Show("Para birimi ayarları kaydedildi.", "BAŞARILI", MessageBoxButtons.OK, MessageBoxIcon.Information);
        }
    }
}
