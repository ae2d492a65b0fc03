using Xamarin.Forms;

namespace MeldeTia
{
	public class Page_MapTabbed : TabbedPage
	{
        /// <summary>
        /// Tabs are not added here; only title and bar colours are set.
        /// </summary>
        public Page_MapTabbed()
        {
            Children.Add(new Page_MapSalons());
            Children.Add(new Page_MapFrelancers());

            Title = "Buscar Profesionales";
            BarBackgroundColor = Look.Colors.White;
            BarTextColor = Look.Colors.LookRed;
        }
	}
}
