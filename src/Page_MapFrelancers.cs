using Acr.UserDialogs;

using Xamarin.Forms;
using Xamarin.Forms.Maps;

using Plugin.Geolocator;
using Plugin.Geolocator.Abstractions;

namespace MeldeTia
{
    public class Page_MapFrelancers : ContentPage
    {          
        /// <summary>
        /// Page has no content; the map and geolocation usings are unused here.
        /// </summary>
        public Page_MapFrelancers()
        {
            
        }
    }
}
