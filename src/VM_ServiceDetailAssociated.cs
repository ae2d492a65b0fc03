/*
 * View model for the detail screen of one HistoricItem. The constructor stores the item, creates
 * the transaction and service clients, and runs Start_LoadDefault, which fills the display fields
 * and sets the visibility flags from the item's status code. Commands are created on first read.
 * Start, finish and cancel send the same payload to UpdateTransaction with status 3, 4 or 8, and
 * on codigo 0 open RootPage("Historial") modally. Other commands call the customer, open a map
 * location or push the qualification page. _serviceSel and _customerSel are the shared state;
 * _customerSel is set only by Start_LoadDefault, which every command that reads it relies on.
 */
namespace MeldeTia
{
	using System;
	using System.Collections.Generic;
	using System.ComponentModel;
	using System.Threading.Tasks;
	using Acr.UserDialogs;
	using Plugin.Geolocator;
	using Plugin.Geolocator.Abstractions;
	using Plugin.Vibrate;
	using Xamarin.Forms;
	using Xamarin.Forms.Maps;

	public class VM_ServiceDetailAssociated : INotifyPropertyChanged
	{
		//----------------------------------------------------------------------
		//Events
		//----------------------------------------------------------------------

		#region Events

		//----------------------------------------------------------------------
		//INPC Support
		//----------------------------------------------------------------------

		public event PropertyChangedEventHandler PropertyChanged;

		/// <summary>
		/// Raises PropertyChanged for the given name. None of the property setters here call it, so
		/// code that writes a backing field must call it afterwards for a binding to see the
		/// change.
		/// </summary>
		public void OnPropertyChanged(string propertyName)
		{
			// With no subscribers the event field is null, and invoking it then would throw.
			if (PropertyChanged != null)
			{
				PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
			}
		}
		#endregion

		#region Constructors
		INavigation Navigation;
		readonly IUserServices _userServices;
		readonly IServServices _servServices;
		readonly ITransaction _transServices;
		/// <summary>
		/// The item passed to the constructor; every command reads its Historic ids, status and
		/// coordinates from here.
		/// </summary>
		HistoricItem _serviceSel;
		Associated _associated;
		/// <summary>
		/// Set from _serviceSel.Customer in Start_LoadDefault; the cancel SMS, the call command and
		/// the refresh check read its phone and idCustom.
		/// </summary>
		User _customerSel;
		/// <summary>
		/// Starts null. In C#, concatenating null with a string treats null as empty, so the first
		/// += gives "name\n".
		/// </summary>
		string _nameServices;

		/// <summary>
		/// The try body of Start_LoadDefault contains no await, so all display fields are filled
		/// before the constructor returns. Only a failing step reaches the awaited alert.
		/// </summary>
		public VM_ServiceDetailAssociated(INavigation navigation, HistoricItem item)
		{
			this._serviceSel = item;

			this._servServices = new ServServices();
			this._transServices = new TransactionServices();

			this.Navigation = navigation;
			Start_LoadDefault();
		}
		#endregion

