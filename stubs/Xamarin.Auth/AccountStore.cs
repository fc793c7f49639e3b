// Stand-in for the Xamarin.Auth package (not served here): the phone's old account store, read
// from accounts.json in the SALONPORTAL_DATA folder, as { "service": [ { "Username", "Properties" } ] }.
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;

namespace Xamarin.Auth
{
    public class Account
    {
        public string Username { get; set; }

        public Dictionary<string, string> Properties { get; } = new Dictionary<string, string>();
    }

    public class AccountStore
    {
        public static AccountStore Create() => new AccountStore();

        public IEnumerable<Account> FindAccountsForService(string serviceId)
        {
            string file = Path.Combine(Environment.GetEnvironmentVariable("SALONPORTAL_DATA") ?? ".", "accounts.json");
            if (!File.Exists(file))
                return new List<Account>();

            var services = JsonConvert.DeserializeObject<Dictionary<string, List<Account>>>(File.ReadAllText(file));
            return services.TryGetValue(serviceId, out var accounts) ? accounts : new List<Account>();
        }
    }
}
