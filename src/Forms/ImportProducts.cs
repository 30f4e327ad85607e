/*
 * Lets a user load product rows from the first sheet of an Excel file into a grid, then writes the
 * grid into the SQLite product tables in one transaction. LoadExcelToDataGridView maps sheet
 * headers to grid columns through FindColumnName and turns numeric cells into decimals.
 * btnSave_Click reads the grid back by column name, updates products whose barcode already exists
 * and inserts the rest. For each written row it replaces the stock rows and, when stock is
 * positive, adds a purchase fiche. The grid is the only state shared between loading and saving,
 * and btnDownloadTemplate_Click writes headers that the loader recognises.
 */
using System;
using System.Drawing;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading.Tasks;
using System.Windows.Forms;
using Dapper;
using LOCALPOS.Helpers;
using ExcelDataReader;
using System.IO;
using System.Data.SQLite;
using System.Text;
using FastMember;
using System.Data;
using System.Globalization;
using ClosedXML.Excel;
using Settings = LOCALPOS.Helpers.Settings;

namespace LOCALPOS.Forms
{
    public class ImportProducts : Form
    {
        /// <summary>
        /// Win32 values: WM_NCLBUTTONDOWN with HT_CAPTION reports a left-button press on the title
        /// bar, which with ReleaseCapture below is the usual way to let a borderless form be
        /// dragged.
        /// </summary>
        public const int WM_NCLBUTTONDOWN = 0xA1;
        public const int HT_CAPTION = 0x2;

        private System.ComponentModel.IContainer components = null;
        private Button btnSave;
        private DataGridView dgvMain;
        private Panel panel1;
        private Button btnGetExcel;
        private Button btnDownloadTemplate;
        private DataGridViewTextBoxColumn BARCODE;
        private DataGridViewTextBoxColumn PRODNAME;
        private DataGridViewTextBoxColumn BUYPRICE;
        private DataGridViewTextBoxColumn SELLPRICE;
        private DataGridViewTextBoxColumn STOCK;
        private DataGridViewTextBoxColumn CATEGORY;
        private DataGridViewTextBoxColumn KDV;
        private ProgressBar pbar;

        [DllImportAttribute("user32.dll")]
        public static extern int SendMessage(IntPtr hWnd, int Msg, int wParam, int lParam);

        [DllImportAttribute("user32.dll")]
        public static extern bool ReleaseCapture();


        public ImportProducts()
        {
            InitializeComponent();
            GeneralHelper.SetFormIconFromLoginLogo(this);
        }

        private void btnClose_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// Looks up a unit ID by exact name, using ADET when the name is null.
        /// </summary>
        private async Task<int> FindUnitID(string unitName)
        {
            using var conn = await DbHelper.OpenAsync(Settings.Setting.Get().Sql.ConnectionString());
            string sorgu = "SELECT ID FROM UNITS WHERE NAME = @NAME LIMIT 1";
            return await conn.ExecuteScalarAsync<int>(sorgu, new { NAME = unitName ?? "ADET" });
        }

        /// <summary>
        /// Resolves a category ID: the trimmed name first, then the GENEL category, then the
        /// constant 1 if neither query returns a row.
        /// </summary>
        private async Task<int> FindCategoryID(string? categoryName = null)
        {
            using var conn = await DbHelper.OpenAsync(Settings.Setting.Get().Sql.ConnectionString());

            // A null, empty or blank name skips the name query and goes straight to the GENEL
            // fallback.
            if (!string.IsNullOrWhiteSpace(categoryName))
            {
                string queryByName = "SELECT ID FROM CATEGORIES WHERE NAME = @NAME LIMIT 1";
                var existsInDb = await conn.ExecuteScalarAsync<int?>(queryByName, new { NAME = categoryName.Trim() });
                if (existsInDb.HasValue)
                    return existsInDb.Value;
            }

            // Fallback
            string queryGenel = "SELECT ID FROM CATEGORIES WHERE NAME = 'GENEL' LIMIT 1";
            var idGenel = await conn.ExecuteScalarAsync<int?>(queryGenel);
            return idGenel ?? 1;
        }

        /// <summary>
        /// Returns the ID of the MERKEZ branch, or 1 when that row does not exist.
        /// </summary>
        private async Task<int> FindBranchID()
        {
            using var conn = await DbHelper.OpenAsync(Settings.Setting.Get().Sql.ConnectionString());
            string sorgu = "SELECT ID FROM BRANCHES WHERE NAME = 'MERKEZ' LIMIT 1";
            var id = await conn.ExecuteScalarAsync<int?>(sorgu);
            return id ?? 1;
        }

        /// <summary>
        /// Turns a number written with a comma as the decimal mark into dot form. Blank input gives
        /// "0" and spaces are removed first, so "1 234,5" is handled like "1234,5".
        /// </summary>
        private static string NormalizeDecimalString(string text)
        {
            if (string.IsNullOrWhiteSpace(text))
                return "0";

            text = text.Trim().Replace(" ", "");

            // TR format: 1.234,56 → 1234.56
            if (text.Contains(','))
            {
                // Only the last comma counts as the decimal mark; dots before it are group
                // separators. For "1.234,56": idx is 5, decPart is "56", and "1.234" loses its
                // dot, giving "1234.56".
                int idx = text.LastIndexOf(',');
                string decPart = text.Substring(idx + 1);
                return text.Substring(0, idx).Replace(".", "") + "." + decPart;
            }

            // Sadece nokta varsa olduğu gibi (EN format)
            return text.Replace(",", ".");
        }

