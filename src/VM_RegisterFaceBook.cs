/*
 * Backs a registration form for a user arriving from a Facebook sign-in, holding the entered
 * fields and exposing Back and Register commands for data binding. The constructor stores the
 * navigation and Facebook profile, creates a UserServices instance, then calls Start_LoadDefault,
 * which resets the text fields, copies the profile email into the mail field and raises change
 * notifications. Register checks required fields, then the terms toggle, then the email format,
 * builds a User and sends it through RegisterUser. On success it stores the returned customer id
 * and the fetched name in Look.Globals before pushing RootPage modally, while Back swaps the root
 * page to login.
 */
using System;
using System.ComponentModel;
using Xamarin.Forms;
using System.Threading.Tasks;

namespace MeldeTia

{
    public class VM_RegisterFaceBook : INotifyPropertyChanged
    {
        /// <summary>
        /// Used only on a successful registration, to push RootPage as a modal page.
        /// </summary>
        INavigation Navigation;
        /// <summary>
        /// Created in the constructor and used for both the RegisterUser call and the follow-up
        /// GetUser call.
        /// </summary>
        readonly IUserServices _userServices;
        /// <summary>
        /// Facebook profile passed to the constructor; its email prefills the mail field and its
        /// faceID is converted to a long for the new User.
        /// </summary>
        ProfileFacebook _datafb;

        #region Propiedades

        #region Comandos
        Command command_Back = null;
        /// <summary>
        /// Each PropertyName constant is the string handed to OnPropertyChanged, so it has to match
        /// the public property name for a binding to refresh.
        /// </summary>
        public const string Command_BackPropertyName = "Command_Back";

        Command command_Register = null;
        public const string Command_RegisterPropertyName = "Command_Register";


        #endregion

        #region Campos
        string text_Name = null;
        public const string Text_NamePropertyName = "Text_Name";

        string text_Apellidos = null;
        public const string Text_ApellidosPropertyName = "Text_Apellidos";

        string text_Materno = null;
        public const string Text_MaternoPropertyName = "Text_Materno";

        string text_Telefono = null;
        public const string Text_TelefonoPropertyName = "Text_Telefono";

        string text_Rfc = null;
        public const string Text_RfcPropertyName = "Text_Rfc";

        string text_Street = null;
        public const string Text_StreetPropertyName = "Text_Street";

        /// <summary>
        /// Held as an int, unlike the other address fields; Start_LoadDefault resets it to 0 and it
        /// is copied as-is into User.intNum.
        /// </summary>
        int text_NumInt=0;
        public const string Text_NumIntPropertyName = "Text_NumInt";

        string text_NumExt = null;
        public const string Text_NumExtPropertyName = "Text_NumExt";

        string text_Colony = null;
        public const string Text_ColonyPropertyName = "Text_Colony";

        string text_Cp = null;
        public const string Text_CpPropertyName = "Text_Cp";

        string text_mail = null;
        public const string Text_mailPropertyName = "Text_mail";

        string text_Pass = null;
        public const string Text_PassPropertyName = "Text_Pass";

        /// <summary>
        /// Not reset by Start_LoadDefault, so it keeps its false default until the view sets it;
        /// Register refuses to proceed while it is false.
        /// </summary>
        bool isToggled_Terms = false;
        public const string IsToggled_TermsPropertyName = "IsToggled_Terms";
        #endregion


        #endregion

        #region Eventos
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Raises PropertyChanged only when a handler is attached, so calls made before any binding
        /// subscribes are silently dropped.
        /// </summary>
        public void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
        #endregion

        /// <summary>
        /// Start_LoadDefault is async void and is not awaited, but it contains no await before its
        /// catch, so its field resets and notifications finish before the constructor returns.
        /// </summary>
        public VM_RegisterFaceBook(INavigation navigation,ProfileFacebook data)
        {
            _datafb = data;
            _userServices = new UserServices();
            Navigation = navigation;
            Start_LoadDefault();
        }

        #region publicos