		#region text WildCard
		/// <summary>
		/// Fills every display field from _serviceSel. A failure part way through leaves the
		/// fields after that point unset and is shown in an alert.
		/// </summary>
		async void Start_LoadDefault()
		{
			try
			{
				// Joins every service name, each followed by a newline, for the multi-line
				// Text_Services label.
				foreach (var item in  this._serviceSel.ServiceHistoric)
				{
					this._nameServices += item.name + "\n";
				}

				// Drops the trailing "\n" the loop adds after the last name, e.g. "Corte\nTinte\n"
				// becomes "Corte\nTinte". With an empty ServiceHistoric, _nameServices is still
				// null and stays null.
				this._nameServices = this._nameServices?.Remove(this._nameServices.Length - 1);

				this.text_Services = this._nameServices;
				//--Cash
				this.text_Warning = (this._serviceSel.Historic.cash == 1) ? "Este servicio debe ser cobrado en efectivo" : "";
				this.text_Address = this._serviceSel.Historic.alternAddress;
				this.OnPropertyChanged(Text_AddressPropertyName);



				// Every listed case writes the same six fields and raises a notification for each.
				// Any other status string, such as "7", matches only default; text_Status then
				// stays null and the flags keep their false defaults, because this runs only on a
				// new instance.
				switch (this._serviceSel.Historic.status)
				{
					// Status 1 shows the start/cancel options, the map and the address, and hides
					// rating and finish options.
					case "1":
						this.text_Status = "Asignado";
						this.OnPropertyChanged(Text_StatusPropertyName);

						this.isVisible_Options = true;
						this.OnPropertyChanged(IsVisible_OptionsPropertyName);

						this.isVisible_Calif = false;
						this.isVisible_SeparatorC = false;
						this.OnPropertyChanged(IsVisible_CalifPropertyName);
						this.OnPropertyChanged(IsVisible_SeparatorCPropertyName);

						this.isVisible_OptionsFin = false;
						this.OnPropertyChanged(IsVisible_OptionsFinPropertyName);

						this.isVisible_Map = true;
						this.OnPropertyChanged(IsVisible_MapPropertyName);

						this.isVisible_Address = true;
						this.OnPropertyChanged(IsVisible_AddressPropertyName);

						break;
					// Same as status 1, except that the separator next to the rating section is
					// shown.
					case "2":
						this.text_Status = "Asignado";
						this.OnPropertyChanged(Text_StatusPropertyName);

						this.isVisible_Options = true;
						this.OnPropertyChanged(IsVisible_OptionsPropertyName);

						this.isVisible_Calif = false;
						this.isVisible_SeparatorC = true;
						this.OnPropertyChanged(IsVisible_CalifPropertyName);
						this.OnPropertyChanged(IsVisible_SeparatorCPropertyName);

						this.isVisible_OptionsFin = false;
						this.OnPropertyChanged(IsVisible_OptionsFinPropertyName);

						this.isVisible_Map = true;
						this.OnPropertyChanged(IsVisible_MapPropertyName);

						this.isVisible_Address = true;
						this.OnPropertyChanged(IsVisible_AddressPropertyName);
						break;
					// Status 3 swaps the start options for the finish options, and keeps the map
					// and address visible.
					case "3":
						this.text_Status = "Iniciado";
						this.OnPropertyChanged(Text_StatusPropertyName);

						this.isVisible_Options = false;
						this.OnPropertyChanged(IsVisible_OptionsPropertyName);

						this.isVisible_Calif = false;
						this.isVisible_SeparatorC = false;
						this.OnPropertyChanged(IsVisible_CalifPropertyName);
						this.OnPropertyChanged(IsVisible_SeparatorCPropertyName);

						this.isVisible_OptionsFin = true;
						this.OnPropertyChanged(IsVisible_OptionsFinPropertyName);

						this.isVisible_Map = true;
						this.OnPropertyChanged(IsVisible_MapPropertyName);

						this.isVisible_Address = true;
						this.OnPropertyChanged(IsVisible_AddressPropertyName);
						break;
					// Status 4 and every later listed status hide all option groups, the map and
					// the address; they differ only in the status text.
					case "4":
						this.text_Status = "Finalizado";
						this.OnPropertyChanged(Text_StatusPropertyName);

						this.isVisible_Options = false;
						this.OnPropertyChanged(IsVisible_OptionsPropertyName);

						this.isVisible_Calif = false;
						this.isVisible_SeparatorC = false;
						this.OnPropertyChanged(IsVisible_CalifPropertyName);
						this.OnPropertyChanged(IsVisible_SeparatorCPropertyName);

						this.isVisible_OptionsFin = false;
						this.OnPropertyChanged(IsVisible_OptionsFinPropertyName);

						this.isVisible_Map = false;
						this.OnPropertyChanged(IsVisible_MapPropertyName);

						this.isVisible_Address = false;
						this.OnPropertyChanged(IsVisible_AddressPropertyName);

						break;
					case "5":
						this.text_Status = "Cancelado por el cliente en tiempo";
						this.OnPropertyChanged(Text_StatusPropertyName);

						this.isVisible_Options = false;
						this.OnPropertyChanged(IsVisible_OptionsPropertyName);

						this.isVisible_Calif = false;
						this.isVisible_SeparatorC = false;
						this.OnPropertyChanged(IsVisible_CalifPropertyName);
						this.OnPropertyChanged(IsVisible_SeparatorCPropertyName);

						this.isVisible_OptionsFin = false;
						this.OnPropertyChanged(IsVisible_OptionsFinPropertyName);

						this.isVisible_Map = false;
						this.OnPropertyChanged(IsVisible_MapPropertyName);

						this.isVisible_Address = false;
						this.OnPropertyChanged(IsVisible_AddressPropertyName);

						break;
					case "6":
						this.text_Status = "Pago Rechazado";
						this.OnPropertyChanged(Text_StatusPropertyName);

						this.isVisible_Options = false;
						this.OnPropertyChanged(IsVisible_OptionsPropertyName);

						this.isVisible_Calif = false;
						this.isVisible_SeparatorC = false;
						this.OnPropertyChanged(IsVisible_CalifPropertyName);
						this.OnPropertyChanged(IsVisible_SeparatorCPropertyName);


						this.isVisible_OptionsFin = false;
						this.OnPropertyChanged(IsVisible_OptionsFinPropertyName);

						this.isVisible_Map = false;
						this.OnPropertyChanged(IsVisible_MapPropertyName);

						this.isVisible_Address = false;
						this.OnPropertyChanged(IsVisible_AddressPropertyName);

						break;
					case "8":
						this.text_Status = "Cancelado por asociado";
						this.OnPropertyChanged(Text_StatusPropertyName);

						this.isVisible_Options = false;
						this.OnPropertyChanged(IsVisible_OptionsPropertyName);

						this.isVisible_Calif = false;
						this.isVisible_SeparatorC = false;
						this.OnPropertyChanged(IsVisible_CalifPropertyName);
						this.OnPropertyChanged(IsVisible_SeparatorCPropertyName);


						this.isVisible_OptionsFin = false;
						this.OnPropertyChanged(IsVisible_OptionsFinPropertyName);

						this.isVisible_Map = false;
						this.OnPropertyChanged(IsVisible_MapPropertyName);

						this.isVisible_Address = false;
						this.OnPropertyChanged(IsVisible_AddressPropertyName);

						break;
					case "9":
						this.text_Status = "Cancelado por el cliente fuera de tiempo";
						this.OnPropertyChanged(Text_StatusPropertyName);

						this.isVisible_Options = false;
						this.OnPropertyChanged(IsVisible_OptionsPropertyName);

						this.isVisible_Calif = false;
						this.isVisible_SeparatorC = false;
						this.OnPropertyChanged(IsVisible_CalifPropertyName);
						this.OnPropertyChanged(IsVisible_SeparatorCPropertyName);


						this.isVisible_OptionsFin = false;
						this.OnPropertyChanged(IsVisible_OptionsFinPropertyName);

						this.isVisible_Map = false;
						this.OnPropertyChanged(IsVisible_MapPropertyName);

						this.isVisible_Address = false;
						this.OnPropertyChanged(IsVisible_AddressPropertyName);
						break;
					default:
						break;
				}


				// A one-item list holding just the selected service; ExecuteCommandRefresh later
				// replaces it with the full history.
				this.source_ListServices = new List<HistoricItem> { this._serviceSel };
				this.OnPropertyChanged(Source_ListServicesPropertyName);

				this._customerSel = this._serviceSel.Customer;

				this.source_ImgAss = this._customerSel.photoURI;
				this.OnPropertyChanged(Source_ImgAssPropertyName);

				this.text_NameAss = string.Format("{0} {1}", this._customerSel.name, this._customerSel.lastname);
				this.OnPropertyChanged(Text_NameAssPropertyName);


				// Adds up the executionTime of each service in the item, e.g. 30 and 45 give "75
				// mins". An empty ServiceHistoric gives "0 mins".
				int time_execution = 0;
				foreach (var execution in this._serviceSel.ServiceHistoric)
				{
					time_execution += execution.executionTime;
				}

				this.text_Execution = string.Format("{0} mins", time_execution);
				this.OnPropertyChanged(Text_ExecutionPropertyName);

				this.text_Arrived = "25";
				this.OnPropertyChanged(Text_ArrivedPropertyName);	
			}
			catch (Exception ex)
			{
				// Any exception thrown above ends up here, so the alert shows the message of
				// whichever step failed first.
				await Look.Dialogs.AlertAsync("Exception", ex.Message);
			}
		}

