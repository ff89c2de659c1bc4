namespace ValnoRo.Core.Settings
{
    /// <summary>
    /// Addresses of the back end. Every address is built from BaseUri, so a host or a test that
    /// sets BaseUri moves all of them; set it before the services that read them are created.
    /// </summary>
    public static class SettingUriData
    {
        /// <summary>
        /// Name of the header (and of the web socket cookie) that carries the access token.
        /// </summary>
        public const string SecureHeader = "X-Access-Token";

        /// <summary>
        /// Root address of the server, without a trailing slash.
        /// </summary>
        public static string BaseUri { get; set; } = "http://127.0.0.1:5080";

        /// <summary>
        /// Endpoint for the commands that need no session token (activation, sign-in).
        /// </summary>
        public static string PublicRestUri => Root + "/api/public";

        /// <summary>
        /// Endpoint for the commands sent with a token.
        /// </summary>
        public static string PrivateRestUri => Root + "/api/private";

        /// <summary>
        /// Web socket of the same server: http becomes ws and https becomes wss.
        /// </summary>
        public static string WebSocketUri => "ws" + Root.Substring("http".Length) + "/socket";

        private static string Root => BaseUri.TrimEnd('/');
    }
}
