/*
 * Builds the view model for choosing salon services: the constructor starts an async load of the
 * service list, each non-null SelectedService toggles that service in a private selection list,
 * and the request command accepts only one or two chosen services before reading the device's last
 * known position. The selection list is shared state between the selection setter and the command.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.ComponentModel;
using Xamarin.Forms;
using Plugin.Geolocator;
using Plugin.Geolocator.Abstractions;


namespace MeldeTia
{
	public class VM_Services : INotifyPropertyChanged
	{
		Xamarin.Forms.INavigation Navigation;

		#region Interfaces and variables.

		readonly IUserServices _userServices;
		readonly ISalonServices _salonServices;
		Salon _salonSel;

		List<SalonService> _salonServicesSelected;

		#endregion

		#region Framework events.
		public event PropertyChangedEventHandler PropertyChanged;

		/// <summary>
		/// Copying the handler to a local first avoids a race if the last subscriber detaches
		/// between the null check and the call.
		/// </summary>
		public void OnPropertyChanged(string propertyName)
		{
			var changed = PropertyChanged;
			if (changed != null)
			{
				changed.Invoke(this, new PropertyChangedEventArgs(propertyName));
			}
		}
		#endregion

		#region Constructor.
		public VM_Services (Xamarin.Forms.INavigation navigation)
		{
			_userServices = new UserServices();
			_salonServices = new SalonServices();
			Navigation = navigation;

			_salonServicesSelected = new List<SalonService>();

			Start_LoadDefault();
		}

		#endregion

		#region View elements.

		List<SalonService> source_ListServices;
		public const string Source_ListServicesPropertyName = "Source_ListServices";

		/// <summary>
		/// The setter raises no change notification, so Start_LoadDefault writes the field and
		/// raises the event itself.
		/// </summary>
		public List<SalonService> Source_ListServices
		{
			get{ return source_ListServices;}
			set{ source_ListServices = value;}
		}

		SalonService selectedService = null;
		public const string SelectedServicePropertyName = "SelectedService";

		public SalonService SelectedService
		{
			get{ return selectedService;}
			// Assigning null leaves the selection list unchanged.
			set{
				
				selectedService = value;  // Set.
				if (selectedService != null)
				{
					ManagerSalonServices(selectedService);
				}
			}
		}

		#endregion


		#region Commands

		Command command_ServiceRequest;
		public const string Command_ServiceRequestPropertyName = "Command_ServiceRequest";

		public Command Command_ServiceRequest
		{
			get {
				// The command is created on first read and the same instance is returned
				// afterwards.
				return command_ServiceRequest ?? (command_ServiceRequest = new Command(async () => await ExecuteCommandServiceRequest()));
			}
		}

		#endregion

		/// <summary>
		/// Async void, so the constructor never waits for it. Any exception hides the loading
		/// dialog and leaves the list unchanged.
		/// </summary>
		async void Start_LoadDefault() {

			try
			{
				Look.Dialogs.ShowLoading();

				var result = await _salonServices.GetSalonServices(_salonSel.idSalon);

				source_ListServices = result.data;
				this.OnPropertyChanged(Source_ListServicesPropertyName);

				Look.Dialogs.HideLoading();

			}
			catch (Exception)
			{
				Look.Dialogs.HideLoading();
			}

		}

		public void ManagerSalonServices(SalonService service){

			if (_salonServicesSelected != null) {
				// Matching is by idRel, so a separate instance with the same idRel counts as
				// already selected and goes to Remove.
				if (_salonServicesSelected.Exists(x => x.idRel == service.idRel))
				{
					_salonServicesSelected.Remove(service);
				}
				else
				{
					_salonServicesSelected.Add(service);
				}
			}
		}

		#region Commands.


		public async Task ExecuteCommandServiceRequest()
		{
			if (_salonServicesSelected != null )
			{
				// Only one or two services pass. For example, three selected shows the alert.
				if (_salonServicesSelected.Count == 0 || _salonServicesSelected.Count > 2 )
				{
					await Look.Dialogs.AlertAsync("Mensaje", @"Por favor, seleccione maximo 2 servicios.");
				}
				else
				{

					var locator = CrossGeolocator.Current;
					// The Geolocator plugin reads this accuracy in meters.
					locator.DesiredAccuracy = 100;

					var position = await locator.GetLastKnownLocationAsync();

					if (position == null)
					{
						//desactivar para liberadas o usar para caso de emergencia.
						position = new Position();
						position.Latitude = 19.432579;
						position.Longitude = -99.132888;
					}	
				}

			}
		}
			
		#endregion

	}
}
