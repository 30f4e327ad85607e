using System;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using Dapper;
using LOCALPOS.Helpers;
using LOCALPOS.Helpers.Settings;

namespace LOCALPOS.Forms
{
    /// <summary>
    /// Sales screen: a scanned barcode adds its product at SALEPRICE, a second scan raises the
    /// quantity; the total is shown in TL and, as the settings say, in USD and EURO.
    /// </summary>
    public class Sales : Form
    {
        private System.ComponentModel.IContainer components = null;
        private Label lblBarcode;
        private TextBox tbBarcode;
        private DataGridView dgvLines;
        private DataGridViewTextBoxColumn BARCODE;
        private DataGridViewTextBoxColumn PNAME;
        private DataGridViewTextBoxColumn QUANTITY;
        private DataGridViewTextBoxColumn UNITPRICE;
        private DataGridViewTextBoxColumn TOTALPRICE;
        private Label lblTotalTl;
        private Label lblTotalUsd;
        private Label lblTotalEuro;

        public Sales()
        {
            InitializeComponent();
            GeneralHelper.SetFormIconFromLoginLogo(this);
            InputStyleHelper.ApplyTextBox(tbBarcode, 16f, true);
        }

        private void Sales_Load(object sender, EventArgs e)
        {
            RefreshCurrencyVisibilityFromSettings();
        }

        /// <summary>
        /// Shows or hides the USD and EURO amounts as the stored settings say.
        /// </summary>
        public void RefreshCurrencyVisibilityFromSettings()
        {
            SettingType settings = Setting.Get();
            lblTotalUsd.Visible = settings.ShowUsdOnSales;
            lblTotalEuro.Visible = settings.ShowEuroOnSales;
        }

        private async void tbBarcode_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode != Keys.Enter)
                return;