		/// <summary>
		/// Distance between two coordinates.
		/// </summary>
		///<param name="unit">Kilometers = 'K', Nautic Miles='N';Miles='M'
		/// Nautical miles
		/// Statute miles
		/// Kilometers</param>
		/// <returns></returns>
		public static double DistanceTo(double lat1, double lon1, double lat2, double lon2, char unit = 'K')
		{
			// Spherical law of cosines on inputs in degrees, where rlat1 holds lat1 in radians.
			// The central angle in degrees times 60 gives nautical miles, and times 1.1515 gives
			// statute miles. For example, 1 degree of latitude apart gives 69.09 miles, which K
			// turns into about 111.2 km and N into about 60.0 nautical miles.
			double rlat1 = (Math.PI * lat1) / 180.0;
			double rlat2 = (Math.PI * lat2) / 180.0;
			double theta = lon1 - lon2;
			double rtheta = (Math.PI * theta) / 180.0;
			double dist = Math.Sin(rlat1) * Math.Sin(rlat2) + Math.Cos(rlat1) * Math.Cos(rlat2) * Math.Cos(rtheta);
			// Rounding can push the cosine of two equal points just above 1; it is held at 1.
			dist = Math.Acos(Math.Min(dist, 1));
			// Turns the central angle back from radians into degrees, because the mile factor
			// below is per degree.
			dist = (dist * 180) / Math.PI;
			dist = dist * 60 * 1.1515;

			// Any unit other than 'K', 'N' or 'M' falls out of the switch and returns statute
			// miles, the same as 'M'.
			switch (unit)
			{
				case 'K': //Kilometers -> default
					// One statute mile is 1.609344 kilometres.
					return dist * 1.609344;
				case 'N': //Nautical Miles 
					// Converts statute miles to nautical miles, e.g. 69.09 × 0.8684 ≈ 60.0.
					return dist * 0.8684;
				case 'M': //Statute Miles
					return dist;
			}

			return dist;
		}

