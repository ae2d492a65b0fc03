/*
 * View model for a screen that shows an incoming service request and lets the user start it or
 * dismiss it. The constructor stores the request and runs Start_LoadDefault, which fills the bound
 * status, service list, cost and arrival-time properties and vibrates the device. Setters do not
 * raise change events, so each assignment is followed by an OnPropertyChanged call with its name
 * constant. Start_Service either opens the salon associate page or sends status 2 through
 * UpdateServiceselected, which branches on the returned codigo. Finalizar_Service dequeues the
 * current notification through the App.
 */
using MeldeTia.Models;
using Plugin.Vibrate;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Maps;

namespace MeldeTia
{
    /// <summary>
    /// Binds one ServiceRequest, held in _serviceSel, to the request page; its loading, start and
    /// dismiss steps all read from it.
    /// </summary>
    public class VM_ServiceRequest : INotifyPropertyChanged
    {
        INavigation Navigation;
        private readonly IUserServices _userServices;
        private readonly IServServices _servServices;
        private readonly ITransaction _transServices;
        /// <summary>
        /// The request passed to the constructor; Start_LoadDefault and UpdateServiceselected read
        /// its services, cost, timeAprox, idSalon, idAssociated and idTransaction.
        /// </summary>
        private ServiceRequest _serviceSel;
        private Associated _associated;
        private User _customerSel;
        /// <summary>
        /// Backing field for the lazily built start command.
        /// </summary>
        Command start_Service;
        public const string Start_ServicePropertyName = "Start_Service";
        string text_Status;
        public const string Text_StatusPropertyName = "Text_Status";
        List<ReqService> source_ListServices;
        public const string Source_ListServicesPropertyName = "Source_ListServices";
        ImageSource source_ImgAss;
        public const string Source_ImgAssPropertyName = "Source_ImgAss";
        string text_NameAss;
        public const string Text_NameAssPropertyName = "Text_NameAss";
        string text_Execution;
        public const string Text_ExecutionPropertyName = "Text_Execution";
        string text_Arrived;
        public const string Text_ArrivedPropertyName = "Text_Arrived";
        bool isVisible_Options;
        public const string IsVisible_OptionsPropertyName = "IsVisible_Options";
        bool isVisible_Calif;
        public const string IsVisible_CalifPropertyName = "IsVisible_Calif";
        bool isVisible_OptionsFin;
        public const string IsVisible_OptionsFinPropertyName = "IsVisible_OptionsFin";
        bool isVisible_SeparatorC;
        public const string IsVisible_SeparatorCPropertyName = "IsVisible_SeparatorC";
        Command finalizar_Service;
        public const string Finalizar_ServicePropertyName = "Finalizar_Service";


        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// The property setters never raise PropertyChanged themselves, so code that assigns a
        /// bound property must call this with the matching name constant or the view keeps showing
        /// the old value.
        /// </summary>
        public void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        /// <summary>
        /// Start_LoadDefault contains no await, so although it is async void it runs to completion
        /// before the constructor returns.
        /// </summary>
        public VM_ServiceRequest(INavigation navigation, ServiceRequest item)
        {
            _serviceSel = item;
            _servServices = new ServServices();
            _transServices = new TransactionServices();
            this.Navigation = navigation;
            Start_LoadDefault();
        }

        /// <summary>
        /// The command is created on first read and cached by the ?? assignment, so every binding
        /// gets the same instance.
        /// </summary>
        public Command Start_Service
        {
            get
            {
                return start_Service ??
                (start_Service = new Command(async () => await ExecuteStartService()));
            }
        }
        /// <summary>
        /// Plain storage; callers must follow a set with
        /// OnPropertyChanged(Text_StatusPropertyName).
        /// </summary>
        public string Text_Status
        {
            set
            {
                text_Status = value;
            }
            get
            {
                return text_Status;
            }
        }

