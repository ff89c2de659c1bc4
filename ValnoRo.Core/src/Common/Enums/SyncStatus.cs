namespace ValnoRo.Core.Common.Enums
{
    /// <summary>
    /// State of the data sync. Syncing, Synced and Error are set by the core's sync; Close, Open,
    /// Sync and Not are the states the Android status panel draws.
    /// </summary>
    public enum SyncStatus
    {
        Syncing,
        Synced,
        Error,
        Close,
        Open,
        Sync,
        Not
    }
}
