// Stand-in for Xamarin.Essentials' SecureStorage (the served package's netstandard build only
// throws off a phone): a key-value file, securestorage.json, in the SALONPORTAL_DATA folder.
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using Newtonsoft.Json;

namespace Xamarin.Essentials
{
    public static class SecureStorage
    {
        private static string File => Path.Combine(Environment.GetEnvironmentVariable("SALONPORTAL_DATA") ?? ".", "securestorage.json");

        private static Dictionary<string, string> Read() =>
            System.IO.File.Exists(File) ? JsonConvert.DeserializeObject<Dictionary<string, string>>(System.IO.File.ReadAllText(File)) : new Dictionary<string, string>();

        private static void Write(Dictionary<string, string> values)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(File)));
            System.IO.File.WriteAllText(File, JsonConvert.SerializeObject(values));
        }

        public static Task<string> GetAsync(string key) =>
            Task.FromResult(Read().TryGetValue(key, out var value) ? value : null);

        /// <summary>
        /// Xamarin.Essentials throws ArgumentNullException for a blank key or null value; this stub
        /// stores them, and GetAsync also takes a blank key.
        /// </summary>
        public static Task SetAsync(string key, string value)
        {
            var values = Read();
            values[key] = value;
            Write(values);
            return Task.CompletedTask;
        }

        public static void RemoveAll() => Write(new Dictionary<string, string>());
    }
}
