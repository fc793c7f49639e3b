using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Xamarin.Auth;
using Xamarin.Essentials;

namespace SalonPortal
{
    /// <summary>
    /// Keeps the accounts of a service in SecureStorage, as one JSON list under the service name,
    /// the most recently saved first.
    /// </summary>
    public static class SecureStorageAccountStore
    {
        public static async Task<List<Account>> FindAccountsForServiceAsync(string service)
        {
            string json = await SecureStorage.GetAsync(service);
            return json == null ? new List<Account>() : JsonConvert.DeserializeObject<List<Account>>(json);
        }

        public static async Task SaveAsync(Account account, string service)
        {
            List<Account> accounts = await FindAccountsForServiceAsync(service);
            accounts.RemoveAll(a => a.Username == account.Username);
            accounts.Insert(0, account);
            await SecureStorage.SetAsync(service, JsonConvert.SerializeObject(accounts));
        }

        /// <summary>
        /// Stores each account of the old store whose Username is not stored yet.
        /// </summary>
        public static async Task MigrateAllAccountsAsync(string service, IEnumerable<Account> accounts)
        {
            List<Account> stored = await FindAccountsForServiceAsync(service);
            var missing = accounts.Where(a => !stored.Any(s => s.Username == a.Username)).ToList();
            if (missing.Count == 0)
                return;

            stored.AddRange(missing);
            await SecureStorage.SetAsync(service, JsonConvert.SerializeObject(stored));
        }
    }
}
