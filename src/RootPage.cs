/*
 * Builds a flyout whose menu lists screens by name and whose detail shows the chosen one inside a
 * red-barred NavigationPage. The list is built once from Look.Globals in the constructor, so it
 * reflects the session at the moment the RootPage is made. Each entry holds a factory, so every
 * tap makes a fresh page. The menu's view model is stored in VM_Account.VMmenu before the menu is
 * bound to it. The constructor then opens on the history or on the first entry.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;

namespace MeldeTia
{
    /// <summary>
    /// The flyout that login and sign-up open: its menu lists the screens of whoever is logged in
    /// (a customer, the salon or an associate) and the detail shows the one chosen.
    /// </summary>
    public class RootPage : MasterDetailPage
    {
        /// <summary>
        /// Pairs of menu text and page factory: the list order is the menu order, and entries[0] is
        /// the default detail.
        /// </summary>
        readonly List<KeyValuePair<string, Func<Page>>> entries;

        public RootPage(string page = null, bool navigate = true)
        {
            entries = Entries();

            var menu = new ContentPage
            {
                Title = "Menú",
                BackgroundColor = Color.Black
            };
            var vmMenu = new VM_MenuPage(menu.Navigation);
            VM_Account.VMmenu = vmMenu;
            menu.BindingContext = vmMenu;

            var img_photo = new Image
            {
                WidthRequest = 100,
                HeightRequest = 100,
                HorizontalOptions = LayoutOptions.Center
            };
            img_photo.SetBinding(Image.SourceProperty, VM_MenuPage.Source_PhotoPropertyName);

            // Only the texts are bound, so a tapped item is a string that Show(string) maps back
            // to its factory.
            var lv_entries = new ListView
            {
                ItemsSource = entries.Select(e => e.Key).ToList(),
                VerticalOptions = LayoutOptions.FillAndExpand
            };
            lv_entries.ItemTapped += (sender, e) =>
            {
                Show((string)e.Item);
                // The flyout is closed after the switch so that the new detail is what shows.
                IsPresented = false;
            };

            var btn_close = new Button
            {
                Text = "Cerrar sesión",
                TextColor = Look.Colors.White,
                BackgroundColor = Look.Colors.LookRed
            };
            btn_close.SetBinding(Button.CommandProperty, VM_MenuPage.Command_ClosePropertyName);

            menu.Content = new StackLayout
            {
                Padding = new Thickness(0, 30, 0, 10),
                Children = { img_photo, lv_entries, btn_close }
            };
            Master = menu;

            // The navigate flag is for the history this page opens on; the menu's entry lists it.
            Show(page == "Historial" ? navigate ? new Page_History(true) : new Page_History() : entries[0].Value());
        }

        /// <summary>
        /// First throws when no entry has this text; taps only pass texts taken from entries, and
        /// no text appears twice.
        /// </summary>
        void Show(string entry) => Show(entries.First(e => e.Key == entry).Value());

        void Show(Page page)
        {
            // Each call replaces the whole detail, so the back stack of the previous screen is
            // dropped.
            Detail = new NavigationPage(page)
            {
                BarBackgroundColor = Look.Colors.LookRed,
                BarTextColor = Look.Colors.White
            };
        }

        /// <summary>
        /// The screens of who is logged in: a customer once signed up, else the salon's login
        /// (type 0) or an associate's.
        /// </summary>
        static List<KeyValuePair<string, Func<Page>>> Entries()
        {
            var list = new List<KeyValuePair<string, Func<Page>>>();
            Action<string, Func<Page>> add = (name, page) => list.Add(new KeyValuePair<string, Func<Page>>(name, page));

            // A nonzero IDCUSTOMER means a customer session, which gets eight entries. Otherwise a
            // salon (USRTYPE equal to Peluquero) gets four entries, ending with "Asociados", and
            // an associate gets three.
            if (Look.Globals.IDCUSTOMER != 0)
            {
                add("Categorías", () => new Page_Categories());
                add("Mapa", () => new Page_MapTabbed());
                add("Historial", () => new Page_History());
                add("Mi cuenta", () => new Page_Tabbed());
                add("Datos fiscales", () => new Page_Fiscals());
                add("Favoritos", () => new Page_Favorites());
                add("En servicio", () => new Page_OnService());
                add("Acerca de", () => new Page_About());
            }
            else
            {
                add("Actividad", () => new Page_Activated());
                add("Historial", () => new Page_History());
                add("Mi cuenta", () => new Page_Account());
                if (Look.Globals.USRTYPE == (int)Persistents.Type_User.Peluquero)
                    add("Asociados", () => new Page_AsscoiatedSalon());
            }
            return list;
        }
    }
}
