/*
 * Product sources with create, update and delete by Guid. Lookups start from a user id, an editor,
 * an access code string or a manager, and checks cover linked brands and updates since a given
 * time.
 */
using CALLAREL.DataModel.Entities;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace CALLAREL.DataModel.Repositories
{
    public interface IProductSourceRepository
    {
        Task<IList<EProductSource>> GetAllAsync();
        Task<EProductSource?> GetByIdAsync(Guid id);
        Task SaveOrUpdateAsync(EProductSource productSource);
        Task DeleteAsync(EProductSource productSource);

        Task<bool> HasAnyBrandsByIdAsync(Guid id);

        Task<EProductSource?> GetByUserIdAsync(Guid userId);

        Task<EProductSource?> GetByEditorAsync(EEditor editor);

        /// <summary>
        /// The result is nullable and must be checked before use.
        /// </summary>
        Task<EProductSource?> GetByAccessCodeAsync(string accessCode);

        Task<IList<EProductSource>> GetAllByManagerAsync(IManager manager);

        Task<bool> HasUpdatesByIdByDateTimeAsync(Guid id, DateTime updateTime);
    }
}
