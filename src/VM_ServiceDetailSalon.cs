/*
 * Drives a detail screen for one service booking (a HistoricItem) and the actions a provider can
 * take on it. The constructor stores the item and calls Start_LoadDefault, which fills the display
 * fields, picks which panels are visible from the booking's status code and caches the customer in
 * _customerSel. The start, finish and cancel commands each send UpdateTransaction with a new
 * status code (3, 4 or 8), show the outcome in an alert and, on success, open the history screen
 * modally. The call and cancel actions read _customerSel, so they depend on that loading step
 * having reached the customer. Setting a search text longer than one character reloads the
 * associated's whole history into the list.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Maps;

namespace MeldeTia
{
	public class VM_ServiceDetailSalon : INotifyPropertyChanged
	{
		#region Variables
		/// <summary>
		/// Used to push the qualification page and the modal history page once an action succeeds.
		/// </summary>
		Xamarin.Forms.INavigation Navigation;
		private readonly IUserServices _userServices;
		/// <summary>
		/// Supplies the associated's history when the search text triggers a refresh.
		/// </summary>
		private readonly IServServices _servServices;
		/// <summary>
		/// Sends every status change (start, finish, cancel) and the cancellation SMS.
		/// </summary>
		private readonly ITransaction _transServices;

		/// <summary>
		/// The booking shown on this screen; every command reads its ids, coordinates and
		/// qualification from here.
		/// </summary>
		private HistoricItem _serviceSel;
		private Associated _associated;
		/// <summary>
		/// Set from _serviceSel.Customer during loading; stays null if loading throws before that
		/// point.
		/// </summary>
		private User _customerSel;
		/// <summary>
		/// Built by joining service names with newlines; starts as null so a booking with no
		/// services leaves it null.
		/// </summary>
		private string _nameServices;
		#endregion

		#region Set/Get
		public event PropertyChangedEventHandler PropertyChanged;
		/// <summary>
		/// Raises PropertyChanged only when a handler is attached. The loader and refresh call it
		/// by hand after writing backing fields, because most property setters here do not raise
		/// it.
		/// </summary>
		public void OnPropertyChanged(string propertyName)
		{
			if (PropertyChanged != null)
			{
				PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
			}
		}

		/// <summary>
		/// Creates its own service instances rather than receiving them, then loads all display
		/// state at once.
		/// </summary>
		public VM_ServiceDetailSalon(Xamarin.Forms.INavigation navigation, HistoricItem item)
		{
			_serviceSel = item;
			_servServices = new ServServices();
			_transServices = new TransactionServices();

			Navigation = navigation;
			Start_LoadDefault();

		}



		#region wildcard
		string text_WildCard;
		public const string Text_WildCardPropertyName = "Text_WildCard";
		public string Text_WildCard
		{
			// Storing a value longer than one character starts a history refresh; a one-character
			// or empty value only stores it.
			set
			{
				text_WildCard = value;
				if (text_WildCard.Length > 1)
				{
					// The returned Task is not awaited, so the setter returns before the refresh
					// finishes and any alert comes later.
					ExecuteCommandRefresh();
				}
			}
			get
			{
				return text_WildCard;
			}
		}
		#endregion
		#region Start_Service
		Command start_Service;
		public const string Start_ServicePropertyName = "Start_Service";
		public Command Start_Service
		{
			get
			{
				// Created on first read and cached, so bindings always get the same Command
				// instance; the other commands follow the same pattern.
				return start_Service ?? (start_Service = new Command(async () =>
				{
					await ExecuteStartService();
				}));
			}
		}
		#endregion
		#region text_Status
		string text_Status;
		public const string Text_StatusPropertyName = "Text_Status";
		public string Text_Status
		{
			// Like the other plain properties here, the setter only stores the value and raises no
			// change event; code that changes it must call OnPropertyChanged itself.
			set
			{
				text_Status = value;
			}
			get
			{
				return text_Status;
			}
		}
		#endregion
		#region source_ListServices
		List<HistoricItem> source_ListServices;
		public const string Source_ListServicesPropertyName = "Source_ListServices";
		public List<HistoricItem> Source_ListServices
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
		#endregion
		#region source_ImgAss
		ImageSource source_ImgAss;
		public const string Source_ImgAssPropertyName = "Source_ImgAss";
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
		#endregion
		#region text_NameAss
		string text_NameAss;
		public const string Text_NameAssPropertyName = "Text_NameAss";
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
		#endregion
		#region text_Address
		string text_Address;
		public const string Text_AddressPropertyName = "Text_Address";
		public string Text_Address
		{
			set
			{
				text_Address = value;
			}
			get
			{
				return text_Address;
			}
		}
		#endregion
		#region text_Execution
		string text_Execution;
		public const string Text_ExecutionPropertyName = "Text_Execution";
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
		#endregion
		#region text_Arrived
		string text_Arrived;
		public const string Text_ArrivedPropertyName = "Text_Arrived";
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
		#endregion
		#region isVisible_Options
		bool isVisible_Options;
		public const string IsVisible_OptionsPropertyName = "IsVisible_Options";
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
		#endregion
		#region Command_CallNumber
		Command command_CallNumber;
		public const string Command_CallNumberPropertyName = "Command_CallNumber";
		public Command Command_CallNumber
		{
			get
			{
				return command_CallNumber ?? (command_CallNumber = new Command(async () => await ExecuteCommand_CallNumber()));
			}
		}

		#endregion
		#region Command_GoCalif
		Command command_GoCalif;
		public const string Command_GoCalifPropertyName = "Command_GoCalif";
		public Command Command_GoCalif
		{
			get
			{
				return command_GoCalif ?? (command_GoCalif = new Command(async () => await ExecuteCommandGoCalif()));
			}
		}

		#endregion
		#region isVisible_Calif
		bool isVisible_Calif;
		public const string IsVisible_CalifPropertyName = "IsVisible_Calif";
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
		#endregion
		#region isVisible_Options_fin
		bool isVisible_OptionsFin;
		public const string IsVisible_OptionsFinPropertyName= "IsVisible_OptionsFin";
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
		#endregion
		#region isVisible_SeparatorC
		bool isVisible_SeparatorC;
		public const string IsVisible_SeparatorCPropertyName = "IsVisible_SeparatorC";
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
		#endregion
		#region Finalizar_Service
		Command finalizar_Service;
		public const string Finalizar_ServicePropertyName = "Finalizar_Service";
		public Command Finalizar_Service
		{
			get
			{
				return finalizar_Service ?? (finalizar_Service = new Command(async () =>
				{
					await ExecuteFinalizarService();
				}));
			}
		}
		#endregion
		#region Cancel_Service
		Command cancel_Service;
		public const string Cancel_ServicePropertyName = "Cancel_Service";
		public Command Cancel_Service
		{
			get
			{
				return cancel_Service ?? (cancel_Service = new Command(async () =>
				{
					await ExecuteCancelService();
				}));
			}
		}
		#endregion

		#region text_Services
		string text_Services;
		public const string Text_ServicesPropertyName = "Text_Services";
		public string Text_Services
		{
			set
			{
				text_Services = value;
			}
			get
			{
				return text_Services;
			}
		}
		#endregion

		#region isVisibleMap
		bool isVisible_Map;
		public const string IsVisible_MapPropertyName = "IsVisible_Map";
		public bool IsVisible_Map
		{
			set
			{
				isVisible_Map = value;
			}
			get
			{
				return isVisible_Map;
			}
		}
		#endregion
		#region isVisibleAddress
		bool isVisible_Address;
		public const string IsVisible_AddressPropertyName = "IsVisible_Address";
		public bool IsVisible_Address
		{
			set
			{
				isVisible_Address = value;
			}
			get
			{
				return isVisible_Address;
			}
		}
		#endregion
		#region Command_Route
		Command command_Route;
		public const string Command_RoutePropertyName = "Command_Route";
		public Command Command_Route
		{
			get
			{
				return command_Route ?? (command_Route = new Command(async () => await ExecuteCommandRoute()));
			}
		}
		#endregion
		#endregion

		#region Start/Load
		/// <summary>
		/// This is async void with no await, so it runs to completion inside the constructor. An
		/// exception stops it at that step, leaves every later field unset, and is shown in an
		/// alert.
		/// </summary>
		private async void Start_LoadDefault()
		{
			try
			{


				// Example: services "Corte" and "Tinte" give "Corte\nTinte\n" here, trimmed to
				// "Corte\nTinte" below.
				foreach (ServiceHistoric item in _serviceSel.ServiceHistoric)
					_nameServices = _nameServices + item.name + "\n";
				// Strips the final newline. With no services the string is still null here and
				// stays null.
				_nameServices = _nameServices?.Remove(_nameServices.Length - 1);
				text_Services = _nameServices;
				text_Address = _serviceSel.Historic.alternAddress;
				OnPropertyChanged(Text_AddressPropertyName);

				// Status codes arrive as strings. A code outside "1" to "9" matches no case, so
				// text_Status stays null and every visibility flag keeps its default of false.
				switch (_serviceSel.Historic.status)
				{
					// Only statuses 1 and 2 show the Options panel; status 1 hides the separator
					// while status 2 shows it.
					case "1": //Creada
						text_Status = "No Asignado";
						OnPropertyChanged(Text_StatusPropertyName);

						isVisible_Options = true;
						OnPropertyChanged(IsVisible_OptionsPropertyName);

						isVisible_Calif = false;
						isVisible_SeparatorC = false;
						OnPropertyChanged(IsVisible_CalifPropertyName);
						OnPropertyChanged(IsVisible_SeparatorCPropertyName);

						isVisible_OptionsFin = false;
						OnPropertyChanged(IsVisible_OptionsFinPropertyName);

						isVisible_Map = true;
						OnPropertyChanged(IsVisible_MapPropertyName);

						isVisible_Address = true;
						OnPropertyChanged(IsVisible_AddressPropertyName);
						break;
					case "2": //Asiganda
						text_Status = "Asignado";
						OnPropertyChanged(Text_StatusPropertyName);

						isVisible_Options = true;
						isVisible_OptionsFin = false;
						isVisible_Calif = false;
						isVisible_SeparatorC = true;
						OnPropertyChanged(IsVisible_OptionsPropertyName);
						OnPropertyChanged(IsVisible_OptionsFinPropertyName);
						OnPropertyChanged(IsVisible_CalifPropertyName);
						OnPropertyChanged(IsVisible_SeparatorCPropertyName);

						isVisible_Map = true;
						OnPropertyChanged(IsVisible_MapPropertyName);

						isVisible_Address = true;
						OnPropertyChanged(IsVisible_AddressPropertyName);
						break;
					// A started booking swaps Options for the finishing options (OptionsFin), and
					// the map and address stay visible.
					case "3": //iniciada
						text_Status = "Iniciado";
						OnPropertyChanged(Text_StatusPropertyName);

						isVisible_Options = false;
						isVisible_OptionsFin = true;
						isVisible_Calif = false;
						isVisible_SeparatorC = false;
						OnPropertyChanged(IsVisible_OptionsPropertyName);
						OnPropertyChanged(IsVisible_OptionsFinPropertyName);
						OnPropertyChanged(IsVisible_CalifPropertyName);
						OnPropertyChanged(IsVisible_SeparatorCPropertyName);

						isVisible_Map = true;
						OnPropertyChanged(IsVisible_MapPropertyName);

						isVisible_Address = true;
						OnPropertyChanged(IsVisible_AddressPropertyName);
						break;
					// Statuses 4 to 9 are end states: every action panel, the map and the address
					// are hidden. IsVisible_Calif is false in every case of this switch.
					case "4": //Finalizada
						text_Status = "Finalizado";
						OnPropertyChanged(Text_StatusPropertyName);

						isVisible_Options = false;
						isVisible_OptionsFin = false;
						isVisible_Calif = false;
						isVisible_SeparatorC = false;
						OnPropertyChanged(IsVisible_OptionsPropertyName);
						OnPropertyChanged(IsVisible_OptionsFinPropertyName);
						OnPropertyChanged(IsVisible_CalifPropertyName);
						OnPropertyChanged(IsVisible_SeparatorCPropertyName);

						isVisible_Map = false;
						OnPropertyChanged(IsVisible_MapPropertyName);

						isVisible_Address = false;
						OnPropertyChanged(IsVisible_AddressPropertyName);
						break;
					case "5": //Cancelada por cliente en tiempo
						text_Status = "Cancelado por el cliente en tiempo";
						OnPropertyChanged(Text_StatusPropertyName);

						isVisible_Options = false;
						isVisible_OptionsFin = false;
						isVisible_Calif = false;
						isVisible_SeparatorC = false;
						OnPropertyChanged(IsVisible_OptionsPropertyName);
						OnPropertyChanged(IsVisible_OptionsFinPropertyName);
						OnPropertyChanged(IsVisible_CalifPropertyName);
						OnPropertyChanged(IsVisible_SeparatorCPropertyName);

						isVisible_Map = false;
						OnPropertyChanged(IsVisible_MapPropertyName);

						isVisible_Address = false;
						OnPropertyChanged(IsVisible_AddressPropertyName);
						break;
					case "6": //Cobro Rechazado
						text_Status = "Pago Rechazado";
						OnPropertyChanged(Text_StatusPropertyName);

						isVisible_Options = false;
						isVisible_OptionsFin = false;
						isVisible_Calif = false;
						isVisible_SeparatorC = false;
						OnPropertyChanged(IsVisible_OptionsPropertyName);
						OnPropertyChanged(IsVisible_OptionsFinPropertyName);
						OnPropertyChanged(IsVisible_CalifPropertyName);
						OnPropertyChanged(IsVisible_SeparatorCPropertyName);

						isVisible_Map = false;
						OnPropertyChanged(IsVisible_MapPropertyName);

						isVisible_Address = false;
						OnPropertyChanged(IsVisible_AddressPropertyName);
						break;
					case "7":
						//No aceptada
						text_Status = "No Aceptado";
						OnPropertyChanged(Text_StatusPropertyName);

						isVisible_Options = false;
						isVisible_OptionsFin = false;
						isVisible_Calif = false;
						isVisible_SeparatorC = false;
						OnPropertyChanged(IsVisible_OptionsPropertyName);
						OnPropertyChanged(IsVisible_OptionsFinPropertyName);
						OnPropertyChanged(IsVisible_CalifPropertyName);
						OnPropertyChanged(IsVisible_SeparatorCPropertyName);

						isVisible_Map = false;
						OnPropertyChanged(IsVisible_MapPropertyName);

						isVisible_Address = false;
						OnPropertyChanged(IsVisible_AddressPropertyName);
						break;
					case "8":
						//Cancelado por asociado
						text_Status = "Cancelado por asociado";
						OnPropertyChanged(Text_StatusPropertyName);

						isVisible_Options = false;
						isVisible_OptionsFin = false;
						isVisible_Calif = false;
						isVisible_SeparatorC = false;
						OnPropertyChanged(IsVisible_OptionsPropertyName);
						OnPropertyChanged(IsVisible_OptionsFinPropertyName);
						OnPropertyChanged(IsVisible_CalifPropertyName);
						OnPropertyChanged(IsVisible_SeparatorCPropertyName);

						isVisible_Map = false;
						OnPropertyChanged(IsVisible_MapPropertyName);

						isVisible_Address = false;
						OnPropertyChanged(IsVisible_AddressPropertyName);
						break;
					case "9":
						//Cancelado por el cliente fuera de tiempo
						text_Status = "Cancelado por el cliente fuera de tiempo";
						OnPropertyChanged(Text_StatusPropertyName);

						isVisible_Options = false;
						isVisible_OptionsFin = false;
						isVisible_Calif = false;
						isVisible_SeparatorC = false;
						OnPropertyChanged(IsVisible_OptionsPropertyName);
						OnPropertyChanged(IsVisible_OptionsFinPropertyName);
						OnPropertyChanged(IsVisible_CalifPropertyName);
						OnPropertyChanged(IsVisible_SeparatorCPropertyName);

						isVisible_Map = false;
						OnPropertyChanged(IsVisible_MapPropertyName);

						isVisible_Address = false;
						OnPropertyChanged(IsVisible_AddressPropertyName);
						break;
				}

				// The list gets only the booking itself, so it shows this one item until a search
				// refresh replaces it with the full history.
				List<HistoricItem> _listServ = new List<HistoricItem>();
				_listServ.Add(_serviceSel);
				this.source_ListServices = _listServ;
				OnPropertyChanged(Source_ListServicesPropertyName);

				// Caches the customer for the call and cancel-SMS actions; a null Customer throws
				// on the next line and stops loading there.
				_customerSel = _serviceSel.Customer;
				source_ImgAss = _customerSel.photoURI;
				OnPropertyChanged(Source_ImgAssPropertyName);

				text_NameAss = string.Format("{0} {1}", _customerSel.name, _customerSel.lastname);
				OnPropertyChanged(Text_NameAssPropertyName);

				// Sums each service's executionTime, e.g. 30 and 45 give "75 mins".
				int _totalTime = 0;
				foreach (ServiceHistoric item in _serviceSel.ServiceHistoric)
					_totalTime = _totalTime + item.executionTime;
				text_Execution = string.Format("{0} mins", _totalTime);
				OnPropertyChanged(Text_ExecutionPropertyName);

				// Estimates arrival at 15 minutes per kilometre from the device position in
				// Look.Globals.POSITION to the booking coordinates. Example: 2.1 km gives 31.5,
				// which Convert.ToInt32 rounds to the even 32, shown as "32 mins".
				int arrivalMinutes = Convert.ToInt32(DistanceTo(Look.Globals.POSITION.Latitude, Look.Globals.POSITION.Longitude, _serviceSel.Historic.latitude_c, _serviceSel.Historic.longitude_c, 'K') * 15);
				text_Arrived = string.Format("{0} mins", arrivalMinutes);
				OnPropertyChanged(Text_ArrivedPropertyName);
			}
			catch (Exception ex)
			{
				await Look.Dialogs.AlertAsync("Exception", ex.Message);
			}
		}
		#endregion

		/// <summary>
		/// Great-circle distance by the spherical law of cosines: degrees become radians, the
		/// central angle is found with Acos, converted back to degrees, then to statute miles at 60
		/// nautical miles per degree times 1.1515. Example: two points one degree of latitude apart
		/// on one meridian give 69.09 miles, or about 111.19 km with 'K'.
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
			// For identical or nearly identical points, rounding can push the cosine just above 1,
			// so it is held at 1, where Math.Acos gives 0.
			dist = Math.Acos(Math.Min(dist, 1));
			dist = dist * 180 / Math.PI;
			dist = dist * 60 * 1.1515;

			// A unit other than 'K', 'N' or 'M' falls through and returns statute miles.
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



		#region Commands
		/// <summary>
		/// Status 3 is the code the loader shows as "Iniciado".
		/// </summary>
		private async Task ExecuteStartService()
		{
			try
			{
				await UpdateServiceselected(3);
			}
			catch (Exception ex)
			{
				await Look.Dialogs.AlertAsync("Exception", ex.Message);
			}
		}

		/// <summary>
		/// Status 4 is the code the loader shows as "Finalizado".
		/// </summary>
		private async Task ExecuteFinalizarService()
		{
			try
			{
				await UpdateServiceselectedToEnd(4);
			}
			catch (Exception ex)
			{
				await Look.Dialogs.AlertAsync("Exception", ex.Message);
			}
		}

		private async Task ExecuteCancelService()
		{
			// Shown before the try so the single HideLoading at the end covers the error and
			// exception paths; on success it is hidden earlier, before the alert.
			Look.Dialogs.ShowLoadingWithMessage("Cancelando..");
			try
			{
				// Status 8 is the "Cancelado por asociado" code. The SMS to the customer is sent
				// only when codigo is 0. Any other codigo is shown as a failed operation.
				OperResult<bool> responseTransaction = await _transServices.UpdateTransaction(new
				{
					idTransaction = _serviceSel.Historic.idTransaction,
					idAssociated = _serviceSel.Historic.idAssociated, 
					latitude = Look.Globals.POSITION.Latitude, 
					longitude = Look.Globals.POSITION.Longitude, 
					latitude_a = _serviceSel.Associated.latitude, 
					longitude_a = _serviceSel.Associated.longitude, 
					comment = "", 
					qualification = _serviceSel.Historic.qualification, 
					status = 8
				});

				if (responseTransaction.codigo == 0)
				{
					// The SMS result is not checked, and a null customer phone is sent as an empty
					// string. The success alert and navigation follow whatever SendSMS returns,
					// unless it throws.
					await _transServices.SendSMS(new { message = "Tu servicio ha sido cancelado, por favor solicítalo de nuevo.", phone = _customerSel.phone ?? "" });

					Look.Dialogs.HideLoading();
					await Look.Dialogs.AlertAsync("Éxito", "El servicio se ha cancelado exitosamente.");
					// Opens the history screen modally on top of the current stack instead of
					// popping back.
					await Navigation.PushModalAsync(new RootPage("Historial", false));
				}
				else
					await Look.Dialogs.AlertAsync("Error", "Problemas durante la operacion, intentelo de nuevo.");
			}
			catch (Exception ex)
			{
				await Look.Dialogs.AlertAsync("Exception", ex.Message);
			}
			Look.Dialogs.HideLoading();	
		}

		private async Task ExecuteCommandGoCalif() //Go Califcation
		{
			try
			{

				// Pushes the qualification page for this booking onto the normal navigation stack,
				// not modally.
				await Navigation.PushAsync(new Page_Qualification(_serviceSel));

			}
			catch (Exception ex)
			{
				await Look.Dialogs.AlertAsync("Exception", ex.Message);
			}
		}

		private async Task ExecuteCommand_CallNumber()
		{
			try
			{
				// Resolves the platform's ICallingServices through DependencyService; relies on
				// _customerSel having been set during loading.
				await DependencyService.Get<ICallingServices>().CallingNumber(_customerSel.phone);
			}
			catch (Exception ex)
			{
				await Look.Dialogs.AlertAsync("Exception", ex.Message);
			}
		}

		/// <summary>
		/// Sends the status change with the device's current position and the associated's stored
		/// coordinates, keeping the existing qualification and an empty comment. Result codes 0, 1,
		/// 2 and 6 each get their own message and any other code a generic one; only code 0
		/// navigates away. Every branch hides the loading indicator before its alert.
		/// </summary>
		private async Task UpdateServiceselected(int status)
		{
			try {
				Look.Dialogs.ShowLoadingWithMessage ("Iniciando..");
				OperResult<bool> responseTransaction = await _transServices.UpdateTransaction(new
				{
					idTransaction = _serviceSel.Historic.idTransaction,
					idAssociated = _serviceSel.Historic.idAssociated,
					latitude = Look.Globals.POSITION.Latitude,
					longitude = Look.Globals.POSITION.Longitude,
					latitude_a = _serviceSel.Associated.latitude,
					longitude_a = _serviceSel.Associated.longitude,
					comment = "",
					qualification = _serviceSel.Historic.qualification,
					status = status
				});

				if (responseTransaction.codigo == 0) {

					Look.Dialogs.HideLoading ();
					await Look.Dialogs.AlertAsync ("Exito", "El servicio se ha iniciado exitosamente.");
					await Navigation.PushModalAsync (new RootPage ("Historial", false));

				} else if (responseTransaction.codigo == 1) {
					Look.Dialogs.HideLoading ();
					await Look.Dialogs.AlertAsync ("Error", "Lo datos del cliente son incorrectos");

				} else if (responseTransaction.codigo == 2) {
					Look.Dialogs.HideLoading ();
					await Look.Dialogs.AlertAsync ("Mensaje", "Pendiente de cobro");
				} else if (responseTransaction.codigo == 6) {
					Look.Dialogs.HideLoading ();
					await Look.Dialogs.AlertAsync ("Error", "Cobro rechazado, intentelo de nuevo.");
				} else {
					Look.Dialogs.HideLoading ();
					await Look.Dialogs.AlertAsync ("Error", "Problemas al iniciar, intentelo de nuevo.");
				}

			}catch (Exception ex) {
				await Look.Dialogs.AlertAsync ("Exception", ex.Message);
			}
		}

		/// <summary>
		/// Same request as UpdateServiceselected, but only code 0 counts as success; every other
		/// code gets one generic error message.
		/// </summary>
		private async Task UpdateServiceselectedToEnd(int status)
		{
			try 
			{
				Look.Dialogs.ShowLoadingWithMessage ("Finalizando..");
				OperResult<bool> responseTransaction = await _transServices.UpdateTransaction(new
				{
					idTransaction = _serviceSel.Historic.idTransaction,
					idAssociated = _serviceSel.Historic.idAssociated,
					latitude = Look.Globals.POSITION.Latitude,
					longitude = Look.Globals.POSITION.Longitude,
					latitude_a = _serviceSel.Associated.latitude,
					longitude_a = _serviceSel.Associated.longitude,
					comment = "",
					qualification = _serviceSel.Historic.qualification,
					status = status
				});

				if (responseTransaction.codigo == 0)
				{
					Look.Dialogs.HideLoading ();
					await Look.Dialogs.AlertAsync ("Exito", "El servicio se ha finalizo correctamente.");
					await Navigation.PushModalAsync (new RootPage ("Historial", false));
				}
				else
				{
					Look.Dialogs.HideLoading ();
					await Look.Dialogs.AlertAsync ("Error", "Problemas durante la operacion, intentelo de nuevo.");
				}
			}
			catch (Exception ex)
			{
				await Look.Dialogs.AlertAsync("Exception", ex.Message);
			}
		}

		/// <summary>
		/// Runs only for users whose type is not Peluquero; for a Peluquero the search text is
		/// stored and nothing reloads.
		/// </summary>
		private async Task ExecuteCommandRefresh()
		{
			try
			{
				if (Look.Globals.USRTYPE != (int)Persistents.Type_User.Peluquero)
				{
					Look.Dialogs.ShowLoading();
					// Replaces the single-item list with the full history of the associated in
					// Look.Globals.IDASSOCIATED.
					OperResult<List<HistoricItem>> result2 = await _servServices.GetHistory(Look.Globals.IDASSOCIATED);
					source_ListServices = result2.data;
					OnPropertyChanged(Source_ListServicesPropertyName);
					// Clears the search through the backing field and raises the event so the view
					// empties its entry; going through the property setter would repeat its length
					// check.
					text_WildCard = "";
					OnPropertyChanged(Text_WildCardPropertyName);
					// Resets the global HISTFROMSERVICE flag once the history has been reloaded
					// here.
					Look.Globals.HISTFROMSERVICE = false;
					Look.Dialogs.HideLoading();
				}
			}
			catch (Exception ex)
			{
				await Look.Dialogs.AlertAsync("Exception", ex.Message);
			}
		}

		private async Task ExecuteCommandRoute()
		{
			try 
			{
				// Stays empty on platforms other than iOS and Android; new Uri("") then throws and
				// the exception is shown in the alert.
				string diag = "";
				Device.OnPlatform (iOS: () => {
					// Both platforms build the same maps query from the booking's latitude_c and
					// longitude_c, the same point used for the arrival estimate.
					diag = string.Format ("http://maps.google.com/maps?q=loc:{0},{1}", _serviceSel.Historic.latitude_c, _serviceSel.Historic.longitude_c);
				}, Android: () => {
					diag = string.Format ("http://maps.google.com/maps?q=loc:{0},{1}", _serviceSel.Historic.latitude_c, _serviceSel.Historic.longitude_c);
				});
				// Hands the link to the platform, which opens it in the maps app or browser.
				Device.OpenUri (new Uri (diag));
			} 
			catch (Exception ex) 
			{
				await Look.Dialogs.AlertAsync ("Exception", ex.Message);
			}
		}
		#endregion

	}
}
