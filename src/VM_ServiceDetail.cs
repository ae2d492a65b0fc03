/*
 * Builds the data shown on a detail screen for one HistoricItem and runs the actions offered
 * there. The constructor stores the item and the service objects, then calls Start_LoadDefault.
 * That method fills the bindable properties from the item and raises PropertyChanged for each one
 * itself, because the property setters only store values. Three commands are created lazily:
 * cancel sends a status-5 update through the transaction service and pops the page, rate pushes a
 * qualification page, and call dials the associated's phone. The call command reads _associated,
 * which is set only partway through Start_LoadDefault.
 */
using Acr.UserDialogs;
using ImageCircle.Forms.Plugin.Abstractions;
using Newtonsoft.Json;
using Plugin.Geolocator.Abstractions;
using Plugin.Media.Abstractions;
using Plugin.Vibrate;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Maps;

namespace MeldeTia
{
    public class VM_ServiceDetail : INotifyPropertyChanged
    {
        #region [ INotifyPropertyChanged implementation ]
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Raises PropertyChanged for one property name. The null check skips raising when nothing
        /// is subscribed, such as before a view binds. Callers pass the *PropertyName constants, so
        /// each constant must match its property's name exactly for bindings to refresh.
        /// </summary>
        public void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
        #endregion

        #region [ Private Attributes ]

        /// <summary>
        /// Used to push the qualification page and to pop this page after a successful cancel.
        /// </summary>
        private INavigation Navigation;

        private readonly IUserServices _userServices;
        private readonly IServServices _servServices;
        private readonly ITransaction _transServices;

        /// <summary>
        /// The item given to the constructor. It is the source of every displayed value and of the
        /// ids sent in the cancel update.
        /// </summary>
        private HistoricItem _serviceSel;
        /// <summary>
        /// Copied from _serviceSel.Associated in Start_LoadDefault. It stays null if loading stops
        /// before that step, and the call command then fails inside its catch.
        /// </summary>
        private Associated _associated;
        /// <summary>
        /// Starts as null. Start_LoadDefault appends each service name and a newline to it.
        /// </summary>
        private string _nameServices;

        #endregion

        #region [ Construct ]
        /// <summary>
        /// The fields must be assigned before Start_LoadDefault, which reads _serviceSel.
        /// Start_LoadDefault is async void but contains no await, so it runs to the end before the
        /// constructor returns.
        /// </summary>
        public VM_ServiceDetail(INavigation navigation, HistoricItem item)
        {
            _serviceSel = item;
            _servServices = new ServServices();
            _transServices = new TransactionServices();

            Navigation = navigation;

            Start_LoadDefault();
        }

        #endregion

        #region [ Properties ]
        #region [ Command ]
        private Command cancel_Service;
        /// <summary>
        /// Created on first read and then reused, so every binding gets the same Command instance.
        /// </summary>
        public Command Cancel_Service
        {
            get
            {
                return cancel_Service ??
          (cancel_Service = new Command(async () => await ExecuteCancelService()));
            }
        }

        public const string Cancel_ServicePropertyName = "Cancel_Service";

        #endregion

        #region [ Data ]
        private string text_Status;

        public const string Text_StatusPropertyName = "Text_Status";

        /// <summary>
        /// Plain setter with no notification. Start_LoadDefault raises the change after each
        /// assignment.
        /// </summary>
        public string Text_Status
        {
            get { return text_Status; }
            set { text_Status = value; }
        }

        private List<HistoricItem> source_ListServices;

        public const string Source_ListServicesPropertyName = "Source_ListServices";

        /// <summary>
        /// A one-element list holding only _serviceSel, so a list control can show the selected
        /// item.
        /// </summary>
        public List<HistoricItem> Source_ListServices
        {
            get { return source_ListServices; }
            set { source_ListServices = value; }
        }

        private ImageSource source_ImgAss;

        public const string Source_ImgAssPropertyName = "Source_ImgAss";

        public ImageSource Source_ImgAss
        {
            get { return source_ImgAss; }
            set { source_ImgAss = value; }
        }

        private string text_NameAss;

        public const string Text_NameAssPropertyName = "Text_NameAss";

        public string Text_NameAss
        {
            get { return text_NameAss; }
            set { text_NameAss = value; }
        }

        private string text_Execution;

        public const string Text_ExecutionPropertyName = "Text_Execution";

        /// <summary>
        /// Sum of executionTime over all ServiceHistoric entries, formatted as "{n} mins".
        /// </summary>
        public string Text_Execution
        {
            get { return text_Execution; }
            set { text_Execution = value; }
        }

        private string text_Arrived;

