using System.Collections.Generic;
using System.Threading.Tasks;

namespace Membership.Services
{
    public interface IDataStore<T>
    {
        Task<bool> AddItemAsync(T item);

        /// <summary>forceRefresh reads the store again; otherwise the last read may be given.</summary>
        Task<IEnumerable<T>> GetItemsAsync(bool forceRefresh = false);
    }
}
