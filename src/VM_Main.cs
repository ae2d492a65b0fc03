/*
 * Drives the landing screen, where three bindable commands either start the platform Facebook
 * login or push the register or login page onto the navigation received at construction. Each
 * command is built on its first read and then reused, and each one wraps an async task method. The
 * constructor stores the navigation and a new user service, then calls Start_LoadDefault.
 */
using System;
using System.ComponentModel;
using System.Threading.Tasks;
using Xamarin.Forms;


namespace MeldeTia
{
    #region Class VM_Main
    public class VM_Main : INotifyPropertyChanged
    {
        //---------------------------------------------------------------//
        #region Default_Instance

        readonly IUserServices _userServices;

        /// <summary>
        /// Supplied by the page that builds this view model. ExecuteCommandMail and
        /// ExecuteCommandLogin push onto it, so it must be set before either command runs.
        /// </summary>
        INavigation Navigation;

        #endregion
        //---------------------------------------------------------------//

        #region Events

        public event PropertyChangedEventHandler PropertyChanged;

        public void OnPropertyChanged(string propertyName)
        {
            // Raising the event only when a handler is attached avoids a NullReferenceException
            // while no binding is listening.
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }

        #endregion
        //---------------------------------------------------------------//

        #region Builder
        public VM_Main(INavigation navigation)
        {
            _userServices = new UserServices();

            Navigation = navigation;

            // Start_LoadDefault is async void, so the constructor returns without waiting for it.
            Start_LoadDefault();
        }
        #endregion
        //---------------------------------------------------------------//

        #region Properties

        private Command command_Facebook;
        public const string Command_FacebookPropertyName = "Command_Facebook";
        public Xamarin.Forms.Command Command_Facebook
        {
            get
            {
                // The ?? assignment creates the Command on the first get and returns that same
                // instance afterwards, so repeated binding reads share one command.
                return command_Facebook
                    ?? (command_Facebook = new Xamarin.Forms.Command(
                    async () => await ExecuteCommandFacebook()));
            }
        }

        private Command command_Mail;
        public const string Command_MailPropertyName = "Command_Mail";
        public Xamarin.Forms.Command Command_Mail
        {
            get
            {
                return command_Mail
                    ?? (command_Mail = new Xamarin.Forms.Command(
                    async () => await ExecuteCommandMail()));
            }
        }

        private Command command_Login;
        public const string Command_LoginPropertyName = "Command_Login";
        public Xamarin.Forms.Command Command_Login
        {
            get
            {
                return command_Login
                    ?? (command_Login = new Xamarin.Forms.Command(
                    async () => await ExecuteCommandLogin()));
            }
        }


        #endregion
        //---------------------------------------------------------------//

        #region Methods

        async void Start_LoadDefault()
        {
            try
            {
   

            }
            catch (Exception) { }

            return;
        }



        async Task ExecuteCommandFacebook()
        {
            // The implementation is looked up through DependencyService on each run, so a platform
            // project must register an IFacebookServices, because Get returns null when none is
            // registered.
            await DependencyService.Get<IFacebookServices>().GetLoginFacebook();
        }

        async Task ExecuteCommandMail()
        {
            // The second argument animates the push; the page is pushed again each time the
            // command fires.
            await Navigation.PushAsync(new Page_Register(), true);
        }

        async Task ExecuteCommandLogin()
        {
            await Navigation.PushAsync(new Page_Login(), true);
        }

        #endregion
        //---------------------------------------------------------------//
    }
    #endregion
    //---------------------------------------------------------------//








}
