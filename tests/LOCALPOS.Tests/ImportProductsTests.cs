/*
 * Tests the product import screen. It writes a template workbook, loads it back into the grid
 * through the file button and saves the grid as products, stock and type 7 fiches. Load presses
 * the button and waits a fixed 200 ms because a good load shows no message. Save waits for a given
 * message count, and Count reads one integer from the test database.
 */
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using ClosedXML.Excel;
using Dapper;
using LOCALPOS.Forms;
using LOCALPOS.Helpers;
using Xunit;

namespace LOCALPOS.Tests
{
    public class ImportProductsTests : UiTestBase
    {
        private int Count(string sql)
        {
            using (var conn = DbHelper.OpenAsync(ConnectionString).Result)
                return conn.ExecuteScalar<int>(sql);
        }

        private async Task Load(ImportProducts form, string file)
        {
            DialogFileName = file;
            Get<Button>(form, "btnGetExcel").PerformClick();
            await Task.Delay(200);
        }

        private async Task Save(ImportProducts form, int messages)
        {
            Get<Button>(form, "btnSave").PerformClick();
            await Until(() => Messages.Count == messages);
        }

        [Fact]
        public void TemplateLoadsBackAndSavingCreatesThenUpdatesProducts()
        {
            // These fixed rates set the fiche's currency totals: 1000 / 40 = 25 and 1000 / 50 =
            // 20.
            Mainpage.USD = 40m;
            Mainpage.EURO = 50m;
            string template = Path.Combine(Folder, "sablon.xlsx");
            RunUi(async () =>
            {
                ImportProducts form = new ImportProducts();
                form.Show();
                DataGridView grid = Get<DataGridView>(form, "dgvMain");

                DialogFileName = template;
                Get<Button>(form, "btnDownloadTemplate").PerformClick();
                await Until(() => Messages.Count == 1);
                await Load(form, template);
                Assert.Equal(2, grid.Rows.Count);
                // The second template row's barcode text and decimal buy price prove values
                // survive the round trip.
                Assert.Equal("869000000002", grid.Rows[1].Cells["BARCODE"].Value);
                Assert.Equal(55.5m, grid.Rows[1].Cells["BUYPRICE"].Value);

                // The first save clears the grid. The second load and save, with the first row's
                // sale price edited, must update the existing product instead of adding one.
                await Save(form, 2);
                Assert.Equal(0, grid.Rows.Count);

                await Load(form, template);
                grid.Rows[0].Cells["SELLPRICE"].Value = 130m;
                await Save(form, 3);
            });
            Assert.Contains("Aktarım tamamlandı", Messages[2]);
            using (var conn = DbHelper.OpenAsync(ConnectionString).Result)
            {
                // The edited price is 130 and the untouched one stays 75. Stock ends at 10 and 3,
                // and the first product lands in the GENEL category.
                Assert.Equal(new[] { 130m, 75m }, conn.Query<decimal>("SELECT SALEPRICE FROM PRODUCTS ORDER BY BARCODE"));
                Assert.Equal(new[] { 10m, 3m }, conn.Query<decimal>("SELECT STOCK FROM STOCKS S JOIN PRODUCTS P ON P.ID = S.PRODID ORDER BY P.BARCODE"));
                Assert.Equal(1, conn.ExecuteScalar<int>("SELECT COUNT(*) FROM PRODUCTS P JOIN CATEGORIES C ON C.ID = P.CATEGORYID WHERE C.NAME = 'GENEL' AND P.BARCODE = '869000000001'"));
                var fiche = conn.QueryFirst("SELECT TOTALPRICE, USDTOTALPRICE, EUROTOTALPRICE FROM FICHES WHERE FICHETYPE = 7 ORDER BY ID");
                Assert.Equal(new[] { 1000m, 25m, 20m }, new[] { (decimal)fiche.TOTALPRICE, (decimal)fiche.USDTOTALPRICE, (decimal)fiche.EUROTOTALPRICE });
            }
            Assert.Equal(4, Count("SELECT COUNT(*) FROM FICHES WHERE FICHETYPE = 7"));
            Assert.Equal(4, Count("SELECT COUNT(*) FROM FICHELINES"));
        }

        [Fact]
        public void SheetWithoutStockColumnLoadsNothing()
        {
            // The sheet has barcode, name and buy price but no stock column, so the load is
            // refused with a message naming STOK and the grid stays empty.
            string file = Path.Combine(Folder, "eksik.xlsx");
            using (var workbook = new XLWorkbook())
            {
                var sheet = workbook.Worksheets.Add("Urunler");
                sheet.Cell(1, 1).Value = "BARKOD";
                sheet.Cell(1, 2).Value = "ÜRÜN ADI";
                sheet.Cell(1, 3).Value = "ALIŞ";
                sheet.Cell(2, 1).Value = "1";
                sheet.Cell(2, 2).Value = "X";
                sheet.Cell(2, 3).Value = 5;
                workbook.SaveAs(file);
            }

            RunUi(async () =>
            {
                ImportProducts form = new ImportProducts();
                form.Show();
                await Load(form, file);
                await Until(() => Messages.Count == 1);
                Assert.Equal(0, Get<DataGridView>(form, "dgvMain").Rows.Count);
            });
            Assert.Contains("Eksik kolonlar: STOK", Messages[0]);
        }

        [Fact]
        public void FailedSaveRollsEveryRowBackAndKeepsTheGrid()
        {
            // Without FICHELINES the save fails, so products and stocks must be rolled back and
            // the row kept in the grid.
            using (var conn = DbHelper.OpenAsync(ConnectionString).Result)
                conn.Execute("DROP TABLE FICHELINES");

            RunUi(async () =>
            {
                ImportProducts form = new ImportProducts();
                form.Show();
                DataGridView grid = Get<DataGridView>(form, "dgvMain");
                grid.Rows.Add("1", "ELMA", 5m, 7m, 2m, "", "");
                await Save(form, 1);
                Assert.Equal(1, grid.Rows.Count);
            });
            Assert.Contains("Aktarım sırasında hata", Messages[0]);
            Assert.Equal(0, Count("SELECT COUNT(*) FROM PRODUCTS"));
            Assert.Equal(0, Count("SELECT COUNT(*) FROM STOCKS"));
        }
    }
}
