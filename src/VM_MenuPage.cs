/*
 * Backs the side menu by exposing the user's photo as a bindable image and a command that ends the
 * session. The photo starts as a custom URL from Look.Globals or a bundled resource, and
 * UpdateMenuPage later swaps in a picked media file. Photo changes are announced by the methods
 * that make them, because the Source_Photo setter raises nothing. Closing asks for confirmation,
 * updates the associate record through the associated services and, on success, replaces the app's
 * root page with the login page.
 */
using System;
using System.ComponentModel;
using System.Threading.Tasks;
using Xamarin.Forms;

using Plugin.Media.Abstractions;

namespace MeldeTia
{
    #region Class VM_MenuPage
    public class VM_MenuPage : INotifyPropertyChanged
    {
        //---------------------------------------------------------------//
        #region Default_Instance

        INavigation Navigation;

        readonly IUserServices _userServices;

        readonly IAssociatedServices _associatedServices;

        #endregion
        //---------------------------------------------------------------//

        #region Events

        public event PropertyChangedEventHandler PropertyChanged;

        public void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }

        #endregion
        //---------------------------------------------------------------//

        #region Builder

        public VM_MenuPage(INavigation navigation)
        {
            _userServices = new UserServices();

            _associatedServices = new AssociatedServices();

            Navigation = navigation;

            // Start_LoadDefault contains no await, so it completes synchronously and Source_Photo
            // holds its first image before the constructor returns.
            Start_LoadDefault();
        }

        #endregion
        //---------------------------------------------------------------//

        #region Properties

        private Command command_Close;
        public const string Command_ClosePropertyName = "Command_Close";
        public Xamarin.Forms.Command Command_Close
        {
            get
            {
                // The command is created on the first read and cached, so every binding gets the
                // same instance.
                return command_Close
                    ?? (command_Close = new Xamarin.Forms.Command(
                                          async () => await ExecuteCommandClose()));
            }
        }

        private ImageSource source_Photo;
        public const string Source_PhotoPropertyName = "Source_Photo";
        public ImageSource Source_Photo
        {
            // Assigning here does not raise PropertyChanged, so a bound view shows a new image
            // only once Source_PhotoPropertyName is raised separately.
            set
            {
                source_Photo = value;
            }
            get
            {
                return source_Photo;
            }
        }

        #endregion
        //---------------------------------------------------------------//

        #region Methods

        async void Start_LoadDefault()
        {
            // A null or empty custom URL falls back to the embedded resource; otherwise the string
            // converts implicitly to an ImageSource.
            source_Photo = String.IsNullOrEmpty(Look.Globals.URLPHOTOCUSTOM) ? ImageSource.FromResource("MeldeTia.Images.114.png") : Look.Globals.URLPHOTOCUSTOM;
            OnPropertyChanged(Source_PhotoPropertyName);

            return;
        }

        async Task ExecuteCommandClose()
        {
            // If the user declines, nothing below runs and the session stays open.
            var answer = await Look.Dialogs.DisplayCautionMessageCloseSession();

            if (answer)
            {
                // The anonymous object carries the current associate id from Look.Globals with
                // hashInvited set to "0", and it is awaited before any navigation happens.
                var result = await _associatedServices.UpdateAssociates(new
                {
                    hashInvited = "0",
                    idAssociates = Look.Globals.IDASSOCIATED,
                });

                // If result.data is false, the user stays on the menu and sees no message.
                if (result.data)
                {
                    // Assigning MainPage replaces the whole navigation stack, so Back cannot
                    // return to the menu or the pages beneath it.
                    Application.Current.MainPage = new NavigationPage(new Page_Login());
                }


            }


            return;
        }

        public async Task UpdateMenuPage(Plugin.Media.Abstractions.MediaFile file)
        {
            // The factory runs when the image loads, not here. It opens the file's stream,
            // disposes the MediaFile and hands the stream to the image loader.
            source_Photo = ImageSource.FromStream(() =>
            {
                var stream = file.GetStream();
                file.Dispose();
                return stream;
            });

            // This call is needed because writing the backing field bypasses any notification.
            OnPropertyChanged(Source_PhotoPropertyName);
        }

        #endregion
        //---------------------------------------------------------------//
    }
    #endregion
    //---------------------------------------------------------------//

}
