/*
 * View-model logic for a password-reset screen, holding the phone number and the send button label
 * and exposing back and send-SMS commands. The constructor shares the navigation through
 * App.INavPage, creates the password service and loads default texts. The send command checks that
 * the phone text is numeric, calls ResetPassword with it and, on a zero code, relabels the button
 * to resend; otherwise it alerts with the service message.
 */
using System;
using System.Threading.Tasks;
using System.ComponentModel;
using Xamarin.Forms;

namespace MeldeTia
{
    public class VM_ResetPsw : INotifyPropertyChanged
    {
        #region-> {Inicio PropertyChanged...}

        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Text_Tel and Text_Send setters do not notify, so bound views see new values only when
        /// this is called with their name constants afterwards.
        /// </summary>
        public void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
        #endregion

        private INavigation Navigation;
        private readonly IPaswServices _pswServices;    //->> Servicio al API Paswordr..!!

        public VM_ResetPsw(INavigation navigation)
        {
            // Stores the navigation in App's static INavPage, state shared across the app, before
            // anything else runs.
            App.INavPage = navigation;
            _pswServices = new PaswServices();
            Navigation = navigation;

            Start_LoadDefault();
        }

        private Command command_Back;
        public const string Command_BackPropertyName = "Command_Back";
        public Command Command_Back
        {
            get
            {
                // Creates the command on first read and returns the same instance on every later
                // read.
                return command_Back ??
                       (command_Back = new Command(async () => await ExecuteCommand_Back()));
            }
        }

        #region -->> Set_Properties

        private string text_Tel;
        public const string Text_TelPropertyName = "Text_Tel";
        public string Text_Tel
        {
            set { text_Tel = value; }
            get{ return text_Tel; }
        }

        private string text_Send;
        public const string Text_SendPropertyName = "Text_Send";
        public string Text_Send
        {
            set { text_Send = value; }
            get{ return text_Send; }
        }
        #endregion

        private Command command_SendSms;
        public const string Command_SendSmsPswPropertyName = "Command_SendSms";
        public Command Command_SendSms
        {
            get
            {
                return command_SendSms ??
                       (command_SendSms = new Command(async () => await ExecuteCommandSendSms()));
            }
        }


        /// <summary>
        /// Clears the phone text and sets the button label to "Enviar", notifying after each
        /// assignment.
        /// </summary>
        private async void Start_LoadDefault()
        {
            try
            {
                Text_Tel = "";
                OnPropertyChanged(Text_TelPropertyName);

                Text_Send = "Enviar";
                OnPropertyChanged(Text_SendPropertyName);

            }
            catch (Exception ex)
            {
            }
        }


        private async Task ExecuteCommand_Back()
        {
            await Navigation.PopAsync();//-->
        }

        private async Task ExecuteCommandSendSms()
        {
            
            if (Look.Regex.IsNumeric(this.Text_Tel))
            {
                Look.Dialogs.ShowLoading();
                OperResult<bool> response = await this._pswServices.ResetPassword(Text_Tel);
                // A codigo of 0 counts as success; the label becomes "Reenviar" so a later tap
                // sends again.
                if (response.codigo == 0)
                {
                    this.Text_Send = "Reenviar";
                    OnPropertyChanged(Text_SendPropertyName);
                }
                else
                {
                    await Look.Dialogs.AlertAsync("Error", response.mensaje);
                }
                // Runs after both the success path and the error alert.
                Look.Dialogs.HideLoading();
            }
            else
            {
                // Non-numeric input never reaches the service and shows no loading indicator.
                await Look.Dialogs.AlertAsync("Formato Invalido", "El Formato de telefono es invalido");
            }
        }

    }//---->eofc
}//-->eons
