/*
 * Drives a payment-selection screen. It loads the customer's saved cards, shows up to two chosen
 * services with their summed price and time, lets the user open a new-card form and register a
 * card, and sends a service request for the chosen card. An instance is built from either salon
 * services plus a salon or category services, and whichever list is non-null decides the request
 * path. A request inserts a transaction, then a 5-second timer polls its status until it reads "2"
 * or "3" or a poll budget runs out. When the category budget runs out, a second round of
 * notifications and polling runs before a status 7 update is sent.
 */
using Acr.UserDialogs;
using Plugin.Geolocator;
using Plugin.Vibrate;
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using Xamarin.Forms;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace MeldeTia
{
	/// <summary>
	/// Property setters here never raise PropertyChanged themselves, so every method that changes a
	/// bound value calls OnPropertyChanged with the matching *PropertyName constant right after the
	/// assignment.
	/// </summary>
	public class VM_WayPaySelect : INotifyPropertyChanged
	{
        /// <summary>
        /// Used only to push the history page modally once a polled transaction reads status "2".
        /// </summary>
        INavigation Navigation;
        readonly ICredtCardServices _creditCardsServices;
        readonly IAssociatedServices _associateServices;
        /// <summary>
        /// Set only by the salon constructor and null in a category instance;
        /// RequestTransactionSalonServices reads its idSalon, coordinates and token.
        /// </summary>
        Salon _salonSel;
        /// <summary>
        /// Each constructor sets exactly one of these two lists and leaves the other null, and
        /// ExecuteCommandServiceRequest relies on that to choose between the salon and category
        /// request paths.
        /// </summary>
        List<SalonService> _salonServicesSelected;
        List<CategoryService> _categServicesSelected;
        readonly ITransaction _transactionServices;
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Bindings only refresh when the name passed matches a property name, which is why callers
        /// pass the *PropertyName constants rather than literals.
        /// </summary>
        public void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// The list must hold at least one service, because Start_LoadDefault reads index 0 without
        /// a check; an empty list ends in its catch with an alert.
        /// </summary>
        public VM_WayPaySelect(INavigation navigation, List<SalonService> services, Salon salon)
        {
            _salonServicesSelected = services;
            _salonSel = salon;
            _creditCardsServices = new CredtCardServices();
            _transactionServices = new TransactionServices();
            _associateServices = new AssociatedServices();
            Navigation = navigation;
            // Runs as async void, so the view model is returned and bound while the cards and
            // summary are still loading.
            Start_LoadDefault();
        }

        /// <summary>
        /// Leaves _salonSel and _salonServicesSelected null, so only the category request path can
        /// run for this instance.
        /// </summary>
        public VM_WayPaySelect(INavigation navigation, List<CategoryService> services)
        {
            _categServicesSelected = services;
            _creditCardsServices = new CredtCardServices();
            _transactionServices = new TransactionServices();
            _associateServices = new AssociatedServices();
            Navigation = navigation;
            // Same fire-and-forget start as the salon constructor, filling the summary from
            // category fields instead.
            Start_LoadDefaultCateg();
        }

        #region COMANDOS DE LA VISTA
        private Command command_RegisterCreditCard;
        public Command Command_RegisterCreditCard
        {
            get
            {
                // Created on first read and cached, so every later read of the property returns
                // the same Command instance.
                return command_RegisterCreditCard ?? (command_RegisterCreditCard = new Command(async () => await ExecuteCommand_RegisterCreditCard()));
            }
        }

        /// <summary>
        /// Holds the property's own name so it can be passed to OnPropertyChanged; it must stay
        /// equal to the property name.
        /// </summary>
        public const string Command_RegisterCreditCardPropertyName = "Command_RegisterCreditCard";
        #endregion

        #region PROPIEDADES DE LA VISTA
        /// <summary>
        /// The five form texts are written by the view's bindings and cleared to empty by the load
        /// and refresh methods; ExecuteCommand_RegisterCreditCard reads their backing fields
        /// directly.
        /// </summary>
        string text_UNameCard = null;
        public string Text_UNameCard
        {
            get { return text_UNameCard; }
            set { text_UNameCard = value; }
        }
        public const string Text_UNameCardPropertyName = "Text_UNameCard";

        string text_NumberCard = null;
        public string Text_NumberCard
        {
            get { return text_NumberCard; }
            set { text_NumberCard = value; }
        }
        public const string Text_NumberCardPropertyName = "Text_NumberCard";

        string text_ExYear = null;
        public string Text_ExYear
        {
            get { return text_ExYear; }
            set { text_ExYear = value; }
        }
        public const string Text_ExYearPropertyName = "Text_ExYear";

        string text_ExMonth = null;
        public string Text_ExMonth
        {
            get { return text_ExMonth; }
            set { text_ExMonth = value; }
        }
        public const string Text_ExMonthPropertyName = "Text_ExMonth";

        string text_Cvvt = null;
        public string Text_Cvvt
        {
            get { return text_Cvvt; }
            set { text_Cvvt = value; }
        }
        public const string Text_CvvtPropertyName = "Text_Cvvt";


        /// <summary>
        /// Replaced as a whole list with the data returned by GetAllCreditCards, never edited in
        /// place, so each replacement is followed by a notification.
        /// </summary>
        List<CreditCard> source_ListCards;
        public List<CreditCard> Source_ListCards
        {
            get
            {
                return source_ListCards;
            }
            set
            {
                source_ListCards = value;
            }
        }
        public const string Source_ListCardsPropertyName = "Source_ListCards";

        private Command command_ServiceRequest;
        public Command Command_ServiceRequest
        {
            get
            {
                // Lazily cached like the other commands; the lambda awaits
                // ExecuteCommandServiceRequest, whose own catch keeps exceptions from escaping the
                // command.
                return command_ServiceRequest ?? (command_ServiceRequest = new Command(async () => await ExecuteCommandServiceRequest()));
            }
        }

        public const string Command_ServiceRequestPropertyName = "Command_ServiceRequest";


        private Command command_ShowAddNewcard;
        public Command Command_ShowAddNewcard
        {
            get
            {
                return command_ShowAddNewcard ?? (command_ShowAddNewcard = new Command(async () => await ExecuteCommandShowAddNewcard()));
            }
        }

        public const string Command_ShowAddNewcardPropertyName = "Command_ShowAddNewcard";

        /// <summary>
        /// A null value stops either request path with an alert; otherwise its cardId is sent with
        /// the transaction.
        /// </summary>
        CreditCard selectedCard;
        public CreditCard SelectedCard
        {
            get
            {
                return selectedCard;
            }
            set
            {
                selectedCard = value;
            }
        }
        public const string SelectedCardPropertyName = "SelectedCard";


        /// <summary>
        /// Flipped by ExecuteCommandShowAddNewcard and reset to false on every load; the code
        /// writes the backing field and then notifies.
        /// </summary>
        bool isVisible_AddCard = false;
        public bool IsVisible_AddCard
        {
            get
            {
                return isVisible_AddCard;
            }
            set
            {
                isVisible_AddCard = value;
            }
        }
        public const string IsVisible_AddCardPropertyName = "IsVisible_AddCard";


        /// <summary>
        /// Text_OneService, Text_TwoService, Text_TotalService and Text_TimeService form the
        /// read-only summary shown next to the cards; they are filled once at load.
        /// </summary>
        string text_OneService = null;
        public string Text_OneService
        {
            get
            {
                return text_OneService;
            }
            set
            {
                text_OneService = value;
            }
        }
        public const string Text_OneServicePropertyName = "Text_OneService";

        string text_TwoService = null;
        public string Text_TwoService
        {
            get
            {
                return text_TwoService;
            }
            set
            {
                text_TwoService = value;
            }
        }
        public const string Text_TwoServicePropertyName = "Text_TwoService";

        string text_TotalService = null;
        public string Text_TotalService
        {
            get
            {
                return text_TotalService;
            }
            set
            {
                text_TotalService = value;
            }
        }
        public const string Text_TotalServicePropertyName = "Text_TotalService";

        string text_TimeService = null;
        public string Text_TimeService
        {
            get
            {
                return text_TimeService;
            }
            set
            {
                text_TimeService = value;
            }
        }
        public const string Text_TimeServicePropertyName = "Text_TimeService";
        #endregion

        #region METODOS DE LA VISTA
        /// <summary>
        /// Started from the constructor as async void, so the constructor returns before the cards
        /// load, and the catch below shows any failure.
        /// </summary>
        async void Start_LoadDefault()
        {
            try {
                // The loading dialog is hidden at the end of the try block, after the cards and
                // summary are in place.
                Look.Dialogs.ShowLoading();

                // Fetches the cards of the customer held in Look.Globals.IDCUSTOMER, passing 0 as
                // the second argument unchanged.
                OperResult<List<CreditCard>> operResult = await _creditCardsServices.GetAllCreditCards(Look.Globals.IDCUSTOMER, 0);
                Source_ListCards = operResult.data;
                OnPropertyChanged(Source_ListCardsPropertyName);

                // The chained assignment sets all five form fields to the same empty string, and
                // the five notifications below make the bound entries clear.
                Text_UNameCard = Text_NumberCard = Text_ExYear = Text_ExMonth = Text_Cvvt = "";
                OnPropertyChanged(Text_UNameCardPropertyName); OnPropertyChanged(Text_NumberCardPropertyName);
                OnPropertyChanged(Text_ExYearPropertyName); OnPropertyChanged(Text_ExMonthPropertyName);
                OnPropertyChanged(Text_CvvtPropertyName);

                isVisible_AddCard = false;
                OnPropertyChanged(IsVisible_AddCardPropertyName);

                // Only the first two services are summarised even when more are selected. For
                // example, prices 150 and 200 give "$ 350", and times 30 and 45 give "75mins".
                if (_salonServicesSelected.Count > 1)
                {
                    Text_OneService = _salonServicesSelected[0].name;
                    OnPropertyChanged(Text_OneServicePropertyName);

                    Text_TwoService = _salonServicesSelected[1].name;
                    OnPropertyChanged(Text_TwoServicePropertyName);

                    Text_TotalService = "$ " + Convert.ToString(_salonServicesSelected[0].price + _salonServicesSelected[1].price);
                    OnPropertyChanged(Text_TotalServicePropertyName);

                    Text_TimeService = Convert.ToString(_salonServicesSelected[0].executionTime + _salonServicesSelected[1].executionTime) + "mins";
                    OnPropertyChanged(Text_TimeServicePropertyName);
                }
                else
                {
                    // Single-service branch: the second line is blanked, and an empty list throws
                    // here at index 0, so control moves to the catch.
                    Text_OneService = _salonServicesSelected[0].name;
                    OnPropertyChanged(Text_OneServicePropertyName);

                    Text_TwoService = "";
                    OnPropertyChanged(Text_TwoServicePropertyName);

                    Text_TotalService = "$ " + Convert.ToString(_salonServicesSelected[0].price);
                    OnPropertyChanged(Text_TotalServicePropertyName);

                    Text_TimeService = Convert.ToString(_salonServicesSelected[0].executionTime) + "mins";
                    OnPropertyChanged(Text_TimeServicePropertyName);
                }

                Look.Dialogs.HideLoading();
            }
            catch (Exception ex)
            {
                // Any failure in the fetch or the summary lands here and shows the exception
                // message in an alert.
                await Look.Dialogs.AlertAsync("Exception", ex.Message);
            }
        }

        /// <summary>
        /// Mirrors Start_LoadDefault for category services, reading serviceName, priceTotal and
        /// estimatedTime in place of name, price and executionTime.
        /// </summary>
        async void Start_LoadDefaultCateg()
        {
            try {
                Look.Dialogs.ShowLoading();

                OperResult<List<CreditCard>> operResult = await _creditCardsServices.GetAllCreditCards(Look.Globals.IDCUSTOMER, 0);
                Source_ListCards = operResult.data;
                OnPropertyChanged(Source_ListCardsPropertyName);

                Text_UNameCard = Text_NumberCard = Text_ExYear = Text_ExMonth = Text_Cvvt = "";
                OnPropertyChanged(Text_UNameCardPropertyName); OnPropertyChanged(Text_NumberCardPropertyName);
                OnPropertyChanged(Text_ExYearPropertyName); OnPropertyChanged(Text_ExMonthPropertyName);
                OnPropertyChanged(Text_CvvtPropertyName);

                isVisible_AddCard = false;
                OnPropertyChanged(IsVisible_AddCardPropertyName);

                // As in the salon path, only the first two entries are summed, e.g. priceTotal 120
                // and 80 give "$ 200" and estimatedTime 20 and 25 give "45mins".
                if (_categServicesSelected.Count > 1)
                {
                    Text_OneService = _categServicesSelected[0].serviceName;
                    OnPropertyChanged(Text_OneServicePropertyName);

                    Text_TwoService = _categServicesSelected[1].serviceName;
                    OnPropertyChanged(Text_TwoServicePropertyName);

                    Text_TotalService = "$ " + Convert.ToString(_categServicesSelected[0].priceTotal + _categServicesSelected[1].priceTotal);
                    OnPropertyChanged(Text_TotalServicePropertyName);

                    Text_TimeService = Convert.ToString(_categServicesSelected[0].estimatedTime + _categServicesSelected[1].estimatedTime) + "mins";
                    OnPropertyChanged(Text_TimeServicePropertyName);
                }
                else
                {
                    Text_OneService = _categServicesSelected[0].serviceName;
                    OnPropertyChanged(Text_OneServicePropertyName);

                    Text_TwoService = "";
                    OnPropertyChanged(Text_TwoServicePropertyName);

                    Text_TotalService = "$ " + Convert.ToString(_categServicesSelected[0].priceTotal);
                    OnPropertyChanged(Text_TotalServicePropertyName);

                    Text_TimeService = Convert.ToString(_categServicesSelected[0].estimatedTime) + "mins";
                    OnPropertyChanged(Text_TimeServicePropertyName);
                }

                Look.Dialogs.HideLoading();
            }
            catch (Exception ex)
            {
                await Look.Dialogs.AlertAsync("Exception", ex.Message);
            }
        }

        /// <summary>
        /// Toggles the form's visibility on each call. The method awaits nothing, so it completes
        /// synchronously inside the Command.
        /// </summary>
        async Task ExecuteCommandShowAddNewcard()
        {
            if (isVisible_AddCard == false)
            {
                isVisible_AddCard = true;
                OnPropertyChanged(IsVisible_AddCardPropertyName);
            }
            else
            {
                isVisible_AddCard = false;
                OnPropertyChanged(IsVisible_AddCardPropertyName);
            }
        }
        #endregion

        #region METODOS EXTRA
        /// <summary>
        /// Checks run in a fixed order: all five fields must be non-empty, then
        /// CreditCardUtil.isValidCard must accept the number, and only then is the card sent to
        /// RegisterCard.
        /// </summary>
        async Task ExecuteCommand_RegisterCreditCard()
        {
            try
            {
                Look.Dialogs.ShowLoading();

                CreditCardUtil util = new CreditCardUtil();

                if (!String.IsNullOrEmpty(text_UNameCard) && !String.IsNullOrEmpty(text_NumberCard) && !String.IsNullOrEmpty(text_ExYear) && !String.IsNullOrEmpty(text_ExMonth) && !String.IsNullOrEmpty(text_Cvvt))
                {
                    OperResult<bool> operResult = null;

                    if (util.isValidCard(text_NumberCard))
                    {
                        var typeCard = util.GetCardType(text_NumberCard);

                        // expDate puts the year before the month, e.g. year "27" and month "05"
                        // become "27/05"; the card type comes from CreditCardUtil.GetCardType on
                        // the same number.
                        CreditCard newCard = new CreditCard()
                        {
                            customId = Look.Globals.IDCUSTOMER,
                            cardNum = text_NumberCard,
                            expDate = string.Format("{0}/{1}", text_ExYear, text_ExMonth),
                            cvv = text_Cvvt,
                            type = typeCard
                        };

                        operResult = await _creditCardsServices.RegisterCard(newCard);

                        // A codigo of 0 counts as success and reloads the list through
                        // RefreshCreditCards; any other code shows the server's mensaje.
                        if (operResult.codigo == 0)
                        {
                            await RefreshCreditCards();

                            Look.Dialogs.HideLoading();
                        }
                        else
                        {
                            await Look.Dialogs.AlertAsync("Error", operResult.mensaje);
                        }
                    }
                    else
                    {
                        await Look.Dialogs.AlertAsync("El número de la tarjeta no es válido.", "Informacion Erronea");
                    }
                    operResult = null;
                }
                else
                {
                    await Look.Dialogs.AlertAsync("Por favor, ingrese todos los datos solicitados.", "Informacion Incompleta");
                }
                util = null;
            }
            catch (Exception ex)
            {
                await Look.Dialogs.AlertAsync("Exception", ex.Message);
            }
        }

        /// <summary>
        /// Clears the form, then re-fetches the whole card list for the current customer so the new
        /// card appears; it shows its own loading dialog around the fetch.
        /// </summary>
        async Task RefreshCreditCards()
        {
            Look.Dialogs.ShowLoading();

            Text_UNameCard = Text_NumberCard = Text_ExYear = Text_ExMonth = Text_Cvvt = "";
            OnPropertyChanged(Text_UNameCardPropertyName); OnPropertyChanged(Text_NumberCardPropertyName);
            OnPropertyChanged(Text_ExYearPropertyName); OnPropertyChanged(Text_ExMonthPropertyName);
            OnPropertyChanged(Text_CvvtPropertyName);

            OperResult<List<CreditCard>> _lists = await _creditCardsServices.GetAllCreditCards(Look.Globals.IDCUSTOMER, 0);
            Source_ListCards = _lists.data;
            OnPropertyChanged(Source_ListCardsPropertyName);

            Look.Dialogs.HideLoading();         // Hide the Global Dialogs
        }

        /// <summary>
        /// Both checks run, but since a constructor sets only one list, only one request method
        /// runs. The catch hides the loading dialog without an alert, and the request methods catch
        /// their own exceptions first.
        /// </summary>
        public async Task ExecuteCommandServiceRequest()
        {
            try {
                if(_salonServicesSelected != null)
                {
                    await RequestTransactionSalonServices();
                }

                if(_categServicesSelected != null)
                {
                    await RequestTransactionCategServices();
                }
            }
            catch (Exception)
            {
                Look.Dialogs.HideLoading();
            }
        }

        /// <summary>
        /// Salon request flow: require a selected card, read the last known position, join the
        /// service ids, insert the transaction, then poll it every 5 seconds for up to 10 rounds.
        /// </summary>
        public async Task RequestTransactionSalonServices()
        {
            try
            {
                Look.Dialogs.ShowLoadingWithMessage("Solicitando");

                if (selectedCard == null)
                {
                    await Look.Dialogs.AlertAsync("Mensaje", "Por favor, seleccione o agregue una tarjeta de credito.");
                }
                else
                {
                    var locator = CrossGeolocator.Current;
                    // GetLastKnownLocationAsync returns a cached fix rather than starting a new
                    // reading, so this accuracy value has no effect on the position read below.
                    locator.DesiredAccuracy = 100;

                    var position = await locator.GetLastKnownLocationAsync();

                    if (position == null)
                    {
                        // The last known location is null when the device has no cached fix. With
                        // no position to send, nothing is requested.
                        await Look.Dialogs.AlertAsync("Lo Sentimos", "No podemos obtener tu ubicación, por favor asegurate de que tu gps esta activo e intenta de nuevo.");
                        return;
                    }

                    // Ids are joined with a trailing bar and the last character is removed below,
                    // e.g. 4 and 9 give "4|9|" and then "4|9". An empty list makes Remove(-1)
                    // throw, and the catch reports it.
                    string services = "";
                    foreach (SalonService service in _salonServicesSelected){
                        services += (service.idRel + "|");
                    }

                    // The salon path fills salonServices and leaves categoryServices empty; both
                    // the customer's and the salon's coordinates go with the salon token.
                    var transactionData = new
                    {
                        idCustomer = Look.Globals.IDCUSTOMER,
                        idAssociated = 0,
                        idSalon = _salonSel.idSalon,
                        salonServices = services.Remove(services.Length - 1),
                        categoryServices = "",
                        latitude = position.Latitude,
                        longitude = position.Longitude,
                        salonLatitude = _salonSel.latitude,
                        salonLongitude = _salonSel.longitude,
                        cardId = this.selectedCard.cardId,
                        token = _salonSel.token
                    };

                    OperResult<int> transaction = await _transactionServices.InsertTransaction(transactionData);
                    // A data value other than 0 is taken as the new transaction id; 0 is treated
                    // as a failed insert.
                    if (transaction.data != 0)
                    {
                        // repet and intents are captured by the timer lambda and shared across
                        // ticks, so each poll sees the values left by the one before.
                        bool repet = true;
                        int intents = 10;

                        // The timer callback only queues the async poll and returns repet right
                        // away, so the timer stops on the first tick after a poll has set repet to
                        // false, one tick late.
                        Device.StartTimer(TimeSpan.FromSeconds(5), () =>
                        {
                            Device.BeginInvokeOnMainThread(async () =>
                            {
                                if (repet)
                                {
                                    // Each poll fetches the current transaction state by id. A "2"
                                    // shows success and opens the history page, and a "3" shows
                                    // the cancelled alert; both end the polling.
                                    OperResult<Transaction> transactioninfo = await _transactionServices.getTransaction(transaction.data);
                                    if (transactioninfo.data.statusTransaction == "2")
                                    {
                                        repet = false;

                                        await Look.Dialogs.AlertAsync("Exito", "Su servicio ha sido asignado de seguimiento en historial.");
                                        await Navigation.PushModalAsync(new RootPage("Historial"), true);
                                    }

                                    if (transactioninfo.data.statusTransaction == "3")
                                    {
                                        repet = false;

                                        await Look.Dialogs.AlertAsync("Error", "Su servicio ha sido cancelado por el salon intente mas tarde.");
                                    }

                                    // A final status skips the countdown, so no status 7 update
                                    // follows an accepted or cancelled transaction.
                                    if (!repet)
                                        return;
                                    intents = intents - 1;

                                    // Reaching zero after 10 polls without a final status, about
                                    // 50 seconds, sends a status 7 update. It uses
                                    // Look.Globals.POSITION, which this salon path does not set.
                                    if (intents == 0)
                                    {
                                        repet = false;

                                        var transactionCancel = new
                                        {
                                            idTransaction = transaction.data,
                                            idAssociated = 0,
                                            latitude = Look.Globals.POSITION.Latitude,
                                            longitude = Look.Globals.POSITION.Longitude,
                                            rating = 0,
                                            tip = 0,
                                            comments = "",
                                            payment = 0,
                                            status = 7
                                        };

                                        OperResult<bool> operation = await _transactionServices.UpdateTransaction(transactionCancel);
                                        // A codigo of 7 in the reply selects the first alert; any
                                        // other code shows the second one.
                                        if(operation.codigo == 7)
                                        {
                                            await Look.Dialogs.AlertAsync("Exito", "Su servicio ha sido asignado de seguimiento en historial.");
                                        }
                                        else
                                        {
                                            await Look.Dialogs.AlertAsync("Lo sentimos", "Por el momento no hay profesionales de imagen disponibles, intentalo mas tarde");
                                        }
                                    }
                                }
                            });
                            return repet;
                        });
                    }
                    else
                    {
                        await Look.Dialogs.AlertAsync("Error", "Problemas durante la operacion, intente de nuevo.");
                    }
                }
            }
            catch (Exception ex)
            {
                Look.Dialogs.HideLoading();
                await Look.Dialogs.AlertAsync("Exception", ex.Message);
            }
        }

        /// <summary>
        /// Category request flow: like the salon path, but it stores the position globally, sends
        /// category ids, notifies every returned associate and hands off to secondSearchFreelancers
        /// when polling runs out.
        /// </summary>
        public async Task RequestTransactionCategServices()
        {
            try
            {
                Look.Dialogs.ShowLoadingWithMessage("Solicitando");

                if (selectedCard == null)
                {
                    await Look.Dialogs.AlertAsync("Mensaje", "Por favor, seleccione o agregue una tarjeta de credito.");
                }
                else
                {
                    var locator = CrossGeolocator.Current;
                    locator.DesiredAccuracy = 100;

                    var position = await locator.GetLastKnownLocationAsync();

                    if (position == null)
                    {
                        await Look.Dialogs.AlertAsync("Lo Sentimos", "No podemos obtener tu ubicación, por favor asegurate de que tu gps esta activo e intenta de nuevo.");
                        return;
                    }

                    // Stored globally because the request below, secondSearchFreelancers and both
                    // status 7 updates read Look.Globals.POSITION instead of the local position.
                    Look.Globals.POSITION = new Xamarin.Forms.Maps.Position(position.Latitude, position.Longitude);

                    string services = "";
                    foreach (CategoryService service in _categServicesSelected)
                    {
                        services += (service.idCatService + "|");
                    }

                    // The salon fields are sent as zeros and salonServices as empty; the ids are
                    // joined and trimmed the same way as in the salon path, e.g. "3|7".
                    var TransactionRequest = new
                    {
                        idCustomer = Look.Globals.IDCUSTOMER,
                        idAssociated = 0,
                        idSalon = 0,
                        salonServices = "",
                        categoryServices = services.Remove(services.Length - 1),
                        latitude = Look.Globals.POSITION.Latitude,
                        longitude = Look.Globals.POSITION.Longitude,
                        salonLatitude = 0,
                        salonLongitude = 0,
                        cardId = this.selectedCard.cardId,
                        token = 0
                    };

                    // The result carries the new transaction id in data and, in associated, the
                    // associates to notify.
                    TransAssciates transaction = await _transactionServices.InsertTransactionLook(TransactionRequest);
                    if (transaction.data != 0)
                    {
                        // Listado de asociados a los que se les avisara que se generó una busqueda
                        foreach (Associated a in transaction.associated)
                        {
                            var notification = new
                            {
                                token = a.token,
                                message = "Esta es una notificacion de prueba",
                                idTransaction = transaction.data
                            };
                            // Notifications are awaited one at a time; if any throws, the catch
                            // reports it and no polling timer is started.
                            await _transactionServices.SendNotification(notification);
                        }

                        // Three polls per notified associate, e.g. 4 associates give 12 polls,
                        // about 60 seconds. With no associates the budget starts at 0 and the
                        // first poll falls through to the second search.
                        int intents = transaction.associated.Count * 3;
                        bool repet = true;

                        // Temporizador para la búsqueda de Peineros, se actualizará cada 5s para ver si alguna transacción se acepto
                        Device.StartTimer(TimeSpan.FromSeconds(5), () =>
                        {
                            Device.BeginInvokeOnMainThread(async () =>
                            {
                                if (repet)
                                {
                                    OperResult<Transaction> transactioninfo = await _transactionServices.getTransaction(transaction.data);

                                    if (transactioninfo.data.statusTransaction == "2")
                                    {
                                        repet = false;

                                        await Look.Dialogs.AlertAsync("Exito", "Su servicio ha sido asignado de seguimiento en historial.");
                                        await Navigation.PushModalAsync(new RootPage("Historial"), true);
                                    }

                                    if (transactioninfo.data.statusTransaction == "3")
                                    {
                                        repet = false;

                                        await Look.Dialogs.AlertAsync("Error", "Su servicio ha sido cancelado por el salon intente mas tarde.");
                                    }

                                    if (!repet)
                                        return;
                                    intents = intents - 1;

                                    // The <= test also covers a budget that starts at 0, which an
                                    // == 0 test would step past into negative values.
                                    if (intents <= 0)
                                    {
                                        repet = false;

                                        // Setting repet first lets this timer stop while the
                                        // second search starts its own timer and budget.
                                        await secondSearchFreelancers(transaction);
                                    }
                                }
                            });
                            return repet;
                        });
                    }
                    else
                    {
                        await Look.Dialogs.AlertAsync("Error", "Problemas durante la operacion, intente de nuevo.");
                    }
                }
            }
            catch (Exception ex)
            {
                Look.Dialogs.HideLoading();
                await Look.Dialogs.AlertAsync("Exception", ex.Message);
            }
        }

        /// <summary>
        /// Second round: asks the associate services for other associates near
        /// Look.Globals.POSITION for this transaction, notifies them and polls again. With none
        /// found, it sends the status 7 update at once.
        /// </summary>
        public async Task secondSearchFreelancers(TransAssciates transaction)
        {
            var othersRequest = new
            {
                latitude = Look.Globals.POSITION.Latitude,
                longitude = Look.Globals.POSITION.Longitude,
                idTransaction = transaction.data
            };

            // Sends only the global position and the transaction id; the returned data list
            // decides which branch runs.
            OperResult<List<Associated>> resultFreelancers = await _associateServices.GetOthersAssociates(othersRequest);

            if (resultFreelancers.data.Count > 0)
            {
                foreach (Associated a in resultFreelancers.data)
                {
                    var notification = new
                    {
                        token = a.token,
                        message = "Esta es una notificacion de prueba",
                        idTransaction = transaction.data
                    };
                    // Each notification carries the same transaction id as the first round, so an
                    // accepting associate updates the same transaction that the timer below polls.
                    await _transactionServices.SendNotification(notification);
                }

                // The budget comes from the associates found here: 3 of them give 9 polls, about
                // 45 seconds, however many the first round notified.
                int intents = resultFreelancers.data.Count * 3;
                bool repet = true;

                Device.StartTimer(TimeSpan.FromSeconds(5), () =>
                {
                    Device.BeginInvokeOnMainThread(async () =>
                    {
                        if (repet)
                        {
                            OperResult<Transaction> transactioninfo = await _transactionServices.getTransaction(transaction.data);
                            if (transactioninfo.data.statusTransaction == "2")
                            {
                                repet = false;

                                await Look.Dialogs.AlertAsync("Exito", "Su servicio ha sido asignado de seguimiento en historial.");
                                await Navigation.PushModalAsync(new RootPage("Historial"), true);
                            }

                            if (transactioninfo.data.statusTransaction == "3")
                            {
                                repet = false;

                                await Look.Dialogs.AlertAsync("Error", "Su servicio ha sido cancelado por el salon intente mas tarde.");
                            }

                            if (!repet)
                                return;
                            // The budget is counted down only on polls that found no final status;
                            // a "2" or "3" returns above first.
                            intents = intents - 1;

                            // Running out here ends the search for good: the status 7 update is
                            // sent, and no further round follows.
                            if (intents <= 0)
                            {
                                repet = false;

                                var transactionCancel = new
                                {
                                    idTransaction = transaction.data,
                                    idAssociated = 0,
                                    latitude = Look.Globals.POSITION.Latitude,
                                    longitude = Look.Globals.POSITION.Longitude,
                                    rating = 0,
                                    tip = 0,
                                    comments = "",
                                    payment = 0,
                                    status = 7
                                };

                                // Same status 7 update and reply check as in the salon path, with
                                // the position stored by RequestTransactionCategServices.
                                OperResult<bool> operation = await _transactionServices.UpdateTransaction(transactionCancel);
                                if (operation.codigo == 7)
                                {
                                    await Look.Dialogs.AlertAsync("Exito", "Su servicio ha sido asignado de seguimiento en historial.");
                                }
                                else
                                {
                                    await Look.Dialogs.AlertAsync("Lo sentimos", "Por el momento no hay profesionales de imagen disponibles, intentalo mas tarde");
                                }
                            }
                        }
                    });
                    return repet;
                });
            }
            else
            {
                // With no further associates there is nothing to poll for, so the same status 7
                // update is sent immediately.
                var transactionCancel = new
                {
                    idTransaction = transaction.data,
                    idAssociated = 0,
                    latitude = Look.Globals.POSITION.Latitude,
                    longitude = Look.Globals.POSITION.Longitude,
                    rating = 0,
                    tip = 0,
                    comments = "",
                    payment = 0,
                    status = 7
                };

                OperResult<bool> operation = await _transactionServices.UpdateTransaction(transactionCancel);
                // As above, a reply codigo of 7 selects the first alert and any other code selects
                // the second.
                if (operation.codigo == 7)
                {
                    await Look.Dialogs.AlertAsync("Exito", "Su servicio ha sido asignado de seguimiento en historial.");
                }
                else
                {
                    await Look.Dialogs.AlertAsync("Lo sentimos", "Por el momento no hay profesionales de imagen disponibles, intentalo mas tarde");
                }
            }
        }
        #endregion
    }
}
