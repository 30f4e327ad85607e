using System;
using System.Windows.Forms;
using System.Globalization;
using System.Text;
using LOCALPOS.Helpers;

namespace LOCALPOS
{
    internal static class Program
    {
        [STAThread]
        static void Main()
        {
            try
            {
                // Türkçe karakter desteği: .NET 5+ dahil tüm platformlarda
                // legacy code page encoding'leri (Big5, Windows-1254 vs.)
                // Encoding.Default ile kullanmak için provider register edilmeli.
                Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);

                // Türkçe kültür ayarı: runtime string
                // operasyonları (ToUpper/ToLower/ToString(culture)) için
                // thread default culture'ı tr-TR olarak set et.
                CultureInfo.DefaultThreadCurrentCulture = CultureInfo.GetCultureInfo("tr-TR");
                // Defaults set before any other thread or form is created, so later threads start
                // with tr-TR too.
                CultureInfo.DefaultThreadCurrentUICulture = CultureInfo.GetCultureInfo("tr-TR");

                // 1. ŞEMA KONTROLÜ: Veritabanı hazır mı kontrol et
                DatabaseBootstrapper.EnsureDatabaseAndSchema();

                // 2. UI BAŞLATMA: Modern WinForms
                ApplicationConfiguration.Initialize();
                
                // Run blocks until the login form closes; any exception escaping the message loop
                // on this thread also lands in the catch below.
                Application.Run(new Login());
            }
            catch (Exception ex)
            {
                string hataMesaji = "Uygulama başlatılırken bir hata oluştu:" + Environment.NewLine + Environment.NewLine;

                // The database-permission hint is shown only when both checks hold: the exception
                // is exactly InvalidOperationException or a subclass, and its message contains
                // "veritabanı" in any case.
                if (ex is InvalidOperationException && ex.Message.Contains("veritabanı", StringComparison.OrdinalIgnoreCase))
                {
                    hataMesaji += ex.Message + Environment.NewLine + Environment.NewLine;
                    hataMesaji += "ÇÖZÜM: localpos.db dosyasının oluşturulacağı klasörün yazma izinlerini kontrol edin." + Environment.NewLine + Environment.NewLine;
                }
                else
                {
                    hataMesaji += ex.Message + Environment.NewLine + Environment.NewLine;
                }

                // The full exception text, with stack trace and inner exceptions, is always
                // appended, so the box can grow long.
                hataMesaji += "Teknik Detay:" + Environment.NewLine + ex.ToString();
                
                MessageBox.Show(
                    hataMesaji,
                    "LOCALPOS HATA",
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Error
                );
            }
        }
    }

    internal static class ApplicationConfiguration
    {
        public static void Initialize()
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
        }
    }
}
