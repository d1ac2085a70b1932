/*
 * Downloads product data from the product web API and stores it. PerformProductUpdatesAsync buys a
 * token with the stored access code and asks whether anything changed since LastOnlineUpdate. If
 * so, it fetches the products, writing brand images to disk, and saves brands and then products as
 * read-only. Only after that does it advance LastOnlineUpdate. Every call goes through PostAsync,
 * which reads the API address from the settings each time and throws on any failure except 401.
 * Outcomes reach the user as notifications, and PerformProductUpdatesAsync catches every
 * exception.
 */
using System.Net;
using System.Net.Http;
using System.Text.Json;
using JALDATIX.Standard.Helpers;
using JALDATIX.Standard.Services;
using RestSharp;
using CALLAREL.DataModel.Dto;
using CALLAREL.DataModel.Entities;
using CALLAREL.DataModel.Http;
using CALLAREL.DataModel.Serializables.Settings;
using CALLAREL.DataModel.Services;
using CALLAREL.Localization;
using CALLAREL.Standard.Definitions.Constants;
using CALLAREL.Standard.Definitions.Enums;
using CALLAREL.Standard.Helpers;

namespace CALLAREL.Standard.Services
{
    /// <summary>
    /// Fetches the products of the product web API (its address is the setting
    /// <see cref="Setting.ProductWebApiUrl"/>, by default <see cref="ApplicationConstants.PRODUCT_WEBAPI_URL"/>)
    /// and stores them read-only with their brands and images in the product database. The access
    /// code of the product settings buys a token (the plain text answer of auth/token), which the
    /// other calls send as "Authorization: Bearer &lt;token&gt;".
    /// </summary>
    public class ProductUpdateService : IProductUpdateService
    {
        private readonly IProductDatabaseService _productDatabaseService;
        private readonly ISettingsService _settingsService;
        private readonly INotificationService _notificationService;

        public ProductUpdateService(IProductDatabaseService productDatabaseService, ISettingsService settingsService, INotificationService notificationService)
        {
            _productDatabaseService = productDatabaseService;
            _settingsService = settingsService;
            _notificationService = notificationService;
        }

        /// <summary>
        /// Read from the settings service on every access, so changes saved elsewhere are seen. The
        /// cast throws if the setting holds another type.
        /// </summary>
        private ProductSettings ProductSettings => (ProductSettings)_settingsService.GetSetting(Setting.ProductSettings);

        /// <summary>
        /// With no earlier update this is DateTime.MinValue, so the first check asks for all
        /// changes since the earliest date.
        /// </summary>
        private DateTime LastUpdate => ProductSettings.LastOnlineUpdate ?? DateTime.MinValue;

        public Task<string> GetAccessTokenAsync(CancellationToken cancellationToken = default) => GetAccessTokenAsync(ProductSettings.OnlineUpdateAccessCode, cancellationToken);

        /// <summary>
        /// Null when the server refuses the access code.
        /// </summary>
        public async Task<string> GetAccessTokenAsync(string accessCode, CancellationToken cancellationToken = default)
        {
            // Sent without an Authorization header, since accessToken is null.
            var response = await PostAsync(ApplicationConstants.PRODUCT_WEBAPI_TOKEN_ENDPOINT, new TokenRequestBody { AccessCode = accessCode }, null, cancellationToken);
            // PostAsync throws on every other failure, so a false IsSuccessful here means 401. A
            // success's body is the token itself.
            return response.IsSuccessful ? response.Content : null;
        }

        public async Task<bool> CheckIfUpdatesAvailableAsync(CancellationToken cancellationToken = default)
        {
            string accessToken = await GetAccessTokenAsync(cancellationToken);
            // Without a token the check is skipped and false is returned.
            return accessToken != null && await CheckIfUpdatesAvailableAsync(accessToken, LastUpdate, cancellationToken);
        }

        public async Task<bool> CheckIfUpdatesAvailableAsync(string accessToken, DateTime lastUpdate, CancellationToken cancellationToken = default)
        {
            var response = await PostAsync(ApplicationConstants.PRODUCT_WEBAPI_CHECKUPDATE_ENDPOINT, new UpdateRequestBody { LastUpdate = lastUpdate }, accessToken, cancellationToken);
            return JsonSerializer.Deserialize<UpdateRequestResponse>(response.Content).HasUpdates;
        }

        /// <summary>
        /// Empty when the access code is refused (the user is told) or nothing changed since the
        /// last update.
        /// </summary>
        public async Task<IEnumerable<EProduct>> GetProductUpdatesAsync(bool informNoNewUpdates, CancellationToken cancellationToken = default)
        {
            string accessToken = await GetAccessTokenAsync(cancellationToken);
            if (accessToken == null)
            {
                _notificationService.ShowNotification(NotificationSeverity.Error, StatusMessages.Text_AccessCodeError, 5);
                return Enumerable.Empty<EProduct>();
            }

            if (!await CheckIfUpdatesAvailableAsync(accessToken, LastUpdate, cancellationToken))
            {
                if (informNoNewUpdates)
                    _notificationService.ShowNotification(NotificationSeverity.Info, StatusMessages.Text_NoProductUpdates, 5);
                return Enumerable.Empty<EProduct>();
            }

            return await GetProductUpdatesAsync(accessToken, cancellationToken);
        }

