/*
 * Reads from the local database the services linked to one discount, each with its category, as
 * ServiceView rows through the data context's query wrapper.
 */
using ValnoRo.Core.Unit.Database.Interfaces;
using ValnoRo.Core.Unit.Discounts.Services.Adstractions;
using ValnoRo.Core.Unit.Services.DbViews;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace ValnoRo.Core.Unit.Discounts.Services.Implementation
{
    internal class DiscountServiceCacheService : IDiscountServiceCacheService
    {
        #region Fields

        private readonly IDataContextService _dataContextService;

        #endregion

        #region Constants

        /// <summary>
        /// Because the WHERE tests discountServices.DiscountId, services with no link row fail it,
        /// so only services linked to the discount come back; the category join stays optional,
        /// leaving Category and CategoryId null for a service without one, and DefaultPrice is
        /// returned as Price.
        /// </summary>
        private const string _getServicesForDiscountQuery = @"SELECT 
                service.Id as Id, 
                service.Name as Name,
                service.Code as Code,
                service.DefaultPrice as Price,
                service.IsActive as IsActive,
                category.Name as Category,
                category.Id as CategoryId
            FROM Services service 
            LEFT JOIN DiscountServices discountServices ON (discountServices.ServiceId = service.Id)
            LEFT JOIN ServiceCategories category ON (category.Id = service.CategoryId) 
            WHERE discountServices.DiscountId = ?";

        #endregion

        #region Constructors

        public DiscountServiceCacheService(IDataContextService dataContextService)
        {
            _dataContextService = dataContextService;
        }

        #endregion

        #region Public methods

        /// <summary>
        /// The ? placeholder is bound to discountId, and the query's task is returned without being
        /// awaited here.
        /// </summary>
        public Task<List<ServiceView>> GetServicesForDiscount(string discountId)
        {
            return _dataContextService.QueryWrapper.QueryAsync<ServiceView>(_getServicesForDiscountQuery, discountId);
        }
        #endregion
    }
}
