/*
 * Updates products from the product web API. The steps are obtaining an access token, checking
 * whether updates exist since a last update time, downloading the products, and running the whole
 * update in PerformProductUpdatesAsync, which returns no result. Each step has one overload that
 * takes the access code, token or time explicitly and one that does not.
 */
namespace CALLAREL.Standard.Services
{
    using System;
    using System.Collections.Generic;
    using System.Threading;
    using System.Threading.Tasks;
    using CALLAREL.DataModel.Entities;

    public interface IProductUpdateService
    {
        Task<string> GetAccessTokenAsync(CancellationToken cancellationToken = default);
        Task<string> GetAccessTokenAsync(string accessCode, CancellationToken cancellationToken = default);
        Task<bool> CheckIfUpdatesAvailableAsync(CancellationToken cancellationToken = default);
        Task<bool> CheckIfUpdatesAvailableAsync(string accessToken, DateTime lastUpdate, CancellationToken cancellationToken = default);
        Task<IEnumerable<EProduct>> GetProductUpdatesAsync(bool informNoNewUpdates, CancellationToken cancellationToken = default);
        Task<IEnumerable<EProduct>> GetProductUpdatesAsync(string accessToken, CancellationToken cancellationToken = default);
        Task PerformProductUpdatesAsync(bool informNoNewUpdates);
    }
}
