/*
 * Backs a form for a customer's fiscal and address data. On construction it loads the current
 * customer's record through the user service, copies its fields into the string and int
 * properties, then raises change notifications so bound controls refresh. The property setters
 * only store values, so edits made from the view arrive silently, and the load step announces its
 * own changes. The update command reads the same properties back, checks that the required ones
 * are filled and the email is well formed, and sends a new User built from them. It reports the
 * outcome in a dialog while a loading indicator is shown.
 */
using System;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace MeldeTia
{
    /// <summary>
    /// Class
    /// </summary>
    public class VM_Fiscals : System.ComponentModel.INotifyPropertyChanged
    {
        #region INotifyPropertyChanged android and IOS
        /// <summary>
        /// Raises PropertyChanged for the given name. When nothing has subscribed, the null check
        /// makes the call do nothing.
        /// </summary>
        public void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
        }

        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        #endregion

        /// <summary>
        /// Variables
        /// </summary>
        private INavigation Navigation;
        #region Variables 

        /// <summary>
        /// Created in the constructor and used for both the initial fetch and the update, so both
        /// calls go through the same service instance.
        /// </summary>
        readonly IUserServices _userServices;
        #endregion

        #region Commands
        /// <summary>
        /// Backing field for the lazily built command. It stays null until Command_UpdateUserInfo
        /// is first read.
        /// </summary>
        private Command command_UpdateUserInfo;

        public const string Command_UpdateUserInfoPropertyName = "Command_UpdateUserInfo";
        #endregion

        #region Variables View
        private string text_Rsoc;

        public const string Text_RsocPropertyName = "Text_Rsoc";

        private string text_Rfc;

        
        public const string Text_RfcPropertyName = "Text_Rfc";

        private string text_Street;

        public const string Text_StreetPropertyName = "Text_Street";

        /// <summary>
        /// An int rather than a string, so it starts at 0 and the update's empty-field check never
        /// applies to it.
        /// </summary>
        private int text_NumInt = 0;

        public const string Text_NumIntPropertyName = "Text_NumInt";

        private string text_NumExt;

        public const string Text_NumExtPropertyName = "Text_NumExt";

        private string text_Colony;

        public const string Text_ColonyPropertyName = "Text_Colony";

        private string text_Cp;

        public const string Text_CpPropertyName = "Text_Cp";

        private string text_mail;

        public const string Text_mailPropertyName = "Text_mail";
        #endregion

        /// <summary>
        /// Constructor
        /// </summary>
        public VM_Fiscals(INavigation navigation)
        {
            _userServices = new UserServices();
            Navigation = navigation;

            // Start_LoadDefault is async void, so the constructor returns before the fetch
            // finishes. Bound controls show empty or default values until the notifications in
            // that method fire.
            Start_LoadDefault();
        }

        #region Commands
        public Command Command_UpdateUserInfo
        {
            get
            {
                // Built once on first access and then cached, so every read returns the same
                // Command instance, and each execution runs ExecuteCommand_UpdateUserInfo.
                return command_UpdateUserInfo ?? (command_UpdateUserInfo = new Xamarin.Forms.Command(async () => await ExecuteCommand_UpdateUserInfo()));
            }
        }
        #endregion

        #region View Attribute
        /// <summary>
        /// Each property below only stores or returns its field and raises no notification.
        /// Start_LoadDefault raises the notifications itself after assigning.
        /// </summary>
        public string Text_Rsoc
        {
            get
            {
                return text_Rsoc;
            }
            set
            {
                text_Rsoc = value;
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
        #endregion

        /// <summary>
        /// Task
        /// </summary>
        async void Start_LoadDefault()
        {
            try
            {
                // The fetch uses the customer id from Look.Globals. If the fetch or any assignment
                // throws, the empty catch ends the load without raising notifications, so the view
                // keeps its earlier values.
                User _user = await _userServices.GetUser(1, Look.Globals.IDCUSTOMER);
                Text_Rfc = "";
                Text_Street = _user.street;
                Text_NumInt = _user.intNum;
                Text_NumExt = _user.extNum;
                Text_Colony = _user.colony;
                Text_Cp = _user.cp;
                Text_mail = _user.email;

                // Notifications are raised only after all assignments, so bindings read a complete
                // set of fields together.
                OnPropertyChanged(Text_RfcPropertyName);
                OnPropertyChanged(Text_StreetPropertyName);
                OnPropertyChanged(Text_NumIntPropertyName);
                OnPropertyChanged(Text_NumExtPropertyName);
                OnPropertyChanged(Text_StreetPropertyName);
                OnPropertyChanged(Text_ColonyPropertyName);
                OnPropertyChanged(Text_CpPropertyName);
                OnPropertyChanged(Text_mailPropertyName);
            }
            catch (Exception ex)
            {

            }

        }

        async Task ExecuteCommand_UpdateUserInfo()
        {
            try
            {
                // The indicator is shown before validation. The early returns below still pass
                // through the finally block, which hides it.
                Look.Dialogs.ShowLoading();

                // Only these five string fields are required. Text_NumInt cannot be empty, and
                // Text_Rfc and Text_Rsoc are neither checked nor sent.
                if (string.IsNullOrEmpty(Text_Street) || string.IsNullOrEmpty(Text_NumExt) || 
                   string.IsNullOrEmpty(Text_Colony) || 
                   string.IsNullOrEmpty(Text_Cp)|| string.IsNullOrEmpty (Text_mail))
                {
                    await Look.Dialogs.AlertAsync("Por favor, ingrese todos los datos solicitados.", "Información Incompleta");
                    return;
                }

                // The format check runs only after the email is known to be non-empty.
                if (!Look.Regex.IsValidEmail(text_mail))
                {
                    await Look.Dialogs.AlertAsync("Formato de correo invalido.", "Correo invalido");
                    return;
                }

                // The record carries the same global customer id used by the load, plus the
                // current field values; for example, an untouched Text_NumInt is sent as 0.
                User _user = new User() { idCustom = Look.Globals.IDCUSTOMER, street = text_Street, intNum = text_NumInt, extNum = text_NumExt, colony = text_Colony, cp = text_Cp, email = text_mail };
                OperResult<string> result = await _userServices.UpdateUser(_user);

                // A codigo of 0 means success, and any other value shows the service's mensaje. On
                // success the indicator is hidden before the alert, and the finally block hides it
                // again.
                if (result.codigo == 0)
                {
                    Look.Dialogs.HideLoading();
                     await Look.Dialogs.AlertAsync("Actualizacion Exitosa","");
                }
                else
                {
                    await Look.Dialogs.AlertAsync("Error", result.mensaje);
                }
                result = null;
            }

            catch (Exception ex)
            {
                // Exceptions from the service or the dialogs are shown with their message instead
                // of leaving the command.
                await Look.Dialogs.AlertAsync("Exception", ex.Message);
            }
            finally
            {
                // Runs on every exit, including validation returns, failed updates and exceptions,
                // so the indicator is cleared each time.
                Look.Dialogs.HideLoading();
            }
        }

    }
}
