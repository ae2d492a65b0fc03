// Stand-in for the Acr.UserDialogs package (not served here): the members the app calls,
// handed on to Xamarin.Forms' own busy state and alerts of the page on screen.
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace Acr.UserDialogs
{
    public interface IUserDialogs
    {
        void ShowLoading(string title);
        void HideLoading();
        Task AlertAsync(string message, string title, string okText, CancellationToken? cancelToken);
        Task<bool> ConfirmAsync(string message, string title, string okText, string cancelText, CancellationToken? cancelToken);
    }

    public static class UserDialogs
    {
        public static IUserDialogs Instance { get; } = new FormsUserDialogs();
    }

    class FormsUserDialogs : IUserDialogs
    {
        Page busyPage;

        public void ShowLoading(string title)
        {
            HideLoading();
            busyPage = PageOnScreen();
            if (busyPage != null)
                busyPage.IsBusy = true;
        }

        public void HideLoading()
        {
            if (busyPage != null)
                busyPage.IsBusy = false;
            busyPage = null;
        }

        public Task AlertAsync(string message, string title, string okText, CancellationToken? cancelToken)
        {
            var page = PageOnScreen();
            return page == null ? Task.CompletedTask : page.DisplayAlert(title, message, okText);
        }

        public Task<bool> ConfirmAsync(string message, string title, string okText, string cancelText, CancellationToken? cancelToken)
        {
            var page = PageOnScreen();
            // A confirm always offers both answers: a text the caller leaves out is the default.
            return page == null ? Task.FromResult(false) : page.DisplayAlert(title, message, okText ?? "Ok", cancelText ?? "Cancel");
        }

        static Page PageOnScreen()
        {
            var page = Application.Current?.MainPage;
            if (page != null && page.Navigation.ModalStack.Count > 0)
                page = page.Navigation.ModalStack.Last();
            return page;
        }
    }
}
