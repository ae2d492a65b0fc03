using System.Threading.Tasks;
using Xamarin.Forms;

// The app's shared helpers. They live in the global namespace Look, which the pages reach as
// Look.X and through `using Look;`.
namespace Look
{
    /// <summary>
    /// The brand colours the pages paint with.
    /// </summary>
    public static class Colors
    {
        public static readonly Color White = Color.White;
        public static readonly Color LookRed = Color.FromHex("#C8102E");
        public static readonly Color Gray = Color.FromHex("#8E8E93");
        public static readonly Color LookTextGray = Color.FromHex("#5B5B5B");
        public static readonly Color LookGreen = Color.FromHex("#2E8B57");
        public static readonly Color Danger = Color.FromHex("#D9534F");
        public static readonly Color LookGray = Color.FromHex("#EFEFF4");
        public static readonly Color Success = Color.FromHex("#5CB85C");
    }

    /// <summary>
    /// The session's state: who is logged in, where the phone is and what it shows.
    /// </summary>
    public static class Globals
    {
        public static int IDCUSTOMER;
        public static int IDASSOCIATED;
        public static int IDSALON;
        public static int USRTYPE;
        public static bool HISTFROMSERVICE;
        public static string ISAVAILABLE;
        public static string NAME;
        public static string LASTNAME;
        public static string URLPHOTOCUSTOM;
        public static string AWSARN;
        public static Xamarin.Forms.Maps.Position POSITION;
    }

    /// <summary>
    /// Hands each call to the one DialogsManager of the app.
    /// </summary>
    public static class Dialogs
    {
        static readonly MeldeTia.DialogsManager manager = new MeldeTia.DialogsManager();

        public static void ShowLoading() => manager.ShowLoading();

        public static void ShowLoadingWithMessage(string msg) => manager.ShowLoadingWithMessage(msg);

        public static void HideLoading() => manager.HideLoading();

        public static Task AlertAsync(string tit, string msg) => manager.AlertAsync(tit, msg);

        public static Task<bool> DisplayCautionMessageCloseSession() => manager.DisplayCautionMessageCloseSession();
    }

    public static class Config
    {
        public static bool IsDroid => Device.RuntimePlatform == Device.Android;
    }

    public static class Common
    {
        /// <summary>
        /// The sign prices are written with.
        /// </summary>
        public static string GetCurrency() => "$";
    }

    public static class Regex
    {
        public static bool IsValidEmail(string text) =>
            text != null && System.Text.RegularExpressions.Regex.IsMatch(text, @"^[^@\s]+@[^@\s]+\.[^@\s]+$");

        public static bool IsNumeric(string text) =>
            !string.IsNullOrEmpty(text) && System.Text.RegularExpressions.Regex.IsMatch(text, @"^[0-9]+$");
    }
}
