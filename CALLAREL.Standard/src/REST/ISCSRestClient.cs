/*
 * Posts a RestContainer either asynchronously or blocking; both forms report success as a bool.
 */
namespace CALLAREL.Standard.REST
{
    using System.Threading.Tasks;
    using CALLAREL.DataModel.Serializables;

    public interface ISCSRestClient
    {
        Task<bool> PostRestContainerAsync(RestContainer wrapper);
        bool PostRestContainer(RestContainer wrapper);
    }
}
