/*
 * Backs a page that lists the services of one category and lets the user pick some of them for a
 * request. The constructor starts loading the list, and each non-null value set on SelectedService
 * toggles that service in a private selection list. CalculateCosto then recomputes the count text,
 * total price and IsVisible_SLCar. The request command accepts one or two selected services and
 * opens Page_WayPaySelect with them. Property setters raise no notifications themselves, so the
 * calling code raises OnPropertyChanged with the matching name constant.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using System.ComponentModel;
using System.Threading.Tasks;

namespace MeldeTia
{
    public class VM_CategServices: INotifyPropertyChanged
    {
        #region Eventos

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Raises PropertyChanged only when a handler is subscribed; bindings match propertyName
        /// against the PropertyName constants declared beside each property.
        /// </summary>
        public void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }

        #endregion

        #region Declare Local
        INavigation Navigation;
        /// <summary>
        /// Always a new CategoryServices built in the constructor; it supplies the service list for
        /// the selected category.
        /// </summary>
        readonly ICategoryServices _catServices;

        Category _catSel;

        /// <summary>
        /// Holds the services the user has toggled on, in selection order. It starts empty, and
        /// this same list instance is handed to Page_WayPaySelect.
        /// </summary>
        List<CategoryService> _categServicesSelected;
        #endregion

        Command commandVerifyUser;
        Command command_ServiceRequest;

        #region Constructores
        public VM_CategServices(INavigation navigation, Category cat) {

            _catSel = cat;

            _catServices = new CategoryServices();
            Navigation = navigation;
            _categServicesSelected = new List<CategoryService>();
            Start_LoadDefault();
        }
        #endregion

        #region Metodos para binding de Propiedades

        public Command CommandVerifyUser
        {
            get
            {
                // Created lazily once, so every binding that reads this property gets the same
                // Command instance.
                return commandVerifyUser ??
                 (commandVerifyUser = new Command(async () => await ExecuteCommandVerifyUser()));
            }
        }

        public const string CommandVerifyUserPropertyName = "CommandVerifyUser";

        List<CategoryService> source_ListServices;
        /// <summary>
        /// The setter raises no notification, so Start_LoadDefault calls OnPropertyChanged right
        /// after assigning it.
        /// </summary>
        public List<CategoryService> Source_ListServices
        {
            get { return source_ListServices; }
            set { source_ListServices = value; }
        }

        public const string Source_ListServicesPropertyName = "Source_ListServices";

        ImageSource source_ImgSalon;
        public ImageSource Source_ImgSalon
        {
            get { return source_ImgSalon; }
            set { source_ImgSalon = value; }
        }

        public const string Source_ImgSalonPropertyName = "Source_ImgSalon";

        ImageSource text_SalonName;
        public ImageSource Text_SalonName
        {
            get { return text_SalonName; }
            set { text_SalonName = value; }
        }

        public const string Text_SalonNamePropertyName = "Text_SalonName";

        string text_CountServices;
        public string Text_CountServices
        {
            get { return text_CountServices; }
            set { text_CountServices = value; }
        }

        public const string Text_CountServicesPropertyName = "Text_CountServices";

        string text_PriceServices;
        public string Text_PriceServices
        {
            get { return text_PriceServices; }
            set { text_PriceServices = value; }
        }

        public const string Text_PriceServicesPropertyName = "Text_PriceServices";

        bool isVisible_SLCar;
        public bool IsVisible_SLCar
        {
            get { return isVisible_SLCar; }
            set { isVisible_SLCar = value; }
        }

        public const string IsVisible_SLCarPropertyName = "IsVisible_SLCar";

        CategoryService selectedService;
        /// <summary>
        /// Storing null does nothing more, while any non-null value toggles that service in the
        /// selection and recalculates the totals.
        /// </summary>
        public CategoryService SelectedService
        {
            get { return selectedService; }
            set { selectedService = value;
                if (selectedService != null) {
                    ManagerCategServices(selectedService);
                }
            }
        }

        public const string SelectedServicePropertyName = "SelectedService";

        public Command Command_ServiceRequest
        {
            get
            {
                return command_ServiceRequest ??
                 (command_ServiceRequest = new Command(async () => await ExecuteCommandServiceRequest()));
            }
        }

        public const string Command_ServiceRequestPropertyName = "Command_ServiceRequest";
        #endregion

        #region Private Metodos
        /// <summary>
        /// This is started from the constructor without being awaited, so the view model is
        /// returned before the list arrives; any failure is shown here.
        /// </summary>
        async void Start_LoadDefault()
        {
            try
            {
                Look.Dialogs.ShowLoading();

                // If _catSel is null or this call throws, control jumps to the catch, which shows
                // the exception message in an alert.
                OperResult<List<CategoryService>> operResult = await _catServices.GetCategoryServices(_catSel.idCategory);

                Source_ListServices = operResult.data;
                OnPropertyChanged(Source_ListServicesPropertyName);

                //Muestra SL_Car
                IsVisible_SLCar = false;
                OnPropertyChanged(IsVisible_SLCarPropertyName);

                //Muestra Cantidad
                Text_CountServices = "Costo Total 0 Servicios";
                OnPropertyChanged(Text_CountServicesPropertyName);

                //Muestra Costo Total
                Text_PriceServices = "$ 0.00";
                OnPropertyChanged(Text_PriceServicesPropertyName);

                Look.Dialogs.HideLoading();

            }
            catch (Exception ex)
            {
                await Look.Dialogs.AlertAsync("Exception", ex.Message);
            }
        }

        async Task ExecuteCommandVerifyUser()
        {
            try
            {
               
            }
            catch (Exception ex) {
                await Look.Dialogs.AlertAsync("Exception", ex.Message);
            }
        }

        public void ManagerCategServices(CategoryService service)
        {
            if (_categServicesSelected != null)
            {
                // Membership is decided by idCatService, not by object identity. For example,
                // setting a service with id 5 adds it, and setting a service with id 5 again takes
                // the removal branch.
                if (_categServicesSelected.Exists(x => x.idCatService == service.idCatService))
                {
                    _categServicesSelected.Remove(service);
                }
                else
                {
                    _categServicesSelected.Add(service);
                }
            }

            // Runs after every toggle so the summary always reflects the current selection.
            CalculateCosto();
        }

        public void CalculateCosto()
        {
            // Writes the backing fields directly and then raises each notification by name. When
            // the count drops to zero, only the visibility flag changes and the count and price
            // texts keep their last values.
            if (_categServicesSelected.Count > 0)
            {
                //Muestra SL_Car
                isVisible_SLCar = true;
                OnPropertyChanged(IsVisible_SLCarPropertyName);

                //Muestra Cantidad
                text_CountServices = string.Format("Costo Total {0} Servicios", _categServicesSelected.Count);
                OnPropertyChanged(Text_CountServicesPropertyName);

                // Sums priceTotal as decimal. For example, 150.00 and 80.50 give 230.50, shown as
                // "$ 230.50" in the current culture's number format, next to "Costo Total 2
                // Servicios".
                decimal totalToPayToService = 0;    
                foreach (var currServ in _categServicesSelected)
                {
                    totalToPayToService += currServ.priceTotal;
                }

                text_PriceServices = string.Format("$ {0}", totalToPayToService);
                OnPropertyChanged(Text_PriceServicesPropertyName);
            }
            else
            {
                //Muestra SL_Car
                isVisible_SLCar = false;
                OnPropertyChanged(IsVisible_SLCarPropertyName);
            }
        }

        public async Task ExecuteCommandServiceRequest()
        {
            // The loading indicator is shown before the selection is validated.
            Look.Dialogs.ShowLoadingWithMessage("Solicitando");

            try
            {
                if (_categServicesSelected != null)
                {
                    var count = _categServicesSelected.Count;
                    // Accepts only one or two services. A count of 0 or of 3 or more shows the
                    // limit message and stays on this page.
                    if (count == 0 || count > 2)
                    {
                        await Look.Dialogs.AlertAsync("Mensaje", "Por favor, seleccione maximo 2 servicios.");
                    }
                    else {
                        // Navigates with the live selection list rather than a snapshot of it.
                        await Navigation.PushAsync(new Page_WayPaySelect(_categServicesSelected));
                    }
                }
            }
            catch (Exception) {
                // Any exception from the alert or navigation is handled here only by hiding the
                // loading indicator, with no message shown.
                Look.Dialogs.HideLoading();
            }

        }
        #endregion
    }
}
