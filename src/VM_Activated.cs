/*
 * Shows the user's availability as an image and a label, and lets the user toggle it. On
 * construction it reads the global availability flag, where "0" means inactive, and raises change
 * notifications so bindings refresh, because the property setters do not notify. The activate
 * command first makes sure a position exists and computes the opposite flag. It then sends that
 * flag to the salon service for one user type, or to the associated service after subscribing or
 * unsubscribing the app socket. Only a response with code 0 and true data updates the display and
 * the global flag; the app queue is cleared on every path.
 */
using System;
using System.Collections.Generic;

//	Interfaces
using System.ComponentModel;
using System.Net.Http;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Maps;

//	Component
using Look;
using Plugin.Geolocator;
using Plugin.Geolocator.Abstractions;

//	Tools
using Newtonsoft.Json;

using Plugin.Vibrate;

namespace MeldeTia
{
	public class VM_Activated : INotifyPropertyChanged
	{	private INavigation Navigation;

		private readonly IAssociatedServices _associatedServices;
		private readonly ISalonServices _salonServices;

		private readonly ISocketServices _socket;

		public event PropertyChangedEventHandler PropertyChanged;
		public void OnPropertyChanged(string propertyName)
		{
			if (PropertyChanged != null)
				PropertyChanged (this, new PropertyChangedEventArgs (propertyName));
		}

		/// <summary>
		/// The constructor does not await Start_LoadDefault, because that method is async void, so
		/// it can return before the display is set; exceptions from the load are handled inside
		/// that method.
		/// </summary>
		public VM_Activated(INavigation navigation)
		{	this._associatedServices = new AssociatedServices();
			this._salonServices = new SalonServices();
			this._socket = DependencyService.Get<ISocketServices>();

			this.Navigation = navigation;
			this.Start_LoadDefault ();
		}

		private ImageSource source_ImgActivity;

		/// <summary>
		/// Sets and gets the Source ImgActivity.
		/// </summary>
		public ImageSource Source_ImgActivity 
		{
			// Neither setter raises PropertyChanged, so code that changes these values must call
			// OnPropertyChanged afterwards, as the load and the command do.
			get { 
				return this.source_ImgActivity; 
			}
			set {
				this.source_ImgActivity = value;
			}
		}
		public const string Source_ImgActivityPropertyName = "Source_ImgActivity";

		private Command command_Activar;

		public Command Command_Activar {
			get { 
				// The command is built on first access and cached, so every binding shares one
				// instance.
				return command_Activar ?? (command_Activar = new Command (async () => {
					
					await ExecuteCommandActivar();					
				}));
			}
		}
		public const string Command_ActivarPropertyName = "Command_Activar";

		private string text_Activo;

		public string Text_Activo {
			get {
				return text_Activo; 
			}
			set {
				this.text_Activo = value;
			}
		}
		public const string Text_ActivoPropertyName = "Text_Activo";


		async void Start_LoadDefault(){
			try{
				Look.Dialogs.ShowLoading ();

				// Only the exact string "0" counts as inactive; any other value, null excepted,
				// shows the active image and label.
				if (Look.Globals.ISAVAILABLE.Equals ("0")) {
					this.source_ImgActivity = ImageSource.FromResource ("MeldeTia.Images.ico_gl_inactivated.png");
					this.text_Activo = "Inactivo";
				} else {
					this.source_ImgActivity = ImageSource.FromResource ("MeldeTia.Images.ico_gl_activated.png");
					this.text_Activo = "Activo";
				}
				// These notifications push the values, written straight to the backing fields, out
				// to the bindings.
				OnPropertyChanged (Source_ImgActivityPropertyName);
				OnPropertyChanged (Text_ActivoPropertyName);

				Look.Dialogs.HideLoading ();
			}catch(Exception ex){
				Look.Dialogs.HideLoading ();
				await Look.Dialogs.AlertAsync ("Lo Sentimos", ex.Message);
			}
		}

		public async Task<bool> getCurrentPosition()
		{	try{
				var locator = CrossGeolocator.Current;
				locator.DesiredAccuracy = 100; //100 meters
				var position = await locator.GetLastKnownLocationAsync();
				// With no last known fix there is no position, and the caller reports it.
				if(position==null)
					return false;

				// The fix is stored globally, so ExecuteCommandActivar reuses it on later calls
				// instead of asking the locator again.
				Look.Globals.POSITION = new Xamarin.Forms.Maps.Position(position.Latitude, position.Longitude);
						
				// Any latitude but zero returns true, south of the equator too. Zero or any
				// exception returns false.
				if (Look.Globals.POSITION.Latitude != 0) return true;
			} catch {

			}

			return false;
		}

