/*
 * Changes DiscountDepartments rows for this instance under a one-slot semaphore, so a Delete and a
 * Replace never run at the same time. Both methods treat a null or empty list as a no-op.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using ValnoRo.Core.Unit.Database.Interfaces;
using ValnoRo.Core.Unit.Discounts.Entities;
using ValnoRo.Core.Unit.Discounts.Services.Adstractions;

namespace ValnoRo.Core.Unit.Discounts.Services.Implementation
{
    internal class DiscountDepartmentEntitySyncService : IDiscountDepartmentEntitySyncService
    {
        private readonly IDataContextService _context;
        private readonly SemaphoreSlim _blocker = new SemaphoreSlim(1);

        public DiscountDepartmentEntitySyncService(IDataContextService context)
        {
            _context = context;
        }

        public async Task Delete(List<string> discountIds)
        {
            await _blocker.WaitAsync();
            try
            {
                // The early return sits inside the try, so the finally still releases the
                // semaphore.
                if (discountIds == null || !discountIds.Any())
                    return;

                await _context.DiscountDepartmentsRepository.DeleteAsync(x => discountIds.Contains(x.DiscountId));
            }
            finally
            {
                _blocker.Release();
            }
        }

        public async Task ReplaceDiscountDepartments(List<DiscountDepartmentEntity> discountDepartmentEntities)
        {
            await _blocker.WaitAsync();
            try
            {
                if (discountDepartmentEntities == null || !discountDepartmentEntities.Any())
                    return;

                // Replacement works per discount: every existing link for a DiscountId in the
                // input is removed, including links absent from the new list.
                var ids = discountDepartmentEntities.Select(x => x.DiscountId);
                // Deleting before inserting matters; in the other order the new rows would be
                // deleted too.
                await _context.DiscountDepartmentsRepository.DeleteAsync(x => ids.Contains(x.DiscountId));
                await _context.DiscountDepartmentsRepository.InsertAllAsync(discountDepartmentEntities);
            }
            finally
            {
                _blocker.Release();
            }
        }
    }
}
