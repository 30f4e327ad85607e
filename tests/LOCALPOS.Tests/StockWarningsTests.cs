/*
 * Fills products and stock rows and opens the stock warnings screen. The critical list must hold
 * products whose summed stock is at or under their critical level, and the expired list products
 * whose date has passed, each count shown in a label. Refresh must reread the database and the
 * round close button must dispose the form. No message box may appear.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using Dapper;
using LOCALPOS.CustomObjects;
using LOCALPOS.Forms;
using LOCALPOS.Helpers;
using Xunit;

namespace LOCALPOS.Tests
{
    public class StockWarningsTests : UiTestBase
    {
        [Fact]
        public void ListsProductsAtOrUnderTheThresholdAndPastTheirDateAndRefreshes()
        {
            // Dates relative to today keep the data valid on any run; they are stored as
            // yyyy-MM-dd text.
            string past = DateTime.Today.AddDays(-3).ToString("yyyy-MM-dd");
            string future = DateTime.Today.AddDays(30).ToString("yyyy-MM-dd");
            using (var conn = DbHelper.OpenAsync(ConnectionString).Result)
                conn.Execute(@"INSERT INTO PRODUCTS(ID, NAME, BARCODE, CRITICALSTOCK, EXPIREDATE) VALUES
(1, 'AZ KALAN', '1', 5, NULL), (2, 'BOL OLAN', '2', 5, NULL), (3, 'BAYAT', '3', NULL, @PAST), (4, 'TAZE', '4', NULL, @FUTURE);
INSERT INTO STOCKS(PRODID, STOCK) VALUES (1, 2), (1, 3), (2, 9), (3, 1), (4, 1);", new { PAST = past, FUTURE = future });

            RunUi(async () =>
            {
                StockWarningsForm form = new StockWarningsForm();
                form.Show();
                DataGridView critical = Get<DataGridView>(form, "dgvCritical");
                DataGridView expired = Get<DataGridView>(form, "dgvExpired");
                // Loading is awaited, so the grids are empty until it finishes.
                await Until(() => expired.Rows.Count > 0);

                Assert.Equal(new object[] { "AZ KALAN" }, critical.Rows.Cast<DataGridViewRow>().Select(r => r.Cells["Ürün Adı"].Value));
                Assert.Equal(new object[] { "BAYAT" }, expired.Rows.Cast<DataGridViewRow>().Select(r => r.Cells["Ürün Adı"].Value));
                Assert.Equal("Kritik stok (1 ürün)", Get<Label>(form, "lblCriticalCount").Text);
                Assert.Equal("Son kullanma tarihi geçenler (1 ürün)", Get<Label>(form, "lblExpiredCount").Text);

                using (var conn = await DbHelper.OpenAsync(ConnectionString))
                    conn.Execute("INSERT INTO STOCKS(PRODID, STOCK) VALUES (1, 1)");
                Get<Button>(form, "btnRefresh").PerformClick();
                await Until(() => critical.Rows.Count == 0);
                Assert.Equal("Kritik stok (0 ürün)", Get<Label>(form, "lblCriticalCount").Text);

                Get<RoundButton>(form, "btnClose").PerformClick();
                Assert.True(form.IsDisposed);
            });
            Assert.Empty(Messages);
        }
    }
}
