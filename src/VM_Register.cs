/*
 * Backs a registration form: user-entered fields and a gender choice are gathered, checked and
 * sent to a user service to create an account. The constructor builds the service, keeps the
 * navigation handle and resets every field through Start_LoadDefault. Bound commands drive the
 * flow: Register validates the fields, registers, loads the new user and opens the root page
 * modally; Back and Terms navigate; Male and Female set the gender code and swap the two images.
 * Property setters only store values, so the view is refreshed solely by the explicit
 * OnPropertyChanged calls in the reset and gender methods.
 */
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace MeldeTia
{
	/// <summary>
	/// View model bound to the registration page, exposing form fields, gender images and commands
	/// through INotifyPropertyChanged.
	/// </summary>
	public class VM_Register : INotifyPropertyChanged
	{
		#region View Model Functions

		/// <summary>
		/// Raises PropertyChanged for the given name, or for the calling member's name when none is
		/// passed. Nothing is raised when no handler is attached.
		/// </summary>
		public void OnPropertyChanged([CallerMemberName]string propertyName = "")
		{
			if (PropertyChanged != null)
			{
				PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
			}
		}
		#endregion

		#region Constructor
		/// <summary>
		/// Navigation stack of the hosting page, used to pop back, push the terms page and show the
		/// root page modally after registration.
		/// </summary>
		private INavigation Navigation;
		/// <summary>
		/// Service used for both the registration call and the follow-up fetch of the new user.
		/// </summary>
		readonly IUserServices _userServices;
		public VM_Register(INavigation navigation)
		{
			_userServices = new UserServices();
			Navigation = navigation;
			// Runs as fire-and-forget from the constructor. Every step before its first await is
			// synchronous, so the fields are already reset when the constructor returns.
			Start_LoadDefault();
		}
		#endregion

		#region Properties
        /// <summary>
        /// Gender code sent with the registration: "" until a choice is made, then "M" or "F" from
        /// the gender commands.
        /// </summary>
        string _gender;

        Command command_Back;
        public const string Command_BackPropertyName = "Command_Back";
		public Command Command_Back
		{
			get
			{
				// Each command is created on first read and cached, so repeated bindings share one
				// instance.
				return command_Back ?? (command_Back = new Command(async () => await ExecuteCommand_Back()));
			}
		}


        Command command_Terms;
        public const string Command_TermsPropertyName = "Command_Terms";
		public Command Command_Terms
		{
			get
			{
                return command_Terms ?? (command_Terms = new Command(async () => await ExecuteCommandTerms()));
			}
		}

        Command command_Register;
        public const string Command_RegisterPropertyName = "Command_Register";
        public Command Command_Register
        {
            get
            {
                return command_Register ?? (command_Register = new Command(async () => await ExecuteCommand_Register()));
            }
        }

        string text_Name;
        public const string Text_NamePropertyName = "Text_Name";

        /// <summary>
        /// Like the other form properties, the setter only stores the value and raises no change
        /// notification, so code that assigns these fields must call OnPropertyChanged itself to
        /// update the view.
        /// </summary>
        public string Text_Name
        {
            set
            {
                text_Name = value;
            }
            get
            {
                return text_Name;
            }
        }

        string text_Apellidos;
        public const string Text_ApellidosPropertyName = "Text_Apellidos";

        public string Text_Apellidos
        {
            set
            {
                text_Apellidos = value;
            }
            get
            {
                return text_Apellidos;
            }
        }

        string text_Materno;
        public const string Text_MaternoPropertyName = "Text_Materno";

        public string Text_Materno
        {
            set
            {
                text_Materno = value;
            }
            get
            {
                return text_Materno;
            }
        }

        string text_Telefono;
        public const string Text_TelefonoPropertyName = "Text_Telefono";

        public string Text_Telefono
        {
            set
            {
                text_Telefono = value;
            }
            get
            {
                return text_Telefono;
            }
        }

        string text_Rfc;
        public const string Text_RfcPropertyName = "Text_Rfc";

        public string Text_Rfc
        {
            set
            {
                text_Rfc = value;
            }
            get
            {
                return text_Rfc;
            }
        }

        string text_Street;
        public const string Text_StreetPropertyName = "Text_Street";

        public string Text_Street
        {
            set
            {
                text_Street = value;
            }
            get
            {
                return text_Street;
            }
        }

        /// <summary>
        /// Interior number is held as an int, unlike the exterior number, which is a string. It is
        /// reset to 0 and passed unchanged into the user record.
        /// </summary>
        int text_NumInt;
        public const string Text_NumIntPropertyName = "Text_NumInt";

        public int Text_NumInt
        {
            set
            {
                text_NumInt = value;
            }
            get
            {
                return text_NumInt;
            }
        }

        string text_NumExt;
        public const string Text_NumExtPropertyName = "Text_NumExt";

        public string Text_NumExt
        {
            set
            {
                text_NumExt = value;
            }
            get
            {
                return text_NumExt;
            }
        }

        string text_Colony;
        public const string Text_ColonyPropertyName = "Text_Colony";

        public string Text_Colony
        {
            set
            {
                text_Colony = value;
            }
            get
            {
                return text_Colony;
            }
        }

        string text_Cp;
        public const string Text_CpPropertyName = "Text_Cp";

        public string Text_Cp
        {
            set
            {
                text_Cp = value;
            }
            get
            {
                return text_Cp;
            }
        }

        string text_mail;
        public const string Text_mailPropertyName = "Text_mail";

        public string Text_mail
        {
            set
            {
                text_mail = value;
            }
            get
            {
                return text_mail;
            }
        }

        string text_Pass;
        public const string Text_PassPropertyName = "Text_Pass";

        public string Text_Pass
        {
            set
            {
                text_Pass = value;
            }
            get
            {
                return text_Pass;
            }
        }

        bool isToggled_Terms;
        public const string IsToggled_TermsPropertyName = "IsToggled_Terms";

        /// <summary>
        /// Bound to the terms switch. Registration is refused while it is false.
        /// </summary>
        public bool IsToggled_Terms
        {
            set
            {
                isToggled_Terms = value;
            }
            get
            {
                return isToggled_Terms;
            }
        }

        #region Gender
        ImageSource source_Male;
        public const string Source_MalePropertyName = "Source_Male";

        /// <summary>
        /// Image for the male option. Its resource switches between the plain and the white variant
        /// to mark the current selection.
        /// </summary>
        public ImageSource Source_Male
        {
            set
            {
                source_Male = value;
            }
            get
            {
                return source_Male;
            }
        }
        ImageSource source_Women;
        public const string Source_WomenPropertyName = "Source_Women";

        public ImageSource Source_Women
        {
            set
            {
                source_Women = value;
            }
            get
            {
                return source_Women;
            }
        }

        Command command_Male;
        public const string Command_MalePropertyName = "Command_Male";

        public Command Command_Male
        {
            get
            {
                return command_Male ?? (command_Male = new Command(async () => await ExecuteCommandMale()));
            }
        }

        Command command_Women;
        public const string Command_WomenPropertyName = "Command_Women";

        public Command Command_Women
        {
            get
            {
                return command_Women ?? (command_Women = new Command(async () => await ExecuteCommandWomen()));
            }
        }


        #endregion
		#endregion

		#region View Model Commands
		/// <summary>
		/// Resets every form field and both gender images to their start values, then raises change
		/// notifications so bound controls show them. Any exception is reported in an alert rather
		/// than thrown, because this async void method has no caller that could catch it.
		/// </summary>
		async void Start_LoadDefault()
		{
			try
			{
                // Backing fields are written directly, so the setters run no code and the
                // notifications below are what update the view.
                text_Name = "";
                text_Apellidos = "";
                text_Materno = "";
                text_Telefono = "";
                text_Rfc = "";
                text_Street = "";
                text_NumInt = 0;
                // Exterior number starts as the text "0", while the interior number starts as the
                // integer 0.
                text_NumExt = "0";
                text_Colony = "";
                text_Cp = "";
                text_mail = "";
                text_Pass = "";
                _gender = "";

                source_Male = ImageSource.FromResource("MeldeTia.Images.gender_male.png");
                source_Women = ImageSource.FromResource("MeldeTia.Images.gener_woman.png");

                OnPropertyChanged(Text_NamePropertyName);
                OnPropertyChanged(Text_ApellidosPropertyName);
                OnPropertyChanged(Text_MaternoPropertyName);
                OnPropertyChanged(Text_TelefonoPropertyName);
                OnPropertyChanged(Text_RfcPropertyName);
                OnPropertyChanged(Text_StreetPropertyName);
                OnPropertyChanged(Text_NumIntPropertyName);
                OnPropertyChanged(Text_NumExtPropertyName);
                OnPropertyChanged(Text_StreetPropertyName);
                OnPropertyChanged(Text_ColonyPropertyName);
                OnPropertyChanged(Text_CpPropertyName);
                OnPropertyChanged(Text_mailPropertyName);
                OnPropertyChanged(Text_PassPropertyName);
                OnPropertyChanged(Source_MalePropertyName);
                OnPropertyChanged(Source_WomenPropertyName);
			}
			catch (Exception ex)
			{
				await Look.Dialogs.AlertAsync("Exception", ex.Message);
			}
		}

        async Task ExecuteCommand_Back()
        {
            await Navigation.PopAsync();
        }

        /// <summary>
        /// Validates, registers and signs in the new user. Checks run in order: five required
        /// fields (name, apellidos, mail, pass, telefono), then the terms switch, then the email
        /// format. The first failing check shows its own alert and nothing is sent. For example,
        /// name "Ana" with empty apellidos gives the incomplete-data alert even when terms are off.
        /// </summary>
        async Task ExecuteCommand_Register(){
            try
            {
                // The loading indicator is shown before validation and is hidden on the success
                // path just before navigation.
                Look.Dialogs.ShowLoading();
                // string.IsNullOrEmpty treats both null and "" as missing. Whitespace-only input
                // passes this check.
                if (!(string.IsNullOrEmpty(text_Name)) && !(string.IsNullOrEmpty(text_Apellidos)) && !(string.IsNullOrEmpty(text_mail)) && !(string.IsNullOrEmpty(text_Pass)) && !(string.IsNullOrEmpty(text_Telefono))){
                    if (isToggled_Terms == false){
                        await Look.Dialogs.AlertAsync("Por favor, acepte los términos y condiciones.","Términos y condiciones");
                    }else{
                        if (!(Look.Regex.IsValidEmail(text_mail))){
                            await Look.Dialogs.AlertAsync("Formato de correo invalido.","Correo invalido");
                        }else{
                            // Builds the request from the current field values, including the
                            // gender code, which is still "" when no gender was chosen.
                            User user = new User(){ name = text_Name,
                                               lastname=text_Apellidos,
                                               phone=text_Telefono,
                                               street=text_Street,
                                               intNum=text_NumInt,
                                               extNum=text_NumExt,
                                               colony=text_Colony,
                                               cp=text_Cp,
                                               email=text_mail,
                                               password=text_Pass,
                                               gender=_gender
                                             };

                            OperResult<string> _oper = await _userServices.RegisterUser(user);
                            // A codigo of 0 means success, and data then carries the new customer
                            // id as text. Any other code shows the service's mensaje.
                            if (_oper.codigo == 0)
                            {
                                // Convert.ToInt32 throws on non-numeric text. That exception is
                                // caught below and shown as an alert.
                                Look.Globals.IDCUSTOMER = Convert.ToInt32(_oper.data);

                                // Fetches the stored user by the new id so its name can be kept in
                                // the globals alongside the id.
                                User _user = await _userServices.GetUser(1,Look.Globals.IDCUSTOMER);

                                Look.Globals.NAME = _user.name;

                                Look.Dialogs.HideLoading();
                                // The root page is pushed modally, on top of the registration
                                // page.
                                await Navigation.PushModalAsync(new RootPage());
                            }else
                            {
                                await Look.Dialogs.AlertAsync("Error", _oper.mensaje);
                            }

                            _oper = null;
                        }
                    }
                }else{
                    await Look.Dialogs.AlertAsync("Por favor, ingrese todos los datos solicitados.","Informacion Incompleta");
                }
            }catch(Exception ex){
                await Look.Dialogs.AlertAsync("Exception", ex.Message);
            }
        }

        /// <summary>
        /// Selects male: sets the code to "M", shows the white male image and the plain female one,
        /// then notifies both so the view swaps them. The method contains no await, so it completes
        /// synchronously.
        /// </summary>
        async Task ExecuteCommandMale()
        {
            _gender = "M";

            source_Male = ImageSource.FromResource("MeldeTia.Images.gender_male_white.png");
            source_Women = ImageSource.FromResource("MeldeTia.Images.gener_woman.png");

            OnPropertyChanged(Source_MalePropertyName);
            OnPropertyChanged(Source_WomenPropertyName);
        }

        /// <summary>
        /// Mirror of the male command: code "F", white female image, plain male image.
        /// </summary>
        async Task ExecuteCommandWomen()
        {
            _gender = "F";

            source_Male = ImageSource.FromResource("MeldeTia.Images.gender_male.png");
            source_Women = ImageSource.FromResource("MeldeTia.Images.gener_woman_white.png");

            OnPropertyChanged(Source_MalePropertyName);
            OnPropertyChanged(Source_WomenPropertyName);
        }

        /// <summary>
        /// Opens the terms page on the navigation stack, so Back on that page returns here with the
        /// entered fields kept.
        /// </summary>
        async Task ExecuteCommandTerms()
        {
            await Navigation.PushAsync(new Page_Terms());
        }
		#endregion

		#region Events
		/// <summary>
		/// Raised only by OnPropertyChanged, which the reset and gender methods call after changing
		/// their backing fields.
		/// </summary>
		public event PropertyChangedEventHandler PropertyChanged;
		#endregion
	}
}
