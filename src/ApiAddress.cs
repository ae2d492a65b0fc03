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
        /// <summary>
        /// The back end's base address from MELDETIA_API, or null when it is unset.
        /// </summary>
        public static string Base
        {
            get
            {
                var api = Environment.GetEnvironmentVariable("MELDETIA_API");
                return string.IsNullOrEmpty(api) ? null : api;
            }
        }

        public static string Resolve(string address)
        {
            var api = Base;
            if (api == null)
                return address;
            return api.TrimEnd('/') + new Uri(address).PathAndQuery;
        }
    }
}
