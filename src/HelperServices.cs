using System.Threading.Tasks;
using Xamarin.Forms;

namespace MeldeTia
{
    /// <summary>
    /// Changes the app's root page for the platform's sign-in callbacks: "login" opens the login
    /// page, "register" the sign-up of a new Facebook user.
    /// </summary>
    public class HelperServices : IHelperServices
    {
        public Task ChangeRootAppPage(string page, ProfileFacebook datafb)
        {
            if (page == "login")
                Application.Current.MainPage = new NavigationPage(new Page_Login());
            else if (page == "register")
                Application.Current.MainPage = new NavigationPage(new Page_Register(datafb));
            return Task.CompletedTask;
        }
    }
}