        /// <summary>
        /// Formats the decimal with invariant culture, which gives a dot and no group separators
        /// (for example "12.5"). That string passes through NormalizeDecimalString's dot-only
        /// branch unchanged, so the parse returns the input value.
        /// </summary>
        private static decimal ParsePriceInvariant(decimal value)
        {
            string normalized = NormalizeDecimalString(value.ToString(CultureInfo.InvariantCulture));
            if (!decimal.TryParse(normalized, NumberStyles.Any,
                    CultureInfo.InvariantCulture, out decimal parsed))
            {
                return 0m;
            }

            return parsed;
        }

        /// <summary>
        /// Writes a one-line purchase document, a FICHES header plus a FICHELINES row sharing one
        /// FICHEREF, on the caller's connection and transaction. It rolls back with the rest of the
        /// import.
        /// </summary>
        private void AddPurchaseFicheForImport(SQLiteConnection conn, SQLiteTransaction trn, string barcode,
            decimal quantity, decimal unitPrice, string createdBy, int branchId)
        {
            // Zero or negative quantity, a negative price or a blank barcode writes nothing and
            // returns silently.
            if (quantity <= 0 || unitPrice < 0 || string.IsNullOrWhiteSpace(barcode))
                return;

            // The reference is a timestamp down to milliseconds followed by the first six hex
            // characters of a new GUID, so two fiches made in the same millisecond still get
            // different references.
            string? fichRef = DateTime.Now.ToString("ddMMyyyyHHmmssfff") + Guid.NewGuid().ToString("N").Substring(0, 6);
            // The total is rounded to two places away from zero, for example 3 × 33.335 = 100.005,
            // which becomes 100.01.
            decimal totalTl = Math.Round(quantity * unitPrice, 2, MidpointRounding.AwayFromZero);
            decimal usdTotal = 0m;
            decimal euroTotal = 0m;
            // If either conversion throws, both foreign totals keep their zero defaults and the
            // fiche is still written.
            try
            {
                usdTotal = Mainpage.ConvertTlToCurrency(totalTl, Mainpage.USD);
                euroTotal = Mainpage.ConvertTlToCurrency(totalTl, Mainpage.EURO);
            }
            catch
            {
                // Currency conversion optional
            }

            conn.Execute(@"INSERT INTO FICHES(FICHEREF,FICHETYPE,TOTALPRICE,USDTOTALPRICE,EUROTOTALPRICE,CREATEDBY,CREATEDATE,ISCUSTORVEND,PAYMENTTYPE,BRANCHID)
                  VALUES (@FICHEREF,7,@TOTALPRICE,@USDTOTALPRICE,@EUROTOTALPRICE,@CREATEDBY,datetime('now','localtime'),'VEND','NAKİT',@BRANCHID)",
                new { FICHEREF = fichRef, TOTALPRICE = totalTl, USDTOTALPRICE = usdTotal, EUROTOTALPRICE = euroTotal, CREATEDBY = createdBy, BRANCHID = branchId },
                transaction: trn);

            // Quantity is stored rounded to three places and unit price to two, while the line
            // total reuses the already-rounded header total.
            conn.Execute(@"INSERT INTO FICHELINES(FICHEREF,BARCODE,QUANTITY,UNITPRICE,TOTALPRICE,USDTOTALPRICE,EUROTOTALPRICE,CURRENCY,CREATEDBY,CREATEDATE,PROFIT)
                  VALUES(@FICHEREF,@BARCODE,@QUANTITY,@UNITPRICE,@TOTALPRICE,@USDTOTALPRICE,@EUROTOTALPRICE,'TL',@CREATEDBY,datetime('now','localtime'),0)",
                new { FICHEREF = fichRef, BARCODE = barcode, QUANTITY = Math.Round(quantity, 3, MidpointRounding.AwayFromZero), UNITPRICE = Math.Round(unitPrice, 2, MidpointRounding.AwayFromZero), TOTALPRICE = totalTl, USDTOTALPRICE = usdTotal, EUROTOTALPRICE = euroTotal, CREATEDBY = createdBy },
                transaction: trn);
        }

