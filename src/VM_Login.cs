/*
 * A view model for a sign-in screen that exposes user and password text plus commands for the view
 * to bind. The constructor registers the navigation with App, creates the service objects and the
 * SQLite manager, and pre-fills the fields from a saved user row and the platform secure store.
 * The bound verify command sends the credentials to the associated login service. On success it
 * loads either associated or salon details into Globals, persists the credentials through
 * InsUpdSqliteValues and opens RootPage modally. The other commands push the register or reset
 * pages, pop back, or hand off to the platform Facebook service.
 */
#region References

using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using Acr.UserDialogs;
using Newtonsoft.Json;
using Xamarin.Forms;
using Xamarin.Forms.Maps;
using Look;

#endregion

namespace MeldeTia {
    #region "Clases"

    public class VM_Login : INotifyPropertyChanged {
        #region Variables

        private INavigation Navigation;
        private readonly IUserServices _userServices;
        private readonly IAssociatedServices _assoServices;
        private readonly ISalonServices _salonServices;
        /// <summary>
        /// Local database access, read once at start-up (SelPersistents) and written again after a
        /// successful login.
        /// </summary>
        private SQLiteManager mng;
        private Command command_GoFacebook;
        private Command commandVerifyUser;
        private Command command_GoRegister;
        private string text_User;
        private string text_Pass;
        private Command command_Back;
        private Command command_ResetPsw;

        #endregion

        #region "Eventos"

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// The handler is copied to a local before the null check, so a subscriber removed between
        /// the check and the call cannot cause a null invocation.
        /// </summary>
        public void OnPropertyChanged(String propertyName) {
            var changed = PropertyChanged;
            if (changed != null)
                changed(this, new PropertyChangedEventArgs(propertyName));
        }

        #endregion

        /// <summary>
        /// Navigation is stored before Start_LoadDefault runs, and the same instance is also
        /// published through App.INavPage.
        /// </summary>
        public VM_Login(INavigation navigation) {
            App.INavPage = navigation;
            _userServices = new UserServices();
            _assoServices = new AssociatedServices();
            _salonServices = new SalonServices();
            Navigation = navigation;
            mng = new SQLiteManager();
            Start_LoadDefault();
        }

        #region "Commands"

        /// <summary>
        /// These constants hold the exact property names, so passing one to OnPropertyChanged
        /// targets the matching binding.
        /// </summary>
        public const String Command_GoFacebookPropertyName = "Command_GoFacebook";
        public Command Command_GoFacebook {
            get {
                // The command is built on first read and cached in its field, so every later read
                // returns the same instance; the other commands follow the same pattern.
                return command_GoFacebook ??(command_GoFacebook = new Command(async () => await Command_GoFacebookVerifyUser ()));
            }
        }

        public const String CommandVerifyUserPropertyName = "CommandVerifyUser";
        public Command CommandVerifyUser {
            get {
                // The bound verify command runs ExecuteCommandVerifyGdlkr, the associated/salon
                // login, and not ExecuteCommandVerifyUser.
                return commandVerifyUser ?? (commandVerifyUser = new Command(async () => await ExecuteCommandVerifyGdlkr()));
            }
        }

        public const String Command_GoRegisterPropertyName = "Command_GoRegister";
        public Command Command_GoRegister {
            get { return command_GoRegister ?? (command_GoRegister = new Command(async () => await ExecuteCommand_GoRegister())); }
        }

        public const String Text_UserPropertyName = "Text_User";
        /// <summary>
        /// The setters raise no change notification, so values assigned from code reach the view
        /// only through an explicit OnPropertyChanged call.
        /// </summary>
        public String Text_User {
            get { return text_User; }
            set {
                text_User = value;
            }
        }
        public const String Text_PassPropertyName = "Text_Pass";
        public String Text_Pass {
            get { return text_Pass; }
            set {
                text_Pass = value;
            }
        }

        public const String Command_BackPropertyName = "Command_Back";
        public Command Command_Back {
            get { return command_Back ?? (command_Back = new Command(async () => await ExecuteCommand_Back())); }
        }

        public const String Command_ResetPswPropertyName = "Command_ResetPsw";
        public Command Command_ResetPsw {
            get { return command_ResetPsw ?? (command_ResetPsw = new Command(async () => await ExecuteCommandResetPsw())); }
        }

        #endregion

        #region "Methods"

        /// <summary>
        /// Pre-fills the credentials when a saved user row exists: the email comes from
        /// Persistents.values and the password from the secure store key "password". Any exception
        /// is caught and ignored, so the fields keep their previous values.
        /// </summary>
        private async void Start_LoadDefault() {
            try
            {
                if (mng.SelPersistents() != null)
                {
                    Text_User = Persistents.values.Email;
                    Text_Pass = DependencyService.Get<ISecureStoreServices>().GetSecret("password");
                }
                // Both notifications are raised even when no row exists, so the view then reads
                // null fields.
                OnPropertyChanged(Text_UserPropertyName);
                OnPropertyChanged(Text_PassPropertyName);
            }
            catch (Exception)
            {
            }
        }

        #region Exec Commands

