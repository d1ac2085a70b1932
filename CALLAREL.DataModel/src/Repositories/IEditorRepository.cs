/*
 * Editor records, looked up by id or by user id and saved or deleted one at a time. Queries list
 * the editors linked to a given product source or test whether any exist.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using CALLAREL.DataModel.Entities;

namespace CALLAREL.DataModel.Repositories
{
    public interface IEditorRepository
    {
        Task<IList<EEditor>> GetAllAsync();
        Task<EEditor> GetByIdAsync(Guid id);
        Task SaveOrUpdateAsync(EEditor editor);
        Task DeleteAsync(EEditor editor);

        Task<EEditor> GetByUserIdAsync(Guid userId);

        Task<IList<EEditor>> GetAllByProductSourceAsync(EProductSource productSource);

        Task<bool> HasAnyEditorByProductSource(EProductSource productSource);
    }
}