        /// <summary>
        /// Replaced as a whole list rather than edited in place, because List raises no change
        /// events of its own.
        /// </summary>
        public List<ReqService> Source_ListServices
        {
            set
            {
                source_ListServices = value;
            }
            get
            {
                return source_ListServices;
            }
        }
        public ImageSource Source_ImgAss
        {
            set
            {
                source_ImgAss = value;
            }
            get
            {
                return source_ImgAss;
            }
        }
        public string Text_NameAss
        {
            set
            {
                text_NameAss = value;
            }
            get
            {
                return text_NameAss;
            }
        }
        public string Text_Execution
        {
            set
            {
                text_Execution = value;
            }
            get
            {
                return text_Execution;
            }
        }
        public string Text_Arrived
        {
            set
            {
                text_Arrived = value;
            }
            get
            {
                return text_Arrived;
            }
        }

        public bool IsVisible_Options
        {
            set
            {
                isVisible_Options = value;
            }
            get
            {
                return isVisible_Options;
            }
        }

        public bool IsVisible_Calif
        {
            set
            {
                isVisible_Calif = value;
            }
            get
            {
                return isVisible_Calif;
            }
        }

        public bool IsVisible_OptionsFin
        {
            set
            {
                isVisible_OptionsFin = value;
            }
            get
            {
                return isVisible_OptionsFin;
            }
        }

        public bool IsVisible_SeparatorC
        {
            set
            {
                isVisible_SeparatorC = value;
            }
            get
            {
                return isVisible_SeparatorC;
            }
        }


        /// <summary>
        /// Fills every bound field from _serviceSel. Any exception lands in the empty catch, so
        /// fields after the failing step stay unset and no message is shown.
        /// </summary>
        async void Start_LoadDefault()
        {
            try
            {                
                Text_Status = "Tienes un nuevo servicio";
                OnPropertyChanged(Text_StatusPropertyName);
                
                // The associate image is cleared to null rather than loaded here.
                Source_ImgAss = null;
                OnPropertyChanged(Source_ImgAssPropertyName);

                CrossVibrate.Current.Vibration(1000);

                List<ReqService> _list = new List<ReqService>();
                // The services text is split on '|', one ReqService per piece: "Corte|Tinte" gives
                // two entries, and a trailing "|" adds an entry with an empty name. A null
                // services value throws here and skips the remaining fields.
                foreach (var item in _serviceSel.services.Split('|'))
                {
                    _list.Add(new ReqService() { name = item});
                }
                Source_ListServices = _list;
                OnPropertyChanged(Source_ListServicesPropertyName);

                // Joins the currency symbol and the cost with one space, so "$" and 150 give "$
                // 150".
                Text_Execution = string.Format("{0} {1}", Look.Common.GetCurrency(), _serviceSel.cost);
                OnPropertyChanged(Text_ExecutionPropertyName);

                Text_Arrived = _serviceSel.timeAprox.ToString();
                OnPropertyChanged(Text_ArrivedPropertyName);
            }
            catch (Exception ex)
            {

            }
        }

        /// <summary>
        /// Built lazily and cached like Start_Service.
        /// </summary>
        public Command Finalizar_Service
        {
            get
            {
                return finalizar_Service ??
                (finalizar_Service = new Command(async () => await ExecuteFinalizarService()));
            }
        }

        /// <summary>
        /// Great-circle distance by the spherical law of cosines, with inputs in degrees. Points
        /// one degree of latitude apart on one meridian give a central angle of 1 degree, 60 ×
        /// 1.1515 = 69.09 miles, and 111.19 km for 'K'.
        /// </summary>
        public static double DistanceTo(double lat1, double lon1, double lat2, double lon2, char unit = 'K')
        {
            double rlat1 = Math.PI * lat1 / 180;
            double rlat2 = Math.PI * lat2 / 180;
            double theta = lon1 - lon2;
            double rtheta = Math.PI * theta / 180;
            double dist =
                Math.Sin(rlat1) * Math.Sin(rlat2) + Math.Cos(rlat1) *
                Math.Cos(rlat2) * Math.Cos(rtheta);
            // Rounding can push the cosine of two equal points just above 1; it is held at 1,
            // where Acos gives 0.
            dist = Math.Acos(Math.Min(dist, 1));
            // The central angle is turned back into degrees so it can be scaled per degree.
            dist = dist * 180 / Math.PI;
            // 60 nautical miles per degree of arc, times 1.1515, gives statute miles.
            dist = dist * 60 * 1.1515;

            // 'K' is the default; any unit character not listed falls through and returns miles.
            switch (unit)
            {
                case 'K': //Kilometers -> default
                    return dist * 1.609344;
                case 'N': //Nautical Miles 
                    return dist * 0.8684;
                case 'M': //Miles
                    return dist;
            }

            return dist;
        }


