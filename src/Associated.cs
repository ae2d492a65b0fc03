/*
 * Holds one associate's record as plain get/set properties, with no logic of its own;
 * AssociatedServices fills it by deserializing JSON responses with Json.NET, either singly or in
 * lists.
 */
namespace MeldeTia
{
    public class Associated
    {
        #region Atributos
        public int idTemp { get; set; }
        public int idAssociated { get; set; }
        public string name { get; set; }
        /// <summary>
        /// Filled from the response. The distance-based requests in AssociatedServices send a
        /// latitude and longitude, but nothing here computes this value.
        /// </summary>
        public double distance { get; set; }
        public double latitude { get; set; }
        public double longitude { get; set; }
        public string token { get; set; }
        public string photo { get; set; }
        public string address { get; set; }
        public string phone { get; set; }
        public int idSalon { get; set; }
        public string glType { get; set; }
        public string gender { get; set; }

        public string lastname { get; set; }
        public string street { get; set; }
        public int intNum { get; set; }
        public string extNum { get; set; }
        public string colony { get; set; }
        public string cp { get; set; }
        public string email { get; set; }
        public string password { get; set; }
        public int qualification { get; set; }
        public string favorite { get; set; }
        public string availability { get; set; }
        public string status { get; set; }
        /// <summary>
        /// Typed as object, so Json.NET stores whatever JSON shape arrives here, such as a number,
        /// a string or a nested object, without converting it.
        /// </summary>
        public object idCategory { get; set; }
        public string lastUpdate { get; set; }
        public string lastUser { get; set; }
        #endregion
        public Associated()
        {

        }

    }
}
