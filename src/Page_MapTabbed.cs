using Xamarin.Forms;

namespace MeldeTia
{
	public class Page_MapTabbed : TabbedPage
	{
        /// <summary>
        /// The salons' map and the professionals' map as two tabs, under one title and bar colours.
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
