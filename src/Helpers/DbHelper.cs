using System.Data.SQLite;
using System.Threading.Tasks;
using Dapper;

namespace LOCALPOS.Helpers
{
    public static class DbHelper
    {
        /// <summary>
        /// Every connection of the screens opens here, so each one gets SqliteOptimizations' PRAGMAs
        /// and enforces foreign keys (a customer with fiches cannot be deleted).
        /// </summary>
        public static async Task<SQLiteConnection> OpenAsync(string connectionString)
        {
            SQLiteConnection conn = await SqliteOptimizations.OpenOptimizedAsync(connectionString);
            await conn.ExecuteAsync("PRAGMA foreign_keys=ON");
            return conn;
        }
    }
}