        /// <summary>
        /// A request bound to a salon but not yet to an associate replaces the main page with the
        /// associate picker and returns before any transaction update is sent; all other requests
        /// send status 2.
        /// </summary>
        async Task ExecuteStartService()
        {
            try
            {
                if (_serviceSel.idSalon != 0 && _serviceSel.idAssociated == 0)
                {
                    Application.Current.MainPage = new NavigationPage(new Page_AsscoiatedSalon(_serviceSel));
                    return;
                }

                //send data
                await UpdateServiceselected(2);
            }
            catch (Exception ex)
            {
                await Look.Dialogs.AlertAsync("Exception", ex.Message);
            }
        }


        /// <summary>
        /// Passes 4, but UpdateServiceselectedToEnd does not read its status argument.
        /// </summary>
        async Task ExecuteFinalizarService()
        {
            try
            {
                //send data
                await UpdateServiceselectedToEnd(4);
            }
            catch (Exception ex)
            {
                await Look.Dialogs.AlertAsync("Exception", ex.Message);
            }
        }
      
        /// <summary>
        /// Sends the transaction id, the global associate id, the current position and the status
        /// to UpdateTransaction, then acts on response.codigo: 0 is success, 7 means cancelled, 2
        /// means taken by someone else, and anything else is a general failure. The loading
        /// indicator is hidden in each branch before its alert is awaited.
        /// </summary>
        async Task UpdateServiceselected(int status)
        {
            try
            {
                Look.Dialogs.ShowLoadingWithMessage("Aceptando..");
                var model = new { idTransaction = _serviceSel.idTransaction, idAssociated = Look.Globals.IDASSOCIATED, latitud = Look.Globals.POSITION.Latitude, longitud = Look.Globals.POSITION.Longitude, status = status };
                var response = await _transServices.UpdateTransaction(model);
                var app = (App)App.Current;

                if (response.codigo == 0)
                {
                    // The App queue is cleared only when Look.Globals.IDSALON is 0.
                    if (Look.Globals.IDSALON == 0)
                    {
                        app.clearQueue();
                    }
                    Look.Dialogs.HideLoading();
                    await Look.Dialogs.AlertAsync("Exito", "El cliente ahora espera por su servicio. Verifíca tu historial");
                    // On success the main page is replaced, so this page and its navigation stack
                    // are dropped.
                    Application.Current.MainPage = new RootPage("Historial");
                }
                else if (response.codigo == 7)
                {
                    Look.Dialogs.HideLoading();
                    await Look.Dialogs.AlertAsync("Lo Sentimos", "El servicio se canceló.");
                    // In the failure branches the request leaves the App notification queue but
                    // this page stays as the main page.
                    app.dequeueNotificationService(false);
                }
                else if (response.codigo == 2)
                {
                    Look.Dialogs.HideLoading();
                    await Look.Dialogs.AlertAsync("Lo Sentimos", "El servicio ha sido asignado a alguien más.");
                    app.dequeueNotificationService(false);
                }
                else
                {
                    Look.Dialogs.HideLoading();
                    await Look.Dialogs.AlertAsync("Lo Sentimos", "No se pudo iniciar el servicio.");
                    app.dequeueNotificationService(false);
                }
            }
            catch (Exception ex)
            {
                await Look.Dialogs.AlertAsync("Exception", ex.Message);
            }
        }

        /// <summary>
        /// Shows a loading message, calls dequeueNotificationService(false) on the App, then hides
        /// the message; _transServices is not called here.
        /// </summary>
        async Task UpdateServiceselectedToEnd(int status)
        {
            try
            {
                Look.Dialogs.ShowLoadingWithMessage("Rechazando..");
                var app = (App)App.Current;
                app.dequeueNotificationService(false);
                Look.Dialogs.HideLoading();
            }
            catch (Exception ex)
            {
                await Look.Dialogs.AlertAsync("Exception", ex.Message);
            }
        }


    }
}