        /// <summary>
        /// The products with their brands; the images are written into the products' image folder.
        /// </summary>
        public async Task<IEnumerable<EProduct>> GetProductUpdatesAsync(string accessToken, CancellationToken cancellationToken = default)
        {
            var response = await PostAsync(ApplicationConstants.PRODUCT_WEBAPI_GETPRODUCTS_ENDPOINT, new object(), accessToken, cancellationToken);
            string imageFolder = FileStructureHelper.CombineIfNotCreate(FileStructureHelper.ImagesFolder, FileSystemConstants.PRODUCTS_FOLDERNAME);
            // ToList runs the Select at once, so all brand images are written before the method
            // returns, not whenever the result is enumerated.
            return JsonSerializer.Deserialize<EProductDto[]>(response.Content).Select(dto =>
            {
                var product = dto.ToEproduct(imageFolder);
                // Both checks are needed: a product may have no brand, and a brand may come
                // without an image.
                if (product.Brand != null && dto.Brand.ImageFileBase64 != null)
                {
                    // Every product's brand gets its own unique file name, so one brand on three
                    // products writes three files.
                    product.Brand.ImagePath = Path.Combine(imageFolder, FileHelper.GetUniquePathsafeShortName());
                    File.WriteAllBytes(product.Brand.ImagePath, Convert.FromBase64String(dto.Brand.ImageFileBase64));
                }
                return product;
            }).ToList();
        }

        public async Task PerformProductUpdatesAsync(bool informNoNewUpdates)
        {
            // Taken before the fetch, so server changes made while it runs lie after the stored
            // time and are offered again on the next check.
            DateTime checkTime = DateTime.UtcNow;
            try
            {
                var products = (await GetProductUpdatesAsync(informNoNewUpdates)).ToList();
                // With nothing to store, LastOnlineUpdate stays as it was.
                if (products.Count == 0)
                {
                    return;
                }

                // Storing comes before the time is saved, so a failed store keeps the old time and
                // the next run fetches the same changes.
                await StoreAsync(products);
                var settings = ProductSettings;
                settings.LastOnlineUpdate = checkTime;
                _settingsService.SetSetting(Setting.ProductSettings, settings);
                _notificationService.ShowNotification(NotificationSeverity.Success, StatusMessages.Text_ServerProductUpdateSuccess, 5);
            }
            catch (Exception)
            {
                _notificationService.ShowNotification(NotificationSeverity.Error, StatusMessages.Text_ProductUpdateError, 5);
            }
        }

        /// <summary>
        /// Saves new brands and products and updates those already stored, all read-only.
        /// </summary>
        private async Task StoreAsync(List<EProduct> products)
        {
            var repositories = _productDatabaseService.RepositoryFactory;
            // One write per brand id, using the brand object of the first product with that id.
            // For example, three products of brand 7 give one brand write.
            foreach (var brand in products.Where(p => p.Brand != null).GroupBy(p => p.Brand.Id).Select(g => g.First().Brand))
            {
                brand.SetIsReadOnly(true);
                // Brands are written before the products that carry them: an update if the id is
                // already stored, a save otherwise.
                await (await repositories.BrandRepository.IdExistsAsync(brand.Id) ? repositories.BrandRepository.UpdateAsync(brand) : repositories.BrandRepository.SaveAsync(brand));
            }

            // Existing product ids come from one call instead of one per product; the list then
            // answers Contains for each product.
            var existing = (await repositories.ProductRepository.GetExistingIdsAsync(products.Select(p => p.Id))).ToList();
            foreach (var product in products)
            {
                product.SetAsReadOnly();
                await (existing.Contains(product.Id) ? repositories.ProductRepository.UpdateAsync(product) : repositories.ProductRepository.SaveAsync(product));
            }
        }

        /// <summary>
        /// Posts the body as JSON; a refused call (401) comes back, any other failure throws.
        /// </summary>
        private async Task<RestResponse> PostAsync<TBody>(string resource, TBody body, string accessToken, CancellationToken cancellationToken) where TBody : class
        {
            string address = _settingsService.GetSetting(Setting.ProductWebApiUrl) as string;
            // An empty or missing setting falls back to the built-in address. A client is created
            // and disposed on each call.
            using (var client = new RestClient(string.IsNullOrEmpty(address) ? ApplicationConstants.PRODUCT_WEBAPI_URL : address))
            {
                var request = new RestRequest(resource).AddJsonBody(body);
                if (accessToken != null)
                    request.AddHeader("Authorization", "Bearer " + accessToken);
                var response = await client.ExecutePostAsync(request, cancellationToken);
                // A 401 goes back to the caller. Any other failure throws the transport error if
                // there is one, otherwise an HttpRequestException such as "<resource>: 500
                // Internal Server Error".
                if (!response.IsSuccessful && response.StatusCode != HttpStatusCode.Unauthorized)
                    throw response.ErrorException ?? new HttpRequestException($"{resource}: {(int)response.StatusCode} {response.StatusDescription}");
                return response;
            }
        }
    }
}
