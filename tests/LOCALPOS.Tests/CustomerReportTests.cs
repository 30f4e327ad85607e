/*
 * Drives the customer report form through its real controls and private handlers against a seeded
 * test database. Each test opens the form and waits until the grid holds all three customers. It
 * then clicks buttons, sets text or calls handlers by name, and checks the shown values and the
 * stored PAYEDAMOUNT values. Asynchronous steps are awaited by polling the count of Messages, and
 * their texts are checked after the UI run.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using Dapper;
using LOCALPOS.CustomObjects;
using LOCALPOS.Forms;
using LOCALPOS.Helpers;
using Xunit;

namespace LOCALPOS.Tests
{
    public class CustomerReportTests : UiTestBase
    {
        /// <summary>
        /// F2's line is inserted before F1's, so a payment that settles F1 first does not follow
        /// insert order.
        /// </summary>
        public CustomerReportTests()
        {
            // Ali has two open credit-sale lines (100 then 130); Ayşe paid in cash; Boş has no fiche.
            using (var conn = DbHelper.OpenAsync(ConnectionString).Result)
                conn.Execute(@"INSERT INTO CUSTOMERS(NAME, PHONE) VALUES('Ali Veli', '5551112233'), ('Ayşe Kaya', '5324445566'), ('Boş Cari', '5000000000');
INSERT INTO FICHES(FICHEREF, FICHETYPE, CUSTOMERID, CREATEDATE) VALUES('F1', 2, 1, '2026-01-01 10:00:00'), ('F2', 2, 1, '2026-02-01 10:00:00'), ('F3', 4, 2, '2026-02-02 10:00:00');
INSERT INTO FICHELINES(FICHEREF, BARCODE, QUANTITY, TOTALPRICE, PAYEDAMOUNT) VALUES('F2', '222', 2, 130, 0), ('F1', '111', 1, 100, 0), ('F3', '333', 1, 50, 0);");
        }

        /// <summary>
        /// Every test starts from a fully loaded list of the three seeded customers.
        /// </summary>
        private static async Task<AddCustomerReportForm> Open()
        {
            AddCustomerReportForm form = new AddCustomerReportForm();
            form.Show();
            DataGridView grid = Get<DataGridView>(form, "dgvMain");
            await Until(() => grid.Rows.Count == 3);
            return form;
        }

        /// <summary>
        /// Rows come back ordered by FICHEREF, so the array is always F1, F2, F3 whatever the
        /// insert order.
        /// </summary>
        private decimal[] PaidAmounts()
        {
            using (var conn = DbHelper.OpenAsync(ConnectionString).Result)
                return conn.Query<decimal>("SELECT PAYEDAMOUNT FROM FICHELINES ORDER BY FICHEREF").ToArray();
        }

        [Fact]
        public void ListAndDetailsShowDebtAndTotalShopping()
        {
            RunUi(async () =>
            {
                AddCustomerReportForm form = await Open();
                DataGridView grid = Get<DataGridView>(form, "dgvMain");
                // The first customer owes 100 + 130 = 230, shown with a comma decimal. A customer
                // with no debt shows a dash, and the third customer, who has no fiche, shows a
                // dash for shopping too.
                Assert.Equal("230,00", grid.Rows[0].Cells["DEPTH"].FormattedValue);
                Assert.Equal("-", grid.Rows[1].Cells["DEPTH"].FormattedValue);
                Assert.Equal("50,00", grid.Rows[1].Cells["TOTALSHOPPING"].FormattedValue);
                Assert.Equal("-", grid.Rows[2].Cells["TOTALSHOPPING"].FormattedValue);

                // The event arguments are column 1, row 0, so the double-click opens the first
                // customer's details. Both of that customer's lines are listed, and debt and
                // shopping are each 230 because nothing is paid.
                Call(form, "dgvMain_CellDoubleClick", grid, new DataGridViewCellEventArgs(1, 0));
                await Until(() => Get<Panel>(form, "pnlDetails").Visible);
                Assert.Equal(2, Get<DataGridView>(form, "dgvDetails").Rows.Count);
                Assert.Equal($"TOPLAM BORC: {230m:N2} TL   |   TOPLAM ALISVERIS: {230m:N2} TL", Get<Label>(form, "lblTotalDebt").Text);
            });
        }

        [Fact]
        public void SearchFiltersByNameOrPhoneAndClearingBringsAllBack()
        {
            RunUi(async () =>
            {
                AddCustomerReportForm form = await Open();
                DataGridView grid = Get<DataGridView>(form, "dgvMain");
                RoundTextBox search = Get<RoundTextBox>(form, "rtbSearch");

                // The filter applies as soon as Texts is set, with no wait. It matches names
                // without regard to case and phones by contained digits; only the first customer's
                // phone contains '555'.
                search.Texts = "kaya";
                Assert.Equal(new[] { "Ayşe Kaya" }, grid.Rows.Cast<DataGridViewRow>().Select(r => r.Cells["NAME"].Value));
                search.Texts = "555";
                Assert.Equal(new[] { "Ali Veli" }, grid.Rows.Cast<DataGridViewRow>().Select(r => r.Cells["NAME"].Value));
                // The percent sign, quote and bracket must count as plain text. No customer
                // contains them, so the grid must be empty.
                search.Texts = "%'[";
                Assert.Empty(grid.Rows.Cast<DataGridViewRow>());

                // The clear button brings all three rows back synchronously.
                Call(form, "pbClearSearch_Click", null, EventArgs.Empty);
                Assert.Equal(3, grid.Rows.Count);
            });
        }

        [Fact]
        public void TypedPaymentWithKurusSettlesTheOldestLineFirst()
        {
            RunUi(async () =>
            {
                AddCustomerReportForm form = await Open();
                // Loads the first customer's details directly by id instead of through a
                // double-click.
                await form.RefreshDetails("1");
                Get<Button>(form, "btnTakeMoney").PerformClick();
                TextBox price = Get<TextBox>(form, "tbPrice");
                Assert.True(Get<Panel>(form, "pnlTakeMoney").Visible);

                // The user types 150,50: the comma key leaves a dot.
                price.Text = "150";
                // Assigning Text does not raise KeyPress, so the handler is called by hand; the
                // comma key must leave a dot.
                Call(form, "tbPrice_KeyPress", price, new KeyPressEventArgs(','));
                price.Text += "50";
                Assert.Equal("150.50", price.Text);
                // Paying 150.50 oldest first closes F1's 100 and puts the remaining 50.50 on F2.
                // That leaves 230 - 150.50 = 79.50 owed, and F3, which belongs to another
                // customer, stays 0.
                Get<Button>(form, "btnOK").PerformClick();
                await Until(() => Messages.Count == 1);
            });
            Assert.Contains("Kalan borc: 79", Messages[0]);
            Assert.Equal(new[] { 100m, 50.5m, 0m }, PaidAmounts());
        }

        [Fact]
        public void MoreThanTheDebtIsRefusedAndAnEmptyAmountClosesThePanel()
        {
            RunUi(async () =>
            {
                AddCustomerReportForm form = await Open();
                await form.RefreshDetails("1");
                Get<Button>(form, "btnTakeMoney").PerformClick();
                TextBox price = Get<TextBox>(form, "tbPrice");
                // Opening the payment panel fills the amount with the whole open debt.
                Assert.Equal("230,00", price.Text);

                // An amount above the debt is refused as soon as it is typed, without pressing OK,
                // and the box is reset to the maximum.
                price.Text = "230.01";
                await Until(() => Messages.Count == 1);
                Assert.Equal("230,00", price.Text);

                // OK with an empty amount only hides the panel; the final check shows nothing was
                // paid.
                price.Text = "";
                Get<Button>(form, "btnOK").PerformClick();
                Assert.False(Get<Panel>(form, "pnlTakeMoney").Visible);
            });
            Assert.Contains("daha yuksek", Messages[0]);
            Assert.Equal(new[] { 0m, 0m, 0m }, PaidAmounts());
        }

        [Fact]
        public void SecondReceiptPaymentAfterTheReloadStillNamesTheCustomerOfTheDetails()
        {
            // Gives the second customer a 40 credit-sale line, so that customer has a debt to pay
            // off.
            using (var conn = DbHelper.OpenAsync(ConnectionString).Result)
                conn.Execute("INSERT INTO FICHES(FICHEREF, FICHETYPE, CUSTOMERID, CREATEDATE) VALUES('F4', 2, 2, '2026-03-01 10:00:00'); INSERT INTO FICHELINES(FICHEREF, BARCODE, QUANTITY, TOTALPRICE, PAYEDAMOUNT) VALUES('F4', '444', 1, 40, 0);");
            RunUi(async () =>
            {
                AddCustomerReportForm form = await Open();
                DataGridView grid = Get<DataGridView>(form, "dgvMain");
                grid.CurrentCell = grid.Rows[1].Cells["NAME"];
                Call(form, "dgvMain_CellDoubleClick", grid, new DataGridViewCellEventArgs(1, 1));
                await Until(() => Get<Panel>(form, "pnlDetails").Visible);
                // Each round pays 10 through the receipt button. It then waits for three more
                // messages and for the reloaded grid to show 40 - 10 = 30, then 40 - 20 = 20. The
                // first and fourth messages must still name the second customer after that reload.
                foreach (int paid in new[] { 1, 2 })
                {
                    Get<Button>(form, "btnTakeMoney").PerformClick();
                    Get<TextBox>(form, "tbPrice").Text = "10";
                    Get<Button>(form, "btnPrintReceipt").PerformClick();
                    await Until(() => Messages.Count == 3 * paid && Convert.ToDecimal(grid.Rows[1].Cells["DEPTH"].Value) == 40 - 10 * paid);
                }
            });
            Assert.Contains("Ayşe Kaya carisinden", Messages[0]);
            Assert.Contains("Ayşe Kaya carisinden", Messages[3]);
        }

        [Fact]
        public void PaymentAboveWhatTheDatabaseStillHasOpenIsRefused()
        {
            RunUi(async () =>
            {
                AddCustomerReportForm form = await Open();
                await form.RefreshDetails("1");
                Get<Button>(form, "btnTakeMoney").PerformClick();
                // Another till settles the 100 line while this panel still shows 230 open.
                using (var conn = DbHelper.OpenAsync(ConnectionString).Result)
                    conn.Execute("UPDATE FICHELINES SET PAYEDAMOUNT = 100 WHERE FICHEREF = 'F1'");
                TextBox price = Get<TextBox>(form, "tbPrice");
                price.Text = "150";
                Get<Button>(form, "btnOK").PerformClick();
                // OK checks the amount against what the database still has open. 150 exceeds the
                // 130 left, so nothing is written, the details reload and the box is reset to 130.
                await Until(() => Messages.Count == 1 && Get<Label>(form, "lblTotalDebt").Text.Contains("130"));
                Assert.Equal("130,00", price.Text);
                Assert.Equal(new[] { 100m, 0m, 0m }, PaidAmounts());

                // A second OK with the reset 130 closes F2's line in full.
                Get<Button>(form, "btnOK").PerformClick();
                await Until(() => Messages.Count == 2);
            });
            Assert.Contains("Toplam kalan borctan", Messages[0]);
            Assert.Contains("tamamen kapatildi", Messages[1]);
            Assert.Equal(new[] { 100m, 130m, 0m }, PaidAmounts());
        }

        [Fact]
        public void AmountsParseAsTypedAndAsShownInTurkish()
        {
            RunUi(() =>
            {
                AddCustomerReportForm form = new AddCustomerReportForm();
                // Parsing must accept the dot decimal left by typing, Turkish grouping with a
                // comma decimal, and the pre-filled debt text. The parsed value comes back in
                // args[1] after the reflective call.
                foreach (var (text, expected) in new[] { ("150.50", 150.50m), ("1.234,50", 1234.50m), ("230,00", 230m) })
                {
                    object[] args = { text, 0m };
                    Assert.True((bool)Call(form, "TryParseAmount", args));
                    Assert.Equal(expected, args[1]);
                }
                return Task.CompletedTask;
            });
        }

        [Fact]
        public void ReceiptWithoutAPrinterSaysSoAfterThePaymentIsSaved()
        {
            RunUi(async () =>
            {
                AddCustomerReportForm form = await Open();
                await form.RefreshDetails("1");
                Get<Button>(form, "btnTakeMoney").PerformClick();
                // The receipt button with the untouched pre-filled amount pays the whole 230
                // first, then reports the missing printer and the closed debt.
                Get<Button>(form, "btnPrintReceipt").PerformClick();
                await Until(() => Messages.Count == 3);
            });
            Assert.Contains("yazici secilmedigi", Messages[1]);
            Assert.Contains("tamamen kapatildi", Messages[2]);
            Assert.Equal(new[] { 100m, 130m, 0m }, PaidAmounts());
        }

        [Fact]
        public void ExcelButtonSavesTheLinesWithBothTotalRows()
        {
            string file = System.IO.Path.Combine(Folder, "cari.xlsx");
            RunUi(async () =>
            {
                AddCustomerReportForm form = await Open();
                await form.RefreshDetails("1");
                // The export is pointed at a file in the test folder, which is opened and read
                // afterwards.
                DialogFileName = file;
                Get<Button>(form, "btnExcel").PerformClick();
                await Until(() => Messages.Count == 1);
            });
            Assert.Contains("basariyla kaydedildi", Messages[0]);
            using (var workbook = new ClosedXML.Excel.XLWorkbook(file))
            {
                var sheet = workbook.Worksheet(1);
                // The first data row holds the 130 line. Row 4 carries the 230 shopping total, and
                // row 5 the 230 remaining debt in column 6.
                Assert.Equal(130d, sheet.Cell(2, 4).GetDouble());
                Assert.Equal("TOPLAM ALISVERIS:", sheet.Cell(4, 3).GetString());
                Assert.Equal(230d, sheet.Cell(4, 4).GetDouble());
                Assert.Equal("TOPLAM KALAN BORC:", sheet.Cell(5, 3).GetString());
                Assert.Equal(230d, sheet.Cell(5, 6).GetDouble());
            }
        }

        [Fact]
        public void CustomerWithFichesCannotBeDeletedAndOneWithoutIs()
        {
            RunUi(async () =>
            {
                AddCustomerReportForm form = await Open();
                DataGridView grid = Get<DataGridView>(form, "dgvMain");
                Button delete = Get<Button>(form, "btnDeleteCustomer");

                // The first customer has fiches, so the delete ends in a refusal as the second
                // message and all three rows stay. The third customer has none and is removed.
                grid.CurrentCell = grid.Rows[0].Cells["NAME"];
                delete.PerformClick();
                await Until(() => Messages.Count == 2);
                Assert.Equal(3, grid.Rows.Count);

                grid.CurrentCell = grid.Rows[2].Cells["NAME"];
                delete.PerformClick();
                await Until(() => grid.Rows.Count == 2);
            });
            Assert.Contains("silinemez", Messages[1]);
            Assert.Contains("Cari silindi", Messages[3]);
        }
    }
}