        public const string Text_ArrivedPropertyName = "Text_Arrived";

        /// <summary>
        /// Estimated from the distance to the associated. See the calculation in Start_LoadDefault.
        /// </summary>
        public string Text_Arrived
        {
            get { return text_Arrived; }
            set { text_Arrived = value; }
        }

        private bool isVisible_Options;

        public const string IsVisible_OptionsPropertyName = "IsVisible_Options";

        /// <summary>
        /// True only for status "1" and "2".
        /// </summary>
        public bool IsVisible_Options
        {
            get { return isVisible_Options; }
            set { isVisible_Options = value; }
        }

        private Command command_CallNumber;

        public const string Command_CallNumberPropertyName = "Command_CallNumber";

        /// <summary>
        /// Lazily created once, like Cancel_Service. It runs ExecuteCommand_CallNumber.
        /// </summary>
        public Command Command_CallNumber
        {
            get
            {
                return command_CallNumber ??
          (command_CallNumber = new Command(async () => await ExecuteCommand_CallNumber()));
            }
        }

        private Command command_GoCalif;

        public const string Command_GoCalifPropertyName = "Command_GoCalif";

        /// <summary>
        /// Lazily created once. It opens the qualification page for the same item.
        /// </summary>
        public Command Command_GoCalif
        {
            get
            {
                return command_GoCalif ??
          (command_GoCalif = new Command(async () => await ExecuteCommandGoCalif()));
            }
        }

        private bool isVisible_Calif;

        public const string IsVisible_CalifPropertyName = "IsVisible_Calif";

        /// <summary>
        /// True only for status "4".
        /// </summary>
        public bool IsVisible_Calif
        {
            get { return isVisible_Calif; }
            set { isVisible_Calif = value; }
        }

        private bool isVisible_SeparatorC;

        public const string IsVisible_SeparatorCPropertyName = "IsVisible_SeparatorC";

        /// <summary>
        /// True for status "2" and "4".
        /// </summary>
        public bool IsVisible_SeparatorC
        {
            get { return isVisible_SeparatorC; }
            set { isVisible_SeparatorC = value; }
        }

        private string text_Services;

        public const string Text_ServicesPropertyName = "Text_Services";

        public string Text_Services
        {
            get { return text_Services; }
            set
            {
                text_Services = value;
            }
        }

        #endregion
        #endregion

