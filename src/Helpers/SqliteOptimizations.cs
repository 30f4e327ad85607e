using System;
using System.Threading.Tasks;
using System.Data.SQLite;

namespace LOCALPOS.Helpers
{
    public static class SqliteOptimizations
    {
        /// <summary>
        /// These run in array order on every connection this class opens. busy_timeout is in
        /// milliseconds, so locked writers wait up to 8 seconds. mmap_size is in bytes: 268435456
        /// is 256 MB.
        /// </summary>
        static readonly string[] Pragmas = {
            "PRAGMA journal_mode=WAL",
            "PRAGMA synchronous=NORMAL",
            // negative value = KB; -64000 ≈ 64 MB (cache_size=-X → -X KB)
            "PRAGMA cache_size=-64000",
            "PRAGMA temp_store=MEMORY",
            "PRAGMA busy_timeout=8000",
            // mmap_size ile disk I/O azalır
            "PRAGMA mmap_size=268435456",
        };

        /// <summary>
        /// Open a connection and apply performance PRAGMAs.
        /// </summary>
        public static SQLiteConnection OpenOptimized(string connectionString)
        {
            var conn = new SQLiteConnection(connectionString);
            try
            {
                conn.Open();
                conn.ApplyPragmas();
            }
            catch
            {
                // A failed open or PRAGMA (a busy database, say) must not leave the file handle open.
                conn.Dispose();
                throw;
            }
            return conn;
        }

        public static async Task<SQLiteConnection> OpenOptimizedAsync(string connectionString)
        {
            var conn = new SQLiteConnection(connectionString);
            try
            {
                await conn.OpenAsync().ConfigureAwait(false);
                await conn.ApplyPragmasAsync().ConfigureAwait(false);
            }
            catch
            {
                conn.Dispose();
                throw;
            }
            return conn;
        }

        /// <summary>
        /// Apply pragmas to an already-open connection.
        /// </summary>
        public static void ApplyPragmas(this SQLiteConnection conn)
        {
            foreach (var p in Pragmas)
            {
                using (var cmd = conn.CreateCommand())
                {
                    cmd.CommandText = p;
                    cmd.ExecuteNonQuery();
                }
            }
        }

        public static async Task ApplyPragmasAsync(this SQLiteConnection conn)
        {
            foreach (var p in Pragmas)
            {
                using (var cmd = conn.CreateCommand())
                {
                    cmd.CommandText = p;
                    await cmd.ExecuteNonQueryAsync().ConfigureAwait(false);
                }
            }
        }
    }
}
