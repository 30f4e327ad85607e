using System;
using System.Data.SQLite;
using System.IO;
using Dapper;
using LOCALPOS.Helpers.Settings;

namespace LOCALPOS.Helpers
{
    /// <summary>
    /// Creates localpos.db with every table the screens read or write, and the rows they look up
    /// by name, before the first window opens.
    /// </summary>
    public static class DatabaseBootstrapper
    {
        const string Schema = @"
CREATE TABLE IF NOT EXISTS UNITS (ID INTEGER PRIMARY KEY AUTOINCREMENT, NAME TEXT NOT NULL);
CREATE TABLE IF NOT EXISTS CATEGORIES (ID INTEGER PRIMARY KEY AUTOINCREMENT, NAME TEXT NOT NULL);
CREATE TABLE IF NOT EXISTS BRANCHES (ID INTEGER PRIMARY KEY AUTOINCREMENT, NAME TEXT NOT NULL);
CREATE TABLE IF NOT EXISTS USERS (ID INTEGER PRIMARY KEY AUTOINCREMENT, USERNAME TEXT NOT NULL UNIQUE, PASSWORD TEXT NOT NULL, PAGECODES TEXT);
CREATE TABLE IF NOT EXISTS CUSTOMERS (ID INTEGER PRIMARY KEY AUTOINCREMENT, NAME TEXT NOT NULL, PHONE TEXT);
CREATE TABLE IF NOT EXISTS PRODUCTS (
    ID INTEGER PRIMARY KEY AUTOINCREMENT,
    CATEGORYID INTEGER REFERENCES CATEGORIES(ID),
    UNITID INTEGER REFERENCES UNITS(ID),
    BRANCHID INTEGER REFERENCES BRANCHES(ID),
    NAME TEXT,
    BARCODE TEXT UNIQUE,
    SALEPRICE NUMERIC DEFAULT 0,
    SALEPRICE2 NUMERIC DEFAULT 0,
    SALEPRICE3 NUMERIC DEFAULT 0,
    VATRATE NUMERIC DEFAULT 0,
    CRITICALSTOCK NUMERIC,
    EXPIREDATE TEXT,
    CREATEDBY TEXT,
    CREATEDATE TEXT);
CREATE TABLE IF NOT EXISTS STOCKS (
    ID INTEGER PRIMARY KEY AUTOINCREMENT,
    PRODID INTEGER NOT NULL REFERENCES PRODUCTS(ID),
    STOCK NUMERIC DEFAULT 0,
    BUYPRICE NUMERIC DEFAULT 0,
    BUYAMOUNT NUMERIC DEFAULT 0,
    CREATEDBY TEXT,
    CREATEDATE TEXT);
CREATE TABLE IF NOT EXISTS FICHES (
    ID INTEGER PRIMARY KEY AUTOINCREMENT,
    FICHEREF TEXT NOT NULL,
    FICHETYPE INTEGER NOT NULL,
    CUSTOMERID INTEGER REFERENCES CUSTOMERS(ID),
    TOTALPRICE NUMERIC DEFAULT 0,
    USDTOTALPRICE NUMERIC DEFAULT 0,
    EUROTOTALPRICE NUMERIC DEFAULT 0,
    ISCUSTORVEND TEXT,
    PAYMENTTYPE TEXT,
    BRANCHID INTEGER REFERENCES BRANCHES(ID),
    CREATEDBY TEXT,
    CREATEDATE TEXT);
CREATE TABLE IF NOT EXISTS FICHELINES (
    ID INTEGER PRIMARY KEY AUTOINCREMENT,
    FICHEREF TEXT NOT NULL,
    BARCODE TEXT,
    QUANTITY NUMERIC DEFAULT 0,
    UNITPRICE NUMERIC DEFAULT 0,
    TOTALPRICE NUMERIC DEFAULT 0,
    USDTOTALPRICE NUMERIC DEFAULT 0,
    EUROTOTALPRICE NUMERIC DEFAULT 0,
    PAYEDAMOUNT NUMERIC DEFAULT 0,
    PROFIT NUMERIC DEFAULT 0,
    CURRENCY TEXT,
    CREATEDBY TEXT,
    CREATEDATE TEXT);
CREATE INDEX IF NOT EXISTS IX_FICHES_FICHEREF ON FICHES(FICHEREF);
CREATE INDEX IF NOT EXISTS IX_FICHELINES_FICHEREF ON FICHELINES(FICHEREF);
CREATE INDEX IF NOT EXISTS IX_STOCKS_PRODID ON STOCKS(PRODID);";

        public const string FirstUserName = "admin";
        public const string FirstUserPassword = "1234";

        public static void EnsureDatabaseAndSchema()
        {
            string connectionString = Setting.Get().Sql.ConnectionString();
            try
            {
                string path = new SQLiteConnectionStringBuilder(connectionString).DataSource;
                Directory.CreateDirectory(Path.GetDirectoryName(path));

                using (SQLiteConnection conn = SqliteOptimizations.OpenOptimized(connectionString))
                using (SQLiteTransaction trn = conn.BeginTransaction())
                {
                    conn.Execute(Schema, transaction: trn);
                    foreach (var (table, name) in new[] { ("UNITS", "ADET"), ("CATEGORIES", "GENEL"), ("BRANCHES", "MERKEZ") })
                        conn.Execute($"INSERT INTO {table}(NAME) SELECT @NAME WHERE NOT EXISTS (SELECT 1 FROM {table} WHERE NAME = @NAME)", new { NAME = name }, trn);

                    conn.Execute("INSERT INTO USERS(USERNAME, PASSWORD, PAGECODES) SELECT @USERNAME, @PASSWORD, @PAGECODES WHERE NOT EXISTS (SELECT 1 FROM USERS)",
                        new { USERNAME = FirstUserName, PASSWORD = FirstUserPassword, PAGECODES = string.Join(",", UserPagePermissions.AllCodes) }, trn);
                    trn.Commit();
                }
            }
            catch (Exception ex)
            {
                throw new InvalidOperationException("Veritabanı oluşturulamadı veya açılamadı: " + connectionString + " (" + ex.Message + ")", ex);
            }
        }
    }
}
