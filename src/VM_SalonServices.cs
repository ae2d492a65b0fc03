/*
 * View model for a page that lists one salon's services, lets the user toggle services into a
 * cart, and moves on to payment selection. The constructor stores the salon and navigation, then
 * starts Start_LoadDefault without awaiting it, which fills the image, name and service list and
 * resets the cart labels. Setting SelectedService toggles that service in the private selection
 * list through ManagerSalonServices, which then calls CalculateCosto to refresh the cart count,
 * total and visibility. Command_ServiceRequest opens the payment page only when one or two
 * services are chosen. Plain property setters raise no notification, so bound views see only
 * changes that are followed by an explicit OnPropertyChanged call.
 */
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using System.Linq;

namespace MeldeTia
{
    public class VM_SalonServices : System.ComponentModel.INotifyPropertyChanged
    {
        private INavigation Navigation;
        /// <summary>
        /// Service objects are built in the constructor, not passed in.
        /// </summary>
        readonly IUserServices _userServices;
        readonly ISalonServices _salonServices;
        readonly ITransaction _transactionServices;
        private Salon _salonSel;
        /// <summary>
        /// Cart of chosen services, created empty in the constructor and changed only by
        /// ManagerSalonServices.
        /// </summary>
        private List<SalonService> _salonServicesSelected;

        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Raises PropertyChanged for the given name; called after writing backing fields directly,
        /// because the setters do not notify.
        /// </summary>
        public void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }

        public VM_SalonServices(INavigation navigation, Salon salon)
        {
            _userServices = new UserServices();
            _salonServices = new SalonServices();
            _transactionServices = new TransactionServices();

            _salonSel = salon;
            Navigation = navigation;
            _salonServicesSelected = new List<SalonService>();
            // Start_LoadDefault is async void, so the constructor returns before the service list
            // arrives, and any failure is handled inside that method.
            Start_LoadDefault();
        }

        Command commandVerifyUser;

        /// <summary>
        /// Comando para verificar usuario ingreso datos
        /// </summary>
        public const string CommandVerifyUserPropertyName = "CommandVerifyUser";
        public Command CommandVerifyUser
        {
            get
            {
                // Created on first read and cached, so every binding shares one Command instance.
                return commandVerifyUser
                    ?? (commandVerifyUser = new Command(async () => await ExecuteCommandVerifyUser()));
            }
        }

        /// <summary>
        /// Lista de Servicios Disponibles
        /// </summary>
        List<SalonService> source_ListServices;
        public const string Source_ListServicesPropertyName = "Source_ListServices";
        /// <summary>
        /// This setter does not notify, so assigning it from outside will not refresh a bound list.
        /// </summary>
        public List<SalonService> Source_ListServices
        {
            get
            {
                return source_ListServices;
            }

            set
            {
                source_ListServices = value;
            }
        }

        /// <summary>
        /// Imagen Salon
        /// </summary>
        ImageSource source_ImgSalon;
        public const string Source_ImgSalonPropertyName = "Source_ImgSalon";
        public ImageSource Source_ImgSalon
        {
            get
            {
                return source_ImgSalon;
            }

            set
            {
                source_ImgSalon = value;
            }
        }

        /// <summary>
        /// Nombre Salon
        /// </summary>
        string text_SalonName;
        public const string Text_SalonNamePropertyName = "Text_SalonName";
        public string Text_SalonName
        {
            get
            {
                return text_SalonName;
            }

            set
            {
                text_SalonName = value;
            }
        }

        /// <summary>
        /// Cantidad Servicios en Carro
        /// </summary>
        string text_CountServices;
        public const string Text_CountServicesPropertyName = "Text_CountServices";
        public string Text_CountServices
        {
            get
            {
                return text_CountServices;
            }

            set
            {
                text_CountServices = value;
            }
        }

        /// <summary>
        /// Costo Servicios en Carro
        /// </summary>
        string text_PriceServices;
        public const string Text_PriceServicesPropertyName = "Text_PriceServices";
        public string Text_PriceServices
        {
            get
            {
                return text_PriceServices;
            }

            set
            {
                text_PriceServices = value;
            }
        }

        /// <summary>
        /// Flag visible Servicios en Carro
        /// </summary>
        bool isVisible_SLCar;
        public const string IsVisible_SLCarPropertyName = "IsVisible_SLCar";
        public bool IsVisible_SLCar
        {
            get
            {
                return isVisible_SLCar;
            }

            set
                {
                isVisible_SLCar = value;
            }
        }

        /// <summary>
        /// Servicio Seleccionado
        /// </summary>
        SalonService selectedService;
        public const string SelectedServicePropertyName = "SelectedService";
        /// <summary>
        /// Bound to the list selection, and each non-null assignment toggles that service in the
        /// cart.
        /// </summary>
        public SalonService SelectedService
        {
            get
            {
                return selectedService;
            }

            set
            {
                selectedService = value;

                // A null value, such as a cleared selection, is stored but leaves the cart
                // unchanged.
                if (selectedService != null)
                {
                    ManagerSalonServices(selectedService);
                }
            }
        }

