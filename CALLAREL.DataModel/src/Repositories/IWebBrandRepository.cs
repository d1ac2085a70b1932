/*
 * Brand access for the web database. It merges save and update into SaveOrUpdateAsync and omits
 * the read-only deletion and id checks of IBrandRepository.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using CALLAREL.DataModel.Entities;

namespace CALLAREL.DataModel.Repositories
{
    public interface IWebBrandRepository
    {
        Task<EBrandBase?> GetByIdAsync(Guid id);
        Task<IList<EBrandBase>> GetAllAsync();
        Task SaveOrUpdateAsync(EBrandBase brand);
        Task DeleteAsync(EBrandBase brand);

        Task<bool> HasAnyProductsAsync(EBrandBase brand);
        Task<List<EBrandBase>> GetOnlyVisibleAsync();

        List<EBrandBase> GetOnlyVisible();
    }
}
