/*
 * Subject records, with paired synchronous and async calls for listing, saving and the
 * availability check, plus batch save-or-update and delete.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using CALLAREL.DataModel.Entities;

namespace CALLAREL.DataModel.Repositories
{
    public interface ISubjectRepository
    {
        Task<IList<ESubject>> GetAllAsync();
        IList<ESubject> GetAll();

        Task SaveOrUpdateAsync(ESubject subject);
        void SaveOrUpdate(ESubject subject);
        Task SaveOrUpdateMultipleAsync(IEnumerable<ESubject> subjects);
        Task DeleteAsync(ESubject subject);

        bool IsAnyAvailable();
        Task<bool> IsAnyAvailableAsync();
    }
}
