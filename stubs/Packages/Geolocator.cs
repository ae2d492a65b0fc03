// Stand-in for the Xam.Plugin.Geolocator package (not served here): the device's GPS. The last
// known position is the setting MELDETIA_GPS ("lat,lng"); unset, there is none.
using System;
using System.Globalization;
using System.Threading.Tasks;
using Plugin.Geolocator.Abstractions;

namespace Plugin.Geolocator.Abstractions
{
    public class Position
    {
        public double Latitude { get; set; }
        public double Longitude { get; set; }
    }

    public interface IGeolocator
    {
        double DesiredAccuracy { get; set; }
        Task<Position> GetLastKnownLocationAsync();
    }
}

namespace Plugin.Geolocator
{
    public static class CrossGeolocator
    {
        public static IGeolocator Current { get; } = new SettingGeolocator();
    }

    class SettingGeolocator : IGeolocator
    {
        /// <summary>
        /// Stored only: nothing here reads it, whereas the real plugin uses the desired accuracy
        /// when it fetches a position.
        /// </summary>
        public double DesiredAccuracy { get; set; }

        public Task<Position> GetLastKnownLocationAsync()
        {
            var setting = Environment.GetEnvironmentVariable("MELDETIA_GPS");
            if (string.IsNullOrEmpty(setting))
                return Task.FromResult<Position>(null);
            var parts = setting.Split(',');
            return Task.FromResult(new Position
            {
                Latitude = double.Parse(parts[0], CultureInfo.InvariantCulture),
                Longitude = double.Parse(parts[1], CultureInfo.InvariantCulture)
            });
        }
    }
}
