/*
 * Drives the main window and the sales screen on the shared UI thread from UiTestBase. The tests
 * check three things: exchange rates are read from a local server, barcode scans build sale lines
 * with totals in TL, USD and EURO, and the currency display setting reaches both open and later
 * sales windows. Each test writes through Setting and the per-test database the base class sets
 * up. They read and set the static Mainpage.USD and Mainpage.EURO, so every test fixes those
 * values before relying on them.
 */
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using Dapper;
using LOCALPOS.Forms;
using LOCALPOS.Helpers;
using LOCALPOS.Helpers.Settings;
using Xunit;

namespace LOCALPOS.Tests
{
    public class SalesTests : UiTestBase
    {
        /// <summary>
        /// The test expects the ForexSelling values, 40.25 for USD and 46.5 for EUR, to become the
        /// rates; the EUR entry carries no ForexBuying at all.
        /// </summary>
        private const string RatesXml = @"<Tarih_Date><Currency CrossOrder=""0"" Kod=""USD"" CurrencyCode=""USD""><Unit>1</Unit><ForexBuying>39.9</ForexBuying><ForexSelling>40.25</ForexSelling></Currency>
<Currency CrossOrder=""9"" Kod=""EUR"" CurrencyCode=""EUR""><Unit>1</Unit><ForexSelling>46.5</ForexSelling></Currency></Tarih_Date>";

        [Fact]
        public void MainWindowReadsTheDaysRatesAndAFailedReadLeavesThem()
        {
            // Zeroing the statics lets the wait below tell a fresh read apart from a value left
            // behind by an earlier test.
            Mainpage.USD = 0m;
            Mainpage.EURO = 0m;
            using (var server = new LocalServer(RatesXml))
            {
                SettingType settings = Setting.Get();
                // The URL must be saved before Mainpage is built so the window's own rate read
                // hits this server.
                settings.ExchangeRatesUrl = server.Url;
                Setting.Save(settings);

                RunUi(async () =>
                {
                    Mainpage main = new Mainpage("admin", UserPagePermissions.AllCodes);
                    main.Show();
                    // Both the stored rate and the label are awaited, so the asserts after RunUi
                    // run only once the rates are kept and shown.
                    await Until(() => Mainpage.EURO != 0m);
                    await Until(() => Get<Label>(main, "lblRates").Text.Contains("USD"));
                });
            }
            Assert.Equal(40.25m, Mainpage.USD);
            Assert.Equal(46.5m, Mainpage.EURO);

            // "<bozuk" is malformed XML; the asserts after it show a failed read leaves the
            // earlier 40.25 in place.
            using (var server = new LocalServer("<bozuk"))
                Mainpage.LoadExchangeRatesAsync(server.Url).Wait();
            Assert.Equal(40.25m, Mainpage.USD);
            // 50 / 40.25 = 1.2422…, which the conversion returns rounded to 1.24.
            Assert.Equal(1.24m, Mainpage.ConvertTlToCurrency(50m, Mainpage.USD));
        }

        [Fact]
        public void TwoScansRaiseTheQuantityAndTheTotalIsShownInEveryCurrency()
        {
            // Barcode 111 sells at 10.5 and 222 at 25.
            using (var conn = DbHelper.OpenAsync(ConnectionString).Result)
                conn.Execute("INSERT INTO PRODUCTS(NAME, BARCODE, SALEPRICE) VALUES('ÇAY', '111', 10.5), ('ŞEKER', '222', 25)");
            // Round rates make the currency totals easy to check by hand.
            Mainpage.USD = 40m;
            Mainpage.EURO = 50m;

            RunUi(async () =>
            {
                Sales sales = new Sales();
                sales.Show();
                TextBox barcode = Get<TextBox>(sales, "tbBarcode");
                // 111 is scanned twice, 999 matches no product and the empty code is scanned last;
                // the private Enter handler is invoked by reflection, and the delay lets its
                // awaited work finish between scans.
                foreach (string code in new[] { "111", "222", "111", "999", "" })
                {
                    barcode.Text = code;
                    Call(sales, "tbBarcode_KeyDown", barcode, new KeyEventArgs(Keys.Enter));
                    await Task.Delay(100);
                }
                await Until(() => Messages.Count == 1);

                DataGridView lines = Get<DataGridView>(sales, "dgvLines");
                // The repeated 111 raises the first line's quantity instead of adding a row, so
                // only two rows exist.
                Assert.Equal(2, lines.Rows.Count);
                Assert.Equal(2m, lines.Rows[0].Cells["QUANTITY"].Value);
                // 2 × 10.5 = 21; the sale total is 21 + 25 = 46 TL, giving 46 / 40 = 1.15 USD and
                // 46 / 50 = 0.92 EURO.
                Assert.Equal(21m, lines.Rows[0].Cells["TOTALPRICE"].Value);
                Assert.Equal("TOPLAM: 46,00 TL", Get<Label>(sales, "lblTotalTl").Text);
                Assert.Equal("USD: 1,15 $", Get<Label>(sales, "lblTotalUsd").Text);
                Assert.Equal("EURO: 0,92 €", Get<Label>(sales, "lblTotalEuro").Text);
            });
            // Recorded messages read "title: text", so the unknown-barcode warning is matched by
            // substring.
            Assert.Contains("'999' barkodlu ürün bulunamadı", Messages[0]);
        }

        [Fact]
        public void SavingTheSettingsHidesTheUsdAmountOnOpenAndLaterSalesWindows()
        {
            RunUi(async () =>
            {
                Sales open = new Sales();
                open.Show();
                Assert.True(Get<Label>(open, "lblTotalUsd").Visible);

                // CurrencyDisplaySettings is added to a Controls collection, so it needs a host
                // form to be shown.
                Form host = new Form();
                CurrencyDisplaySettings settings = new CurrencyDisplaySettings();
                host.Controls.Add(settings);
                host.Show();
                settings.Show();
                Get<CheckBox>(settings, "cbShowUsd").Checked = false;
                Get<Button>(settings, "btnSave").PerformClick();
                // Saving shows a message box; waiting for it means the save has run.
                await Until(() => Messages.Count == 1);

                // The open window changes without being reopened, and only the USD label is
                // hidden.
                Assert.False(Get<Label>(open, "lblTotalUsd").Visible);
                Assert.True(Get<Label>(open, "lblTotalEuro").Visible);
                Sales later = new Sales();
                later.Show();
                Assert.False(Get<Label>(later, "lblTotalUsd").Visible);
            });
            // The flag is read from disk after RunUi has disposed every form, proving it was
            // persisted.
            Assert.False(Setting.Get().ShowUsdOnSales);
        }
    }
}
