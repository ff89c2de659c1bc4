namespace ValnoRo.Core.Unit.Database.PlatformInterfaces
{
    /// <summary>
    /// Implemented by each platform: turns the database file name into the path (connection
    /// string) of that file on the device.
    /// </summary>
    public interface IDatabaseConnectionService
    {
        string GetConnection(string databaseName);
    }
}