        /// <summary>
        /// Saves every grid row in one transaction: any exception rolls back all of them, so the
        /// database never holds a partial import. On success the grid is cleared; on failure it is
        /// kept so the user can retry.
        /// </summary>
        private async void btnSave_Click(object? sender, EventArgs e)
        {
            Settings.SettingType? setting = Settings.Setting.Get();
            // With AllowUserToAddRows false this counts every grid row, including rows with a
            // blank barcode. Those rows are skipped later but still advance the progress bar.
            int rowCount = dgvMain.Rows.Cast<DataGridViewRow>().Count(r => !r.IsNewRow);

            // An empty grid returns without a message and without opening a connection.
            if (rowCount == 0)
            {
                return;
            }

            pbar.Maximum = rowCount;
            pbar.Visible = true;
            pbar.Value = 0;

            using var conn = await DbHelper.OpenAsync(setting.Sql.ConnectionString());

            using var trn = conn.BeginTransaction();
            try
            {
                // DB sorguları engel olmaması için transaction içinde paralel çalışmasın diye önce bilgi çekiyoruz
                int defaultCategoryId = await conn.ExecuteScalarAsync<int?>("SELECT ID FROM CATEGORIES WHERE NAME = 'GENEL' LIMIT 1", transaction: trn) ?? 1;
                int unitId = await conn.ExecuteScalarAsync<int?>("SELECT ID FROM UNITS WHERE NAME = 'ADET' LIMIT 1", transaction: trn) ?? 1;
                int branchId = await conn.ExecuteScalarAsync<int?>("SELECT ID FROM BRANCHES WHERE NAME = 'MERKEZ' LIMIT 1", transaction: trn) ?? 1;

                // Kategori ID cache'i
                var allCategories = await conn.QueryAsync<(int Id, string Name)>("SELECT ID, NAME FROM CATEGORIES", transaction: trn);
                // Categories are matched on the trimmed name, ignoring case, and blank names are
                // dropped. Two names that collide after trimming and case folding make
                // ToDictionary throw, and the import rolls back before any row is written.
                var categoryCache = allCategories.Where(x => !string.IsNullOrWhiteSpace(x.Name))
                    .ToDictionary(x => x.Name.Trim(), x => x.Id, StringComparer.OrdinalIgnoreCase);

                // Excel'deki benzersiz barkodları topla
                var barcodesInExcel = new HashSet<string>(StringComparer.Ordinal);
                foreach (DataGridViewRow row in dgvMain.Rows)
                {
                    if (row.IsNewRow) continue;
                    string bc = row.Cells["BARCODE"].Value?.ToString()?.Trim();
                    if (!string.IsNullOrWhiteSpace(bc))
                        barcodesInExcel.Add(bc);
                }

                // Veritabanında bu barkodlardan hangileri var, ID'lerini çek (cache)
                var existingProducts = new Dictionary<string, int>(StringComparer.Ordinal); // BARCODE -> PRODUCTS.ID

                // SQLite IN parametresi genelde chunk'lanmalı
                var barcodeList = barcodesInExcel.ToList();
                // Dapper expands IN @Barcodes into one parameter per value, and SQLite caps the
                // number of host parameters in a statement. Batches of 500 keep every query under
                // that cap; for 1,200 barcodes that is three queries of 500, 500 and 200.
                for (int i = 0; i < barcodeList.Count; i += 500)
                {
                    var chunk = barcodeList.Skip(i).Take(500).ToList();
                    if (chunk.Count == 0) break;

                    var rows = await conn.QueryAsync<(int Id, string Barcode)>(
                        "SELECT ID, BARCODE FROM PRODUCTS WHERE BARCODE IN @Barcodes",
                        new { Barcodes = chunk },
                        transaction: trn);

                    // If the database holds the same barcode more than once, the last row returned
                    // wins and only that product ID is updated.
                    foreach (var r in rows)
                        existingProducts[r.Barcode] = r.Id;
                }

                int processed = 0;

                foreach (DataGridViewRow row in dgvMain.Rows)
                {
                    if (row.IsNewRow) continue;

                    string barcode = row.Cells["BARCODE"].Value?.ToString()?.Trim() ?? "";
                    if (string.IsNullOrWhiteSpace(barcode))
                    {
                        processed++;
                        if (processed % 50 == 0) pbar.Value = processed;
                        continue;
                    }

                    string productName = row.Cells["PRODNAME"].Value?.ToString()?.Trim() ?? "";
                    decimal buyPrice = ConvertToDecimal(row.Cells["BUYPRICE"].Value, 0);
                    decimal sellPrice = ConvertToDecimal(row.Cells["SELLPRICE"].Value, 0);
                    decimal stock = ConvertToDecimal(row.Cells["STOCK"].Value, 0);
                    string categoryName = row.Cells["CATEGORY"].Value?.ToString()?.Trim();
                    decimal? kdvRate = ConvertToNullableDecimal(row.Cells["KDV"].Value);

                    // A missing, zero or negative sale price falls back to the buy price, for
                    // example buy 40 and sell 0 stores 40 as all three sale prices.
                    if (sellPrice <= 0) sellPrice = buyPrice; // Varsayılan

                    // Category names not found in the cache are not created; the row goes to the
                    // default category instead.
                    int catId = (!string.IsNullOrWhiteSpace(categoryName) && categoryCache.TryGetValue(categoryName, out int existingCatId))
                        ? existingCatId
                        : defaultCategoryId;

                    // A barcode already seen earlier in this grid is in existingProducts too,
                    // because the insert branch adds it below. A repeated barcode therefore
                    // updates the product just inserted and does not insert a second one.
                    if (existingProducts.TryGetValue(barcode, out int prodId))
                    {
                        // UPDATE
                        string updateQuery = kdvRate.HasValue
                                ? "UPDATE PRODUCTS SET NAME=@NAME,SALEPRICE=@SALEPRICE,SALEPRICE2=@SALEPRICE,SALEPRICE3=@SALEPRICE,VATRATE=@VATRATE,CATEGORYID=@CATEGORYID WHERE ID=@PRODUCTID"
                                : "UPDATE PRODUCTS SET NAME=@NAME,SALEPRICE=@SALEPRICE,SALEPRICE2=@SALEPRICE,SALEPRICE3=@SALEPRICE,CATEGORYID=@CATEGORYID WHERE ID=@PRODUCTID";

                        // When the KDV cell was blank or unparsable, the shorter UPDATE runs and
                        // the product's current VAT rate stays as it is. The unused VATRATE value
                        // in the parameters is then ignored.
                        conn.Execute(updateQuery, new { NAME = productName, SALEPRICE = sellPrice, VATRATE = kdvRate ?? 0, CATEGORYID = catId, PRODUCTID = prodId }, transaction: trn);

                        // Stok verilerini güncelle
                        conn.Execute("DELETE FROM STOCKS WHERE PRODID = @PRODID", new { PRODID = prodId }, transaction: trn);
                        // Every earlier stock row for the product has just been deleted, so this
                        // single row makes the imported quantity the whole stock. A zero quantity
                        // still gets a row.
                        conn.Execute("INSERT INTO STOCKS(PRODID,STOCK,BUYPRICE,CREATEDATE,CREATEDBY,BUYAMOUNT) VALUES(@PRODID,@STOCK,@BUYPRICE,datetime('now','localtime'),@CREATEDBY,@BUYAMOUNT)",
                                     new { PRODID = prodId, STOCK = stock, BUYPRICE = buyPrice, CREATEDBY = setting.LastSuccesfullyLoggedUser, BUYAMOUNT = stock }, transaction: trn);
                        // Only positive stock gets a purchase fiche; the price passed is the buy
                        // price, not the sale price.
                        if (stock > 0)
                            AddPurchaseFicheForImport(conn, trn, barcode, ParsePriceInvariant(stock), ParsePriceInvariant(buyPrice), setting.LastSuccesfullyLoggedUser, branchId);
                    }
                    else
                    {
                        // INSERT
                        string insertQuery = kdvRate.HasValue
                            ? "INSERT INTO PRODUCTS(CATEGORYID,UNITID,BRANCHID,NAME,BARCODE,SALEPRICE,SALEPRICE2,SALEPRICE3,VATRATE,CREATEDBY,CREATEDATE) VALUES(@CATEGORYID,@UNITID,@BRANCHID,@NAME,@BARCODE,@SALEPRICE,@SALEPRICE2,@SALEPRICE3,@VATRATE,@CREATEDBY,datetime('now','localtime')); SELECT CAST(last_insert_rowid() AS INT);"
                            : "INSERT INTO PRODUCTS(CATEGORYID,UNITID,BRANCHID,NAME,BARCODE,SALEPRICE,SALEPRICE2,SALEPRICE3,CREATEDBY,CREATEDATE) VALUES(@CATEGORYID,@UNITID,@BRANCHID,@NAME,@BARCODE,@SALEPRICE,@SALEPRICE2,@SALEPRICE3,@CREATEDBY,datetime('now','localtime')); SELECT CAST(last_insert_rowid() AS INT);";

                        // The INSERT and the last_insert_rowid query run as one command on the
                        // same connection, so the scalar returned is the new product's ID. Without
                        // a KDV value the VATRATE column is left out of the INSERT, and the table
                        // decides its value.
                        prodId = await conn.ExecuteScalarAsync<int>(insertQuery, new
                        {
                            CATEGORYID = catId,
                            UNITID = unitId,
                            BRANCHID = branchId,
                            NAME = productName,
                            BARCODE = barcode,
                            SALEPRICE = sellPrice,
                            SALEPRICE2 = sellPrice,
                            SALEPRICE3 = sellPrice,
                            VATRATE = kdvRate ?? 0,
                            CREATEDBY = setting.LastSuccesfullyLoggedUser
                        }, transaction: trn);

                        conn.Execute("INSERT INTO STOCKS(PRODID,STOCK,BUYPRICE,CREATEDATE,CREATEDBY,BUYAMOUNT) VALUES(@PRODID,@STOCK,@BUYPRICE,datetime('now','localtime'),@CREATEDBY,@BUYAMOUNT)",
                           new { PRODID = prodId, STOCK = stock, BUYPRICE = buyPrice, CREATEDBY = setting.LastSuccesfullyLoggedUser, BUYAMOUNT = stock }, transaction: trn);
                        if (stock > 0)
                            AddPurchaseFicheForImport(conn, trn, barcode, ParsePriceInvariant(stock), ParsePriceInvariant(buyPrice), setting.LastSuccesfullyLoggedUser, branchId);

                        // Recording the new ID lets a later grid row with the same barcode take
                        // the update branch.
                        existingProducts[barcode] = prodId;
                    }

                    processed++;
                    // The bar moves every 50 rows to limit repaints, then jumps to the maximum
                    // once the loop ends.
                    if (processed % 50 == 0) pbar.Value = processed;
                }

                pbar.Value = rowCount;
                trn.Commit();
            }
            catch (Exception ex)
            {
                // Any failure in lookups, updates, inserts or fiches undoes the whole import
                // before the error is shown.
                trn.Rollback();
                MessageBox.Show("Aktarım sırasında hata: " + ex.Message, "HATA", MessageBoxButtons.OK, MessageBoxIcon.Error);
                pbar.Visible = false;
                return;
            }


            pbar.Visible = false;
            MessageBox.Show("Aktarım tamamlandı!", "BİTTİ", MessageBoxButtons.OK, MessageBoxIcon.Information);

            dgvMain.Rows.Clear();
        }

