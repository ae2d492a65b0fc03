using MeldeTia.Extensions;
using MeldeTia.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Maps;

namespace MeldeTia
{
    public class Page_MapSalons : ContentPage
    {
        	/// <summary>
        	/// The active salons as pins; a pin's click opens that salon's services.
        	/// </summary>
        	public Page_MapSalons() 
			{
                Title = "Salones";
                var vm = new MapViewModel(0, Navigation);
                BindingContext = vm;
                Content = ShowPins(vm, new StackLayout());
            }

            /// <summary>
            /// A map around the phone's position whose pins follow the view model's places, put on
            /// top of the given layout; clicking a pin runs ShowDetailCommand for its place.
            /// </summary>
            public static StackLayout ShowPins(MapViewModel vm, StackLayout root)
            {
                var center = Look.Globals.POSITION.Latitude == 0 ? Models.Location.DefaultPosition : Look.Globals.POSITION;
                var map = new Map(MapSpan.FromCenterAndRadius(center, Distance.FromKilometers(5)))
                {
                    IsShowingUser = true,
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    HorizontalOptions = LayoutOptions.FillAndExpand
                };
                vm.Places.CollectionChanged += (sender, e) =>
                {
                    map.Pins.Clear();
                    var pins = vm.Places.ToPins();
                    for (int i = 0; i < pins.Count; i++)
                    {
                        var place = vm.Places[i];
                        pins[i].MarkerClicked += (s, a) => vm.ShowDetailCommand.Execute(place);
                        map.Pins.Add(pins[i]);
                    }
                };
                root.Children.Insert(0, map);
                return root;
            }
    }
}