        #region [ Methods ]
        /// <summary>
        /// Fills the properties in order: service names, status, list, associated photo and name,
        /// execution time, arrival estimate. Any exception is swallowed, so the properties set
        /// before the failure keep their values and the rest stay at defaults. For example, a null
        /// Associated leaves the status and list filled but the name, photo and times empty.
        /// </summary>
        private async void Start_LoadDefault()
        {
            try
            {
                // Each entry contributes its name followed by "\n". A null name contributes only
                // the newline.
                foreach(var items in _serviceSel.ServiceHistoric)
                {
                    _nameServices += items.name + "\n";
                }

                // Drops the trailing newline from the last name, e.g. "Corte\nTinte\n" becomes
                // "Corte\nTinte". With an empty ServiceHistoric, _nameServices is still null here
                // and stays null.
                _nameServices = _nameServices?.Remove(_nameServices.Length - 1);

                Text_Services = _nameServices;

                // Maps the status code string to a label and three visibility flags. A code
                // matching no case, including a null status, sets nothing and raises no change, so
                // Text_Status stays null and all flags stay false.
                switch (_serviceSel.Historic.status) {
                    case "1":
                        Text_Status = "No asignado";
                        OnPropertyChanged(Text_StatusPropertyName);
                        IsVisible_Options = true;
                        OnPropertyChanged(IsVisible_OptionsPropertyName);
                        IsVisible_Calif = false;
                        IsVisible_SeparatorC = false;
                        OnPropertyChanged(IsVisible_CalifPropertyName);
                        OnPropertyChanged(IsVisible_SeparatorCPropertyName);
                        break;
                    // The same as "1" except that the separator is shown.
                    case "2":
                        Text_Status = "Asignado";
                        OnPropertyChanged(Text_StatusPropertyName);
                        IsVisible_Options = true;
                        OnPropertyChanged(IsVisible_OptionsPropertyName);
                        IsVisible_Calif = false;
                        IsVisible_SeparatorC = true;
                        OnPropertyChanged(IsVisible_CalifPropertyName);
                        OnPropertyChanged(IsVisible_SeparatorCPropertyName);
                        break;
                    case "3":
                        Text_Status = "Iniciado";
                        OnPropertyChanged(Text_StatusPropertyName);
                        IsVisible_Options = false;
                        OnPropertyChanged(IsVisible_OptionsPropertyName);
                        IsVisible_Calif = false;
                        IsVisible_SeparatorC = false;
                        OnPropertyChanged(IsVisible_CalifPropertyName);
                        OnPropertyChanged(IsVisible_SeparatorCPropertyName);
                        break;
                    // The only status that shows the rating control.
                    case "4":
                        Text_Status = "Finalizado";
                        OnPropertyChanged(Text_StatusPropertyName);
                        IsVisible_Options = false;
                        OnPropertyChanged(IsVisible_OptionsPropertyName);
                        IsVisible_Calif = true;
                        IsVisible_SeparatorC = true;
                        OnPropertyChanged(IsVisible_CalifPropertyName);
                        OnPropertyChanged(IsVisible_SeparatorCPropertyName);
                        break;
                    case "5":
                        Text_Status = "Cancelado por el cliente en tiempo";
                        OnPropertyChanged(Text_StatusPropertyName);
                        IsVisible_Options = false;
                        OnPropertyChanged(IsVisible_OptionsPropertyName);
                        IsVisible_Calif = false;
                        IsVisible_SeparatorC = false;
                        OnPropertyChanged(IsVisible_CalifPropertyName);
                        OnPropertyChanged(IsVisible_SeparatorCPropertyName);
                        break;
                    case "6":
                        Text_Status = "Pago Rechazado";
                        OnPropertyChanged(Text_StatusPropertyName);
                        IsVisible_Options = false;
                        OnPropertyChanged(IsVisible_OptionsPropertyName);
                        IsVisible_Calif = false;
                        IsVisible_SeparatorC = false;
                        OnPropertyChanged(IsVisible_CalifPropertyName);
                        OnPropertyChanged(IsVisible_SeparatorCPropertyName);
                        break;
                    case "7":
                        Text_Status = "No Aceptado";
                        OnPropertyChanged(Text_StatusPropertyName);
                        IsVisible_Options = false;
                        OnPropertyChanged(IsVisible_OptionsPropertyName);
                        IsVisible_Calif = false;
                        IsVisible_SeparatorC = false;
                        OnPropertyChanged(IsVisible_CalifPropertyName);
                        OnPropertyChanged(IsVisible_SeparatorCPropertyName);
                        break;
                    case "8":
                        Text_Status = "Cancelado por Asociado";
                        OnPropertyChanged(Text_StatusPropertyName);
                        IsVisible_Options = false;
                        OnPropertyChanged(IsVisible_OptionsPropertyName);
                        IsVisible_Calif = false;
                        IsVisible_SeparatorC = false;
                        OnPropertyChanged(IsVisible_CalifPropertyName);
                        OnPropertyChanged(IsVisible_SeparatorCPropertyName);
                        break;
                    case "9":
                        Text_Status = "Cancelado por el cliente fuera de tiempo";
                        OnPropertyChanged(Text_StatusPropertyName);
                        IsVisible_Options = false;
                        OnPropertyChanged(IsVisible_OptionsPropertyName);
                        IsVisible_Calif = false;
                        IsVisible_SeparatorC = false;
                        OnPropertyChanged(IsVisible_CalifPropertyName);
                        OnPropertyChanged(IsVisible_SeparatorCPropertyName);
                        break;                  
                }

                // Wrapping the single item lets a list view show it.
                var listServices = new List<HistoricItem>();
                listServices.Add(_serviceSel);

                Source_ListServices = listServices;
                OnPropertyChanged(Source_ListServicesPropertyName);

                // Must be set before the call command runs, since that command reads the phone
                // number from this field.
                _associated = _serviceSel.Associated;

                Source_ImgAss = _associated.photo;
                OnPropertyChanged(Source_ImgAssPropertyName);

                Text_NameAss = String.Format("{0} {1}", _associated.name, _associated.lastname);
                OnPropertyChanged(Text_NameAssPropertyName);

                // Example: execution times 30 and 45 sum to 75, which is shown as "75 mins".
                int totalTime = 0;

                foreach(var items in _serviceSel.ServiceHistoric)
                {
                    totalTime += items.executionTime;
                }

                Text_Execution = String.Format("{0} mins", totalTime);
                OnPropertyChanged(Text_ExecutionPropertyName);

                // Distance in kilometres (the default unit 'K') from the device position in
                // Look.Globals.POSITION to the associated's coordinates.
                var totalDistance = DistanceTo(Look.Globals.POSITION.Latitude, Look.Globals.POSITION.Longitude, _associated.latitude, _associated.longitude);
                var tiempoTheoric = totalDistance * 15; 

                // Convert.ToInt32 rounds to the nearest integer, with halves going to the even
                // neighbour. For example, 1.7 km gives 25.5 and is shown as "26 mins", while 1.9
                // km gives 28.5 and is shown as "28 mins".
                Text_Arrived = String.Format("{0} mins", Convert.ToInt32(tiempoTheoric));
                OnPropertyChanged(Text_ArrivedPropertyName);


            }
            catch (Exception ex)
            {

            }
        }

