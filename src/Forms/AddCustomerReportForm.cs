/*
 * Shows every customer with an open-debt figure and a total-shopping figure, both computed in
 * SQLite from FICHES and FICHELINES. Double-clicking a customer opens a details panel listing that
 * customer's lines. From the details panel the user can record a payment, print a receipt for it,
 * or export the lines to Excel; customers can also be deleted from the list. RefreshDetails must
 * run first, because it sets CID and fills dgvDetails, and the payment steps read the debt from
 * that grid. ProcessCustomerPaymentAsync then checks the amount against the database inside a
 * transaction and spreads it over the open lines, oldest first. The fields CID, isTakeMoney and
 * MaxPrice are shared state that connects the details panel, the payment panel and the amount box.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Drawing.Printing;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using LOCALPOS.CustomObjects;
using LOCALPOS.Helpers;
using LOCALPOS.Helpers.Settings;
using LOCALPOS.Properties;
using ClosedXML.Excel;
using Dapper;
using System.Data.SQLite;

namespace LOCALPOS.Forms
{
    public class AddCustomerReportForm : Form
    {
        /// <summary>
        /// Id of the customer whose details were last loaded by RefreshDetails, kept as text; "0"
        /// means no customer is open, and the payment and delete paths compare against it.
        /// </summary>
        public string CID = "0";
        public string FicheLineID = "0";
        /// <summary>
        /// True only while the payment panel is open for a customer; ProcessCustomerPaymentAsync
        /// returns null at once when it is false.
        /// </summary>
        public bool isTakeMoney = false;
        /// <summary>
        /// Upper limit for the amount typed into tbPrice, checked in tbPrice_TextChanged; a value
        /// of 0 turns that check off.
        /// </summary>
        public decimal MaxPrice = 0;

        private IContainer components = null;
        private Panel panel1;
        private DataGridView dgvMain;
        private PictureBox pbClearSearch;
        private PictureBox pbMagGlass;
        private RoundTextBox rtbSearch;
        private DataGridViewTextBoxColumn ID;
        private DataGridViewTextBoxColumn NAME;
        private DataGridViewTextBoxColumn PHONE;
        private DataGridViewTextBoxColumn DEPTH;
        private DataGridViewTextBoxColumn TOTALSHOPPING;
        private Panel pnlDetails;
        private Button btnClose;
        private DataGridView dgvDetails;
        private DataGridViewTextBoxColumn FLID;
        private DataGridViewTextBoxColumn CUSTID;
        private DataGridViewTextBoxColumn BARCODE;
        private DataGridViewTextBoxColumn PNAME;
        private DataGridViewTextBoxColumn QUANTITY;
        private DataGridViewTextBoxColumn DDEPTH;
        private DataGridViewTextBoxColumn PAYEDAMOUNT;
        private DataGridViewTextBoxColumn CREATEDATE;
        private Button btnTakeMoney;
        private Panel pnlTakeMoney;
        private Button btnPrintReceipt;
        private TextBox tbPrice;
        private Button BtnCancel;
        private Button btnOK;
        private Label lblPageHeaderAddCustomer;
        private DataGridViewTextBoxColumn REMAININGDEBT;
        private Label lblTotalDebt;
        private Button btnExcel;
        private Button btnDeleteCustomer;

        public AddCustomerReportForm()
        {
            this.InitializeComponent();
            // This sets only the UI culture of the calling thread, and the setting stays after the
            // form closes; number formatting that is given no culture follows CurrentCulture, not
            // this value.
            Thread.CurrentThread.CurrentUICulture = new CultureInfo("en-GB");
            this.BeautifyInputs();
        }

        private void BeautifyInputs()
        {
            InputStyleHelper.ApplyTextBox(this.tbPrice, 13f, true);
        }

        private void pbClearSearch_Click(object sender, EventArgs e)
        {
            this.rtbSearch.Texts = "";
        }

        /// <summary>
        /// Filters the customer list by name or phone as the search text is typed.
        /// </summary>
        private void rtbSearch_TextChanged(object sender, EventArgs e)
        {
            // Before the first load the grid has no DataTable, so there is nothing to filter yet.
            if (dgvMain.DataSource is not DataTable dt)
                return;

            // Builds the LIKE pattern from the trimmed search text: a single quote is doubled so
            // it cannot end the string literal, and each of [ ] * % is wrapped in brackets, so
            // "50%" becomes "50[%]" and is matched as typed rather than as a wildcard.
            string pattern = string.Concat(rtbSearch.Texts.Trim().Select(c => c == '\'' ? "''" : "[]*%".IndexOf(c) >= 0 ? "[" + c + "]" : c.ToString()));
            // An empty pattern clears the filter and shows all rows; otherwise a row stays visible
            // when its name or its phone contains the text.
            dt.DefaultView.RowFilter = pattern.Length == 0 ? "" : $"NAME LIKE '%{pattern}%' OR PHONE LIKE '%{pattern}%'";
        }

        private async void AddCustomerReportForm_Load(object sender, EventArgs e)
        {
            await this.LoadMainGrid();
            // The handler is attached only after the first load has finished; later reloads just
            // replace the DataSource and keep using this same handler.
            this.dgvMain.CellFormatting += this.DgvMain_CellFormatting;
        }

        /// <summary>
        /// Formats only the DEPTH and TOTALSHOPPING cells of the customer list, and only data rows.
        /// Null values and values that come to exactly zero are shown as "-". Every other value is
        /// shown with two decimals in tr-TR style.
        /// </summary>
        private void DgvMain_CellFormatting(object sender, DataGridViewCellFormattingEventArgs e)
        {
            if (e.RowIndex < 0)
                return;

            string columnName = dgvMain.Columns[e.ColumnIndex].Name;

            if (columnName != "DEPTH" && columnName != "TOTALSHOPPING")
                return;

            object v = e.Value;

            if (v == null || v == DBNull.Value)
            {
                e.Value = "-";
                e.FormattingApplied = true;
                return;
            }

            decimal d = 0m;

            // The query casts these columns to REAL, so a double is the usual case; the int and
            // long branches cover integer values, and anything else falls through to text parsing.
            if (v is decimal) d = (decimal)v;
            else if (v is double) d = (decimal)(double)v;
            else if (v is int) d = (int)v;
            else if (v is long) d = (long)v;
            else
            {
                string s = (v.ToString() ?? "").Trim();
                if (!string.IsNullOrWhiteSpace(s))
                {
                    // The text is read in tr-TR style: dots are taken as thousands separators and
                    // the comma as the decimal mark. For example, "1.234,50" becomes "1234.50" and
                    // parses as 1234.50, while text that still fails to parse is treated as 0.
                    s = s.Replace(".", "").Replace(",", ".");
                    if (!decimal.TryParse(
                            s,
                            System.Globalization.NumberStyles.Any,
                            System.Globalization.CultureInfo.InvariantCulture,
                            out d))
                    {
                        d = 0m;
                    }
                }
            }

            if (d == 0m)
            {
                e.Value = "-";
                e.FormattingApplied = true;
                return;
            }

            // Example: 1234.5 is displayed as "1.234,50".
            e.Value = d.ToString("N2", new System.Globalization.CultureInfo("tr-TR"));
            e.FormattingApplied = true;
        }

        /// <summary>
        /// Reloads the customer list from the database and puts a new DataTable into dgvMain. After
        /// that it applies the current search filter to the new table and clears the selection. The
        /// Load event, the Activated event, RefreshMainDataGrid and a delete all call it.
        /// </summary>
        private async Task LoadMainGrid()
        {
            SettingType settings = Setting.Get();
            // F_UNIQ reduces FICHES to one row per FICHEREF, so joining FICHELINES does not count
            // a line once for each header row. CUST_SUM then adds up, per customer, the full
            // TOTALPRICE of lines whose fiche type is 2 or 4 into TOTALSHOPPING. For type 2 only,
            // it also adds TOTALPRICE minus PAYEDAMOUNT into DEPTH. The LEFT JOIN keeps customers
            // that have no fiches, and IFNULL turns their totals into 0.
            string qry = """
                WITH F_UNIQ AS
                (
                    SELECT
                        FICHEREF,
                        MAX(CUSTOMERID) AS CUSTOMERID,
                        MAX(FICHETYPE) AS FICHETYPE
                    FROM FICHES
                    WHERE FICHETYPE IN (2, 4)
                    GROUP BY FICHEREF
                ),
                CUST_SUM AS
                (
                    SELECT
                        FU.CUSTOMERID,
                        CAST(SUM(CASE WHEN FU.FICHETYPE IN (2, 4) THEN CAST(IFNULL(FL.TOTALPRICE, 0) AS REAL) ELSE 0.0 END) AS REAL) AS TOTALSHOPPING,
                        CAST(SUM(CASE WHEN FU.FICHETYPE = 2 THEN CAST(IFNULL(FL.TOTALPRICE, 0) AS REAL) - CAST(IFNULL(FL.PAYEDAMOUNT, 0) AS REAL) ELSE 0.0 END) AS REAL) AS DEPTH
                    FROM F_UNIQ FU
                    LEFT JOIN FICHELINES FL ON FL.FICHEREF = FU.FICHEREF
                    GROUP BY FU.CUSTOMERID
                )
                SELECT
                    C.ID,
                    C.NAME,
                    C.PHONE,
                    CAST(IFNULL(S.DEPTH, 0) AS REAL) AS DEPTH,
                    CAST(IFNULL(S.TOTALSHOPPING, 0) AS REAL) AS TOTALSHOPPING
                FROM CUSTOMERS C
                LEFT JOIN CUST_SUM S ON S.CUSTOMERID = C.ID
                ORDER BY C.ID
                """;

            using (SQLiteConnection con = await DbHelper.OpenAsync(settings.Sql.ConnectionString()))
            {
                SQLiteDataAdapter da = new SQLiteDataAdapter(qry, con);
                DataTable dt = new DataTable();
                da.Fill(dt);

                // Replacing the DataSource drops the old table and the RowFilter set on it, so the
                // search filter is applied again straight away to the new table.
                dgvMain.DataSource = dt;
                rtbSearch_TextChanged(rtbSearch, EventArgs.Empty);

                // Clearing the selection leaves CurrentRow empty until the user clicks a row, and
                // btnDeleteCustomer_Click relies on CurrentRow.
                dgvMain.ClearSelection();
            }
        }

        /// <summary>
        /// Returns false when the id is blank or is not an integer, without touching the database.
        /// Otherwise it returns true only if a row was actually deleted, so an id that is no longer
        /// present also returns false.
        /// </summary>
        public async Task<bool> DeleteFromDB(string id)
        {
            if (string.IsNullOrWhiteSpace(id) || !int.TryParse(id, out int idValue))
                return false;

            SettingType settings = Setting.Get();
            using (SQLiteConnection con = await DbHelper.OpenAsync(settings.Sql.ConnectionString()))
            {
                try
                {
                    int deleted = await con.ExecuteAsync("DELETE FROM CUSTOMERS WHERE ID = @Id", new { Id = idValue });
                    return deleted > 0;
                }
                catch (SQLiteException ex) when (ex.Message.Contains("foreign key", StringComparison.OrdinalIgnoreCase) || ex.Message.Contains("constraint", StringComparison.OrdinalIgnoreCase))
                {
                    // Only SQLite errors whose message mentions a foreign key or a constraint are
                    // turned into this warning and a false result; any other exception reaches the
                    // caller.
                    MessageBox.Show("Bu cariye bagli fis veya tahsilat kaydi oldugu icin silinemez.", "Silinemez", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return false;
                }
            }
        }

        /// <summary>
        /// Commits any cell edit still pending in dgvMain before the reload. Because this method is
        /// async void, the caller carries on before the reload has finished.
        /// </summary>
        public async void RefreshMainDataGrid()
        {
            this.dgvMain.EndEdit();
            await this.LoadMainGrid();
        }

        private async void AddCustomerReportForm_Activated(object sender, EventArgs e)
        {
            // While a customer's details are open, activating the form does not reload the list;
            // otherwise each activation reads the list again from the database.
            if (pnlDetails.Visible)
                return;

            await this.LoadMainGrid();
        }

        /// <summary>
        /// Loads the lines of one customer into dgvDetails, records the id in CID, writes the
        /// totals into lblTotalDebt and shows the details panel. When the id is "0" no query is
        /// run, but the panel is still shown with whatever it held before. It always returns true.
        /// </summary>
        public async Task<bool> RefreshDetails(string customerId)
        {
            if (customerId != "0")
            {
                CID = customerId;
                SettingType settings = Setting.Get();
                // Lines of type 4 show their full total as paid and have no remaining debt; lines
                // of type 2 show their stored PAYEDAMOUNT and owe TOTALPRICE minus that amount.
                // Because of the WHERE on C.ID, the LEFT JOIN to CUSTOMERS behaves as a filter,
                // and the newest lines come first.
                string qry = """
                    WITH F_UNIQ AS
                    (
                        SELECT
                            FICHEREF,
                            MAX(CUSTOMERID) AS CUSTOMERID,
                            MAX(FICHETYPE) AS FICHETYPE,
                            MAX(CREATEDATE) AS CREATEDATE
                        FROM FICHES
                        WHERE FICHETYPE IN (2, 4)
                        GROUP BY FICHEREF
                    )
                    SELECT
                        C.ID AS CUSTID,
                        FL.ID AS FLID,
                        IFNULL(P.NAME,'SATIS KAYDI') AS PNAME,
                        IFNULL(P.BARCODE,'-') AS BARCODE,
                        CAST(IFNULL(FL.QUANTITY,0) AS REAL) AS QUANTITY,
                        CAST(IFNULL(FL.TOTALPRICE,0) AS REAL) AS DDEPTH,
                        CASE
                            WHEN FU.FICHETYPE = 4 THEN CAST(IFNULL(FL.TOTALPRICE,0) AS REAL)
                            ELSE CAST(IFNULL(FL.PAYEDAMOUNT,0) AS REAL)
                        END AS PAYEDAMOUNT,
                        FU.CREATEDATE,
                        CASE
                            WHEN FU.FICHETYPE = 2 THEN CAST(IFNULL(FL.TOTALPRICE,0) AS REAL) - CAST(IFNULL(FL.PAYEDAMOUNT,0) AS REAL)
                            ELSE 0.0
                        END AS REMAININGDEBT
                    FROM FICHELINES FL
                    INNER JOIN F_UNIQ FU ON FU.FICHEREF = FL.FICHEREF
                    LEFT JOIN CUSTOMERS C ON FU.CUSTOMERID = C.ID
                    LEFT JOIN PRODUCTS P ON P.BARCODE = FL.BARCODE
                    WHERE C.ID = @CUSTOMERID
                    ORDER BY FU.CREATEDATE DESC, FL.ID DESC
                    """;

                using (SQLiteConnection conn = await DbHelper.OpenAsync(settings.Sql.ConnectionString()))
                {
                    SQLiteDataAdapter da = new SQLiteDataAdapter(qry, conn);
                    // Convert.ToInt32 throws when the id is not numeric, so callers must pass an
                    // integer id in text form.
                    da.SelectCommand.Parameters.Add("@CUSTOMERID", DbType.Int32).Value = Convert.ToInt32(customerId);
                    DataTable dt = new DataTable();
                    da.Fill(dt);

                    dgvDetails.DataSource = dt;

                    decimal totalDebt = 0m;
                    decimal totalShopping = 0m;
                    // Example: a type-2 line of 100 with 40 paid plus a type-4 line of 50 gives
                    // TOPLAM ALISVERIS 150.00 and TOPLAM BORC 60.00.
                    foreach (DataRow row in dt.Rows)
                    {
                        if (row["DDEPTH"] != DBNull.Value)
                        {
                            totalShopping += Convert.ToDecimal(row["DDEPTH"]);
                        }

                        if (row["REMAININGDEBT"] != DBNull.Value)
                        {
                            totalDebt += Convert.ToDecimal(row["REMAININGDEBT"]);
                        }
                    }

                    lblTotalDebt.Text = $"TOPLAM BORC: {totalDebt:N2} TL   |   TOPLAM ALISVERIS: {totalShopping:N2} TL";
                }
            }

            pnlDetails.Visible = true;
            return true;
        }

        /// <summary>
        /// Adds up the REMAININGDEBT cells of dgvDetails, skipping empty cells, and rounds the sum
        /// to 2 decimals. The result reflects the last RefreshDetails call, not the database right
        /// now, which is why the payment path checks the amount again inside its transaction.
        /// </summary>
        private decimal GetCurrentCustomerRemainingDebt()
        {
            decimal totalDebt = 0m;
            foreach (DataGridViewRow row in dgvDetails.Rows)
            {
                if (row.IsNewRow)
                    continue;

                if (row.Cells["REMAININGDEBT"].Value != null && row.Cells["REMAININGDEBT"].Value != DBNull.Value)
                {
                    totalDebt += Convert.ToDecimal(row.Cells["REMAININGDEBT"].Value);
                }
            }

            return decimal.Round(totalDebt, 2, MidpointRounding.AwayFromZero);
        }

        /// <summary>
        /// Text without a comma is what tbPrice_KeyPress leaves when the user types (a comma
        /// becomes the decimal dot), so "150.50" parses as 150.50. Text with a comma, such as the
        /// prefilled tr-TR amount, tries tr-TR first, so "1.234,50" parses as 1234.50. If that
        /// fails, it removes the dots, turns commas into dots and parses as invariant.
        /// </summary>
        private bool TryParseAmount(string text, out decimal amount)
        {
            amount = 0m;
            if (string.IsNullOrWhiteSpace(text))
                return false;

            string normalized = text.Trim().Replace(" ", "");
            if (normalized.IndexOf(',') < 0)
                return decimal.TryParse(normalized, System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out amount);
            if (decimal.TryParse(normalized, System.Globalization.NumberStyles.Any, new System.Globalization.CultureInfo("tr-TR"), out amount))
                return true;

            normalized = normalized.Replace(".", "").Replace(",", ".");
            return decimal.TryParse(normalized, System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out amount);
        }

        /// <summary>
        /// Opens the payment panel with the customer's whole open debt already filled in. MaxPrice
        /// is set before the text is written, so the TextChanged check compares the filled-in
        /// amount with this same debt and does not warn. For example, 1234.50 is filled in as
        /// "1.234,50", which TryParseAmount reads back as 1234.50.
        /// </summary>
        private void ShowTotalPaymentPanel(decimal totalDebt)
        {
            MaxPrice = totalDebt;
            FicheLineID = "0";
            isTakeMoney = true;
            lblPageHeaderAddCustomer.Text = "Tahsilat Tutari";
            tbPrice.Text = totalDebt.ToString("N2", new System.Globalization.CultureInfo("tr-TR"));
            pnlTakeMoney.Visible = true;
            tbPrice.Focus();
            tbPrice.SelectAll();
        }

        private string GetCurrentCustomerName()
        {
            // The name is taken from the customer of the open details (CID), not from the current
            // row, which a reload of the list moves to the first customer.
            DataRow row = (dgvMain.DataSource as DataTable)?.Rows.Cast<DataRow>().FirstOrDefault(r => r["ID"].ToString() == CID);
            if (row != null && row["NAME"] != DBNull.Value)
                return row["NAME"].ToString() ?? "";

            return "";
        }

        private string BuildTahsilatReceiptNo()
        {
            // The number is made from "T-", the current time to the second and the customer id, so
            // two receipts for the same customer within one second get the same number.
            return "T-" + DateTime.Now.ToString("yyMMddHHmmss") + "-" + CID;
        }

        /// <summary>
        /// Prints one receipt page on the printer named in the settings. It returns false, after
        /// showing a message, when no printer is set, when the printer is not valid, or when
        /// printing throws.
        /// </summary>
        private bool PrintTahsilatReceipt(TahsilatReceiptInfo receipt)
        {
            SettingType settings = Setting.Get();
            if (string.IsNullOrWhiteSpace(settings.FichePrinter))
            {
                MessageBox.Show("Ayarlardan yazici secilmedigi icin fis yazdirilamiyor.", "HATA", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }

            PrinterSettings printerSettings = new PrinterSettings
            {
                PrinterName = settings.FichePrinter
            };
            if (!printerSettings.IsValid)
            {
                MessageBox.Show($"'{settings.FichePrinter}' yazicisi gecersiz veya erisilemiyor.", "HATA", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }

            // A FicheSize setting of "56" selects the narrower paper of 228 by 620; any other
            // value, including an empty one, selects 315 by 700.
            int paperWidth = string.Equals(settings.FicheSize, "56", StringComparison.OrdinalIgnoreCase) ? 228 : 315;
            int paperHeight = string.Equals(settings.FicheSize, "56", StringComparison.OrdinalIgnoreCase) ? 620 : 700;
            using PrintDocument document = new PrintDocument();
            document.PrinterSettings = printerSettings;
            // StandardPrintController prints without showing the default printing progress dialog.
            document.PrintController = new StandardPrintController();
            document.DefaultPageSettings.PaperSize = new PaperSize("TahsilatFisi", paperWidth, paperHeight);
            // With 12 on the left and on the right, the 228-wide paper leaves 204 for content, and
            // the 315-wide paper leaves 291.
            document.DefaultPageSettings.Margins = new Margins(12, 12, 10, 10);

            document.PrintPage += (_, e) =>
            {
                Graphics g = e.Graphics;
                g.Clear(Color.White);
                g.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAliasGridFit;

                int left = e.MarginBounds.Left;
                int top = e.MarginBounds.Top;
                int contentWidth = e.MarginBounds.Width;
                int y = top;
                bool is56mm = string.Equals(settings.FicheSize, "56", StringComparison.OrdinalIgnoreCase);
                int labelColumnWidth = contentWidth;
                int valueColumnLeft = left;
                int valueColumnWidth = contentWidth;

                using Font titleFont = new Font("Segoe UI", is56mm ? 9f : 11f, FontStyle.Regular);
                using Font labelFont = new Font("Segoe UI", is56mm ? 8.5f : 12f, FontStyle.Bold);
                using Font valueFont = new Font("Segoe UI", is56mm ? 8.5f : 12f, FontStyle.Regular);
                using Font totalValueFont = new Font("Segoe UI", is56mm ? 10.5f : 15f, FontStyle.Bold);
                using Font detailFont = new Font("Segoe UI", is56mm ? 8.5f : 11f, FontStyle.Bold);
                using var brush = new SolidBrush(Color.Black);
                using var centerFormat = new StringFormat { Alignment = StringAlignment.Center };
                using var nearFormat = new StringFormat { Alignment = StringAlignment.Near, LineAlignment = StringAlignment.Center };

                // Draws a label on one row and its value on the row below, moved 6 to the right.
                // It advances the shared y by the label height, the value height and a gap; for
                // the 56 size that is 20 + 22 + 8 = 50 per call.
                void DrawLine(string label, string value, Font valueFontOverride = null)
                {
                    float labelHeight = is56mm ? 20f : 24f;
                    float valueHeight = is56mm ? 22f : 28f;

                    g.DrawString(label, labelFont, brush, new RectangleF(left, y, labelColumnWidth, labelHeight), nearFormat);
                    y += (int)labelHeight;
                    g.DrawString(value, valueFontOverride ?? valueFont, brush, new RectangleF(valueColumnLeft + 6, y, valueColumnWidth - 6, valueHeight), nearFormat);
                    y += (int)(valueHeight + (is56mm ? 8f : 10f));
                }

                // The title is Header1 when it is set, otherwise Header2, otherwise the fixed
                // text.
                string title = !string.IsNullOrWhiteSpace(settings.Header1)
                    ? settings.Header1
                    : (!string.IsNullOrWhiteSpace(settings.Header2) ? settings.Header2 : "Cari Tahsilat Fişi");

                g.DrawString(title, titleFont, brush, new RectangleF(left, y, contentWidth, is56mm ? 18f : 24f), centerFormat);
                y += is56mm ? 26 : 34;

                DrawLine("TARİH:", receipt.CreatedAt.ToString("dd.MM.yyyy"));
                DrawLine("FİŞ NO:", receipt.ReceiptNo);
                DrawLine("BORÇLU:", receipt.CustomerName);
                DrawLine("AÇIKLAMA:", receipt.Description);
                DrawLine("GENEL TOPL.", receipt.PaymentAmount.ToString("N2", new CultureInfo("tr-TR")), totalValueFont);
                y += is56mm ? 10 : 18;
                DrawLine("SON BAKİYE:", receipt.RemainingDebt.ToString("N2", new CultureInfo("tr-TR")));
                y += is56mm ? 12 : 20;

                string detailMessage =
                    $"Hesabınıza {receipt.PaymentAmount.ToString("N2", new CultureInfo("tr-TR"))} TL kasa kaydedilmiştir.";

                g.DrawString(detailMessage, detailFont, brush, new RectangleF(left, y, contentWidth, is56mm ? 70 : 80));

                // Everything is drawn on one page, so any text that runs past the page height is
                // cut off.
                e.HasMorePages = false;
            };

            try
            {
                document.Print();
                return true;
            }
            catch (Exception ex)
            {
                MessageBox.Show("Tahsilat fisi yazdirilirken hata olustu: " + ex.Message, "HATA", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }
        }

        /// <summary>
        /// Records the amount in tbPrice as a payment for customer CID, optionally after a
        /// confirmation and followed by a printed receipt. The amount is checked first against the
        /// debt shown in the grid and then against the open lines read inside a transaction. It is
        /// spread over those lines oldest first, and the panel, the details and the list are
        /// refreshed. It returns the receipt data on success and null on every early exit.
        /// </summary>
        private async Task<TahsilatReceiptInfo> ProcessCustomerPaymentAsync(bool printReceipt)
        {
            if (!isTakeMoney)
                return null;

            // An empty amount closes the panel and clears the payment state without a message.
            if (string.IsNullOrWhiteSpace(tbPrice.Text))
            {
                pnlTakeMoney.Visible = false;
                isTakeMoney = false;
                MaxPrice = 0m;
                return null;
            }

            if (CID == "0")
            {
                MessageBox.Show("Gecerli bir cari secimi bulunamadi.", "HATA", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return null;
            }

            if (!TryParseAmount(tbPrice.Text, out decimal payAmount))
            {
                MessageBox.Show("Lutfen gecerli bir tahsilat tutari girin.", "UYARI", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return null;
            }

            // The amount is rounded to cents before any check, so 10.005 becomes 10.01 and 0.004
            // becomes 0, which the next check rejects.
            payAmount = decimal.Round(payAmount, 2, MidpointRounding.AwayFromZero);
            if (payAmount <= 0m)
            {
                MessageBox.Show("Tahsilat tutari 0'dan buyuk olmali.", "UYARI", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return null;
            }

            // This first check uses the debt currently shown in the grid; when that is zero or
            // less, the panel closes and the payment state is cleared.
            decimal totalDebt = GetCurrentCustomerRemainingDebt();
            if (totalDebt <= 0m)
            {
                MessageBox.Show("Bu carinin acik borcu bulunmuyor.", "BILGI", MessageBoxButtons.OK, MessageBoxIcon.Information);
                pnlTakeMoney.Visible = false;
                isTakeMoney = false;
                MaxPrice = 0m;
                return null;
            }

            // If the amount is too large, the box is reset to the full debt and the panel stays
            // open, so the user can confirm again.
            if (payAmount > totalDebt)
            {
                MessageBox.Show($"Toplam kalan borctan ({totalDebt.ToString("N2")} TL) daha fazla tahsilat yapilamaz.", "UYARI", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                tbPrice.Text = totalDebt.ToString("N2", new System.Globalization.CultureInfo("tr-TR"));
                tbPrice.SelectAll();
                return null;
            }

            // Only the print path asks for confirmation; the plain OK path records the payment
            // without asking.
            if (printReceipt)
            {
                string customerName = GetCurrentCustomerName();
                string promptSuffix = string.IsNullOrWhiteSpace(customerName) ? "Cariden" : $"{customerName} carisinden";
                DialogResult receiptConfirm = MessageBox.Show(
                    $"{promptSuffix} {payAmount.ToString("N2")} TL tahsil edilecek ve fis yazilacak. Onayliyor musunuz?",
                    "Tahsilat Fisi Yazdir",
                    MessageBoxButtons.YesNo,
                    MessageBoxIcon.Question);

                if (receiptConfirm != DialogResult.Yes)
                {
                    return null;
                }
            }

            // Selects the type-2 lines of the customer that still have an unpaid part, oldest
            // fiche first and then by line id, which sets the order in which the payment is
            // applied.
            const string qry = """
                WITH F_UNIQ AS
                (
                    SELECT
                        FICHEREF,
                        MAX(CUSTOMERID) AS CUSTOMERID,
                        MAX(FICHETYPE) AS FICHETYPE,
                        MAX(CREATEDATE) AS CREATEDATE
                    FROM FICHES
                    WHERE FICHETYPE = 2
                    GROUP BY FICHEREF
                )
                SELECT
                    FL.ID,
                    CAST(IFNULL(FL.TOTALPRICE, 0) AS REAL) AS TOTALPRICE,
                    CAST(IFNULL(FL.PAYEDAMOUNT, 0) AS REAL) AS PAYEDAMOUNT
                FROM FICHELINES FL
                INNER JOIN F_UNIQ FU ON FU.FICHEREF = FL.FICHEREF
                WHERE FU.CUSTOMERID = @CUSTOMERID
                  AND CAST(IFNULL(FL.TOTALPRICE, 0) AS REAL) > CAST(IFNULL(FL.PAYEDAMOUNT, 0) AS REAL)
                ORDER BY FU.CREATEDATE ASC, FL.ID ASC
                """;

            using SQLiteConnection conn = await DbHelper.OpenAsync(Setting.Get().Sql.ConnectionString());
            // The read below and the updates all run in this transaction. If anything throws
            // before Commit, the transaction is disposed without committing, so no line update is
            // kept.
            using var trn = conn.BeginTransaction();

            var debtLines = (await conn.QueryAsync<OpenDebtLine>(
                    qry,
                    new { CUSTOMERID = Convert.ToInt32(CID) },
                    transaction: trn))
                .AsList();

            // The grid showed debt, but the database has no open line left, so the panel closes
            // and both grids are reloaded to match the database.
            if (debtLines.Count == 0)
            {
                trn.Rollback();
                MessageBox.Show("Tahsil edilecek acik borc kalemi bulunamadi.", "BILGI", MessageBoxButtons.OK, MessageBoxIcon.Information);
                pnlTakeMoney.Visible = false;
                isTakeMoney = false;
                MaxPrice = 0m;
                await RefreshDetails(CID);
                RefreshMainDataGrid();
                return null;
            }

            // The open debt is taken again from these lines, so a payment larger than what is still
            // open in the database is refused, as above, and the new balance below matches it.
            totalDebt = decimal.Round(debtLines.Sum(l => l.TOTALPRICE - l.PAYEDAMOUNT), 2, MidpointRounding.AwayFromZero);
            if (payAmount > totalDebt)
            {
                trn.Rollback();
                MessageBox.Show($"Toplam kalan borctan ({totalDebt.ToString("N2")} TL) daha fazla tahsilat yapilamaz.", "UYARI", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                tbPrice.Text = totalDebt.ToString("N2", new System.Globalization.CultureInfo("tr-TR"));
                tbPrice.SelectAll();
                await RefreshDetails(CID);
                RefreshMainDataGrid();
                return null;
            }

            // Example: open lines of 100 and 130, oldest first, with a payment of 150. The first
            // line gets 100 and is fully paid, the second gets the remaining 50, and the loop
            // stops with 80 still open on the second line.
            decimal remainingPayment = payAmount;
            foreach (OpenDebtLine debtLine in debtLines)
            {
                if (remainingPayment <= 0m)
                    break;

                // Lines whose open part rounds to zero or below receive nothing, so they cannot
                // take part of the payment.
                decimal openAmount = decimal.Round(debtLine.TOTALPRICE - debtLine.PAYEDAMOUNT, 2, MidpointRounding.AwayFromZero);
                if (openAmount <= 0m)
                    continue;

                decimal appliedPayment = Math.Min(remainingPayment, openAmount);
                decimal newPaidAmount = decimal.Round(debtLine.PAYEDAMOUNT + appliedPayment, 2, MidpointRounding.AwayFromZero);

                // Each update writes the line's new PAYEDAMOUNT, which is the amount read earlier
                // plus the share applied now.
                await conn.ExecuteAsync(
                    "UPDATE FICHELINES SET PAYEDAMOUNT = @PaidAmount WHERE ID = @Id",
                    new { PaidAmount = newPaidAmount, Id = debtLine.ID },
                    transaction: trn);

                remainingPayment = decimal.Round(remainingPayment - appliedPayment, 2, MidpointRounding.AwayFromZero);
            }

            // The payment is saved at this point; nothing after this line rolls it back.
            trn.Commit();

            // Remaining debt is worked out from the open lines read in the transaction above.
            // Example: 230.00 open minus 150.00 paid prints 80.00 as the new balance.
            decimal updatedRemainingDebt = decimal.Round(totalDebt - payAmount, 2, MidpointRounding.AwayFromZero);
            var receipt = new TahsilatReceiptInfo
            {
                CreatedAt = DateTime.Now,
                ReceiptNo = BuildTahsilatReceiptNo(),
                CustomerName = GetCurrentCustomerName(),
                PaymentAmount = payAmount,
                RemainingDebt = updatedRemainingDebt
            };

            // Clearing the text here runs tbPrice_TextChanged, which does nothing for empty text.
            tbPrice.Text = "";
            pnlTakeMoney.Visible = false;
            isTakeMoney = false;
            MaxPrice = 0m;

            string resultMessage = updatedRemainingDebt <= 0m
                ? "Cari borcu tamamen kapatildi."
                : $"Tahsilat basariyla kaydedildi. Kalan borc: {updatedRemainingDebt.ToString("N2")} TL";

            // A printing failure is reported by PrintTahsilatReceipt itself; the payment has
            // already been committed by then.
            if (printReceipt)
            {
                PrintTahsilatReceipt(receipt);
            }

            MessageBox.Show(resultMessage, "BASARILI", MessageBoxButtons.OK, MessageBoxIcon.Information);

            await RefreshDetails(CID);
            RefreshMainDataGrid();
            return receipt;
        }

        /// <summary>
        /// Deletes the customer of the row selected in the list, not necessarily the customer whose
        /// details are open in CID, after asking for confirmation.
        /// </summary>
        private async void btnDeleteCustomer_Click(object sender, EventArgs e)
        {
            if (dgvMain.CurrentRow == null)
            {
                MessageBox.Show("Silmek icin listeden bir cari secin.", "UYARI", MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }

            string id = dgvMain.CurrentRow.Cells["ID"].Value?.ToString();
            string name = dgvMain.CurrentRow.Cells["NAME"].Value?.ToString() ?? "";
            if (string.IsNullOrWhiteSpace(id))
                return;

            if (MessageBox.Show($"\"{name}\" carisini silmek istediginize emin misiniz?", "Cari Sil", MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes)
                return;

            bool deleted = await DeleteFromDB(id);
            if (deleted)
            {
                MessageBox.Show("Cari silindi.", "BILGI", MessageBoxButtons.OK, MessageBoxIcon.Information);
                // If the deleted customer is the one whose details are open, the details panel is
                // hidden so no payment can be made for a customer that no longer exists.
                if (CID == id)
                {
                    pnlDetails.Visible = false;
                }
                await LoadMainGrid();
            }
        }

        /// <summary>
        /// Header double-clicks have a row index of -1 and are ignored. A row with an empty ID
        /// passes "0", which shows the panel without loading any lines.
        /// </summary>
        private async void dgvMain_CellDoubleClick(object sender, DataGridViewCellEventArgs e)
        {
            if (e.RowIndex < 0 || e.RowIndex >= this.dgvMain.Rows.Count)
                return;

            string idValue = (this.dgvMain.Rows[e.RowIndex].Cells["ID"].Value ?? "0").ToString();
            await this.RefreshDetails(idValue ?? "0");
        }

        /// <summary>
        /// Needs an open details panel with a loaded customer. The debt offered comes from the
        /// details grid, and the panel does not open when that debt is zero or less.
        /// </summary>
        public void btnTakeMoney_Click(object sender, EventArgs e)
        {
            if (CID == "0" || !pnlDetails.Visible)
            {
                MessageBox.Show("Lutfen once bir cari secin.", "BILGI", MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }

            decimal totalDebt = GetCurrentCustomerRemainingDebt();
            if (totalDebt <= 0m)
            {
                MessageBox.Show("Bu carinin acik borcu yok.", "BILGI", MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }

            ShowTotalPaymentPanel(totalDebt);
        }

        /// <summary>
        /// Lets through control keys, digits, the dot and the comma. The first comma typed becomes
        /// a dot, so "12,5" is entered as "12.5", and any further dot or comma is blocked, leaving
        /// at most one decimal mark.
        /// </summary>
        private void tbPrice_KeyPress(object sender, KeyPressEventArgs e)
        {
            if (!char.IsControl(e.KeyChar) && !char.IsDigit(e.KeyChar) && e.KeyChar != '.' && e.KeyChar != ',')
            {
                e.Handled = true;
            }

            // The dot is added at the end of the text wherever the caret was, and the caret is
            // then moved to the end.
            if (e.KeyChar == ',' && ((sender as TextBox).Text.IndexOf('.') == -1))
            {
                e.Handled = true;
                (sender as TextBox).Text += ".";
                (sender as TextBox).SelectionStart = (sender as TextBox).Text.Length;
                (sender as TextBox).SelectionLength = 0;
            }
            else if (e.KeyChar == '.' && ((sender as TextBox).Text.IndexOf('.') > -1))
            {
                e.Handled = true;
            }

            // This also blocks the comma that the branch above has just turned into a dot, since
            // the text now contains a dot; the key is already marked as handled by then.
            if (e.KeyChar == ',' && ((sender as TextBox).Text.IndexOf('.') > -1))
            {
                e.Handled = true;
            }
        }

        /// <summary>
        /// Records the payment without asking for confirmation and without printing a receipt.
        /// </summary>
        private async void btnOK_Click(object sender, EventArgs e)
        {
            await ProcessCustomerPaymentAsync(false);
        }

        private async void btnPrintReceipt_Click(object sender, EventArgs e)
        {
            await ProcessCustomerPaymentAsync(true);
        }

        /// <summary>
        /// Closes the payment panel and resets the same state that a successful payment resets;
        /// nothing is written to the database.
        /// </summary>
        private void BtnCancel_Click(object sender, EventArgs e)
        {
            tbPrice.Text = "";
            pnlTakeMoney.Visible = false;
            isTakeMoney = false;
            MaxPrice = 0M;
        }

        private void btnClose_Click(object sender, EventArgs e)
        {
            // Once the panel is hidden, the next activation of the form reloads the customer list.
            pnlDetails.Visible = false;
        }

        /// <summary>
        /// Whichever line is double-clicked, the panel opens for the customer's whole open debt;
        /// the row index is used only to ignore header clicks.
        /// </summary>
        private void dgvDetails_CellDoubleClick(object sender, DataGridViewCellEventArgs e)
        {
            if (e.RowIndex < 0)
                return;

            decimal totalDebt = GetCurrentCustomerRemainingDebt();
            if (totalDebt <= 0m)
            {
                MessageBox.Show("Bu carinin acik borcu yok.", "BILGI", MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }

            ShowTotalPaymentPanel(totalDebt);
        }

        /// <summary>
        /// When the text parses to more than MaxPrice, it is replaced by MaxPrice. Example: with
        /// MaxPrice 80, typing "800" shows the warning and sets "80,00". That new text runs this
        /// handler again, but it equals MaxPrice, so it does not warn a second time.
        /// </summary>
        private void tbPrice_TextChanged(object sender, EventArgs e)
        {
            if (tbPrice.Text.Length > 0 && MaxPrice > 0 && TryParseAmount(tbPrice.Text, out decimal amount) && amount > MaxPrice)
            {
                MessageBox.Show("Toplam kalan borctan daha yuksek bir tutar girilemez.", "UYARI", MessageBoxButtons.OK, MessageBoxIcon.Information);
                tbPrice.Text = MaxPrice.ToString("N2", new System.Globalization.CultureInfo("tr-TR"));
                tbPrice.SelectionStart = tbPrice.Text.Length;
            }
        }

        /// <summary>
        /// Writes the rows of dgvDetails as they are shown, in their current order, to an .xlsx
        /// file chosen by the user. Two total rows are added after the data rows. Any exception
        /// thrown while building or saving the file is shown in a message.
        /// </summary>
        private async void btnExcel_Click(object sender, EventArgs e)
        {
            if (dgvDetails.Rows.Count == 0)
            {
                MessageBox.Show("Excel'e aktarilacak satir bulunamadi!", "HATA", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }

            SaveFileDialog saveFileDialog = new SaveFileDialog();
            saveFileDialog.Filter = "Excel Files|*.xlsx";
            saveFileDialog.Title = "Excel Dosyasi Kaydet";
            saveFileDialog.FileName = $"Cari Tahsilat Raporu_{DateTime.Now:yyyyMMdd_HHmmss}.xlsx";

            if (saveFileDialog.ShowDialog() == DialogResult.OK)
            {
                try
                {
                    using (var workbook = new XLWorkbook())
                    {
                        var worksheet = workbook.Worksheets.Add("Cari Tahsilat");

                        // Başlıklar
                        worksheet.Cell(1, 1).Value = "BARKOD";
                        worksheet.Cell(1, 2).Value = "URUN ADI";
                        worksheet.Cell(1, 3).Value = "ADET";
                        worksheet.Cell(1, 4).Value = "TUTAR";
                        worksheet.Cell(1, 5).Value = "ODENEN";
                        worksheet.Cell(1, 6).Value = "KALAN BORC";
                        worksheet.Cell(1, 7).Value = "TARIH";

                        var headerRow = worksheet.Range(1, 1, 1, 7);
                        headerRow.Style.Font.Bold = true;
                        headerRow.Style.Fill.BackgroundColor = XLColor.LightGray;
                        headerRow.Style.Alignment.Horizontal = XLAlignmentHorizontalValues.Center;

                        int dataRow = 2;
                        decimal dataTotalShopping = 0;
                        decimal dataTotalDebt = 0;
                        foreach (DataGridViewRow row in dgvDetails.Rows)
                        {
                            worksheet.Cell(dataRow, 1).Value = row.Cells["BARCODE"].Value?.ToString() ?? "";
                            worksheet.Cell(dataRow, 2).Value = row.Cells["PNAME"].Value?.ToString() ?? "";
                            worksheet.Cell(dataRow, 3).Value = row.Cells["QUANTITY"].Value?.ToString() ?? "";

                            // The remaining amount is worked out again as amount minus paid. It
                            // equals REMAININGDEBT for both line types, because type-4 rows show
                            // their full amount as paid; a 100 line with 40 paid gives 60.
                            decimal ddepth = Convert.ToDecimal(row.Cells["DDEPTH"].Value ?? 0);
                            decimal payed = Convert.ToDecimal(row.Cells["PAYEDAMOUNT"].Value ?? 0);
                            decimal remaining = ddepth - payed;
                            dataTotalDebt += remaining;
                            dataTotalShopping += ddepth;

                            worksheet.Cell(dataRow, 4).Value = ddepth;
                            worksheet.Cell(dataRow, 5).Value = payed;
                            worksheet.Cell(dataRow, 6).Value = remaining;
                            worksheet.Cell(dataRow, 7).Value = row.Cells["CREATEDATE"].Value?.ToString() ?? "";

                            worksheet.Cell(dataRow, 4).Style.NumberFormat.Format = "#,##0.00";
                            worksheet.Cell(dataRow, 5).Style.NumberFormat.Format = "#,##0.00";
                            worksheet.Cell(dataRow, 6).Style.NumberFormat.Format = "#,##0.00";

                            dataRow++;
                        }

                        // The total rows come straight after the last data row: total shopping
                        // under TUTAR, then total remaining debt under KALAN BORC on the next row.
                        worksheet.Cell(dataRow, 3).Value = "TOPLAM ALISVERIS:";
                        worksheet.Cell(dataRow, 3).Style.Font.Bold = true;
                        worksheet.Cell(dataRow, 4).Value = dataTotalShopping;
                        worksheet.Cell(dataRow, 4).Style.Font.Bold = true;
                        worksheet.Cell(dataRow, 4).Style.NumberFormat.Format = "#,##0.00";
                        dataRow++;

                        worksheet.Cell(dataRow, 3).Value = "TOPLAM KALAN BORC:";
                        worksheet.Cell(dataRow, 3).Style.Font.Bold = true;
                        worksheet.Cell(dataRow, 6).Value = dataTotalDebt;
                        worksheet.Cell(dataRow, 6).Style.Font.Bold = true;
                        worksheet.Cell(dataRow, 6).Style.NumberFormat.Format = "#,##0.00";

                        worksheet.Column(1).Width = 15;
                        worksheet.Column(2).Width = 30;
                        worksheet.Column(3).Width = 10;
                        worksheet.Column(4).Width = 15;
                        worksheet.Column(5).Width = 15;
                        worksheet.Column(6).Width = 15;
                        worksheet.Column(7).Width = 20;

                        // SaveAs writes to the path chosen by the user; an existing file is only
                        // replaced if the user confirmed that in the dialog.
                        workbook.SaveAs(saveFileDialog.FileName);
                    }

                    MessageBox.Show("Excel dosyasi basariyla kaydedildi.", "BASARILI", MessageBoxButtons.OK, MessageBoxIcon.Information);
                }
                catch (Exception ex)
                {
                    MessageBox.Show("Excel dosyasi kaydedilirken hata olustu: " + ex.Message, "HATA", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }
        }

        /// <summary>
        /// Receives one open debt line read by Dapper, which fills the properties from the query
        /// columns with the same names; the amounts arrive as decimals.
        /// </summary>
        private sealed class OpenDebtLine
        {
            public int ID { get; set; }
            public decimal TOTALPRICE { get; set; }
            public decimal PAYEDAMOUNT { get; set; }
        }

        /// <summary>
        /// Holds the values printed on a payment receipt; Description defaults to the text printed
        /// under AÇIKLAMA.
        /// </summary>
        private sealed class TahsilatReceiptInfo
        {
            public string ReceiptNo { get; set; } = "";
            public string CustomerName { get; set; } = "";
            public string Description { get; set; } = "Tahsilat";
            public decimal PaymentAmount { get; set; }
            public decimal RemainingDebt { get; set; }
            public DateTime CreatedAt { get; set; }
        }

        /// <summary>
        /// Disposes the designer's components container together with the form.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && this.components != null)
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the layout. The details panel sits over the list, and the payment panel sits
        /// inside the details panel. Each column's DataPropertyName must match a SQL alias, and
        /// each Name must match the string the code uses to read cells, so renaming either one
        /// breaks binding or cell lookups.
        /// </summary>
        private void InitializeComponent()
        {
            DataGridViewCellStyle dataGridViewCellStyle1 = new DataGridViewCellStyle();
            DataGridViewCellStyle dataGridViewCellStyle2 = new DataGridViewCellStyle();
            DataGridViewCellStyle dataGridViewCellStyle3 = new DataGridViewCellStyle();
            DataGridViewCellStyle dataGridViewCellStyle4 = new DataGridViewCellStyle();
            panel1 = new Panel();
            dgvMain = new DataGridView();
            ID = new DataGridViewTextBoxColumn();
            NAME = new DataGridViewTextBoxColumn();
            PHONE = new DataGridViewTextBoxColumn();
            DEPTH = new DataGridViewTextBoxColumn();
            TOTALSHOPPING = new DataGridViewTextBoxColumn();
            pbClearSearch = new PictureBox();
            pbMagGlass = new PictureBox();
            rtbSearch = new RoundTextBox();
            pnlDetails = new Panel();
            pnlTakeMoney = new Panel();
            btnPrintReceipt = new Button();
            BtnCancel = new Button();
            btnOK = new Button();
            lblPageHeaderAddCustomer = new Label();
            tbPrice = new TextBox();
            btnTakeMoney = new Button();
            dgvDetails = new DataGridView();
            FLID = new DataGridViewTextBoxColumn();
            CUSTID = new DataGridViewTextBoxColumn();
            BARCODE = new DataGridViewTextBoxColumn();
            PNAME = new DataGridViewTextBoxColumn();
            QUANTITY = new DataGridViewTextBoxColumn();
            DDEPTH = new DataGridViewTextBoxColumn();
            PAYEDAMOUNT = new DataGridViewTextBoxColumn();
            CREATEDATE = new DataGridViewTextBoxColumn();
            REMAININGDEBT = new DataGridViewTextBoxColumn();
            btnClose = new Button();
            lblTotalDebt = new Label();
            btnExcel = new Button();
            btnDeleteCustomer = new Button();
            panel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)dgvMain).BeginInit();
            ((System.ComponentModel.ISupportInitialize)pbClearSearch).BeginInit();
            ((System.ComponentModel.ISupportInitialize)pbMagGlass).BeginInit();
            pnlDetails.SuspendLayout();
            pnlTakeMoney.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)dgvDetails).BeginInit();
            SuspendLayout();
            // 
            // panel1
            // 
            panel1.BackColor = Color.White;
            panel1.Controls.Add(dgvMain);
            panel1.Location = new Point(14, 87);
            panel1.Margin = new Padding(3, 4, 14, 16);
            panel1.Name = "panel1";
            panel1.Size = new Size(1240, 595);
            panel1.TabIndex = 0;
            // 
            // dgvMain
            // 
            dgvMain.AllowUserToAddRows = false;
            dgvMain.AllowUserToDeleteRows = false;
            dgvMain.AllowUserToResizeColumns = false;
            dgvMain.AllowUserToResizeRows = false;
            dgvMain.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            dgvMain.BackgroundColor = Color.White;
            dgvMain.BorderStyle = BorderStyle.None;
            dgvMain.CellBorderStyle = DataGridViewCellBorderStyle.SingleHorizontal;
            dgvMain.ColumnHeadersBorderStyle = DataGridViewHeaderBorderStyle.None;
            dataGridViewCellStyle1.Alignment = DataGridViewContentAlignment.MiddleCenter;
            dataGridViewCellStyle1.BackColor = Color.White;
            dataGridViewCellStyle1.Font = new Font("Segoe UI", 11F, FontStyle.Bold, GraphicsUnit.Point);
            dataGridViewCellStyle1.ForeColor = Color.FromArgb(1, 39, 103);
            dataGridViewCellStyle1.SelectionBackColor = Color.White;
            dataGridViewCellStyle1.SelectionForeColor = Color.FromArgb(1, 39, 103);
            dataGridViewCellStyle1.WrapMode = DataGridViewTriState.True;
            dgvMain.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle1;
            dgvMain.ColumnHeadersHeight = 50;
            dgvMain.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
            dgvMain.Columns.AddRange(new DataGridViewColumn[] { this.ID, this.NAME, this.PHONE, this.DEPTH, this.TOTALSHOPPING });
            dataGridViewCellStyle2.Alignment = DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle2.BackColor = Color.White;
            dataGridViewCellStyle2.Font = new Font("Segoe UI", 15F, FontStyle.Bold, GraphicsUnit.Point, 162);
            dataGridViewCellStyle2.ForeColor = Color.FromArgb(1, 39, 103);
            dataGridViewCellStyle2.SelectionBackColor = Color.White;
            dataGridViewCellStyle2.SelectionForeColor = Color.FromArgb(1, 39, 103);
            dataGridViewCellStyle2.WrapMode = DataGridViewTriState.False;
            dgvMain.DefaultCellStyle = dataGridViewCellStyle2;
            dgvMain.EnableHeadersVisualStyles = false;
            dgvMain.GridColor = Color.White;
            dgvMain.Location = new Point(11, 13);
            dgvMain.Margin = new Padding(11, 13, 11, 13);
            dgvMain.MultiSelect = false;
            dgvMain.Name = "dgvMain";
            dgvMain.RowHeadersBorderStyle = DataGridViewHeaderBorderStyle.None;
            dgvMain.RowHeadersVisible = false;
            dgvMain.RowHeadersWidth = 35;
            dgvMain.RowHeadersWidthSizeMode = DataGridViewRowHeadersWidthSizeMode.DisableResizing;
            dgvMain.RowTemplate.DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;
            dgvMain.RowTemplate.DefaultCellStyle.BackColor = Color.FromArgb(210, 226, 252);
            dgvMain.RowTemplate.DefaultCellStyle.Font = new Font("Segoe UI", 10F, FontStyle.Bold, GraphicsUnit.Point);
            dgvMain.RowTemplate.DefaultCellStyle.ForeColor = Color.FromArgb(1, 39, 103);
            dgvMain.RowTemplate.DefaultCellStyle.SelectionBackColor = Color.FromArgb(109, 134, 176);
            dgvMain.RowTemplate.DefaultCellStyle.SelectionForeColor = Color.White;
            dgvMain.RowTemplate.DefaultCellStyle.WrapMode = DataGridViewTriState.True;
            dgvMain.RowTemplate.DividerHeight = 10;
            dgvMain.RowTemplate.Height = 40;
            dgvMain.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            dgvMain.Size = new Size(1217, 568);
            dgvMain.TabIndex = 76;
            dgvMain.CellDoubleClick += dgvMain_CellDoubleClick;
            // 
            // ID
            // 
            ID.DataPropertyName = "ID";
            ID.HeaderText = "ID";
            ID.MinimumWidth = 6;
            ID.Name = "ID";
            ID.ReadOnly = true;
            ID.Visible = false;
            ID.Width = 125;
            // 
            // NAME
            // 
            NAME.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            NAME.DataPropertyName = "NAME";
            NAME.FillWeight = 25F;
            NAME.HeaderText = "AD SOYAD";
            NAME.MaxInputLength = 100;
            NAME.MinimumWidth = 6;
            NAME.Name = "NAME";
            NAME.ReadOnly = true;
            // 
            // PHONE
            // 
            PHONE.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            PHONE.DataPropertyName = "PHONE";
            PHONE.FillWeight = 15F;
            PHONE.HeaderText = "TELEFON";
            PHONE.MaxInputLength = 50;
            PHONE.MinimumWidth = 6;
            PHONE.Name = "PHONE";
            PHONE.ReadOnly = true;
            // 
            // DEPTH
            // 
            DEPTH.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            DEPTH.DataPropertyName = "DEPTH";
            DEPTH.FillWeight = 15F;
            DEPTH.HeaderText = "BORÇ";
            DEPTH.MinimumWidth = 6;
            DEPTH.Name = "DEPTH";
            DEPTH.ReadOnly = true;
            // 
            // TOTALSHOPPING
            // 
            TOTALSHOPPING.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            TOTALSHOPPING.DataPropertyName = "TOTALSHOPPING";
            TOTALSHOPPING.FillWeight = 15F;
            TOTALSHOPPING.HeaderText = "TOPLAM ALISVERIS";
            TOTALSHOPPING.MinimumWidth = 6;
            TOTALSHOPPING.Name = "TOTALSHOPPING";
            TOTALSHOPPING.ReadOnly = true;
            // 
            // pbClearSearch
            // 
            pbClearSearch.BackColor = Color.White;
            pbClearSearch.BackgroundImage = Properties.Resources._16pxCloseBlack;
            pbClearSearch.BackgroundImageLayout = ImageLayout.Center;
            pbClearSearch.Location = new Point(283, 39);
            pbClearSearch.Margin = new Padding(3, 4, 3, 4);
            pbClearSearch.Name = "pbClearSearch";
            pbClearSearch.Size = new Size(30, 35);
            pbClearSearch.TabIndex = 84;
            pbClearSearch.TabStop = false;
            pbClearSearch.Click += pbClearSearch_Click;
            // 
            // pbMagGlass
            // 
            pbMagGlass.BackColor = Color.White;
            pbMagGlass.BackgroundImage = Properties.Resources._16pxSearch;
            pbMagGlass.BackgroundImageLayout = ImageLayout.Center;
            pbMagGlass.Location = new Point(19, 39);
            pbMagGlass.Margin = new Padding(3, 4, 3, 4);
            pbMagGlass.Name = "pbMagGlass";
            pbMagGlass.Size = new Size(30, 35);
            pbMagGlass.TabIndex = 83;
            pbMagGlass.TabStop = false;
            // 
            // rtbSearch
            // 
            rtbSearch.BackColor = SystemColors.Window;
            rtbSearch.BorderColor = Color.White;
            rtbSearch.BorderFocusColor = Color.White;
            rtbSearch.BorderRadius = 4;
            rtbSearch.BorderSize = 1;
            rtbSearch.Font = new Font("Segoe UI", 10F, FontStyle.Regular, GraphicsUnit.Point, 0);
            rtbSearch.ForeColor = Color.FromArgb(64, 64, 64);
            rtbSearch.Location = new Point(15, 33);
            rtbSearch.Margin = new Padding(5, 5, 5, 5);
            rtbSearch.Multiline = false;
            rtbSearch.Name = "rtbSearch";
            rtbSearch.Padding = new Padding(40, 9, 34, 9);
            rtbSearch.PasswordChar = false;
            rtbSearch.PlaceholderColor = Color.DarkGray;
            rtbSearch.PlaceholderText = "Ara...";
            rtbSearch.Size = new Size(302, 42);
            rtbSearch.TabIndex = 85;
            rtbSearch.Texts = "";
            rtbSearch.UnderlinedStyle = false;
            rtbSearch._TextChanged += rtbSearch_TextChanged;
            // 
            // pnlDetails
            // 
            pnlDetails.BackgroundImage = Properties.Resources.BackgroundSmall1;
            pnlDetails.BackgroundImageLayout = ImageLayout.Stretch;
            pnlDetails.Controls.Add(pnlTakeMoney);
            pnlDetails.Controls.Add(btnTakeMoney);
            pnlDetails.Controls.Add(dgvDetails);
            pnlDetails.Controls.Add(btnClose);
            pnlDetails.Controls.Add(lblTotalDebt);
            pnlDetails.Controls.Add(btnExcel);
            pnlDetails.Location = new Point(14, 33);
            pnlDetails.Margin = new Padding(3, 4, 3, 4);
            pnlDetails.Name = "pnlDetails";
            pnlDetails.Size = new Size(1240, 648);
            pnlDetails.TabIndex = 86;
            pnlDetails.Visible = false;
            // 
            // pnlTakeMoney
            // 
            pnlTakeMoney.Anchor = AnchorStyles.None;
            pnlTakeMoney.Controls.Add(btnPrintReceipt);
            pnlTakeMoney.Controls.Add(BtnCancel);
            pnlTakeMoney.Controls.Add(btnOK);
            pnlTakeMoney.Controls.Add(lblPageHeaderAddCustomer);
            pnlTakeMoney.Controls.Add(tbPrice);
            pnlTakeMoney.Location = new Point(480, 201);
            pnlTakeMoney.Margin = new Padding(3, 4, 3, 4);
            pnlTakeMoney.Name = "pnlTakeMoney";
            pnlTakeMoney.Size = new Size(286, 198);
            pnlTakeMoney.TabIndex = 97;
            pnlTakeMoney.Visible = false;
            // 
            // btnPrintReceipt
            // 
            btnPrintReceipt.BackColor = Color.White;
            btnPrintReceipt.FlatAppearance.BorderSize = 0;
            btnPrintReceipt.FlatStyle = FlatStyle.Flat;
            btnPrintReceipt.Font = new Font("Segoe UI Semibold", 13F, FontStyle.Bold, GraphicsUnit.Point);
            btnPrintReceipt.ForeColor = Color.FromArgb(0, 74, 173);
            btnPrintReceipt.Location = new Point(5, 137);
            btnPrintReceipt.Margin = new Padding(5, 5, 5, 5);
            btnPrintReceipt.Name = "btnPrintReceipt";
            btnPrintReceipt.Size = new Size(276, 47);
            btnPrintReceipt.TabIndex = 99;
            btnPrintReceipt.Text = "FİŞ YAZDIR";
            btnPrintReceipt.UseVisualStyleBackColor = false;
            btnPrintReceipt.Click += btnPrintReceipt_Click;
            // 
            // BtnCancel
            // 
            BtnCancel.BackColor = Color.White;
            BtnCancel.FlatAppearance.BorderSize = 0;
            BtnCancel.FlatStyle = FlatStyle.Flat;
            BtnCancel.Font = new Font("Segoe UI Semibold", 14F, FontStyle.Bold, GraphicsUnit.Point);
            BtnCancel.ForeColor = Color.FromArgb(192, 64, 0);
            BtnCancel.Location = new Point(145, 85);
            BtnCancel.Margin = new Padding(5, 5, 5, 5);
            BtnCancel.Name = "BtnCancel";
            BtnCancel.Size = new Size(136, 47);
            BtnCancel.TabIndex = 98;
            BtnCancel.Text = "İPTAL ET";
            BtnCancel.UseVisualStyleBackColor = false;
            BtnCancel.Click += BtnCancel_Click;
            // 
            // btnOK
            // 
            btnOK.BackColor = Color.White;
            btnOK.FlatAppearance.BorderSize = 0;
            btnOK.FlatStyle = FlatStyle.Flat;
            btnOK.Font = new Font("Segoe UI Semibold", 14F, FontStyle.Bold, GraphicsUnit.Point);
            btnOK.ForeColor = Color.FromArgb(77, 176, 52);
            btnOK.Location = new Point(5, 85);
            btnOK.Margin = new Padding(5, 5, 5, 5);
            btnOK.Name = "btnOK";
            btnOK.Size = new Size(136, 47);
            btnOK.TabIndex = 97;
            btnOK.Text = "ONAYLA";
            btnOK.UseVisualStyleBackColor = false;
            btnOK.Click += btnOK_Click;
            // 
            // lblPageHeaderAddCustomer
            // 
            lblPageHeaderAddCustomer.AutoSize = true;
            lblPageHeaderAddCustomer.BackColor = Color.Transparent;
            lblPageHeaderAddCustomer.Font = new Font("Segoe UI Semibold", 12F, FontStyle.Bold, GraphicsUnit.Point);
            lblPageHeaderAddCustomer.ForeColor = Color.White;
            lblPageHeaderAddCustomer.Location = new Point(3, 15);
            lblPageHeaderAddCustomer.Name = "lblPageHeaderAddCustomer";
            lblPageHeaderAddCustomer.Size = new Size(57, 28);
            lblPageHeaderAddCustomer.TabIndex = 10;
            lblPageHeaderAddCustomer.Text = "Tutar";
            // 
            // tbPrice
            // 
            tbPrice.BorderStyle = BorderStyle.None;
            tbPrice.Font = new Font("Segoe UI", 12.5F, FontStyle.Bold, GraphicsUnit.Point);
            tbPrice.Location = new Point(3, 47);
            tbPrice.Margin = new Padding(3, 4, 3, 4);
            tbPrice.Name = "tbPrice";
            tbPrice.Size = new Size(279, 28);
            tbPrice.TabIndex = 2;
            tbPrice.TextChanged += tbPrice_TextChanged;
            tbPrice.KeyPress += tbPrice_KeyPress;
            // 
            // btnTakeMoney
            // 
            btnTakeMoney.BackColor = Color.White;
            btnTakeMoney.FlatAppearance.BorderSize = 0;
            btnTakeMoney.FlatStyle = FlatStyle.Flat;
            btnTakeMoney.Font = new Font("Segoe UI Semibold", 14F, FontStyle.Bold, GraphicsUnit.Point);
            btnTakeMoney.ForeColor = Color.FromArgb(0, 74, 173);
            btnTakeMoney.Location = new Point(11, 19);
            btnTakeMoney.Margin = new Padding(3, 4, 3, 4);
            btnTakeMoney.Name = "btnTakeMoney";
            btnTakeMoney.Size = new Size(201, 47);
            btnTakeMoney.TabIndex = 96;
            btnTakeMoney.Text = "TAHSİLAT";
            btnTakeMoney.UseVisualStyleBackColor = false;
            btnTakeMoney.Click += btnTakeMoney_Click;
            // 
            // dgvDetails
            // 
            dgvDetails.AllowUserToAddRows = false;
            dgvDetails.AllowUserToDeleteRows = false;
            dgvDetails.AllowUserToResizeColumns = false;
            dgvDetails.AllowUserToResizeRows = false;
            dgvDetails.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            dgvDetails.BackgroundColor = Color.White;
            dgvDetails.BorderStyle = BorderStyle.None;
            dgvDetails.CellBorderStyle = DataGridViewCellBorderStyle.SingleHorizontal;
            dgvDetails.ColumnHeadersBorderStyle = DataGridViewHeaderBorderStyle.None;
            dataGridViewCellStyle3.Alignment = DataGridViewContentAlignment.MiddleCenter;
            dataGridViewCellStyle3.BackColor = Color.White;
            dataGridViewCellStyle3.Font = new Font("Segoe UI", 11F, FontStyle.Bold, GraphicsUnit.Point);
            dataGridViewCellStyle3.ForeColor = Color.FromArgb(1, 39, 103);
            dataGridViewCellStyle3.SelectionBackColor = Color.White;
            dataGridViewCellStyle3.SelectionForeColor = Color.FromArgb(1, 39, 103);
            dataGridViewCellStyle3.WrapMode = DataGridViewTriState.True;
            dgvDetails.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle3;
            dgvDetails.ColumnHeadersHeight = 50;
            dgvDetails.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
            dgvDetails.Columns.AddRange(new DataGridViewColumn[] { this.FLID, this.CUSTID, this.BARCODE, this.PNAME, this.QUANTITY, this.DDEPTH, this.PAYEDAMOUNT, this.CREATEDATE, this.REMAININGDEBT });
            dataGridViewCellStyle4.Alignment = DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle4.BackColor = Color.White;
            dataGridViewCellStyle4.Font = new Font("Segoe UI", 15F, FontStyle.Bold, GraphicsUnit.Point, 162);
            dataGridViewCellStyle4.ForeColor = Color.FromArgb(1, 39, 103);
            dataGridViewCellStyle4.SelectionBackColor = Color.White;
            dataGridViewCellStyle4.SelectionForeColor = Color.FromArgb(1, 39, 103);
            dataGridViewCellStyle4.WrapMode = DataGridViewTriState.False;
            dgvDetails.DefaultCellStyle = dataGridViewCellStyle4;
            dgvDetails.EnableHeadersVisualStyles = false;
            dgvDetails.GridColor = Color.White;
            dgvDetails.Location = new Point(11, 76);
            dgvDetails.Margin = new Padding(11, 13, 11, 67);
            dgvDetails.MultiSelect = false;
            dgvDetails.Name = "dgvDetails";
            dgvDetails.RowHeadersBorderStyle = DataGridViewHeaderBorderStyle.None;
            dgvDetails.RowHeadersVisible = false;
            dgvDetails.RowHeadersWidth = 35;
            dgvDetails.RowHeadersWidthSizeMode = DataGridViewRowHeadersWidthSizeMode.DisableResizing;
            dgvDetails.RowTemplate.DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;
            dgvDetails.RowTemplate.DefaultCellStyle.BackColor = Color.FromArgb(210, 226, 252);
            dgvDetails.RowTemplate.DefaultCellStyle.Font = new Font("Segoe UI", 10F, FontStyle.Bold, GraphicsUnit.Point);
            dgvDetails.RowTemplate.DefaultCellStyle.ForeColor = Color.FromArgb(1, 39, 103);
            dgvDetails.RowTemplate.DefaultCellStyle.SelectionBackColor = Color.FromArgb(109, 134, 176);
            dgvDetails.RowTemplate.DefaultCellStyle.SelectionForeColor = Color.White;
            dgvDetails.RowTemplate.DefaultCellStyle.WrapMode = DataGridViewTriState.True;
            dgvDetails.RowTemplate.DividerHeight = 10;
            dgvDetails.RowTemplate.Height = 40;
            dgvDetails.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            dgvDetails.Size = new Size(1217, 200);
            dgvDetails.TabIndex = 77;
            dgvDetails.CellDoubleClick += dgvDetails_CellDoubleClick;
            // 
            // FLID
            // 
            FLID.DataPropertyName = "FLID";
            FLID.HeaderText = "ID";
            FLID.MinimumWidth = 6;
            FLID.Name = "FLID";
            FLID.ReadOnly = true;
            FLID.Visible = false;
            FLID.Width = 125;
            // 
            // CUSTID
            // 
            CUSTID.DataPropertyName = "CUSTID";
            CUSTID.HeaderText = "CUSTID";
            CUSTID.MinimumWidth = 6;
            CUSTID.Name = "CUSTID";
            CUSTID.ReadOnly = true;
            CUSTID.Visible = false;
            CUSTID.Width = 125;
            // 
            // BARCODE
            // 
            BARCODE.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            BARCODE.DataPropertyName = "BARCODE";
            BARCODE.FillWeight = 15F;
            BARCODE.HeaderText = "BARKOD";
            BARCODE.MinimumWidth = 6;
            BARCODE.Name = "BARCODE";
            BARCODE.ReadOnly = true;
            // 
            // PNAME
            // 
            PNAME.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            PNAME.DataPropertyName = "PNAME";
            PNAME.FillWeight = 25F;
            PNAME.HeaderText = "ÜRÜN ADI";
            PNAME.MinimumWidth = 6;
            PNAME.Name = "PNAME";
            PNAME.ReadOnly = true;
            // 
            // QUANTITY
            // 
            QUANTITY.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            QUANTITY.DataPropertyName = "QUANTITY";
            QUANTITY.FillWeight = 10F;
            QUANTITY.HeaderText = "ADET";
            QUANTITY.MinimumWidth = 6;
            QUANTITY.Name = "QUANTITY";
            QUANTITY.ReadOnly = true;
            // 
            // DDEPTH
            // 
            DDEPTH.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            DDEPTH.DataPropertyName = "DDEPTH";
            DDEPTH.FillWeight = 10F;
            DDEPTH.HeaderText = "BORÇ";
            DDEPTH.MinimumWidth = 6;
            DDEPTH.Name = "DDEPTH";
            DDEPTH.ReadOnly = true;
            // 
            // PAYEDAMOUNT
            // 
            PAYEDAMOUNT.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            PAYEDAMOUNT.DataPropertyName = "PAYEDAMOUNT";
            PAYEDAMOUNT.FillWeight = 10F;
            PAYEDAMOUNT.HeaderText = "ÖDENEN";
            PAYEDAMOUNT.MinimumWidth = 6;
            PAYEDAMOUNT.Name = "PAYEDAMOUNT";
            PAYEDAMOUNT.ReadOnly = true;
            // 
            // CREATEDATE
            // 
            CREATEDATE.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            CREATEDATE.DataPropertyName = "CREATEDATE";
            CREATEDATE.FillWeight = 15F;
            CREATEDATE.HeaderText = "TARİH";
            CREATEDATE.MinimumWidth = 6;
            CREATEDATE.Name = "CREATEDATE";
            // 
            // REMAININGDEBT
            // 
            REMAININGDEBT.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            REMAININGDEBT.DataPropertyName = "REMAININGDEBT";
            REMAININGDEBT.FillWeight = 10F;
            REMAININGDEBT.HeaderText = "Kalan Borç";
            REMAININGDEBT.MinimumWidth = 6;
            REMAININGDEBT.Name = "REMAININGDEBT";
            REMAININGDEBT.ReadOnly = true;
            // 
            // btnClose
            // 
            btnClose.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            btnClose.BackColor = Color.Transparent;
            btnClose.BackgroundImage = Properties.Resources._32pxWhiteX;
            btnClose.BackgroundImageLayout = ImageLayout.Center;
            btnClose.FlatAppearance.BorderSize = 0;
            btnClose.FlatAppearance.MouseOverBackColor = Color.Red;
            btnClose.FlatStyle = FlatStyle.Flat;
            btnClose.ForeColor = Color.White;
            btnClose.Location = new Point(1178, 19);
            btnClose.Margin = new Padding(3, 4, 3, 4);
            btnClose.Name = "btnClose";
            btnClose.Size = new Size(50, 47);
            btnClose.TabIndex = 7;
            btnClose.UseVisualStyleBackColor = false;
            btnClose.Click += btnClose_Click;
            // 
            // lblTotalDebt
            // 
            lblTotalDebt.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            lblTotalDebt.AutoSize = true;
            lblTotalDebt.BackColor = Color.Transparent;
            lblTotalDebt.Font = new Font("Segoe UI Black", 16F, FontStyle.Bold, GraphicsUnit.Point);
            lblTotalDebt.ForeColor = Color.White;
            lblTotalDebt.Location = new Point(11, 600);
            lblTotalDebt.Name = "lblTotalDebt";
            lblTotalDebt.Size = new Size(308, 37);
            lblTotalDebt.TabIndex = 98;
            lblTotalDebt.Text = "TOPLAM BORÇ: 0,00₺";
            // 
            // btnExcel
            // 
            btnExcel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            btnExcel.BackColor = Color.Transparent;
            btnExcel.BackgroundImage = Properties.Resources._64pxGrayExcel;
            btnExcel.BackgroundImageLayout = ImageLayout.Stretch;
            btnExcel.FlatAppearance.BorderSize = 0;
            btnExcel.FlatStyle = FlatStyle.Flat;
            btnExcel.Font = new Font("Segoe UI Black", 14.25F, FontStyle.Bold, GraphicsUnit.Point);
            btnExcel.ForeColor = Color.White;
            btnExcel.Location = new Point(1120, 587);
            btnExcel.Margin = new Padding(11, 13, 11, 13);
            btnExcel.Name = "btnExcel";
            btnExcel.Size = new Size(109, 53);
            btnExcel.TabIndex = 99;
            btnExcel.UseVisualStyleBackColor = false;
            btnExcel.Click += btnExcel_Click;
            // 
            // btnDeleteCustomer
            // 
            btnDeleteCustomer.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            btnDeleteCustomer.BackColor = Color.FromArgb(180, 60, 60);
            btnDeleteCustomer.FlatAppearance.BorderSize = 0;
            btnDeleteCustomer.FlatStyle = FlatStyle.Flat;
            btnDeleteCustomer.Font = new Font("Segoe UI", 12F, FontStyle.Bold, GraphicsUnit.Point);
            btnDeleteCustomer.ForeColor = Color.White;
            btnDeleteCustomer.Location = new Point(990, 587);
            btnDeleteCustomer.Margin = new Padding(3, 4, 3, 4);
            btnDeleteCustomer.Name = "btnDeleteCustomer";
            btnDeleteCustomer.Size = new Size(120, 53);
            btnDeleteCustomer.TabIndex = 100;
            btnDeleteCustomer.Text = "Cari Sil";
            btnDeleteCustomer.UseVisualStyleBackColor = false;
            btnDeleteCustomer.Click += btnDeleteCustomer_Click;
            // 
            // AddCustomerReportForm
            // 
            AutoScaleDimensions = new SizeF(8F, 20F);
            AutoScaleMode = AutoScaleMode.Font;
            AutoSize = true;
            AutoSizeMode = AutoSizeMode.GrowAndShrink;
            BackColor = Color.FromArgb(0, 74, 173);
            ClientSize = new Size(1278, 709);
            Controls.Add(btnDeleteCustomer);
            Controls.Add(pnlDetails);
            Controls.Add(pbClearSearch);
            Controls.Add(pbMagGlass);
            Controls.Add(rtbSearch);
            Controls.Add(panel1);
            FormBorderStyle = FormBorderStyle.None;
            Margin = new Padding(3, 4, 3, 4);
            Name = "AddCustomerReportForm";
            Text = "CARİ RAPOR";
            Load += AddCustomerReportForm_Load;
            Activated += AddCustomerReportForm_Activated;
            panel1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)dgvMain).EndInit();
            ((System.ComponentModel.ISupportInitialize)pbClearSearch).EndInit();
            ((System.ComponentModel.ISupportInitialize)pbMagGlass).EndInit();
            pnlDetails.ResumeLayout(false);
            pnlDetails.PerformLayout();
            pnlTakeMoney.ResumeLayout(false);
            pnlTakeMoney.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)dgvDetails).EndInit();
            ResumeLayout(false);
        }
    }
}
