using Xamarin.Forms;

namespace MeldeTia
{
    /// <summary>
    /// The terms and conditions page opened from the sign-up.
    /// </summary>
    public class Page_Terms : ContentPage
    {
        public Page_Terms()
        {
            Title = "Términos y condiciones";
        }
    }
}
