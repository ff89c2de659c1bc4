/*
 * Writes the discount-to-service link rows in the local database: deleting links by discount or by
 * pair, inserting one or many, and replacing all links of a set of discounts. Every public method
 * first waits on one shared SemaphoreSlim and releases it in finally, so on one instance these
 * writes run one at a time and a failing write still frees the next caller.
 */
using ValnoRo.Core.Unit.Database.Interfaces;
using ValnoRo.Core.Unit.Discounts.Entities;
using ValnoRo.Core.Unit.Discounts.Services.Adstractions;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace ValnoRo.Core.Unit.Discounts.Services.Implementation
{
    internal class DiscountServiceEntitySyncService : IDiscountServiceEntitySyncService
    {
        #region Fields

        private readonly IDataContextService _context;
        /// <summary>
        /// Count of one and not reentrant: a public method here must not await another one while
        /// holding it, or neither would ever proceed.
        /// </summary>
        private readonly SemaphoreSlim _blocker = new SemaphoreSlim(1);

        #endregion

        #region Constructors

        public DiscountServiceEntitySyncService(IDataContextService context)
        {
            _context = context;
        }

        #endregion

        #region Public methods

        public async Task Delete(List<string> discountIds)
        {
            // Waits before the argument check, so even a call that does nothing queues behind a
            // running write.
            await _blocker.WaitAsync();

            try
            {
                if (discountIds == null || !discountIds.Any())
                {
                    return;
                }

                // Removes every link row of the listed discounts, whatever service it points to.
                await _context.DiscountServicesRepository.DeleteAsync(x => discountIds.Contains(x.DiscountId));
            }
            finally
            {
                _blocker.Release();
            }
        }

        public async Task DeleteServiceFromDiscount(string discountId, string serviceId)
        {
            await _blocker.WaitAsync();

            try
            {
                if (string.IsNullOrEmpty(serviceId) || string.IsNullOrEmpty(discountId))
                {
                    return;
                }

                await _context.DiscountServicesRepository.DeleteAsync(x => x.DiscountId == discountId && x.ServiceId == serviceId);
            }
            finally
            {
                _blocker.Release();
            }
        }

        public async Task InsertDiscountService(DiscountServiceEntity discountServiceEntity)
        {
            await _blocker.WaitAsync();

            try
            {
                if (discountServiceEntity == null)
                {
                    return;
                }

                // Looks up the same discount and service pair; with the check and the insert both
                // under the semaphore, no other call on this instance can add the pair between
                // them.
                var discountServiceEntityDb = await _context.DiscountServicesRepository.Get(x => x.DiscountId == discountServiceEntity.DiscountId
                    && x.ServiceId == discountServiceEntity.ServiceId);

                if (discountServiceEntityDb != null)
                {
                    return;
                }

                await _context.DiscountServicesRepository.InsertOrReplaceAsync(discountServiceEntity);
            }
            finally
            {
                _blocker.Release();
            }
        }

        public async Task InsertDiscountServices(List<DiscountServiceEntity> discountServiceEntities)
        {
            await _blocker.WaitAsync();

            try
            {
                if (discountServiceEntities == null || !discountServiceEntities.Any())
                {
                    return;
                }

                // Inserts the rows as given, with no duplicate check, unlike
                // InsertDiscountService.
                await _context.DiscountServicesRepository.InsertAllAsync(discountServiceEntities);
            }
            finally
            {
                _blocker.Release();
            }
        }

        public async Task ReplaceDiscountServices(List<DiscountServiceEntity> discountServiceEntities)
        {
            await _blocker.WaitAsync();

            try
            {
                if (discountServiceEntities == null || !discountServiceEntities.Any())
                {
                    return;
                }

                // For links of discounts A, A and B, all existing links of A and B are deleted and
                // then the three given rows inserted, so each of these discounts ends up with
                // exactly the links passed in.
                var ids = discountServiceEntities.Select(x => x.DiscountId).Distinct();

                await _context.DiscountServicesRepository.DeleteAsync(x => ids.Contains(x.DiscountId));

                await _context.DiscountServicesRepository.InsertAllAsync(discountServiceEntities);
            }
            finally
            {
                _blocker.Release();
            }
        }

        #endregion
    }
}
