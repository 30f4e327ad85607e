/*
 * Shows two read-only product lists from the local SQLite database: products whose total stock is
 * at or below their critical threshold, and products whose expiry date is before today.
 * LoadWarnings fills both lists on one connection, first when the form loads and again on each
 * Yenile click. Each result table is bound to its grid, and the two labels then show the row
 * counts.
 */
using System;
using System.Data;
using System.Data.SQLite;
using System.Threading.Tasks;
using System.Windows.Forms;
using LOCALPOS.CustomObjects;
using LOCALPOS.Helpers;
using LOCALPOS.Helpers.Settings;

namespace LOCALPOS.Forms
{
    /// <summary>
    /// Stok kritik seviyesinin altindaki urunleri ve de son kullanma tarihi
    /// gecmis urunleri tek sayfada listeler.
    /// </summary>
    public class StockWarningsForm : Form
    {
        #region Designer

        private System.ComponentModel.IContainer? components = null;
        private Label lblHeader;
        private LOCALPOS.CustomObjects.RoundButton btnClose;
        private Label lblCriticalCount;
        private DataGridView dgvCritical;
        private Label lblExpiredCount;
        private DataGridView dgvExpired;
        private Button btnRefresh;
        private Panel panelTop;
        private SplitContainer splitContainer;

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
            lblHeader = new Label();
            btnClose = new RoundButton();
            lblCriticalCount = new Label();
            dgvCritical = new DataGridView();
            lblExpiredCount = new Label();
            dgvExpired = new DataGridView();
            btnRefresh = new Button();
            panelTop = new Panel();
            splitContainer = new SplitContainer();
            ((System.ComponentModel.ISupportInitialize)dgvCritical).BeginInit();
            ((System.ComponentModel.ISupportInitialize)dgvExpired).BeginInit();
            panelTop.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)splitContainer).BeginInit();
            splitContainer.Panel1.SuspendLayout();
            splitContainer.Panel2.SuspendLayout();
            splitContainer.SuspendLayout();
            SuspendLayout();
            // 
            // panelTop
            // 
            panelTop.BackColor = System.Drawing.Color.FromArgb(1, 39, 103);
            panelTop.Controls.Add(lblHeader);
            panelTop.Controls.Add(btnClose);
            panelTop.Dock = DockStyle.Top;
            panelTop.Height = 56;
            panelTop.Location = new System.Drawing.Point(0, 0);
            panelTop.Name = "panelTop";
            panelTop.Size = new System.Drawing.Size(900, 56);
            panelTop.TabIndex = 0;
            // 
            // lblHeader
            // 
            lblHeader.AutoSize = true;
            lblHeader.Font = new System.Drawing.Font("Segoe UI Semibold", 16F, System.Drawing.FontStyle.Bold);
            lblHeader.ForeColor = System.Drawing.Color.White;
            lblHeader.Location = new System.Drawing.Point(14, 14);
            lblHeader.Name = "lblHeader";
            lblHeader.Size = new System.Drawing.Size(280, 37);
            lblHeader.TabIndex = 0;
            lblHeader.Text = "Stok ve Son Kullanma Uyarıları";
            // 
            // btnClose
            // 
            btnClose.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            btnClose.Location = new System.Drawing.Point(840, 8);
            btnClose.Name = "btnClose";
            btnClose.Size = new System.Drawing.Size(50, 40);
            btnClose.TabIndex = 1;
            btnClose.Text = "✕";
            btnClose.UseVisualStyleBackColor = true;
            btnClose.Click += btnClose_Click;
            // 
            // splitContainer
            // 
            splitContainer.Dock = DockStyle.Fill;
            splitContainer.Location = new System.Drawing.Point(0, 56);
            splitContainer.Name = "splitContainer";
            splitContainer.Orientation = Orientation.Horizontal;
            // 
            // splitContainer.Panel1
            // 
            splitContainer.Panel1.Controls.Add(lblCriticalCount);
            splitContainer.Panel1.Controls.Add(dgvCritical);
            // 
            // splitContainer.Panel2
            // 
            splitContainer.Panel2.Controls.Add(lblExpiredCount);
            splitContainer.Panel2.Controls.Add(dgvExpired);
            splitContainer.Size = new System.Drawing.Size(900, 540);
            splitContainer.SplitterDistance = 265;
            splitContainer.TabIndex = 1;
            // 
            // lblCriticalCount
            // 
            lblCriticalCount.AutoSize = true;
            lblCriticalCount.Font = new System.Drawing.Font("Segoe UI Semibold", 12F, System.Drawing.FontStyle.Bold);
            lblCriticalCount.ForeColor = System.Drawing.Color.FromArgb(180, 80, 0);
            lblCriticalCount.Location = new System.Drawing.Point(12, 8);
            lblCriticalCount.Name = "lblCriticalCount";
            lblCriticalCount.Size = new System.Drawing.Size(180, 28);
            lblCriticalCount.TabIndex = 0;
            lblCriticalCount.Text = "Kritik stok (0 ürün)";
            // 
            // dgvCritical
            // 
            dgvCritical.AllowUserToAddRows = false;
            dgvCritical.AllowUserToDeleteRows = false;
            dgvCritical.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            dgvCritical.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill;
            dgvCritical.BackgroundColor = System.Drawing.Color.White;
            dgvCritical.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            dgvCritical.Location = new System.Drawing.Point(12, 42);
            dgvCritical.Name = "dgvCritical";
            dgvCritical.ReadOnly = true;
            dgvCritical.RowHeadersVisible = false;
            dgvCritical.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            dgvCritical.Size = new System.Drawing.Size(876, 204);
            dgvCritical.TabIndex = 1;
            // 
            // lblExpiredCount
            // 
            lblExpiredCount.AutoSize = true;
            lblExpiredCount.Font = new System.Drawing.Font("Segoe UI Semibold", 12F, System.Drawing.FontStyle.Bold);
            lblExpiredCount.ForeColor = System.Drawing.Color.FromArgb(160, 0, 0);
            lblExpiredCount.Location = new System.Drawing.Point(12, 8);
            lblExpiredCount.Name = "lblExpiredCount";
            lblExpiredCount.Size = new System.Drawing.Size(260, 28);
            lblExpiredCount.TabIndex = 0;
            lblExpiredCount.Text = "Son kullanma tarihi geçenler (0 ürün)";
            // 
            // dgvExpired
            // 
            dgvExpired.AllowUserToAddRows = false;
            dgvExpired.AllowUserToDeleteRows = false;
            dgvExpired.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            dgvExpired.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill;
            dgvExpired.BackgroundColor = System.Drawing.Color.White;
            dgvExpired.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            dgvExpired.Location = new System.Drawing.Point(12, 42);
            dgvExpired.Name = "dgvExpired";
            dgvExpired.ReadOnly = true;
            dgvExpired.RowHeadersVisible = false;
            dgvExpired.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            dgvExpired.Size = new System.Drawing.Size(876, 204);
            dgvExpired.TabIndex = 1;
            // 
            // btnRefresh
            // 
            btnRefresh.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            btnRefresh.BackColor = System.Drawing.Color.FromArgb(65, 156, 227);
            btnRefresh.FlatAppearance.BorderSize = 0;
            btnRefresh.FlatStyle = FlatStyle.Flat;
            btnRefresh.Font = new System.Drawing.Font("Segoe UI Semibold", 11F, System.Drawing.FontStyle.Bold);
            btnRefresh.ForeColor = System.Drawing.Color.White;
            btnRefresh.Location = new System.Drawing.Point(758, 556);
            btnRefresh.Name = "btnRefresh";
            btnRefresh.Size = new System.Drawing.Size(130, 40);
            btnRefresh.TabIndex = 2;
            btnRefresh.Text = "Yenile";
            btnRefresh.UseVisualStyleBackColor = false;
            btnRefresh.Click += btnRefresh_Click;
            // 
            // StockWarningsForm
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(8F, 20F);
            AutoScaleMode = AutoScaleMode.Font;
            ClientSize = new System.Drawing.Size(900, 606);
            Controls.Add(btnRefresh);
            Controls.Add(splitContainer);
            Controls.Add(panelTop);
            FormBorderStyle = FormBorderStyle.None;
            Name = "StockWarningsForm";
            StartPosition = FormStartPosition.CenterScreen;
            Text = "Stok ve Son Kullanma Uyarıları";
            Load += StockWarningsForm_Load;
            ((System.ComponentModel.ISupportInitialize)dgvCritical).EndInit();
            ((System.ComponentModel.ISupportInitialize)dgvExpired).EndInit();
            panelTop.ResumeLayout(false);
            panelTop.PerformLayout();
            splitContainer.Panel1.ResumeLayout(false);
            splitContainer.Panel1.PerformLayout();
            splitContainer.Panel2.ResumeLayout(false);
            splitContainer.Panel2.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)splitContainer).EndInit();
            splitContainer.ResumeLayout(false);
            ResumeLayout(false);
        }
        #endregion

        public StockWarningsForm()
        {
            InitializeComponent();
            GeneralHelper.SetFormIconFromLoginLogo(this);
        }

        private async void StockWarningsForm_Load(object? sender, EventArgs e)
        {
            await LoadWarnings();
        }

        private async Task LoadWarnings()
        {
            // The connection string is read outside the try block, so an error here is not shown
            // in the message box below.
            string connStr = Setting.Get().Sql.ConnectionString();

            try
            {
                using SQLiteConnection db = await DbHelper.OpenAsync(connStr);

                // 1) Kritik stok: stok, kritik esik degerine esit veya altindaki urunler
                using SQLiteDataAdapter ada = new SQLiteDataAdapter(
                    @"SELECT
    P.ID AS No,
    P.BARCODE AS Barkod,
    P.NAME AS [Ürün Adı],
    IFNULL((SELECT SUM(CAST(STOCK AS DECIMAL(18,3))) FROM STOCKS WHERE PRODID = P.ID), 0) AS Stok,
    P.CRITICALSTOCK AS [Kritik Eşik],
    IFNULL(U.NAME, 'ADET') AS Birim
FROM PRODUCTS P
LEFT JOIN UNITS U ON U.ID = P.UNITID
WHERE P.CRITICALSTOCK IS NOT NULL
  AND IFNULL((SELECT SUM(CAST(STOCK AS DECIMAL(18,3))) FROM STOCKS WHERE PRODID = P.ID), 0) <= P.CRITICALSTOCK
ORDER BY P.NAME", db);
                // The query sums each product's STOCKS rows, counts a product with no rows as 0,
                // and keeps only products that have a CRITICALSTOCK value. For example, stock rows
                // 2 and 1.5 against a threshold of 5 give 3.5, so the product is listed.
                DataTable dt = new DataTable();
                ada.Fill(dt);
                dgvCritical.DataSource = dt;

                var culture = System.Globalization.CultureInfo.GetCultureInfo("tr-TR");
                // Grid columns are generated from the query aliases when the table is bound, so a
                // lookup returns null if an alias changes. N0 with Turkish culture shows 1234.4 as
                // 1.234.
                if (dgvCritical.Columns["Stok"] != null)
                {
                    dgvCritical.Columns["Stok"].DefaultCellStyle.Format = "N0";
                    dgvCritical.Columns["Stok"].DefaultCellStyle.FormatProvider = culture;
                }
                if (dgvCritical.Columns["Kritik Eşik"] != null)
                {
                    dgvCritical.Columns["Kritik Eşik"].DefaultCellStyle.Format = "N0";
                    dgvCritical.Columns["Kritik Eşik"].DefaultCellStyle.FormatProvider = culture;
                }
                dgvCritical.ClearSelection();

                // 2) Son kullanma tarihi gecmis urunler
                using SQLiteDataAdapter adaExpired = new SQLiteDataAdapter(
                    @"SELECT
    P.ID AS No,
    P.BARCODE AS Barkod,
    P.NAME AS [Ürün Adı],
    COALESCE(strftime('%d.%m.%Y', P.EXPIREDATE), P.EXPIREDATE) AS [Son Kullanma],
    IFNULL((SELECT SUM(CAST(STOCK AS DECIMAL(18,3))) FROM STOCKS WHERE PRODID = P.ID), 0) AS Stok,
    IFNULL(U.NAME, 'ADET') AS Birim
FROM PRODUCTS P
LEFT JOIN UNITS U ON U.ID = P.UNITID
WHERE P.EXPIREDATE IS NOT NULL
  AND date(P.EXPIREDATE) < date('now','localtime')
ORDER BY P.EXPIREDATE, P.NAME", db);
                // A product is listed when its EXPIREDATE, read as a date, is before today's local
                // date, so one expiring today is not listed yet. When strftime cannot parse the
                // value, COALESCE shows the stored text as is. Rows are sorted by the stored
                // value.
                DataTable dtExpired = new DataTable();
                adaExpired.Fill(dtExpired);
                dgvExpired.DataSource = dtExpired;

                if (dgvExpired.Columns["Stok"] != null)
                {
                    dgvExpired.Columns["Stok"].DefaultCellStyle.Format = "N0";
                    dgvExpired.Columns["Stok"].DefaultCellStyle.FormatProvider = culture;
                }
                dgvExpired.ClearSelection();

                // Counts are set only after both queries succeed, so if either query fails the
                // labels keep their previous text.
                lblCriticalCount.Text = $"Kritik stok ({dt.Rows.Count} ürün)";
                lblExpiredCount.Text = $"Son kullanma tarihi geçenler ({dtExpired.Rows.Count} ürün)";
            }
            catch (Exception ex)
            {
                MessageBox.Show("Veri yüklenirken hata: " + ex.Message, "Hata",
                    MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        private void btnClose_Click(object? sender, EventArgs e)
        {
            Close();
        }

        private void btnRefresh_Click(object? sender, EventArgs e)
        {
            // The task is discarded, so load errors surface only through LoadWarnings' own message
            // box. A click during a load starts a second one.
            _ = LoadWarnings();
        }
    }
}