		/// <summary>
		/// Sends status 3, which Start_LoadDefault shows as "Iniciado".
		/// </summary>
		async Task ExecuteStartService()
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
		/// Sends status 4, which Start_LoadDefault shows as "Finalizado".
		/// </summary>
		async Task ExecuteFinalizarService()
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
		/// <summary>
		/// Sends status 8, shown as "Cancelado por asociado". The loading dialog opens before the
		/// try, and the finally closes it on every path. A non-zero codigo is shown as a failed
		/// operation.
		/// </summary>
		async Task ExecuteCancelService()
		{
			Look.Dialogs.ShowLoadingWithMessage("Cancelando..");
			try
			{
				// The same payload shape as in the start and finish methods. The _a coordinates
				// come from the global device position, and the _c coordinates from
				// _serviceSel.Associated.
				var transactionItem = new
				{
					idTransaction = this._serviceSel.Historic.idTransaction,
					idAssociated = this._serviceSel.Historic.idAssociated,
					latitude_a = Look.Globals.POSITION.Latitude,
					longitude_a = Look.Globals.POSITION.Longitude,
					latitude_c = this._serviceSel.Associated.latitude,
					longitude_c = this._serviceSel.Associated.longitude,
					comment = "",
					qualification = this._serviceSel.Historic.qualification,
					status = 8,
				};

				var result = await this._transServices.UpdateTransaction(transactionItem);
				if (result.codigo == 0)
				{
					// A null customer phone is sent as an empty string, not as null.
					var param = new
					{
						message = "Tu servicio ha sido cancelado, por favor solicítalo de nuevo.",
						phone = (this._customerSel.phone ?? "")
					};

					await this._transServices.SendSMS(param);
					// Hides the loading dialog before the success alert so the alert is not shown
					// behind it; the finally calls HideLoading again after navigation.
					Look.Dialogs.HideLoading();
					await Look.Dialogs.AlertAsync("Éxito", "El servicio se ha cancelado exitosamente.");
					await this.Navigation.PushModalAsync(new RootPage("Historial", false), true);
				}
				else
					await Look.Dialogs.AlertAsync("Error", "Problemas durante la operacion, intentelo de nuevo.");

			}
			catch (Exception ex)
			{
				await Look.Dialogs.AlertAsync("Exception", ex.Message);
			}
			finally
			{
				Look.Dialogs.HideLoading();
			}
		}
		/// <summary>
		/// Pushes the qualification page onto the current navigation stack, not as a modal, and
		/// passes it the same item.
		/// </summary>
		async Task ExecuteCommandGoCalif()
		{
			try
			{

				await this.Navigation.PushAsync(new Page_Qualification(this._serviceSel));
			}
			catch (Exception ex)
			{
				await Look.Dialogs.AlertAsync("Exception", ex.Message);
			}
		}

