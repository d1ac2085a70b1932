/*
 * Product access for the web database, narrower than IProductRepository: single and batch
 * save-or-update, deletion by item, batch or brand, lookups by id or brands, and counts. It has no
 * active-brand, image-path or id-existence queries.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using CALLAREL.DataModel.Entities;

namespace CALLAREL.DataModel.Repositories
{
    public interface IWebProductRepository
    {
        Task<IList<EProductBase>> GetAllAsync();
        Task<EProductBase?> GetByIdAsync(Guid id);
        Task<IList<EProductBase>> GetByBrandsAsync(IEnumerable<EBrandBase> brands);
        Task SaveOrUpdateAsync(EProductBase product);
        Task SaveOrUpdateMultipleAsync(IEnumerable<EProductBase> products);
        Task DeleteAsync(EProductBase product);
        Task DeleteMultipleAsync(IEnumerable<EProductBase> products);

        Task DeleteByBrandAsync(EBrandBase brand);

        Task<int> GetNumberProductsAsync();
        Task<int> GetNumberProductsByBrandAsync(EBrandBase brand);
    }
}