        private async Task ExecuteCommandVerifyGdlkr() {
            try {
                Dialogs.ShowLoading();
                // If either field is null or empty, an alert is shown and the method returns
                // before any request is made.
                if (String.IsNullOrEmpty(text_User) || String.IsNullOrEmpty(Text_Pass)) {
                    await Dialogs.AlertAsync("Por favor, ingrese todos los datos solicitados.", "Informacion Incompleta");
                    return;
                }
                var _params = new {
                    user = text_User,
                    pass = Text_Pass
                };
                var results = await _assoServices.loginAssociated(_params);
                // A codigo of 0 means success; any other value shows the service's mensaje in an
                // alert.
                if (results.codigo == 0) {
                    Globals.USRTYPE = results.data.type;
                    // Every user type other than Peluquero takes the associated path and loads
                    // details by idAssociated and idSalon; Peluquero takes the salon path below.
                    if (Globals.USRTYPE != (int)Persistents.Type_User.Peluquero) {
                        Globals.IDASSOCIATED = results.data.idAssociated;
                        Globals.IDSALON = results.data.idSalon;
                        var _associatedParams = new
                        {
                            type = 1,
                            idAssociated = Globals.IDASSOCIATED,
                            idSalon = Globals.IDSALON
                        };
                        var RequestAsso = await _assoServices.GetAssociated(_associatedParams);
                        // Credentials are saved only after GetAssociated has returned, so a
                        // failing details request leaves the database untouched.
                        InsUpdSqliteValues();
                        Globals.NAME = RequestAsso.data.name;
                        Globals.LASTNAME = RequestAsso.data.lastname;
                        Globals.URLPHOTOCUSTOM = RequestAsso.data.photo;
                        // A null or empty availability becomes "0"; for example "" gives "0" and
                        // "1" stays "1".
                        Globals.ISAVAILABLE = String.IsNullOrEmpty(RequestAsso.data.availability) ? "0" : RequestAsso.data.availability;
                    }
                    else
                    {
                        // Only the salon id is used on this path, and Globals.LASTNAME is not
                        // assigned here.
                        Globals.IDSALON = results.data.idSalon;
                        var requestSalon = await _salonServices.GetSalon(Globals.IDSALON);

                        InsUpdSqliteValues();
                        Globals.NAME = requestSalon.data.name;
                        Globals.URLPHOTOCUSTOM = requestSalon.data.photo;
                        Globals.ISAVAILABLE = String.IsNullOrEmpty(requestSalon.data.availability) ? "0" : requestSalon.data.availability;
                    }
                    // The loading indicator is hidden before RootPage is pushed as a modal page.
                    Dialogs.HideLoading();
                    await Navigation.PushModalAsync(new RootPage());
                }
                else {
                    await Dialogs.AlertAsync("Error", results.mensaje);
                }
                results = null;
            }
            catch (Exception ex) {
                // Any exception from the requests or from reading their results is shown in an
                // alert with its message.
                await Dialogs.AlertAsync("Exception", ex.Message);
            }
            return;
        }

        /// <summary>
        /// An alternative login through the user services: it sends type 1 with facebook_id 0,
        /// treats results.data as the customer id and takes the photo URL from results.mensaje.
        /// </summary>
        private async Task ExecuteCommandVerifyUser() {
            try {
                Dialogs.ShowLoading();
                if (String.IsNullOrEmpty(text_User) || String.IsNullOrEmpty(Text_Pass)) {
                    await Dialogs.AlertAsync("Por favor, ingrese todos los datos solicitados.", "Informacion Incompleta");
                    return;
                }
                var _params = new {
                    type = 1,
                    email = text_User,
                    password = Text_Pass,
                    facebook_id = 0
                };
                var results = await _userServices.CheckLogin(_params);
                if (results.codigo == 0) {
                    // Convert.ToInt32 throws on non-numeric data, and the catch below reports that
                    // exception.
                    Globals.IDCUSTOMER = Convert.ToInt32(results.data);
                    var RequestUser = await _userServices.GetUser(1, Globals.IDCUSTOMER);
                    Globals.NAME = RequestUser.name;
                    Globals.LASTNAME = RequestUser.lastname;
                    Globals.URLPHOTOCUSTOM = results.mensaje;
                    InsUpdSqliteValues();
                    Dialogs.HideLoading();
                    await Navigation.PushModalAsync(new RootPage());
                }
                else
                {
                    await Dialogs.AlertAsync("Error", results.mensaje);
                }
                results = null;
            }
            catch (Exception ex) {
                await Dialogs.AlertAsync("Exception", ex.Message);
            }
            return;
        }

        private async Task ExecuteCommand_GoRegister() {
            // The registration page is pushed onto the navigation stack with animation.
            await Navigation.PushAsync(new Page_Register(), true);
            return;
        }

        private async Task Command_GoFacebookVerifyUser() {
            // Login is delegated to the platform implementation resolved through
            // DependencyService.
            await DependencyService.Get<IFacebookServices>().GetLoginFacebook();
            return;
        }

        private async Task ExecuteCommand_Back() {
            await Navigation.PopAsync();
            return;
        }

        private async Task ExecuteCommandResetPsw() {
            await Navigation.PushAsync(new Page_ResetPsw(), true);
            return;
        }

        /// <summary>
        /// Keeps at most one saved user. If SelPersistents finds a row, its email is updated;
        /// otherwise a new row holding only the email is inserted. The secure-store key is the same
        /// one Start_LoadDefault reads, so the next launch pre-fills both fields.
        /// </summary>
        public void InsUpdSqliteValues()
        {
            // The password is kept in the platform's secure store; the database holds none, and
            // one stored there before is cleared.
            DependencyService.Get<ISecureStoreServices>().SetSecret("password", text_Pass);
            Sql_User user = mng.SelPersistents();
            if (user != null)
            {
                user.Email = text_User;
                user.Password = null;
                mng.UpdatePersistents(user);
            }
            else {
                Sql_User _user = new Sql_User
                {
                    Email = text_User,
                };
                mng.InsertPersistents(_user);
            }
        }

        #endregion

        #endregion
    }

    #endregion
}