        /// <summary>
        /// Great-circle distance by the spherical law of cosines. Inputs are in degrees. The cosine
        /// of the central angle is computed, turned into an angle, and then converted to statute
        /// miles before the unit switch. Example: two points one degree of latitude apart on the
        /// same meridian give 1 degree, then 69.09 miles, then about 111.19 km.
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
            // Acos only accepts values in [-1, 1]. For two equal or very close points, rounding
            // can push dist just past 1, so it is held at 1, which gives 0.
            dist = Math.Acos(Math.Min(dist, 1));
            // Converts the central angle from radians to degrees.
            dist = dist * 180 / Math.PI;
            // Each degree is 60 arcminutes, and each arcminute is one nautical mile, about 1.1515
            // statute miles.
            dist = dist * 60 * 1.1515;

            switch (unit)
            {
                case 'K': //Kilometers -> default
                    return dist * 1.609344;
                case 'N': //Nautical Miles 
                    return dist * 0.8684;
                case 'M': //Miles
                    return dist;
            }

            // Any unit other than 'K', 'N' or 'M' falls through here and returns miles.
            return dist;
        }

        /// <summary>
        /// Status 5 is the code that Start_LoadDefault labels "Cancelado por el cliente en tiempo".
        /// </summary>
        private async System.Threading.Tasks.Task ExecuteCancelService()
        {
            try
            {
                await UpdateServiceselected(5);
            }
            catch (Exception ex)
            {
                await Look.Dialogs.AlertAsync("Exception", ex.Message);
            }
        }

        /// <summary>
        /// Passes the same HistoricItem to the qualification page.
        /// </summary>
        private async System.Threading.Tasks.Task ExecuteCommandGoCalif()
        {
            try
            {
                await Navigation.PushAsync(new Page_Qualification(_serviceSel));
            }
            catch (Exception ex)
            {
                await Look.Dialogs.AlertAsync("Exception", ex.Message);
            }
        }

        private async System.Threading.Tasks.Task ExecuteCommand_CallNumber()
        {
            try
            {
                // DependencyService.Get returns null when no platform implementation is
                // registered. The call then throws and the message is shown in the alert, as it is
                // when _associated is null.
                await DependencyService.Get<ICallingServices>().CallingNumber(_associated.phone);
            }
            catch (Exception ex)
            {
                await Look.Dialogs.AlertAsync("Exception", ex.Message);
            }

        }

        /// <summary>
        /// Shows a loading message, sends the update and reports the result. The loading indicator
        /// is hidden on success, on failure and on exception, each time before the alert, so the
        /// alert never appears under it. The page is popped only on success.
        /// </summary>
        private async System.Threading.Tasks.Task UpdateServiceselected(int status)
        {
            try
            {
                Look.Dialogs.ShowLoadingWithMessage("Cancelando..");

                // Ids come from Historic. Client coordinates come from the current device position
                // and associated coordinates from the item. The existing qualification is sent
                // unchanged, Signature is an empty string, and only Status carries the new value.
                var upTrans = new { IdTransaction=_serviceSel.Historic.idTransaction, IdAssociated=_serviceSel.Historic.idAssociated, ClientLatitude=Look.Globals.POSITION.Latitude, ClientLongitude=Look.Globals.POSITION.Longitude, AssociatedLatitude=_serviceSel.Associated.latitude, AssociatedLongitude=_serviceSel.Associated.longitude, Signature="", Qualification=_serviceSel.Historic.qualification, Status=status};

                var respUPTrans = await _transServices.UpdateTransaction(upTrans);

                // The response's data flag decides between the success path and the retry message.
                if (respUPTrans.data)
                {
                    Look.Dialogs.HideLoading();

                    await Look.Dialogs.AlertAsync("Exito", "Cancelacion exitosa.");

                    // Runs only after the user closes the success alert, because AlertAsync is
                    // awaited first.
                    await Navigation.PopAsync();
                }
                else
                {
                    Look.Dialogs.HideLoading();

                    await Look.Dialogs.AlertAsync("Error", "Problemas al cancelar, intentelo de nuevo.");
                }
            }catch(Exception ex)
            {
                Look.Dialogs.HideLoading();

                await Look.Dialogs.AlertAsync("Exception", ex.Message);
            }
        }
        #endregion
    }
}
