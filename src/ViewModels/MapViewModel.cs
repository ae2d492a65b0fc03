using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Threading.Tasks;
using System.Windows.Input;
using Acr.UserDialogs;
using MeldeTia.Interfaces;
using MeldeTia.Models;
using Xamarin.Forms;

namespace MeldeTia.ViewModels
{
    public class MapViewModel : INotifyPropertyChanged
    {
        int typePin;
        readonly ISalonServices _salonServices;
        readonly IAssociatedServices _associateServices;
        Xamarin.Forms.INavigation Navigation;
        List<Salon> _salons = new List<Salon> ();
        ObservableCollection<IMapModel> _places = new ObservableCollection<IMapModel> ();
        public event PropertyChangedEventHandler PropertyChanged;
        ICommand _showDetailCommand;
        ICommand _loadPlacesCommand;

        public MapViewModel (int typepin, INavigation navigation)
        {
            typePin = typepin;
            _salonServices = new SalonServices ();
            _associateServices = new AssociatedServices ();
            Navigation = navigation;
            // The load is started without being awaited, so the constructor returns before any pin
            // is added.
            LoadPlaces ();

        }

        public ObservableCollection<IMapModel> Places {
            get { return _places; }
            set {
                _places = value;
                PropertyChanged?.Invoke (this, new PropertyChangedEventArgs (nameof (Places)));
            }
        }

        public ICommand ShowDetailCommand =>
            _showDetailCommand ?? (_showDetailCommand =
                new Command (m => ShowDetail ((IMapModel)m)));

        public ICommand LoadPlacesCommand =>
            _loadPlacesCommand ?? (_loadPlacesCommand =
                new Command(async () => await LoadPlaces()));

        /// <summary>
        /// On Android the pin is matched to a salon by name, elsewhere by IdSalon; every salon that
        /// matches gets its own page pushed.
        /// </summary>
        async void ShowDetail (IMapModel selectedItem)
        {
            if (Look.Config.IsDroid) {
                // _salons is filled only by the salon branch of LoadPlaces; for associates it
                // stays empty.
                foreach (var item in _salons) {
                    if (item.name == selectedItem.Name) {
                        await Navigation.PushAsync (new Page_SalonServices (item));
                    }
                }

            } else {
                foreach (var item in _salons) {
                    if (item.idSalon == selectedItem.IdSalon) {
                        await Navigation.PushAsync (new Page_SalonServices (item));
                    }
                }


            }
        }

        async Task LoadPlaces ()
        {
            try {
                // Each load replaces the places of the load before.
                Places.Clear ();

                // typePin 1 shows associates; any other value shows active salons.
                if (typePin == 1) {
                    Look.Dialogs.ShowLoading ();
                    var data = new { bussines = 2, limit = 0, time = 0 };
                    var allAssociates = await _associateServices.GetAllAssociates (data);
                    foreach (var associated in allAssociates.data) {
                        // Pins are appended to the collection emptied above, and ObservableCollection
                        // raises its own change events. With "#.##", a distance of 3.456 shows as "a
                        // 3.46 km" and 0.5 as "a .5 km".
                        Places.Add (new MeldeTia.Models.Monkey {
                            Name = associated.name,
                            Location = new Location {
                                Latitude = associated.latitude,
                                Longitude = associated.longitude
                            },
                            Details = string.Format ("a {0} km", (associated.distance).ToString ("#.##")),
                            ImageUrl = "http://lorempixel.com/30/30/",
                            ImagePin = "look"

                        });

                    }


                    Look.Dialogs.HideLoading ();

                } else {
                    Look.Dialogs.ShowLoading ();
                    var result = await _salonServices.GetActiveSalons ();
                    _salons = result.data;
                    foreach (var salon in _salons) {
                        Places.Add (new MeldeTia.Models.Monkey {
                            Name = salon.name,
                            Location = new Location {
                                Latitude = salon.latitude,
                                Longitude = salon.longitude
                            },
                            Details = string.Format ("a {0} km", (salon.distance).ToString ("#.##")),
                            ImageUrl = salon.photo,
                            ImagePin = "salon",
                            Level = "l",
                            IdSalon = salon.idSalon
                        });

                    }

                    Look.Dialogs.HideLoading ();

                }
            } catch (Exception ex) {
                // A failed load, for example with no network, is shown and hides the loading.
                await Look.Dialogs.AlertAsync ("Exception", ex.Message);
            }
        }

        async Task ScheduleWebRequest ()
        {
            // The callback returns false, so each timer fires once; the next one is started only
            // after LoadPlaces finishes, so two timed reloads never overlap, and the chain stops
            // at the first check that finds isRepet false.
            Device.StartTimer (TimeSpan.FromSeconds (30), () => {
                Device.BeginInvokeOnMainThread (async () => {
                    await LoadPlaces ();
                    Device.BeginInvokeOnMainThread (() => {
                        // This is checked on the main thread after each load, so clearing IsRepet
                        // ends the chain after the reload in progress.
                        if (isRepet) {
                            ScheduleWebRequest ();
                        }
                    });
                });
                // if you return true, callback repeats
                // if you return false, it's a one-time event
                return false;
            });
        }

        bool isVisible_Request;

        public const string IsVisible_RequestPropertyName = "IsVisible_Request";

        public bool IsVisible_Request {
            get { return isVisible_Request; }
            set { isVisible_Request = value; }
        }

        bool isRepet;

        public const string IsRepetPropertyName = "IsRepet";

        public bool IsRepet {
            get { return isRepet; }
            set {
                // Setting the value it already has starts nothing, so one timer chain runs.
                if (isRepet == value)
                    return;
                isRepet = value;
                if (isRepet) {
                    ScheduleWebRequest ();
                }
            }
        }

        Command goSelService;

        public const string GoSelServicePropertyName = "GoSelService";

        public Command GoSelService {
            get { return goSelService ?? (goSelService = new Command (async () => { await ExecuteGoSelService (); })); }
        }

        public async Task ExecuteGoSelService ()
        {
            await Navigation.PushAsync (new Page_Categories ());
        }
    }
}
