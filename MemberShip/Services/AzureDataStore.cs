/*
 * Sends and reads members as JSON over one HttpClient per store instance, using paths relative to
 * the backend address.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using Membership.Models;
using Newtonsoft.Json;

namespace Membership.Services
{
    /// <summary>
    /// Members kept by the backend at App.AzureBackendUrl: GET api/item lists them as JSON, POST
    /// api/item adds one.
    /// </summary>
    public class AzureDataStore : IDataStore<Item>
    {
        /// <summary>
        /// The trailing slash keeps the last segment of the base URL when "api/item" is resolved
        /// against it.
        /// </summary>
        readonly HttpClient client = new HttpClient { BaseAddress = new Uri(App.AzureBackendUrl + "/") };

        public async Task<bool> AddItemAsync(Item item)
        {
            var content = new StringContent(JsonConvert.SerializeObject(item), Encoding.UTF8, "application/json");
            var response = await client.PostAsync("api/item", content);
            // A non-success status yields false rather than an exception.
            return response.IsSuccessStatusCode;
        }

        public async Task<IEnumerable<Item>> GetItemsAsync(bool forceRefresh = false)
        {
            // GetStringAsync throws on a non-success status, unlike AddItemAsync, which reports it
            // as false.
            return JsonConvert.DeserializeObject<List<Item>>(await client.GetStringAsync("api/item"));
        }
    }
}
