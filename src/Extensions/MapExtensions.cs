/*
 * Turns map models into Xamarin.Forms.Maps pins: ToPins runs each item through AsPin into a new
 * list, and AsPin copies Name and Details into the pin's label and address.
 */
using System.Collections.Generic;
using System.Linq;
using MeldeTia.Interfaces;
using Xamarin.Forms.Maps;

namespace MeldeTia.Extensions {
    public static class MapExtensions {
        public static IList<Pin> ToPins<T>(this IEnumerable<T> items) where T : IMapModel {
            return items.Select(i => i.AsPin()).ToList();
        }

        public static Pin AsPin(this IMapModel item) {
            var location = item.Location;
            // A model with no location gets Location.DefaultPosition instead of causing an error.
            var pos = location == null ? Models.Location.DefaultPosition : new Position(location.Latitude, location.Longitude);
            return new Pin {
                Label = item.Name, 
                Address = item.Details,
                Position = pos,
            };
        }
    }
}