            e.SuppressKeyPress = true;
            string barcode = tbBarcode.Text.Trim();
            tbBarcode.Clear();
            await AddBarcodeAsync(barcode);
        }

        private async Task AddBarcodeAsync(string barcode)
        {
            if (string.IsNullOrWhiteSpace(barcode))
                return;

            DataGridViewRow line = dgvLines.Rows.Cast<DataGridViewRow>().FirstOrDefault(r => (string)r.Cells["BARCODE"].Value == barcode);
            if (line != null)
            {
                line.Cells["QUANTITY"].Value = (decimal)line.Cells["QUANTITY"].Value + 1;
            }
            else
            {
                SaleProduct product;
                using (var conn = await DbHelper.OpenAsync(Setting.Get().Sql.ConnectionString()))
                    product = await conn.QueryFirstOrDefaultAsync<SaleProduct>(
                        "SELECT NAME, CAST(IFNULL(SALEPRICE, 0) AS REAL) AS SALEPRICE FROM PRODUCTS WHERE BARCODE = @BARCODE LIMIT 1", new { BARCODE = barcode });

                if (product == null)
                {
                    MessageBox.Show($"'{barcode}' barkodlu ürün bulunamadı.", "UYARI", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return;
                }

                line = dgvLines.Rows[dgvLines.Rows.Add(barcode, product.NAME, 1m, product.SALEPRICE, 0m)];
            }

            line.Cells["TOTALPRICE"].Value = (decimal)line.Cells["QUANTITY"].Value * (decimal)line.Cells["UNITPRICE"].Value;
            UpdateTotals();
        }

        private void UpdateTotals()
        {
            decimal totalTl = dgvLines.Rows.Cast<DataGridViewRow>().Sum(r => (decimal)r.Cells["TOTALPRICE"].Value);
            decimal usdTotal = 0m;
            decimal euroTotal = 0m;
            // Without the day's rates the foreign totals stay 0.
            try
            {
                usdTotal = Mainpage.ConvertTlToCurrency(totalTl, Mainpage.USD);
                euroTotal = Mainpage.ConvertTlToCurrency(totalTl, Mainpage.EURO);
            }
            catch
            {
                // Currency conversion optional
            }

            CultureInfo culture = CultureInfo.GetCultureInfo("tr-TR");
            lblTotalTl.Text = $"TOPLAM: {totalTl.ToString("N2", culture)} TL";
            lblTotalUsd.Text = $"USD: {usdTotal.ToString("N2", culture)} $";
            lblTotalEuro.Text = $"EURO: {euroTotal.ToString("N2", culture)} €";
        }

        private sealed class SaleProduct
        {
            public string NAME { get; set; }
            public decimal SALEPRICE { get; set; }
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
            lblBarcode = new Label();
            tbBarcode = new TextBox();
            dgvLines = new DataGridView();
            BARCODE = new DataGridViewTextBoxColumn();
            PNAME = new DataGridViewTextBoxColumn();
            QUANTITY = new DataGridViewTextBoxColumn();
            UNITPRICE = new DataGridViewTextBoxColumn();
            TOTALPRICE = new DataGridViewTextBoxColumn();
            lblTotalTl = new Label();
            lblTotalUsd = new Label();
            lblTotalEuro = new Label();
            ((System.ComponentModel.ISupportInitialize)dgvLines).BeginInit();
            SuspendLayout();
            // 
            // lblBarcode
            // 
            lblBarcode.AutoSize = true;
            lblBarcode.Font = new Font("Segoe UI Semibold", 14F, FontStyle.Bold);
            lblBarcode.ForeColor = Color.White;
            lblBarcode.Location = new Point(12, 18);
            lblBarcode.Name = "lblBarcode";
            lblBarcode.Text = "BARKOD";
            // 
            // tbBarcode
            // 
            tbBarcode.Location = new Point(130, 12);
            tbBarcode.Name = "tbBarcode";
            tbBarcode.Size = new Size(400, 36);
            tbBarcode.TabIndex = 0;
            tbBarcode.KeyDown += tbBarcode_KeyDown;
            // 
            // dgvLines
            // 
            dgvLines.AllowUserToAddRows = false;
            dgvLines.AllowUserToDeleteRows = false;
            dgvLines.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            dgvLines.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill;
            dgvLines.BackgroundColor = Color.White;
            dgvLines.Columns.AddRange(new DataGridViewColumn[] { BARCODE, PNAME, QUANTITY, UNITPRICE, TOTALPRICE });
            dgvLines.Location = new Point(12, 60);
            dgvLines.Name = "dgvLines";
            dgvLines.ReadOnly = true;
            dgvLines.RowHeadersVisible = false;
            dgvLines.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            dgvLines.Size = new Size(876, 400);
            dgvLines.TabIndex = 1;
            // 
            // BARCODE
            // 
            BARCODE.HeaderText = "BARKOD";
            BARCODE.Name = "BARCODE";
            // 
            // PNAME
            // 
            PNAME.FillWeight = 200F;
            PNAME.HeaderText = "ÜRÜN ADI";
            PNAME.Name = "PNAME";
            // 
            // QUANTITY
            // 
            QUANTITY.HeaderText = "ADET";
            QUANTITY.Name = "QUANTITY";
            // 
            // UNITPRICE
            // 
            UNITPRICE.DefaultCellStyle.Format = "N2";
            UNITPRICE.HeaderText = "FİYAT";
            UNITPRICE.Name = "UNITPRICE";
            // 
            // TOTALPRICE
            // 
            TOTALPRICE.DefaultCellStyle.Format = "N2";
            TOTALPRICE.HeaderText = "TUTAR";
            TOTALPRICE.Name = "TOTALPRICE";
            // 
            // lblTotalTl
            // 
            lblTotalTl.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            lblTotalTl.AutoSize = true;
            lblTotalTl.Font = new Font("Segoe UI Black", 20F, FontStyle.Bold);
            lblTotalTl.ForeColor = Color.White;
            lblTotalTl.Location = new Point(12, 475);
            lblTotalTl.Name = "lblTotalTl";
            lblTotalTl.Text = "TOPLAM: 0,00 TL";
            // 
            // lblTotalUsd
            // 
            lblTotalUsd.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            lblTotalUsd.AutoSize = true;
            lblTotalUsd.Font = new Font("Segoe UI", 14F, FontStyle.Bold);
            lblTotalUsd.ForeColor = Color.White;
            lblTotalUsd.Location = new Point(450, 485);
            lblTotalUsd.Name = "lblTotalUsd";
            lblTotalUsd.Text = "USD: 0,00 $";
            // 
            // lblTotalEuro
            // 
            lblTotalEuro.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            lblTotalEuro.AutoSize = true;
            lblTotalEuro.Font = new Font("Segoe UI", 14F, FontStyle.Bold);
            lblTotalEuro.ForeColor = Color.White;
            lblTotalEuro.Location = new Point(670, 485);
            lblTotalEuro.Name = "lblTotalEuro";
            lblTotalEuro.Text = "EURO: 0,00 €";
            // 
            // Sales
            // 
            AutoScaleDimensions = new SizeF(8F, 20F);
            AutoScaleMode = AutoScaleMode.Font;
            BackColor = Color.FromArgb(0, 74, 173);
            ClientSize = new Size(900, 530);
            Controls.Add(lblTotalEuro);
            Controls.Add(lblTotalUsd);
            Controls.Add(lblTotalTl);
            Controls.Add(dgvLines);
            Controls.Add(tbBarcode);
            Controls.Add(lblBarcode);
            Name = "Sales";
            StartPosition = FormStartPosition.CenterScreen;
            Text = "SATIŞ";
            Load += Sales_Load;
            ((System.ComponentModel.ISupportInitialize)dgvLines).EndInit();
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
