/*
 * Measurement sessions, with async and synchronous forms of listing and saving, single and batch
 * deletion, and queries for one subject's sessions, optionally narrowed to an analysis type.
 */
using CALLAREL.DataModel.Definitions.Enums;
using CALLAREL.DataModel.Entities;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace CALLAREL.DataModel.Repositories
{
    public interface ISessionRepository
    {
        Task<List<ISession>> GetAllAsync();
        List<ISession> GetAll();

        Task SaveOrUpdateAsync(ISession session);
        void SaveOrUpdate(ISession session);
        Task DeleteAsync(ISession session);
        Task DeleteMultipleAsync(IEnumerable<ISession> sessions);

        List<ISession> GetSessionsFromSubject(ISubject eSubject);
        List<ISession> GetSessionsFromSubjectByAnalysisType(ISubject eSubject,AnalysisType analysisType);
    }
}
