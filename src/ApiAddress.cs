using System;

namespace MeldeTia
{
    /// <summary>
    /// Points the service addresses at the back end named by the setting MELDETIA_API (for
    /// example http://127.0.0.1:5080): an address keeps its path and takes that base in place of
    /// its own scheme and host. Unset, the addresses stay as written.
    /// </summary>
    public static class ApiAddress
    {
        public static string Resolve(string address)
        {
            var api = Environment.GetEnvironmentVariable("MELDETIA_API");
            if (string.IsNullOrEmpty(api))
                return address;
            return api.TrimEnd('/') + new Uri(address).PathAndQuery;
        }
    }
}
