using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using System.Windows.Forms;
using System.Xml.Linq;
using LOCALPOS.Helpers;
using LOCALPOS.Helpers.Settings;

namespace LOCALPOS.Forms
{
    /// <summary>
    /// The main window after login: a button for each page the program has, usable only with the
    /// page's code, and the day's exchange rates.
    /// </summary>
    public class Mainpage : Form
    {
        /// <summary>
        /// The day's TL selling rates; 0 until read, and 0 when the read fails.
        /// </summary>
        public static decimal USD;
        public static decimal EURO;

        private static readonly HttpClient RatesHttpClient = new HttpClient { Timeout = TimeSpan.FromSeconds(6) };

        /// <summary>
        /// The screens the program has, by page code.
        /// </summary>
        private static readonly Dictionary<string, Func<Form>> Pages = new Dictionary<string, Func<Form>>
        {
            ["SALES"] = () => new Sales(),
            ["NEW_PRODUCT"] = () => new ImportProducts(),
            ["CUSTOMERS"] = () => new AddCustomerReportForm(),
            ["STOCKS"] = () => new StockWarningsForm(),
            ["SETTINGS"] = () => new CurrencyDisplaySettings(),
        };

        private readonly HashSet<string> pageCodes;
        private Form hostedPage;

        private System.ComponentModel.IContainer components = null;
        private Panel pnlMenu;
        private Panel pnlContent;
        private Label lblUser;
        private Label lblRates;

        public Mainpage(string userName, IEnumerable<string> userPageCodes)
        {
            pageCodes = new HashSet<string>(userPageCodes, StringComparer.OrdinalIgnoreCase);
            InitializeComponent();
            GeneralHelper.SetFormIconFromLoginLogo(this);
            lblUser.Text = "Kullanıcı: " + userName;
            AddPageButtons();
        }

        public static decimal ConvertTlToCurrency(decimal tl, decimal rate)
        {
            return Math.Round(tl / rate, 2);
        }

        /// <summary>
        /// Reads USD and EUR ForexSelling from the central bank's daily XML. A failed read leaves the
        /// rates as they were.
        /// </summary>
        public static async Task LoadExchangeRatesAsync(string url)
        {
            if (string.IsNullOrWhiteSpace(url))
                return;

            try
            {
                XDocument document = XDocument.Parse(await RatesHttpClient.GetStringAsync(url));
                decimal ReadRate(string code) => decimal.Parse(
                    document.Descendants("Currency").First(c => (string)c.Attribute("Kod") == code).Element("ForexSelling").Value,
                    CultureInfo.InvariantCulture);
                decimal usd = ReadRate("USD");
                decimal euro = ReadRate("EUR");
                USD = usd;
                EURO = euro;
            }
            catch
            {
                // Offline: the rates stay as they were.
            }
        }

        /// <summary>
        /// One button for each page of UserPagePermissions that has a screen, in its order.
        /// </summary>
        private void AddPageButtons()
        {
            int top = 20;
            foreach (UserPagePermissionDefinition page in UserPagePermissions.Definitions.Where(p => Pages.ContainsKey(p.Code)))
            {
                Button button = new Button
                {
                    BackColor = Color.White,
                    FlatStyle = FlatStyle.Flat,
                    Font = new Font("Segoe UI Semibold", 12F, FontStyle.Bold),
                    ForeColor = Color.FromArgb(0, 74, 173),
                    Location = new Point(15, top),
                    Name = "btn" + page.Code,
                    Size = new Size(200, 50),
                    Tag = page.Code,
                    Text = page.DisplayName,
                    Enabled = pageCodes.Contains(page.Code),
                    UseVisualStyleBackColor = false
                };
                button.FlatAppearance.BorderSize = 0;
                button.Click += PageButton_Click;
                pnlMenu.Controls.Add(button);
                top += 60;
            }
        }

        private void PageButton_Click(object sender, EventArgs e)
        {
            string code = (string)((Button)sender).Tag;
            Form page = Pages[code]();

            if (page is Sales)
            {
                page.Show();
                return;
            }

            if (page is StockWarningsForm)
            {
                using (page)
                    page.ShowDialog(this);
                return;
            }

            hostedPage?.Close();
            hostedPage = page;
            page.TopLevel = false;
            // A hosted page fills the panel; left to size itself, Mono never paints it.
            page.AutoSize = false;
            page.FormBorderStyle = FormBorderStyle.None;
            page.Dock = DockStyle.Fill;
            pnlContent.Controls.Add(page);
            page.Show();
        }

        private async void Mainpage_Load(object sender, EventArgs e)
        {
            await LoadExchangeRatesAsync(Setting.Get().ExchangeRatesUrl);
            lblRates.Text = $"USD: {USD:N4} TL   EURO: {EURO:N4} TL";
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
            pnlMenu = new Panel();
            pnlContent = new Panel();
            lblUser = new Label();
            lblRates = new Label();
            pnlMenu.SuspendLayout();
            SuspendLayout();
            // 
            // pnlMenu
            // 
            pnlMenu.BackColor = Color.FromArgb(1, 39, 103);
            pnlMenu.Controls.Add(lblUser);
            pnlMenu.Controls.Add(lblRates);
            pnlMenu.Dock = DockStyle.Left;
            pnlMenu.Name = "pnlMenu";
            pnlMenu.Size = new Size(230, 720);
            pnlMenu.TabIndex = 0;
            // 
            // lblUser
            // 
            lblUser.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            lblUser.Font = new Font("Segoe UI", 10F, FontStyle.Bold);
            lblUser.ForeColor = Color.White;
            lblUser.Location = new Point(15, 620);
            lblUser.Name = "lblUser";
            lblUser.Size = new Size(200, 25);
            lblUser.Text = "Kullanıcı:";
            // 
            // lblRates
            // 
            lblRates.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            lblRates.Font = new Font("Segoe UI", 9F, FontStyle.Bold);
            lblRates.ForeColor = Color.White;
            lblRates.Location = new Point(15, 650);
            lblRates.Name = "lblRates";
            lblRates.Size = new Size(210, 50);
            lblRates.Text = "Kurlar yükleniyor...";
            // 
            // pnlContent
            // 
            pnlContent.BackColor = Color.FromArgb(0, 74, 173);
            pnlContent.Dock = DockStyle.Fill;
            pnlContent.Name = "pnlContent";
            pnlContent.TabIndex = 1;
            // 
            // Mainpage
            // 
            AutoScaleDimensions = new SizeF(8F, 20F);
            AutoScaleMode = AutoScaleMode.Font;
            BackColor = Color.FromArgb(0, 74, 173);
            ClientSize = new Size(1510, 720);
            Controls.Add(pnlContent);
            Controls.Add(pnlMenu);
            Name = "Mainpage";
            StartPosition = FormStartPosition.CenterScreen;
            Text = "LOCALPOS";
            Load += Mainpage_Load;
            pnlMenu.ResumeLayout(false);
            ResumeLayout(false);
        }
    }
}
