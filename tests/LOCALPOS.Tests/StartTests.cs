/*
 * Checks the startup step that creates the SQLite database. Through DbHelper connections, the
 * database must run in WAL mode with foreign keys on. It must hold one seed row each for unit,
 * category and branch, an admin user with every page code, and a FICHES table that references
 * CUSTOMERS. The tests also confirm that running the bootstrapper again adds nothing. A database
 * path that cannot be created must end in an InvalidOperationException naming the database. The
 * base constructor has already run the bootstrapper once per test.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Dapper;
using LOCALPOS.Helpers;
using LOCALPOS.Helpers.Settings;
using Xunit;

namespace LOCALPOS.Tests
{
    public class StartTests : UiTestBase
    {
        [Fact]
        public async Task NewDatabaseGetsSchemaSeedRowsAndWalThroughDbHelper()
        {
            using (var conn = await DbHelper.OpenAsync(ConnectionString))
            {
                Assert.Equal("wal", await conn.ExecuteScalarAsync<string>("PRAGMA journal_mode"));
                // In SQLite foreign_keys is a per-connection setting, so reading it here checks
                // what DbHelper.OpenAsync turns on.
                Assert.Equal(1, await conn.ExecuteScalarAsync<int>("PRAGMA foreign_keys"));
                Assert.Equal(1, await conn.ExecuteScalarAsync<int>("SELECT COUNT(*) FROM UNITS WHERE NAME = 'ADET'"));
                Assert.Equal(1, await conn.ExecuteScalarAsync<int>("SELECT COUNT(*) FROM CATEGORIES WHERE NAME = 'GENEL'"));
                Assert.Equal(1, await conn.ExecuteScalarAsync<int>("SELECT COUNT(*) FROM BRANCHES WHERE NAME = 'MERKEZ'"));
                string codes = await conn.ExecuteScalarAsync<string>("SELECT PAGECODES FROM USERS WHERE USERNAME = 'admin'");
                // PAGECODES is stored comma-separated in the same order as AllCodes.
                Assert.Equal(UserPagePermissions.AllCodes, codes.Split(','));
                var references = await conn.QueryAsync<string>("SELECT \"table\" FROM pragma_foreign_key_list('FICHES')");
                Assert.Contains("CUSTOMERS", references);
            }

            // A second start keeps the rows it finds.
            DatabaseBootstrapper.EnsureDatabaseAndSchema();
            // Counting all UNITS, not only ADET, shows the second run inserted no extra unit.
            using (var conn = await DbHelper.OpenAsync(ConnectionString))
                Assert.Equal(1, await conn.ExecuteScalarAsync<int>("SELECT COUNT(*) FROM UNITS"));
        }

        [Fact]
        public void DatabasePathThatCannotBeCreatedGivesTheVeritabaniError()
        {
            // A plain file here makes its path unusable as a folder, so the database beneath it
            // cannot be created.
            string file = Path.Combine(Folder, "a-file");
            File.WriteAllText(file, "");
            SettingType settings = Setting.Get();
            settings.Sql.DatabasePath = Path.Combine(file, "localpos.db");
            Setting.Save(settings);

            // Assert.Throws needs this exact exception type; the message is matched
            // case-insensitively.
            var error = Assert.Throws<InvalidOperationException>(() => DatabaseBootstrapper.EnsureDatabaseAndSchema());
            Assert.Contains("veritabanı", error.Message, StringComparison.OrdinalIgnoreCase);
        }
    }
}