		/// <summary>
		/// Places a call to the customer's phone through the platform implementation of
		/// ICallingServices that DependencyService resolves.
		/// </summary>
		async Task ExecuteCommand_CallNumber()
		{
			try
			{
				await DependencyService.Get<ICallingServices>().CallingNumber(this._customerSel.phone);
			}
			catch (Exception ex)
			{
				await Look.Dialogs.AlertAsync("Exception", ex.Message);
			}
		}

		/// <summary>
		/// Used by ExecuteStartService, so its messages speak of starting. Each codigo branch hides
		/// the loading dialog before its alert. Codes 5 and 9 pop this page, 0 opens the history
		/// modally, and any code not listed gets the generic error. The catch shows the exception
		/// message.
		/// </summary>
		async Task UpdateServiceselected(int status)
		{
			try
			{
				Look.Dialogs.ShowLoadingWithMessage("Iniciando..");
				var transactionItem = new
				{
					idTransaction = this._serviceSel.Historic.idTransaction,
					idAssociated = this._serviceSel.Historic.idAssociated,
					latitude_a = Look.Globals.POSITION.Latitude,
					longitude_a = Look.Globals.POSITION.Longitude,
					latitude_c = this._serviceSel.Associated.latitude,
					longitude_c = this._serviceSel.Associated.longitude,
					comment = "",
					qualification = this._serviceSel.Historic.qualification,
					status = status,
				};

				var result = await this._transServices.UpdateTransaction(transactionItem);

				if (result.codigo == 0)
				{
					Look.Dialogs.HideLoading();
					await Look.Dialogs.AlertAsync("Exito", "El servicio se ha iniciado exitosamente.");
					await this.Navigation.PushModalAsync(new RootPage("Historial", false), true);
				}
				else if (result.codigo == 1)
				{
					Look.Dialogs.HideLoading();
					await Look.Dialogs.AlertAsync("Error", "Lo datos del cliente son incorrectos");
				}
				else if (result.codigo == 2)
				{
					Look.Dialogs.HideLoading();
					await Look.Dialogs.AlertAsync("Mensaje", "Pendiente de cobro");
				}
				else if (result.codigo == 5)
				{
					Look.Dialogs.HideLoading();
					await Look.Dialogs.AlertAsync("Cancelado", "El servicio ya ha sido cancelado.");
					await this.Navigation.PopAsync();
				}
				else if (result.codigo == 6)
				{
					Look.Dialogs.HideLoading();
					await Look.Dialogs.AlertAsync("Error", "Cobro rechazado, intentelo de nuevo.");
				}
				else if (result.codigo == 9)
				{
					Look.Dialogs.HideLoading();
					await Look.Dialogs.AlertAsync("Cancelado", "El servicio ya ha sido cancelado.");
					await this.Navigation.PopAsync();
				}
				else
				{
					Look.Dialogs.HideLoading();
					await Look.Dialogs.AlertAsync("Error", "Problemas al iniciar, intentelo de nuevo.");
				}
			}
			catch (Exception ex)
			{
				await Look.Dialogs.AlertAsync("Exception", ex.Message);
			}
		}

