using MeldeTia.Interfaces;
using Xamarin.Forms.Maps;

namespace MeldeTia.Models
{
    public class Location : ILocation
    {
        /// <summary>
        /// Where a pin without a location is put: the same fallback coordinate the app uses when
        /// the device has no position.
        /// </summary>
        public static Position DefaultPosition = new Position(19.432579, -99.132888);

        public double Latitude { get; set; }
        public double Longitude { get; set; }
    }
}
