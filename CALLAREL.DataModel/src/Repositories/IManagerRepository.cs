/*
 * Manager records, looked up by their own Guid or by the Guid of an associated user.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using CALLAREL.DataModel.Entities;

namespace CALLAREL.DataModel.Repositories
{
    public interface IManagerRepository
    {
        Task<IList<EManager>> GetAllAsync();
        Task<EManager?> GetByIdAsync(Guid id);

        Task<EManager> GetByUserIdAsync(Guid userId);

        /// <summary>
        /// Lets a caller test for a manager before calling GetByUserIdAsync, whose return type is
        /// not marked nullable.
        /// </summary>
        Task<bool> ExistsByUserIdAsync(Guid userId);
        Task SaveOrUpdateAsync(EManager manager);
        Task DeleteAsync(EManager manager);
    }
}