        #region Propiedades
        /// <summary>
        /// The Command is built on first read and cached in command_Back, so every binding shares
        /// one instance.
        /// </summary>
        public Command Command_Back
        {
            get
            {
                return command_Back ?? (command_Back = new Command(async () => await ExecuteCommand_Back()));
            }
        }
        public Command Command_Register
        {
            get
            {
                return command_Register ?? (command_Register = new Command(async () => await ExecuteCommand_Register()));
            }
        }
        /// <summary>
        /// These setters store the value without raising PropertyChanged; the only notifications
        /// for these properties come from Start_LoadDefault.
        /// </summary>
        public string Text_Name
        {
            get
            {
                return text_Name;
            }
            set
            {
                text_Name = value;
            }
        }

        public string Text_Apellidos
        {
            get
            {
                return text_Apellidos;
            }
            set
            {
                text_Apellidos = value;
            }
        }

        public string Text_Materno
        {
            get
            {
                return text_Materno;
            }
            set
            {
                text_Materno = value;
            }
        }
        public string Text_Telefono
        {
            get
            {
                return text_Telefono;
            }
            set
            {
                text_Telefono = value;
            }
        }
        public string Text_Rfc
        {
            get
            {
                return text_Rfc;
            }
            set
            {
                text_Rfc = value;
            }
        }
        public string Text_Street
        {
            get
            {
                return text_Street;
            }
            set
            {
                text_Street = value;
            }
        }
        public int Text_NumInt
        {
            get
            {
                return text_NumInt;
            }
            set
            {
                text_NumInt = value;
            }
        }
        public string Text_NumExt
        {
            get
            {
                return text_NumExt;
            }
            set
            {
                text_NumExt = value;
            }
        }
        public string Text_Colony
        {
            get
            {
                return text_Colony;
            }
            set
            {
                text_Colony = value;
            }
        }
        public string Text_Cp
        {
            get
            {
                return text_Cp;
            }
            set
            {
                text_Cp = value;
            }
        }
        public string Text_mail
        {
            get
            {
                return text_mail;
            }
            set
            {
                text_mail = value;
            }
        }
        public string Text_Pass
        {
            get
            {
                return text_Pass;
            }
            set
            {
                text_Pass = value;
            }
        }
        public bool IsToggled_Terms
        {
            get
            {
                return isToggled_Terms;
            }
            set
            {
                isToggled_Terms = value;
            }
        }
        #endregion

        #region Funciones Asincronas
        /// <summary>
        /// Writes the backing fields directly, bypassing the setters, and then raises one
        /// notification per property so bound controls pick up the defaults.
        /// </summary>
        async void Start_LoadDefault()
        {
            try
            {
                this.text_Name = "";
                this.text_Apellidos = "";
                this.text_Materno = "";
                this.text_Telefono = "";
                this.text_Rfc = "";
                this.text_Street = "";
                this.text_NumInt = 0;
                // The exterior number starts as the text "0", while the interior number starts as
                // the integer 0.
                this.text_NumExt = "0";
                this.text_Colony = "";
                this.text_Cp = "";
                // The mail field is the one value taken from the Facebook profile; the user can
                // still edit it before Register validates its format.
                this.text_mail = _datafb.email;
                this.text_Pass = "";

                this.OnPropertyChanged(Text_NamePropertyName);
                this.OnPropertyChanged(Text_ApellidosPropertyName);
                this.OnPropertyChanged(Text_MaternoPropertyName);
                this.OnPropertyChanged(Text_TelefonoPropertyName);
                this.OnPropertyChanged(Text_RfcPropertyName);
                this.OnPropertyChanged(Text_StreetPropertyName);
                this.OnPropertyChanged(Text_NumIntPropertyName);
                this.OnPropertyChanged(Text_NumExtPropertyName);
                this.OnPropertyChanged(Text_StreetPropertyName);
                this.OnPropertyChanged(Text_ColonyPropertyName);
                this.OnPropertyChanged(Text_CpPropertyName);
                this.OnPropertyChanged(Text_mailPropertyName);
                this.OnPropertyChanged(Text_PassPropertyName);

            }
            catch (Exception e)
            {
                // Any exception while resetting, such as a null _datafb when reading email, is
                // shown to the user as an alert titled with "Exception".
                await Look.Dialogs.AlertAsync("Exception", e.Message);
            }
        }
        #endregion

