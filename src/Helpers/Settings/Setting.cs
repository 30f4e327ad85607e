using System;
using System.IO;
using Newtonsoft.Json;

namespace LOCALPOS.Helpers.Settings
{
    /// <summary>
    /// Where the SQLite file lies; a relative path is taken from the program's folder.
    /// </summary>
    public class SqlSetting
    {
        public string DatabasePath { get; set; } = "localpos.db";

        public string ConnectionString()
        {
            string path = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, DatabasePath);
            return $"Data Source={path};";
        }
    }

    public class SettingType
    {
        public SqlSetting Sql { get; set; } = new SqlSetting();
        public bool ShowUsdOnSales { get; set; } = true;
        public bool ShowEuroOnSales { get; set; } = true;
        public string FichePrinter { get; set; } = "";
        public string FicheSize { get; set; } = "80";
        public string Header1 { get; set; } = "";
        public string Header2 { get; set; } = "";
        public string LastSuccesfullyLoggedUser { get; set; } = "";
        public string UpdateUrl { get; set; } = "";
        public string ExchangeRatesUrl { get; set; } = "https://www.tcmb.gov.tr/kurlar/today.xml";
    }

    /// <summary>
    /// Settings live in settings.json beside the program. Get reads the file afresh on every call,
    /// so one screen sees what another saved; a missing file is written with the defaults.
    /// </summary>
    public static class Setting
    {
        public static string FilePath => Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "settings.json");

        public static SettingType Get()
        {
            if (!File.Exists(FilePath))
            {
                SettingType defaults = new SettingType();
                Save(defaults);
                return defaults;
            }

            return JsonConvert.DeserializeObject<SettingType>(File.ReadAllText(FilePath)) ?? new SettingType();
        }

        public static void Save(SettingType values)
        {
            File.WriteAllText(FilePath, JsonConvert.SerializeObject(values, Formatting.Indented));
        }
    }
}
