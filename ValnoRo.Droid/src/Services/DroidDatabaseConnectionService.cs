using System.IO;
using Android.App;
using ValnoRo.Core.Unit.Database.PlatformInterfaces;

namespace ValnoRo.Droid.Services
{
    /// <summary>
    /// The database file lives in the app's private files folder.
    /// </summary>
    public class DroidDatabaseConnectionService : IDatabaseConnectionService
    {
        public string GetConnection(string databaseName) => Path.Combine(Application.Context.FilesDir.AbsolutePath, databaseName);
    }
}
