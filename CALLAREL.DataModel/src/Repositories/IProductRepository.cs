/*
 * Product storage: single and batch save, update and delete, queries by brand, counts, image path
 * lookup and id existence checks.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using CALLAREL.DataModel.Entities;

namespace CALLAREL.DataModel.Repositories
{
    public interface IProductRepository
    {
        Task<IList<EProductBase>> GetAllAsync();
        Task<EProductBase?> GetByIdAsync(Guid id);
        Task<IList<EProductBase>> GetByBrandsAsync(IEnumerable<EBrandBase> brands);
        /// <summary>
        /// The brand repository is passed in rather than held, so the caller decides which brand
        /// store the active-brand query uses, such as the factory's BrandRepository.
        /// </summary>
        Task<IList<EProductBase>> GetByActiveBrandsAsync(IBrandRepository brandRepo);
        Task<IList<EProductBase>> GetOnlyActiveAsync(IBrandRepository brandRepo);
        Task SaveAsync(EProductBase product);
        Task SaveMultipleAsync(IEnumerable<EProductBase> products);
        Task UpdateAsync(EProductBase product);
        Task DeleteAsync(EProductBase product);
        Task DeleteMultipleAsync(IEnumerable<EProductBase> products);

        Task DeleteByBrandAsync(EBrandBase brand);

        Task DeleteAllReadOnlyAsync();
        Task<int> GetNumberProductsAsync();
        Task<int> GetNumberProductsByBrandAsync(EBrandBase brand);

        /// <summary>
        /// The return type allows null, so callers must check the path before use.
        /// </summary>
        Task<string?> GetImagePathByIdAsync(Guid id);

        /// <summary>
        /// Takes many ids in one call, whereas IdExistsAsync checks a single id.
        /// </summary>
        Task<IEnumerable<Guid>> GetExistingIdsAsync(IEnumerable<Guid> ids);

        Task<bool> IdExistsAsync(Guid id);
    }
}