        Command command_ServiceRequest;

        /// <summary>
        /// Comando para solicitar los servicios seleccionados
        /// </summary>
        public const string Command_ServiceRequestPropertyName = "Command_ServiceRequest";
        public Command Command_ServiceRequest
        {
            get
            {
                return command_ServiceRequest
                    ?? (command_ServiceRequest = new Command(async () => await ExecuteCommandServiceRequest()));
            }
        }

        /// <summary>
        /// Carga de datos inicial
        /// </summary>
        private async void Start_LoadDefault()
        {
            try
            {
                Look.Dialogs.ShowLoading();

                source_ImgSalon = _salonSel.photo;
                OnPropertyChanged(Source_ImgSalonPropertyName);

                text_SalonName = _salonSel.name;
                OnPropertyChanged(Text_SalonNamePropertyName);

                // Fetches the services for this salon's idSalon, and the result's data becomes the
                // list shown.
                var resultado = await _salonServices.GetSalonServices(_salonSel.idSalon);

                //Loading Data Salon
                source_ListServices = resultado.data;
                OnPropertyChanged(Source_ListServicesPropertyName);

                isVisible_SLCar = false;
                OnPropertyChanged(IsVisible_SLCarPropertyName);

                // Initial labels for an empty cart; CalculateCosto replaces them once something is
                // selected.
                text_CountServices = "Costo Total 0 Servicios";
                OnPropertyChanged(Text_CountServicesPropertyName);

                text_PriceServices = "$ 0.00";
                OnPropertyChanged(Text_PriceServicesPropertyName);

                Look.Dialogs.HideLoading();
            }
            catch (Exception ex)
            {
                await Look.Dialogs.AlertAsync("Exception", ex.Message);
            }
        }

        private async System.Threading.Tasks.Task ExecuteCommandVerifyUser()
        {
            try
            {


            }
            catch (Exception ex)
            {
                await Look.Dialogs.AlertAsync("Exception", ex.Message);
            }
        }

        public void ManagerSalonServices(SalonService service)
        {
            if (_salonServicesSelected != null)
            {
                // Membership is tested by idRel, so choosing a service that is already in the cart
                // removes it, and choosing it again adds it back.
                if (_salonServicesSelected.Exists(x => x.idRel == service.idRel))
                {
                    _salonServicesSelected.Remove(service);
                }
                else
                {
                    _salonServicesSelected.Add(service);
                }
            }

            // Runs after every toggle, so the labels always match the current cart.
            CalculateCosto();
        }

        public void CalculateCosto()
        {
            // Example: two services priced 15.50 and 20 give "Costo Total 2 Servicios" and "$
            // 35.50". The decimal keeps two places, and the separator follows the current culture.
            if (_salonServicesSelected.Count > 0)
            {
                isVisible_SLCar = true;
                OnPropertyChanged(IsVisible_SLCarPropertyName);

                text_CountServices = string.Format("Costo Total {0} Servicios", _salonServicesSelected.Count);
                OnPropertyChanged(Text_CountServicesPropertyName);

                decimal CountCost = 0;
                // Sums price in decimal, so adding money values does not introduce binary
                // rounding.
                foreach (var servicio in _salonServicesSelected)
                {
                    CountCost = CountCost + (servicio.price);
                }

                text_PriceServices = string.Format("$ {0}", CountCost);
                OnPropertyChanged(Text_PriceServicesPropertyName);
            }
            else
            {
                // With an empty cart only the visibility flag is reset, and the count and price
                // labels keep their last values while hidden.
                isVisible_SLCar = false;
                OnPropertyChanged(IsVisible_SLCarPropertyName);
            }
        }

        public async System.Threading.Tasks.Task ExecuteCommandServiceRequest()
        {
            try
            {
                Look.Dialogs.ShowLoadingWithMessage("Solicitando");
                if (_salonServicesSelected != null)
                {
                    // Only one or two services are allowed. Zero or more than two hides the
                    // loading dialog and shows the limit message instead of navigating.
                    if (_salonServicesSelected.Count != 0 && _salonServicesSelected.Count <=2)
                    {
                        //OK
                        await Navigation.PushAsync(new Page_WayPaySelect(_salonServicesSelected,_salonSel));
                    }
                    else
                    {
                        Look.Dialogs.HideLoading();
                        await Look.Dialogs.AlertAsync("Mensaje", "Por favor, seleccione maximo 2 servicios.");
                    }
                }
            }
            catch (Exception ex)
            {
                // Exceptions here only hide the loading dialog and show no alert, unlike the other
                // catch blocks in this class.
                Look.Dialogs.HideLoading();
            }
        }
    }
}
