namespace ValnoRo.Core.Unit.Services.API
{
    /// <summary>
    /// Server service names (the request type) of the service commands.
    /// </summary>
    internal enum ServiceApiServiceName
    {
        SERVICE_SERVICE_INFO,
        SERVICE_INFO_V2
    }
}
