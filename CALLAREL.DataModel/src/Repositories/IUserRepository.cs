/*
 * Users; unlike the Guid-keyed repositories, GetById takes an int and its result is nullable.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using CALLAREL.DataModel.Entities;

namespace CALLAREL.DataModel.Repositories
{
    public interface IUserRepository
    {
        List<IUser> GetAll();
        IUser? GetById(int id);

        Task<List<IUser>> GetAllAsync();
        Task SaveOrUpdateAsync(IUser user);
        Task DeleteAsync(IUser user);
    }
}