		/// <summary>
		/// Builds the same payload as UpdateServiceselected, but only tells codigo 0 apart from
		/// every other code.
		/// </summary>
		async Task UpdateServiceselectedToEnd(int status)
		{
			try
			{
				Look.Dialogs.ShowLoadingWithMessage("Finalizando..");
				var transactionItem = new
				{
					idTransaction = this._serviceSel.Historic.idTransaction,
					idAssociated = this._serviceSel.Historic.idAssociated,
					latitude_a = Look.Globals.POSITION.Latitude,
					longitude_a = Look.Globals.POSITION.Longitude,
					latitude_c = this._serviceSel.Associated.latitude,
					longitude_c = this._serviceSel.Associated.longitude,
					comment = "",
					qualification = this._serviceSel.Historic.qualification,
					status = status,
				};

				var result = await this._transServices.UpdateTransaction(transactionItem);

				if (result.codigo == 0)
				{
					Look.Dialogs.HideLoading();
					await Look.Dialogs.AlertAsync("Exito", "El servicio se ha finalizo correctamente.");
					await this.Navigation.PushModalAsync(new RootPage("Historial", false), true);
				}
				else
				{
					Look.Dialogs.HideLoading();
					await Look.Dialogs.AlertAsync("Error", "Problemas durante la operacion, intentelo de nuevo.");
				}
			}
			catch (Exception ex)
			{
				await Look.Dialogs.AlertAsync("Exception", ex.Message);
			}
		}

		/// <summary>
		/// Does nothing when the customer's idCustom is 0. It reloads only for the user type
		/// Peluquero, fetching the history for the global IDASSOCIATED and putting it in place of
		/// the one-item list.
		/// </summary>
		async Task ExecuteCommandRefresh()
		{
			if (this._customerSel.idCustom == 0)
			{
				return;
			}

			try
			{
				if (Look.Globals.USRTYPE == (int)Persistents.Type_User.Peluquero)
				{
					Look.Dialogs.ShowLoading();
					var result_history = await this._servServices.GetHistory(Look.Globals.IDASSOCIATED);
					this.source_ListServices = result_history.data;
					this.OnPropertyChanged(Source_ListServicesPropertyName);
					// Writes the field, not the Text_WildCard property, because the property
					// setter would start another refresh when given a longer value.
					this.text_WildCard = "";
					this.OnPropertyChanged(Text_WildCardPropertyName);
					// Resets the global HISTFROMSERVICE flag once the history has been reloaded.
					Look.Globals.HISTFROMSERVICE = false;
					Look.Dialogs.HideLoading();
				}
			}
			catch (Exception ex)
			{
				await Look.Dialogs.AlertAsync("Exception", ex.Message);
			}
		}
		/// <summary>
		/// Both platform branches build the same maps URL from Historic.latitude_c and longitude_c;
		/// the transaction payload instead takes its _c coordinates from Associated.
		/// </summary>
		async Task ExecuteCommandRoute()
		{
			try
			{
				string url = "";
				// Device.OnPlatform runs only the action for the current platform. On any other
				// platform url stays "", new Uri("") throws a UriFormatException, and the catch
				// shows its message.
				Device.OnPlatform(iOS: () =>
				{
					url = string.Format("http://maps.google.com/maps?q=loc:{0},{1}",
					this._serviceSel.Historic.latitude_c,
					this._serviceSel.Historic.longitude_c);
				}, Android: () =>
				{
					url = string.Format("http://maps.google.com/maps?q=loc:{0},{1}",
					this._serviceSel.Historic.latitude_c,
					this._serviceSel.Historic.longitude_c);
				});
				// Hands the URL to the platform, which opens it in the maps app or browser.
				Device.OpenUri(new System.Uri(url));
			}
			catch (Exception e)
			{
				await Look.Dialogs.AlertAsync("Exception", e.Message);
			}
		}
		#endregion

