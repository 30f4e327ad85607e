/*
 * Tests the sign-in window by typing into its boxes and clicking the button, then waiting a fixed
 * 300 ms for the asynchronous check. The tests cover a right login that opens Mainpage and
 * remembers the name, and refusals for a wrong or empty password. They also cover a user whose
 * page codes enable only some menu buttons.
 */
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using Dapper;
using LOCALPOS.CustomObjects;
using LOCALPOS.Forms;
using LOCALPOS.Helpers;
using LOCALPOS.Helpers.Settings;
using Xunit;

namespace LOCALPOS.Tests
{
    public class LoginTests : UiTestBase
    {
        private async Task<Login> LogIn(string userName, string password)
        {
            Login login = new Login();
            login.Show();
            Get<RoundTextBox>(login, "rtbUserName").Texts = userName;
            Get<RoundTextBox>(login, "rtbPassword").Texts = password;
            Get<RoundButton>(login, "btnLogin").PerformClick();
            await Task.Delay(300);
            return login;
        }

        [Fact]
        public void RightLoginOpensMainWindowAndSavesTheName()
        {
            RunUi(async () =>
            {
                Login login = await LogIn(DatabaseBootstrapper.FirstUserName, DatabaseBootstrapper.FirstUserPassword);
                await Until(() => Application.OpenForms.OfType<Mainpage>().Any());
                Assert.False(login.Visible);
                Assert.Equal("admin", Setting.Get().LastSuccesfullyLoggedUser);
                // A fresh Login reads the remembered name into its user name box.
                Assert.Equal("admin", Get<RoundTextBox>(new Login(), "rtbUserName").Texts);

                // Closing the main window ends the program: the login closes too.
                Application.OpenForms.OfType<Mainpage>().Single().Close();
                // The main window's FormClosed handler closes the login inside the Close call, so
                // it is already disposed here.
                Assert.True(login.IsDisposed);
            });
            Assert.Empty(Messages);
        }

        [Fact]
        public void WrongPasswordOrEmptyFieldIsRefusedWithAMessage()
        {
            RunUi(async () =>
            {
                await LogIn("admin", "wrong");
                await LogIn("admin", "");
                await Until(() => Messages.Count == 2);
                Assert.False(Application.OpenForms.OfType<Mainpage>().Any());
            });
            Assert.Contains("hatalı", Messages[0]);
            Assert.Contains("boş", Messages[1]);
            // Neither refusal saves a name, so the remembered user stays empty.
            Assert.Equal("", Setting.Get().LastSuccesfullyLoggedUser);
        }

        [Fact]
        public void PageButtonsFollowDefinitionsAndOnlyTheUsersCodesOpenAPage()
        {
            using (var conn = DbHelper.OpenAsync(ConnectionString).Result)
                conn.Execute("INSERT INTO USERS(USERNAME, PASSWORD, PAGECODES) VALUES('kasa', '1', 'SALES,STOCKS')");

            RunUi(async () =>
            {
                await LogIn("kasa", "1");
                await Until(() => Application.OpenForms.OfType<Mainpage>().Any());
                Mainpage main = Application.OpenForms.OfType<Mainpage>().Single();
                Button[] buttons = Get<Panel>(main, "pnlMenu").Controls.OfType<Button>().OrderBy(b => b.Top).ToArray();

                // Buttons are sorted by vertical position. Only the first and fourth, matching the
                // codes SALES and STOCKS, are enabled. Clicking the disabled customers button adds
                // no page and opens no report form.
                Assert.Equal(new[] { "Satış İşlemi", "Ürün Girişi", "Cariler", "Stoklar", "Ayarlar" }, buttons.Select(b => b.Text));
                Assert.Equal(new[] { true, false, false, true, false }, buttons.Select(b => b.Enabled));

                buttons[2].PerformClick();
                Assert.Empty(Get<Panel>(main, "pnlContent").Controls);
                Assert.False(Application.OpenForms.OfType<AddCustomerReportForm>().Any());
            });
        }
    }
}
