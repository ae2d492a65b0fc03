/*
 * Shows the professionals' map from a MapViewModel built with 1, where the salon page passes 0.
 * That same view model is the page's binding context and the pin source for the map. ShowPins then
 * places the map above a stack that holds the one button.
 */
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
        /// The available associates near the phone as pins, with a button to pick services by
        /// category.
        /// </summary>
        public Page_MapFrelancers()
        {
            Title = "Profesionales";
            var vm = new MeldeTia.ViewModels.MapViewModel(1, Navigation);
            BindingContext = vm;
            var btn_services = new Button
            {
                Text = "Seleccionar servicios",
                TextColor = Look.Colors.White,
                BackgroundColor = Look.Colors.LookRed
            };
            // The Command is bound by property name, so the view model must expose that property
            // for the button to act.
            btn_services.SetBinding(Button.CommandProperty, MeldeTia.ViewModels.MapViewModel.GoSelServicePropertyName);
            Content = Page_MapSalons.ShowPins(vm, new StackLayout { Children = { btn_services } });
        }
    }
}
