using System.Collections.Generic;
using Xamarin.Forms;

namespace MeldeTia
{
    /// <summary>
    /// The application: it opens on the welcome page and shows, one at a time, the service
    /// requests that reach this phone.
    /// </summary>
    public class App : Application
    {
        /// <summary>
        /// The screen's size, set by the platform before the App is made.
        /// </summary>
        public static int ScreenWidth;
        public static int ScreenHeight;

        public static ISocketServices socket;

        public static INavigation INavPage;

        readonly Queue<ServiceRequest> notificationQueue = new Queue<ServiceRequest>();

        /// <summary>
        /// A request is on screen while the page that answers it is: its detail, or the salon's
        /// pick of an associate for it.
        /// </summary>
        bool ShowingNotification => MainPage is NavigationPage page
            && (page.CurrentPage is Page_ServiceRequest || page.CurrentPage is Page_AsscoiatedSalon);

        public App()
        {
            DependencyService.Register<IHelperServices, HelperServices>();
            socket = DependencyService.Get<ISocketServices>();

            MainPage = new NavigationPage(new Page_Main());
        }

        /// <summary>
        /// Called by the platform when a service request reaches this phone: it is shown at once
        /// when no other one is on screen, else it waits its turn.
        /// </summary>
        public void ReceiveNotificationService(ServiceRequest request)
        {
            notificationQueue.Enqueue(request);
            if (!ShowingNotification)
                ShowNextNotification();
        }

        /// <summary>
        /// Done with the request on screen: the next one is shown or, with none left, the menu.
        /// </summary>
        public void dequeueNotificationService(bool animated)
        {
            if (notificationQueue.Count > 0)
                ShowNextNotification();
            else
                MainPage = new RootPage();
        }

        /// <summary>
        /// Drops the requests still waiting.
        /// </summary>
        public void clearQueue()
        {
            notificationQueue.Clear();
        }

        void ShowNextNotification()
        {
            MainPage = new NavigationPage(new Page_ServiceRequest(notificationQueue.Dequeue()));
        }
    }
}
