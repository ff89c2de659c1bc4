/*
 * Implements ICalloutServiceCacheService by keeping the IDataContextService passed to its
 * constructor.
 */
using ValnoRo.Core.Unit.Callouts.Services.Abstractions;
using ValnoRo.Core.Unit.Database.Interfaces;

namespace ValnoRo.Core.Unit.Callouts.Services.Implementation
{
	internal class CalloutServiceCacheService : ICalloutServiceCacheService
    {
		/// <summary>
		/// Assigned only in the constructor; readonly prevents later reassignment.
		/// </summary>
		private readonly IDataContextService _dataContextService;
		public CalloutServiceCacheService(IDataContextService dataContextService)
        {
			_dataContextService = dataContextService;
		}
	}
}
