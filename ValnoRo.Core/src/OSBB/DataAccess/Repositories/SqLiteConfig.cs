/*
 * Holds the settings for opening a SQLite database: the name, whether DateTime values are stored
 * as ticks (true by default), and the open flags.
 */
using SQLite;

namespace OSBB.DataAccess.Repositories
{
    internal class SqLiteConfig
    {
        public SqLiteConfig(
            string  databaseName, 
            bool    storeDateTimeAsTicks = true, 
            SQLiteOpenFlags? openFlags = null)
        {
            DatabaseName            = databaseName;
            StoreDateTimeAsTicks    = storeDateTimeAsTicks;
            // When no flags are given, the database is opened for read-write and created if it
            // does not exist.
            OpenFlags               = openFlags ?? SQLiteOpenFlags.Create | SQLiteOpenFlags.ReadWrite;
        }

        public string DatabaseName { get; set; }

        public bool StoreDateTimeAsTicks { get; set; }
        
        public SQLiteOpenFlags OpenFlags { get; set; }
    }
}
