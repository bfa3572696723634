/*
 * Keeps members in a list in memory, seeded with two sample members. Adds append to the list and
 * reads return a copy of it.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Membership.Models;

namespace Membership.Services
{
    /// <summary>Members kept in memory for working without the backend (App.UseMockDataStore).</summary>
    public class MockDataStore : IDataStore<Item>
    {
        /// <summary>
        /// The sample members' Joined dates are worked out from today's date when the store is
        /// created.
        /// </summary>
        readonly List<Item> items = new List<Item>
        {
            new Item { Id = 1, FirstName = "Ann", LastName = "Sample", Sex = "F", Joined = DateTime.Today },
            new Item { Id = 2, FirstName = "Bob", LastName = "Sample", Sex = "M", Joined = DateTime.Today.AddYears(-1) }
        };

        public Task<bool> AddItemAsync(Item item)
        {
            items.Add(item);
            return Task.FromResult(true);
        }

        public Task<IEnumerable<Item>> GetItemsAsync(bool forceRefresh = false)
        {
            // ToArray hands back a snapshot, so a caller can't change the store through it.
            // forceRefresh is ignored.
            return Task.FromResult<IEnumerable<Item>>(items.ToArray());
        }
    }
}
