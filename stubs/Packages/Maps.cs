// Stand-in for the Xamarin.Forms.Maps package (not served here): no map is drawn; a Map holds
// its region and its pins.
using System;
using System.Collections.Generic;
using Xamarin.Forms;

namespace Xamarin.Forms.Maps
{
    public struct Position
    {
        public Position(double latitude, double longitude)
        {
            Latitude = latitude;
            Longitude = longitude;
        }

        public double Latitude { get; }
        public double Longitude { get; }
    }

    public struct Distance
    {
        public double Kilometers { get; private set; }

        public static Distance FromKilometers(double kilometers) => new Distance { Kilometers = kilometers };
    }

    public class MapSpan
    {
        public Position Center { get; private set; }
        public Distance Radius { get; private set; }

        public static MapSpan FromCenterAndRadius(Position center, Distance radius) => new MapSpan { Center = center, Radius = radius };
    }

    public enum PinType { Generic, Place, SavedPin, SearchResult }

    public class PinClickedEventArgs : EventArgs
    {
    }

    public class Pin
    {
        public string Label { get; set; }
        public string Address { get; set; }
        public Position Position { get; set; }
        public PinType Type { get; set; }

        public event EventHandler<PinClickedEventArgs> MarkerClicked;

        /// <summary>What the platform's map does when the user taps this pin's marker.</summary>
        public void SendMarkerClick() => MarkerClicked?.Invoke(this, new PinClickedEventArgs());
    }

    public class Map : View
    {
        public Map(MapSpan region)
        {
            // VisibleRegion is the given span at once; in Xamarin.Forms.Maps it stays null until
            // the platform's map reports the region shown.
            VisibleRegion = region;
        }

        public MapSpan VisibleRegion { get; private set; }
        public bool IsShowingUser { get; set; }
        public IList<Pin> Pins { get; } = new List<Pin>();
    }
}