        /// <summary>
        /// Accepts digits, control keys, dots and commas. The first comma is turned into a dot
        /// appended at the end of the text, with the caret moved after it. Once the text holds a
        /// dot, further dots and commas are blocked.
        /// </summary>
        private void tbCost_KeyPress(object? sender, KeyPressEventArgs e)
        {
            if (!char.IsControl(e.KeyChar) && !char.IsDigit(e.KeyChar) && (e.KeyChar != '.') && (e.KeyChar != ','))
            {
                e.Handled = true;
            }

            // The dot is appended to the end of the text rather than inserted at the caret, and
            // the comma keystroke itself is swallowed.
            if (e.KeyChar == ',' && (((sender as TextBox)?.Text.IndexOf('.') ?? -1) == -1))
            {
                e.Handled = true;
                if (sender is TextBox tb)
                {
                    tb.Text += ".";
                    tb.SelectionStart = tb.Text.Length;
                    tb.SelectionLength = 0;
                }
                return;
            }

            if (e.KeyChar == '.' && (((sender as TextBox)?.Text.IndexOf('.') ?? -1) > -1))
            {
                e.Handled = true;
            }

            if (e.KeyChar == ',' && (((sender as TextBox)?.Text.IndexOf('.') ?? -1) > -1))
            {
                e.Handled = true;
            }
        }