		private async Task ExecuteCommandActivar()
		{ string availabilitytemp = "";

			try{
				////	Validar Coordenadas de ser necesario
				if (Look.Globals.POSITION.Latitude < 1.0) //0 == invalid
				{
					if(await getCurrentPosition()==false){
						if (Look.Config.IsDroid)
							throw new Exception ("No podemos obtener tu ubicación, por favor asegurate de que tu gps esta activo e intenta de nuevo.");
						else
							throw new Exception ("No podemos obtener tu ubicación, por favor asegurate de que has aceptado los permisos necesarios e intenta de nuevo.");
					}
				}
				////	Obtener la Disponibilidad
				availabilitytemp = Look.Globals.ISAVAILABLE.Equals ("0") ? "1" : "0";

				////	Loading
				Look.Dialogs.ShowLoading ();

				// Users of the Peluquero type update the salon's availability, and every other
				// user type goes through the socket and associated path.
				if (Look.Globals.USRTYPE == (int)Persistents.Type_User.Peluquero) {
					//	Hacer Peticion POST Para actualizar la Disponiblidad
					var _update = new SalonAvailability<string, int, int, string>(availabilitytemp, Look.Globals.IDSALON, (int)Persistents.Type_User.Peluquero, Persistents.values.Token);
					var _result_Salon = await _salonServices.manageSalon<SalonAvailability<string, int, int, string>> (_update);

					////	Ocultar Loading
					Look.Dialogs.HideLoading ();

					////	Validar Respuesta
					if (_result_Salon.codigo != 0)  
						await Look.Dialogs.AlertAsync ("MeldeTia", _result_Salon.mensaje);
					else {
						// A code of 0 alone is not enough; data must also be true before the
						// display and the global flag change.
						if (_result_Salon.data) {
							this.source_ImgActivity = availabilitytemp.Equals("1") ? ImageSource.FromResource ("MeldeTia.Images.ico_gl_activated.png") : ImageSource.FromResource ("MeldeTia.Images.ico_gl_inactivated.png");
							this.text_Activo = availabilitytemp.Equals("0") ? "Inactivo" : "Activo";

							OnPropertyChanged (Source_ImgActivityPropertyName);
							OnPropertyChanged (Text_ActivoPropertyName);

							// The global flag changes only after a successful update, so after a
							// failure the next tap targets the same value again.
							Look.Globals.ISAVAILABLE = availabilitytemp;
						} else
							await Look.Dialogs.AlertAsync ("Error", _result_Salon.mensaje);

					}
				}
				else{
					//	Preparar Objetos de Usuario
					
					//	Asosiacion socket (Barbero)
					if(availabilitytemp.Equals("0")){
						// The socket is subscribed or unsubscribed before the request is sent,
						// whatever the request later returns.
						App.socket.Unsuscribe();
					}else{
						//	Tomar el id del socket para el usuario
						await App.socket.Suscribe(Globals.IDASSOCIATED.ToString());
					}

					var _associated = new AssociatedAvailability<string, int, string, double, double>(availabilitytemp, Globals.IDASSOCIATED,
						Globals.AWSARN, Globals.POSITION.Latitude, Globals.POSITION.Longitude);

					var _result_Associated = new OperResult<bool>();

					// If the token on the built object is empty, a copy carrying the persisted
					// token is sent, with the same availability, id and coordinates.
					if (String.IsNullOrEmpty (_associated.token)) {
						var _associatedWithToken = new AssociatedAvailability<string, int, string, double, double>(_associated.availability, _associated.idAssociated,
							Persistents.values.Token, Look.Globals.POSITION.Latitude, Look.Globals.POSITION.Longitude);
						_result_Associated = await _associatedServices.UpdateAssociates<AssociatedAvailability<string, int, string, double, double>> (_associatedWithToken);
					} else
						_result_Associated = await _associatedServices.UpdateAssociates<AssociatedAvailability<string, int, string, double, double>> (_associated);

					////	Ocultar Loading
					Look.Dialogs.HideLoading ();

					////	Validar Respuesta
					if (_result_Associated.codigo != 0)  
						await Look.Dialogs.AlertAsync ("MeldeTia", _result_Associated.mensaje);
					else {
						if (_result_Associated.data) {
							this.source_ImgActivity = availabilitytemp.Equals("1") ? ImageSource.FromResource ("MeldeTia.Images.ico_gl_activated.png") : ImageSource.FromResource ("MeldeTia.Images.ico_gl_inactivated.png");
							this.text_Activo = availabilitytemp.Equals("0") ? "Inactivo" : "Activo";

							OnPropertyChanged (Source_ImgActivityPropertyName);
							OnPropertyChanged (Text_ActivoPropertyName);

							Look.Globals.ISAVAILABLE = availabilitytemp;
						} else
							await Look.Dialogs.AlertAsync ("Error", _result_Associated.mensaje);
					}
				}
			}catch(Exception ex){
				////	Cerrar Loading
				Look.Dialogs.HideLoading ();
				// Loading is hidden here because an exception can skip the HideLoading calls in
				// either branch; the finally block then clears the queue on both success and
				// failure.
				await Look.Dialogs.AlertAsync ("Lo Sentimos", ex.Message);
			}finally{
				//	Clear Queue
				((App)Application.Current).clearQueue();
			}
		}
		
	}
}