        #endregion

        #region privados
        /// <summary>
        /// Replaces the app's root page with the one registered under "login" through the
        /// IHelperServices dependency service, passing no parameter.
        /// </summary>
        async Task ExecuteCommand_Back()
        {
            await DependencyService.Get<IHelperServices>().ChangeRootAppPage("login", null);
        }
        #region Funciones Asincronas

        /// <summary>
        /// Shows a loading indicator first, then validates in a fixed order so only one alert
        /// appears per tap; any exception from the service calls or conversions ends in the catch
        /// below.
        /// </summary>
        async Task ExecuteCommand_Register()
        {
            try
            {
                Look.Dialogs.ShowLoading();
                // Name, last name, email, password and phone are required; street, colony, postal
                // code and the remaining fields may stay empty.
                if(String.IsNullOrEmpty(text_Name) || String.IsNullOrEmpty(text_Apellidos) ||
                   String.IsNullOrEmpty(text_mail) || String.IsNullOrEmpty(text_Pass)||
                   String.IsNullOrEmpty(text_Telefono))
                {
                    await Look.Dialogs.AlertAsync("Por favor, ingrese todos los datos solicitados.", "Informacion Incompleta");
                }
                else
                {
                    // Terms are checked before the email format, so an unchecked toggle with a
                    // malformed address reports only the terms alert.
                    if (isToggled_Terms == false)
                    {
                        await Look.Dialogs.AlertAsync("Por favor, acepte los términos y condiciones.", "Términos y condiciones");
                    }

                    else if(Look.Regex.IsValidEmail(text_mail)== false)
                    {
                        await Look.Dialogs.AlertAsync("Formato de correo invalido.", "Correo invalido");
                    }
                    else
                    {

                        // Convert.ToInt64 on the profile faceID throws if it is not a numeric
                        // value in range, which lands in the catch before any service call is
                        // made.
                        User user = new User() { name = text_Name, lastname = text_Apellidos, phone = text_Telefono,
                            street=text_Street, intNum=text_NumInt, extNum=text_NumExt,
                            colony=text_Colony, cp=text_Cp,  email = text_mail, password = text_Pass,  faceId= Convert.ToInt64(_datafb.faceID) };
                        //llamada al ws para registrar

                        OperResult<string> _oper = await this._userServices.RegisterUser(user);

                        // A codigo of 0 means success. On any other value, _oper.mensaje carries the
                        // text to show.
                        if(_oper.codigo==0)
                        {

                            // _oper.data holds the new customer id as text. This must be set before
                            // GetUser, which reads it. Non-numeric text, or a value beyond the
                            // Int32 range, throws and is reported by the catch.
                            Look.Globals.IDCUSTOMER = Convert.ToInt32(_oper.data);


                        // Reads the user back with the id just stored in Look.Globals.IDCUSTOMER;
                        // if the result is null, reading name throws and the catch shows the
                        // message.
                        var _user = await this._userServices.GetUser(1, Look.Globals.IDCUSTOMER);


                            Look.Globals.NAME = _user.name;
                            // The loading indicator is hidden here, just before navigation, once
                            // the customer id and name have been stored.
                            Look.Dialogs.HideLoading();

                        // RootPage is pushed modally on top of the registration page rather than
                        // replacing it.
                        await Navigation.PushModalAsync(new RootPage());
                   
                        }
                        else
                        {
                            // Shows the service's own message, with "Error" passed as the first
                            // argument.
                            await Look.Dialogs.AlertAsync("Error", _oper.mensaje);
                        }

                        _oper = null;
                   
                    }
                }
                
            }
            catch (Exception e)
            {
                // Catches failures from validation helpers, conversions, service calls and
                // navigation alike, showing only the exception message.
                await Look.Dialogs.AlertAsync("Exception", e.Message);
            }
        }
        #endregion
        #endregion
    }
}
