using System.Threading.Tasks;
using ValnoRo.Core.Common.Models;
using ValnoRo.Core.Unit.Discounts.API.Abstractions;
using ValnoRo.Core.Unit.Discounts.DTO;
using ValnoRo.Core.Unit.Network.Rest.Interfaces;

namespace ValnoRo.Core.Unit.Discounts.API.Services
{
    /// <summary>
    /// Fetches discounts from the server.
    /// </summary>
    public class DiscountsApiService : IDiscountsApiService
    {
        private readonly IPrivateRestApiService _privateRestApiService;

        public DiscountsApiService(IPrivateRestApiService privateRestApiService)
        {
            _privateRestApiService = privateRestApiService;
        }

        /// <summary>
        /// Posts the timestamp with module 315. A failure comes back in TryApiResult, not as an
        /// exception.
        /// </summary>
        public Task<TryApiResult<GetDiscountsResponse>> GetUpdatedDiscounts(long timestamp)
        {
            return _privateRestApiService.TryPostAsync<GetUpdatedDiscountsData, GetDiscountsResponse>(
                new GetUpdatedDiscountsData(timestamp), 315.ToString(),
                DiscountsApiCommand.GetUpdatedDiscounts.Name);
        }
    }
}