		#region Notify property Text_WildCard
		string text_WildCard;
		public const string Text_WildCardPropertyName = "Text_WildCard";
		public string Text_WildCard
		{
			get
			{
				return this.text_WildCard;
			}

			set
			{
				// The value is stored before the length check, so it is kept even when no refresh
				// runs; e.g. "a" is only stored, while "ab" also starts ExecuteCommandRefresh.
				this.text_WildCard = value;
				//Only call he method if the has length
				if (this.text_WildCard.Length > 1)
				{
					ExecuteCommandRefresh();
				}
			}
		}
		#endregion

		#region Notify property Start_Service
		Command start_Service;
		public const string Start_ServicePropertyName = "Start_Service";
		public Command Start_Service
		{
			get
			{
				// Created on first read and cached, so each binding that reads the property gets
				// the same Command instance.
				return start_Service ?? (start_Service = new Command(async () =>

				{
					await ExecuteStartService();
				}));
			}
		}
		#endregion

		#region Text_Status
		string text_Status;
		public const string Text_StatusPropertyName = "Text_Status";
		public string Text_Status
		{
			get
			{
				return this.text_Status;
			}

			set
			{
				this.text_Status = value;
			}
		}
		#endregion

		#region Notify property Source_ListServices
		/// <summary>
		/// Holds the single selected item after loading and the full history after a refresh.
		/// </summary>
		List<HistoricItem> source_ListServices;
		public const string Source_ListServicesPropertyName = "Source_ListServices";
		public List<HistoricItem> Source_ListServices
		{
			get
			{
				return this.source_ListServices;
			}

			set
			{
				this.source_ListServices = value;
			}
		}
		#endregion

		#region Notify property Source_ImgAss
		ImageSource source_ImgAss;
		public const string Source_ImgAssPropertyName = "Source_ImgAss";
		public ImageSource Source_ImgAss
		{
			get
			{
				return this.source_ImgAss;
			}

			set
			{
				this.source_ImgAss = value;
			}
		}
		#endregion

		#region Text_NameAss
		string text_NameAss;
		public const string Text_NameAssPropertyName = "Text_NameAss";
		public string Text_NameAss
		{
			get
			{
				return this.text_NameAss;
			}

			set
			{
				this.text_NameAss = value;
			}
		}
		#endregion

		#region Text_Address
		string text_Address;
		public const string Text_AddressPropertyName = "Text_Address";
		public string Text_Address
		{
			get
			{
				return this.text_Address;
			}

			set
			{
				this.text_Address = value;
			}
		}
		#endregion

		#region Text_Warning
		string text_Warning;
		public const string Text_WarningPropertyName = "Text_Warning";
		public string Text_Warning
		{
			get
			{
				return this.text_Warning;
			}

			set
			{
				this.text_Warning = value;
			}
		}
		#endregion

		#region Text_Execution
		string text_Execution;
		public const string Text_ExecutionPropertyName = "Text_Execution";
		public string Text_Execution
		{
			get
			{
				return this.text_Execution;
			}

			set
			{
				this.text_Execution = value;
			}
		}
		#endregion

		#region Text_Arrived
		string text_Arrived;
		public const string Text_ArrivedPropertyName = "Text_Arrived";
		public string Text_Arrived
		{
			get
			{
				return this.text_Arrived;
			}

			set
			{
				this.text_Arrived = value;
			}
		}
		#endregion

		#region IsVisible_Options
		/// <summary>
		/// True only for statuses 1 and 2.
		/// </summary>
		bool isVisible_Options;
		public const string IsVisible_OptionsPropertyName = "IsVisible_Options";
		public bool IsVisible_Options
		{
			get
			{
				return this.isVisible_Options;
			}

			set
			{
				this.isVisible_Options = value;
			}
		}
		#endregion

		#region Notify property Command_CallNumber
		Command command_CallNumber;
		public const string Command_CallNumberPropertyName = "Command_CallNumber";
		public Command Command_CallNumber
		{
			get
			{
				// Created lazily and cached, like the other commands.
				return command_CallNumber ?? (command_CallNumber = new Command(async () =>

				{
					await ExecuteCommand_CallNumber();
				}));
			}
		}
		#endregion

