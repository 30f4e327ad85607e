using System.Data.SQLite;
using System.Threading.Tasks;

namespace LOCALPOS.Helpers
{
    public static class DbHelper
    {
        /// <summary>
        /// Every connection of the screens opens here, so each one gets SqliteOptimizations' PRAGMAs.
        /// </summary>
        public static Task<SQLiteConnection> OpenAsync(string connectionString)
        {
            return SqliteOptimizations.OpenOptimizedAsync(connectionString);
        }
    }
}
