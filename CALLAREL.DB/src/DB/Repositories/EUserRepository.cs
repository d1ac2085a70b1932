/*
 * Adapts GenericRepository of EUser to IUserRepository, which speaks of IUser: reads are copied
 * into lists of the interface and writes cast back to EUser.
 */
using JALDATIX.Nhibernate.UnitOfWork;
using JALDATIX.Nhibernate.Repositories;
using CALLAREL.DataModel.Entities;
using CALLAREL.DataModel.Repositories;

namespace CALLAREL.DB.Repositories
{
    /// <summary>
    /// Repository for EUser
    /// </summary>
    public class EUserRepository : GenericRepository<EUser, int>, IUserRepository
    {
        public EUserRepository(NhibernateUnitOfWork unitOfWork) : base(unitOfWork)
        {
        }

        /// <summary>
        /// Explicit implementations, so these interface versions sit beside the base GetAll,
        /// GetById and GetAllAsync, which return EUser.
        /// </summary>
        List<IUser> IUserRepository.GetAll() => new List<IUser>(GetAll());

        IUser IUserRepository.GetById(int id) => GetById(id);

        async Task<List<IUser>> IUserRepository.GetAllAsync() => new List<IUser>(await GetAllAsync());

        /// <summary>
        /// Throws InvalidCastException for an IUser that is not an EUser; DeleteAsync below casts
        /// the same way.
        /// </summary>
        public Task SaveOrUpdateAsync(IUser user) => base.SaveOrUpdateAsync((EUser)user);

        public Task DeleteAsync(IUser user) => base.DeleteAsync((EUser)user);
    }
}