        private string? FindColumnName(DataTable table, params string[] possibleNames)
        {
            foreach (var name in possibleNames)
            {
                foreach (DataColumn col in table.Columns)
                {
                    if (string.Equals(col.ColumnName, name, StringComparison.OrdinalIgnoreCase))
                    {
                        return col.ColumnName;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Replaces the grid contents with rows from the first worksheet, whose first row is read
        /// as headers. Barcode, name, buy price and stock columns are required, while sale price,
        /// category and KDV are optional and default to 0 or an empty string.
        /// </summary>
        private void LoadExcelToDataGridView(string filePath)
        {
            if (dgvMain.Rows.Count > 0)
            {
                dgvMain.Rows.Clear();
            }

            // Older .xls files can use legacy code-page encodings that .NET Core does not provide
            // by default. ExcelDataReader needs this provider registered before it reads them.
            Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);

            try
            {
                using var stream = File.Open(filePath, FileMode.Open, FileAccess.Read);
                using var reader = ExcelReaderFactory.CreateReader(stream);

                var conf = new ExcelDataSetConfiguration
                {
                    ConfigureDataTable = _ => new ExcelDataTableConfiguration { UseHeaderRow = true }
                };

                var dataSet = reader.AsDataSet(conf);
                if (dataSet.Tables.Count == 0)
                {
                    MessageBox.Show("Excel dosyasında veri bulunamadı!", "HATA", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }

                var table = dataSet.Tables[0];

                // Dinamik kolon bulma - farklı isimlerle de bulabilir
                var barcodeCol = FindColumnName(table, "Barkod", "BARKOD", "barkod", "Barcode", "BARCODE");
                var nameCol = FindColumnName(table, "UrunAd", "URUNAD", "urunad", "Urun Ad", "Ürün Ad", "ÜrünAd", "ÜRÜNAD", "Product Name", "PRODUCT NAME", "ÜRÜN ADI");
                var buyCol = FindColumnName(table, "AlisFiyati", "ALISFIYATI", "alisfiyati", "Alış Fiyatı", "ALIŞ FİYATI", "Buy Price", "BUY PRICE", "Alis", "ALIS", "ALIŞ");
                var sellCol = FindColumnName(table, "SatisFiyati", "SATISFIYATI", "satisfiyati", "Satış Fiyatı", "SATIŞ FİYATI", "Sale Price", "SALE PRICE", "Satis", "SATIS", "SATIŞ");
                var stockCol = FindColumnName(table, "Stok", "STOK", "stok", "Miktar", "MIKTAR", "miktar", "Quantity", "QUANTITY", "Adet", "ADET");
                var categoryCol = FindColumnName(table, "Kategori", "KATEGORİ", "kategori", "KATEGORI", "Category", "CATEGORY", "Kategori Adı", "KATEGORİ ADI");
                var kdvCol = FindColumnName(table, "KdvOrani", "KDVORANI", "kdvorani", "KDV Oranı", "Kdv Oranı", "KDV", "kdv", "VAT", "VAT Rate");

                // Gerekli kolonların bulunup bulunmadığını kontrol et
                var missingColumns = new List<string>();
                if (string.IsNullOrEmpty(barcodeCol)) missingColumns.Add("BARKOD");
                if (string.IsNullOrEmpty(nameCol)) missingColumns.Add("ÜRÜN ADI");
                if (string.IsNullOrEmpty(buyCol)) missingColumns.Add("ALIŞ");
                if (string.IsNullOrEmpty(stockCol)) missingColumns.Add("STOK");

                // The message lists both the missing required names and the headers that were
                // found, so the user can rename columns in the file.
                if (missingColumns.Count > 0)
                {
                    var availableColumns = string.Join(", ", table.Columns.Cast<DataColumn>().Select(c => c.ColumnName));
                    MessageBox.Show(
                        $"Excel dosyasında gerekli kolonlar bulunamadı!\n\n" +
                        $"Eksik kolonlar: {string.Join(", ", missingColumns)}\n\n" +
                        $"Mevcut kolonlar: {availableColumns}\n\n" +
                        $"Lütfen Excel dosyanızda şu kolon isimlerinin olduğundan emin olun:\n" +
                        $"- BARKOD\n- ÜRÜN ADI\n- ALIŞ\n- SATIŞ (opsiyonel)\n- STOK\n- KATEGORİ (opsiyonel)\n- KDV (opsiyonel)",
                        "HATA", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }

                foreach (DataRow row in table.Rows)
                {
                    try
                    {
                        // Values must be passed in the grid's column order: barcode, name, buy,
                        // sell, stock, category, KDV. The three numeric cells get decimals; KDV
                        // stays text and is parsed at save time.
                        dgvMain.Rows.Add(
                            row[barcodeCol]?.ToString()?.Trim() ?? "",
                            row[nameCol]?.ToString()?.Trim() ?? "",
                            ConvertExcelValueToDecimal(row[buyCol], 0),
                            sellCol != null ? ConvertExcelValueToDecimal(row[sellCol], 0) : 0m,
                            ConvertExcelValueToDecimal(row[stockCol], 0),
                            categoryCol != null ? row[categoryCol]?.ToString()?.Trim() ?? "" : "",
                            kdvCol != null ? row[kdvCol]?.ToString()?.Trim() ?? "" : ""
                        );
                    }
                    catch (Exception ex)
                    {
                        // A bad row shows a warning and the loop continues, so each failing row
                        // produces its own dialog and is left out of the grid.
                        MessageBox.Show($"Satır okunurken hata oluştu: {ex.Message}", "UYARI", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    }
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show($"Excel dosyası okunurken hata oluştu: {ex.Message}", "HATA", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Loading runs on the UI thread. The borderless topmost window is shown modelessly and
        /// Application.DoEvents lets it paint before the blocking read starts.
        /// </summary>
        private void btnGetExcel_Click(object? sender, EventArgs e)
        {
            using (OpenFileDialog dialog = new OpenFileDialog())
            {
                dialog.Filter = "Excel Files|*.xls;*.xlsx";
                dialog.Title = "Excel Dosyasını Seçin";
                if (dialog.ShowDialog() == DialogResult.OK)
                {
                    var file = dialog.FileName;

                    // Yükleme ekranı gösteriliyor
                    Form loadingForm = new Form
                    {
                        FormBorderStyle = FormBorderStyle.None,
                        StartPosition = FormStartPosition.CenterScreen,
                        Size = new Size(420, 100),
                        BackColor = Color.FromArgb(0, 74, 173),
                        ShowInTaskbar = false,
                        TopMost = true
                    };

                    Label label = new Label
                    {
                        Text = "Lütfen bekleyin, ürünler aktarılıyor...",
                        Font = new Font("Segoe UI", 12, FontStyle.Bold),
                        ForeColor = Color.White,
                        AutoSize = false,
                        Dock = DockStyle.Fill,
                        TextAlign = ContentAlignment.MiddleCenter
                    };

                    loadingForm.Controls.Add(label);
                    loadingForm.Show(this);
                    Application.DoEvents();

                    try
                    {
                        this.Cursor = Cursors.WaitCursor;
                        Application.DoEvents(); // Yükleme ekranını göstermek için
                        LoadExcelToDataGridView(file);
                    }
                    finally
                    {
                        // Runs even when the load throws, so the wait cursor and the loading
                        // window never outlive the read.
                        this.Cursor = Cursors.Default;
                        loadingForm.Close();
                        loadingForm.Dispose();
                    }
                }
            }
        }

        /// <summary>
        /// Writes a workbook whose seven headers each appear in the candidate lists used by
        /// LoadExcelToDataGridView, so a filled template loads without the missing-columns error.
        /// </summary>
        private void btnDownloadTemplate_Click(object? sender, EventArgs e)
        {
            using (SaveFileDialog dialog = new SaveFileDialog())
            {
                dialog.Filter = "Excel Files|*.xlsx";
                dialog.Title = "Excel Sablonunu Kaydet";
                dialog.FileName = $"Urun_Aktarim_Sablonu_{DateTime.Now:yyyyMMdd_HHmmss}.xlsx";

                if (dialog.ShowDialog() != DialogResult.OK) return;

                try
                {
                    using var wb = new XLWorkbook();
                    var ws = wb.Worksheets.Add("UrunSablonu");

                    string[] headers = { "BARKOD", "ÜRÜN ADI", "ALIŞ", "SATIŞ", "STOK", "KATEGORİ", "KDV" };
                    for (int i = 0; i < headers.Length; i++)
                    {
                        ws.Cell(1, i + 1).Value = headers[i];
                    }

                    var headerRange = ws.Range(1, 1, 1, headers.Length);
                    headerRange.Style.Font.Bold = true;
                    headerRange.Style.Fill.BackgroundColor = XLColor.LightGray;
                    headerRange.Style.Alignment.Horizontal = XLAlignmentHorizontalValues.Center;

                    // The barcodes are written as strings, so the cells stay text rather than
                    // being stored as numbers.
                    ws.Cell(2, 1).Value = "869000000001";
                    ws.Cell(2, 2).Value = "ORNEK URUN";
                    ws.Cell(2, 3).Value = 100d;
                    ws.Cell(2, 4).Value = 125d;
                    ws.Cell(2, 5).Value = 10;
                    ws.Cell(2, 6).Value = "GENEL";
                    ws.Cell(2, 7).Value = 20;

                    ws.Cell(3, 1).Value = "869000000002";
                    ws.Cell(3, 2).Value = "IKINCI ORNEK";
                    ws.Cell(3, 3).Value = 55.50;
                    ws.Cell(3, 4).Value = 75d;
                    ws.Cell(3, 5).Value = 3;
                    ws.Cell(3, 6).Value = "GENEL";
                    ws.Cell(3, 7).Value = 10;

                    // The two-decimal format covers columns 3 to 7 (ALIŞ through KDV) for rows 2
                    // to 1000, and rows typed there later inherit it.
                    ws.Range(2, 3, 1000, 7).Style.NumberFormat.Format = "#,##0.00";
                    ws.Columns().AdjustToContents();

                    wb.SaveAs(dialog.FileName);
                    MessageBox.Show("Excel sablonu basariyla olusturuldu.", "BASARILI", MessageBoxButtons.OK, MessageBoxIcon.Information);
                }
                catch (Exception ex)
                {
                    MessageBox.Show("Excel sablonu olusturulurken hata olustu: " + ex.Message, "HATA", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Each grid column's Name (BARCODE, PRODNAME, BUYPRICE, SELLPRICE, STOCK, CATEGORY, KDV)
        /// is the key btnSave_Click uses in row.Cells[...], so renaming a column breaks the save.
        /// The AddRange order must match the argument order in LoadExcelToDataGridView.
        /// </summary>
        private void InitializeComponent()
        {
            DataGridViewCellStyle dataGridViewCellStyle1 = new DataGridViewCellStyle();
            DataGridViewCellStyle dataGridViewCellStyle2 = new DataGridViewCellStyle();
            btnSave = new Button();
            dgvMain = new DataGridView();
            BARCODE = new DataGridViewTextBoxColumn();
            PRODNAME = new DataGridViewTextBoxColumn();
            BUYPRICE = new DataGridViewTextBoxColumn();
            SELLPRICE = new DataGridViewTextBoxColumn();
            STOCK = new DataGridViewTextBoxColumn();
            CATEGORY = new DataGridViewTextBoxColumn();
            KDV = new DataGridViewTextBoxColumn();
            panel1 = new Panel();
            btnGetExcel = new Button();
            btnDownloadTemplate = new Button();
            pbar = new ProgressBar();
            ((System.ComponentModel.ISupportInitialize)dgvMain).BeginInit();
            panel1.SuspendLayout();
            SuspendLayout();
            // 
            // btnSave
            // 
            btnSave.BackColor = Color.LightGreen;
            btnSave.FlatAppearance.BorderSize = 0;
            btnSave.FlatStyle = FlatStyle.Flat;
            btnSave.Font = new Font("Segoe UI Semibold", 12F, FontStyle.Bold, GraphicsUnit.Point, 162);
            btnSave.ForeColor = Color.Black;
            btnSave.ImageAlign = ContentAlignment.TopCenter;
            btnSave.Location = new Point(785, 445);
            btnSave.Name = "btnSave";
            btnSave.Size = new Size(260, 33);
            btnSave.TabIndex = 74;
            btnSave.Text = "EKLE";
            btnSave.UseVisualStyleBackColor = false;
            btnSave.Click += btnSave_Click;
            // 
            // dgvMain
            // 
            dgvMain.AllowUserToAddRows = false;
            dgvMain.AllowUserToDeleteRows = false;
            dgvMain.AllowUserToResizeColumns = false;
            dgvMain.AllowUserToResizeRows = false;
            dgvMain.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right | AnchorStyles.Bottom;
            dgvMain.AutoSizeRowsMode = DataGridViewAutoSizeRowsMode.AllCells;
            dgvMain.BackgroundColor = Color.White;
            dgvMain.BorderStyle = BorderStyle.None;
            dgvMain.CellBorderStyle = DataGridViewCellBorderStyle.SingleHorizontal;
            dgvMain.ColumnHeadersBorderStyle = DataGridViewHeaderBorderStyle.None;
            dataGridViewCellStyle1.Alignment = DataGridViewContentAlignment.MiddleCenter;
            dataGridViewCellStyle1.BackColor = Color.White;
            dataGridViewCellStyle1.Font = new Font("Segoe UI", 12F, FontStyle.Bold);
            dataGridViewCellStyle1.ForeColor = Color.FromArgb(1, 39, 103);
            dataGridViewCellStyle1.SelectionBackColor = Color.White;
            dataGridViewCellStyle1.SelectionForeColor = Color.FromArgb(1, 39, 103);
            dataGridViewCellStyle1.WrapMode = DataGridViewTriState.True;
            dgvMain.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle1;
            dgvMain.ColumnHeadersHeight = 50;
            dgvMain.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
            dgvMain.Columns.AddRange(new DataGridViewColumn[] { BARCODE, PRODNAME, BUYPRICE, SELLPRICE, STOCK, CATEGORY, KDV });
            dataGridViewCellStyle2.Alignment = DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle2.BackColor = Color.White;
            dataGridViewCellStyle2.Font = new Font("Segoe UI", 12F, FontStyle.Bold);
            dataGridViewCellStyle2.ForeColor = Color.FromArgb(1, 39, 103);
            dataGridViewCellStyle2.SelectionBackColor = Color.White;
            dataGridViewCellStyle2.SelectionForeColor = Color.FromArgb(1, 39, 103);
            dataGridViewCellStyle2.WrapMode = DataGridViewTriState.True;
            dgvMain.DefaultCellStyle = dataGridViewCellStyle2;
            dgvMain.EnableHeadersVisualStyles = false;
            dgvMain.GridColor = Color.White;
            dgvMain.Location = new Point(10, 10);
            dgvMain.Margin = new Padding(10);
            dgvMain.MultiSelect = false;
            dgvMain.Name = "dgvMain";
            dgvMain.RowHeadersBorderStyle = DataGridViewHeaderBorderStyle.None;
            dgvMain.RowHeadersVisible = false;
            dgvMain.RowHeadersWidth = 35;
            dgvMain.RowHeadersWidthSizeMode = DataGridViewRowHeadersWidthSizeMode.DisableResizing;
            dgvMain.RowTemplate.DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;
            dgvMain.RowTemplate.DefaultCellStyle.BackColor = Color.FromArgb(238, 245, 255);
            dgvMain.RowTemplate.DefaultCellStyle.Font = new Font("Segoe UI Semibold", 11F, FontStyle.Bold);
            dgvMain.RowTemplate.DefaultCellStyle.ForeColor = Color.FromArgb(1, 39, 103);
            dgvMain.RowTemplate.DefaultCellStyle.SelectionBackColor = Color.FromArgb(109, 134, 176);
            dgvMain.RowTemplate.DefaultCellStyle.SelectionForeColor = Color.White;
            dgvMain.RowTemplate.DefaultCellStyle.WrapMode = DataGridViewTriState.True;
            dgvMain.RowTemplate.DividerHeight = 10;
            dgvMain.RowTemplate.Height = 40;
            dgvMain.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            dgvMain.Size = new Size(1013, 407);
            dgvMain.TabIndex = 75;
            // 
            // BARCODE
            // 
            BARCODE.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            BARCODE.FillWeight = 12F;
            BARCODE.HeaderText = "BARKOD";
            BARCODE.Name = "BARCODE";
            // 
            // PRODNAME
            // 
            PRODNAME.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            PRODNAME.FillWeight = 20F;
            PRODNAME.HeaderText = "ÜRÜN ADI";
            PRODNAME.Name = "PRODNAME";
            // 
            // BUYPRICE
            // 
            BUYPRICE.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            BUYPRICE.FillWeight = 12F;
            BUYPRICE.HeaderText = "ALIŞ";
            BUYPRICE.Name = "BUYPRICE";
            // 
            // SELLPRICE
            // 
            SELLPRICE.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            SELLPRICE.FillWeight = 12F;
            SELLPRICE.HeaderText = "SATIŞ";
            SELLPRICE.Name = "SELLPRICE";
            // 
            // STOCK
            // 
            STOCK.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            STOCK.FillWeight = 10F;
            STOCK.HeaderText = "STOK";
            STOCK.Name = "STOCK";
            // 
            // CATEGORY
            // 
            CATEGORY.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            CATEGORY.FillWeight = 15F;
            CATEGORY.HeaderText = "KATEGORİ";
            CATEGORY.Name = "CATEGORY";
            // 
            // KDV
            // 
            KDV.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            KDV.FillWeight = 8F;
            KDV.HeaderText = "KDV";
            KDV.Name = "KDV";
            // 
            // panel1
            // 
            panel1.BackColor = Color.White;
            panel1.Controls.Add(dgvMain);
            panel1.Location = new Point(12, 12);
            panel1.Name = "panel1";
            panel1.Size = new Size(1033, 427);
            panel1.TabIndex = 76;
            // 
            // btnGetExcel
            // 
            btnGetExcel.BackColor = Color.PowderBlue;
            btnGetExcel.FlatAppearance.BorderSize = 0;
            btnGetExcel.FlatStyle = FlatStyle.Flat;
            btnGetExcel.Font = new Font("Segoe UI Semibold", 12F, FontStyle.Bold, GraphicsUnit.Point, 162);
            btnGetExcel.ForeColor = Color.Black;
            btnGetExcel.ImageAlign = ContentAlignment.TopCenter;
            btnGetExcel.Location = new Point(12, 445);
            btnGetExcel.Name = "btnGetExcel";
            btnGetExcel.Size = new Size(260, 33);
            btnGetExcel.TabIndex = 85;
            btnGetExcel.Text = "GÖZAT";
            btnGetExcel.UseVisualStyleBackColor = false;
            btnGetExcel.Click += btnGetExcel_Click;
            // 
            // btnDownloadTemplate
            // 
            btnDownloadTemplate.BackColor = Color.FromArgb(255, 242, 204);
            btnDownloadTemplate.FlatAppearance.BorderSize = 0;
            btnDownloadTemplate.FlatStyle = FlatStyle.Flat;
            btnDownloadTemplate.Font = new Font("Segoe UI Semibold", 12F, FontStyle.Bold, GraphicsUnit.Point, 162);
            btnDownloadTemplate.ForeColor = Color.Black;
            btnDownloadTemplate.ImageAlign = ContentAlignment.TopCenter;
            btnDownloadTemplate.Location = new Point(278, 445);
            btnDownloadTemplate.Name = "btnDownloadTemplate";
            btnDownloadTemplate.Size = new Size(260, 33);
            btnDownloadTemplate.TabIndex = 86;
            btnDownloadTemplate.Text = "EXCEL ŞABLONU İNDİR";
            btnDownloadTemplate.UseVisualStyleBackColor = false;
            btnDownloadTemplate.Click += btnDownloadTemplate_Click;
            // 
            // pbar
            // 
            pbar.Location = new Point(544, 445);
            pbar.Name = "pbar";
            pbar.Size = new Size(240, 33);
            pbar.TabIndex = 87;
            pbar.Visible = false;
            // 
            // ImportProducts
            // 
            AutoScaleDimensions = new SizeF(7F, 15F);
            AutoScaleMode = AutoScaleMode.Font;
            BackColor = Color.FromArgb(0, 74, 173);
            BackgroundImageLayout = ImageLayout.Stretch;
            ClientSize = new Size(1057, 499);
            Controls.Add(pbar);
            Controls.Add(btnDownloadTemplate);
            Controls.Add(btnGetExcel);
            Controls.Add(panel1);
            Controls.Add(btnSave);
            DoubleBuffered = true;
            FormBorderStyle = FormBorderStyle.None;
            Name = "ImportProducts";
            StartPosition = FormStartPosition.CenterScreen;
            Text = "ÜRÜN AKTAR";
            ((System.ComponentModel.ISupportInitialize)dgvMain).EndInit();
            panel1.ResumeLayout(false);
            ResumeLayout(false);
        }

        /// <summary>
        /// Grid cells holding decimals are turned into strings with the current culture, for
        /// example "12,5" under Turkish settings. Replacing the comma makes that parse under
        /// invariant rules. A value holding both separators, such as "1.234,56", becomes
        /// "1.234.56", which does not parse, so defaultValue is returned.
        /// </summary>
        internal static decimal ConvertToDecimal(object? value, decimal defaultValue = 0)
        {
            if (value == null || value == DBNull.Value) return defaultValue;

            string str = value.ToString()?.Trim();
            if (string.IsNullOrWhiteSpace(str)) return defaultValue;

            str = str.Replace(",", ".");

            if (!decimal.TryParse(str, NumberStyles.Any, CultureInfo.InvariantCulture, out decimal result))
                return defaultValue;

            return result;
        }

        /// <summary>
        /// Same parsing as ConvertToDecimal, but blank, null or unparsable input gives null.
        /// btnSave_Click uses that null to keep a product's VAT rate unchanged.
        /// </summary>
        internal static decimal? ConvertToNullableDecimal(object? value)
        {
            if (value == null || value == DBNull.Value) return null;

            string str = value.ToString()?.Trim();
            if (string.IsNullOrWhiteSpace(str)) return null;

            str = str.Replace(",", ".");

            if (!decimal.TryParse(str, NumberStyles.Any, CultureInfo.InvariantCulture, out decimal result))
                return null;

            return result;
        }

        /// <summary>
        /// Excel numeric cells arrive as doubles whose string form follows the current culture, for
        /// example 55.5 as "55,5". The comma replacement lets the invariant parse read them, and
        /// unparsable text gives defaultValue.
        /// </summary>
        internal static decimal ConvertExcelValueToDecimal(object? value, decimal defaultValue = 0)
        {
            if (value == null || value == DBNull.Value) return defaultValue;

            string str = value.ToString()?.Trim();
            if (string.IsNullOrWhiteSpace(str)) return defaultValue;

            str = str.Replace(",", ".");

            if (decimal.TryParse(str, NumberStyles.Any, CultureInfo.InvariantCulture, out decimal result))
                return result;

            return defaultValue;
        }
    }
}
