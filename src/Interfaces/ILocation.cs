/*
 * Latitude and longitude pair; MapExtensions.AsPin turns it into a map position.
 */
namespace MeldeTia.Interfaces {
    public interface ILocation {
        double Latitude { get; set; }
        double Longitude { get; set; }
    }
}