		#region Notify property Command_GoCalif
		Command command_GoCalif;
		public const string Command_GoCalifPropertyName = "Command_GoCalif";
		public Command Command_GoCalif
		{
			get
			{
				return command_GoCalif ?? (command_GoCalif = new Command(async () =>

				{
					await ExecuteCommandGoCalif();
				}));
			}
		}
		#endregion

		#region IsVisible_Calif
		/// <summary>
		/// Set to false by every status case in Start_LoadDefault.
		/// </summary>
		bool isVisible_Calif;
		public const string IsVisible_CalifPropertyName = "IsVisible_Calif";
		public bool IsVisible_Calif
		{
			get
			{
				return this.isVisible_Calif;
			}

			set
			{
				this.isVisible_Calif = value;
			}
		}
		#endregion

		#region IsVisible_OptionsFin
		/// <summary>
		/// True only for status 3, where the finish command is offered.
		/// </summary>
		bool isVisible_OptionsFin;
		public const string IsVisible_OptionsFinPropertyName = "IsVisible_OptionsFin";
		public bool IsVisible_OptionsFin
		{
			get
			{
				return this.isVisible_OptionsFin;
			}

			set
			{
				this.isVisible_OptionsFin = value;
			}
		}
		#endregion

		#region IsVisible_SeparatorC
		/// <summary>
		/// True only for status 2.
		/// </summary>
		bool isVisible_SeparatorC;
		public const string IsVisible_SeparatorCPropertyName = "IsVisible_SeparatorC";
		public bool IsVisible_SeparatorC
		{
			get
			{
				return this.isVisible_SeparatorC;
			}

			set
			{
				this.isVisible_SeparatorC = value;
			}
		}
		#endregion

		#region Notify property Finalizar_Service
		Command finalizar_Service;
		public const string Finalizar_ServicePropertyName = "Finalizar_Service";
		public Command Finalizar_Service
		{
			get
			{
				// Runs ExecuteFinalizarService, which sends status 4.
				return finalizar_Service ?? (finalizar_Service = new Command(async () =>

				{
					await ExecuteFinalizarService();
				}));
			}
		}
		#endregion

		#region Notify property Cancel_Service
		Command cancel_Service;
		public const string Cancel_ServicePropertyName = "Cancel_Service";
		public Command Cancel_Service
		{
			get
			{
				// Runs ExecuteCancelService, which sends status 8 and texts the customer when
				// codigo is 0.
				return cancel_Service ?? (cancel_Service = new Command(async () =>

				{
					await ExecuteCancelService();
				}));
			}
		}
		#endregion

		#region Text_Services
		string text_Services;
		public const string Text_ServicesPropertyName = "Text_Services";
		public string Text_Services
		{
			get
			{
				return this.text_Services;
			}

			set
			{
				this.text_Services = value;
			}
		}
		#endregion

		#region IsVisible_Map
		/// <summary>
		/// True for statuses 1, 2 and 3, and false for every later listed status.
		/// </summary>
		bool isVisible_Map;
		public const string IsVisible_MapPropertyName = "IsVisible_Map";
		public bool IsVisible_Map
		{
			get
			{
				return this.isVisible_Map;
			}

			set
			{
				this.isVisible_Map = value;
			}
		}
		#endregion

		#region IsVisible_Address
		/// <summary>
		/// Uses the same status rule as IsVisible_Map.
		/// </summary>
		bool isVisible_Address;
		public const string IsVisible_AddressPropertyName = "IsVisible_Address";
		public bool IsVisible_Address
		{
			get
			{
				return this.isVisible_Address;
			}

			set
			{
				this.isVisible_Address = value;
			}
		}
		#endregion

		#region Notify property Command_Route
		Command command_Route;
		public const string Command_RoutePropertyName = "Command_Route";
		public Command Command_Route
		{
			get
			{
				// Runs ExecuteCommandRoute, which opens the customer coordinates in a maps URL.
				return command_Route ?? (command_Route = new Command(async () =>

				{
					await ExecuteCommandRoute();
				}));
			}
		}
		#endregion

	}

}
