/*
 * Storage and queries for brands keyed by Guid, with separate save and update calls, bulk removal
 * of read-only brands and a check for linked products.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using CALLAREL.DataModel.Entities;

namespace CALLAREL.DataModel.Repositories
{
    public interface IBrandRepository
    {
        Task<EBrandBase?> GetByIdAsync(Guid id);
        Task<IList<EBrandBase>> GetAllAsync();
        Task SaveAsync(EBrandBase brand);
        Task UpdateAsync(EBrandBase brand);
        Task DeleteAsync(EBrandBase brand);
        Task DeleteAllReadOnlyAsync();

        Task<bool> HasAnyProductsAsync(EBrandBase brand);
        Task<List<EBrandBase>> GetOnlyVisibleAsync();

        /// <summary>
        /// Synchronous twin of GetOnlyVisibleAsync for callers that do not await.
        /// </summary>
        List<EBrandBase> GetOnlyVisible();
        Task<bool> IdExistsAsync(Guid id);
    }
}
