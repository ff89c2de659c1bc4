namespace ValnoRo.Core.Settings
{
    /// <summary>
    /// Fixed values the core shares between its services.
    /// </summary>
    public static class AppSettings
    {
        /// <summary>
        /// Number of items asked for in one page of a sync request; a shorter page is the last.
        /// </summary>
        public const int DefaultPageSize = 50;

        /// <summary>
        /// Pause between two attempts of the web socket to reconnect.
        /// </summary>
        public const int DefaultReconnectTimeoutInSeconds = 10;
    }
}
