/*
 * Builds the top-level tab page: a black bar with red tab text holding two tabs, the personal
 * account page and then the payment page, both constructed immediately.
 */
using Xamarin.Forms;

namespace MeldeTia
{
    public class Page_Tabbed : TabbedPage
    {
        public Page_Tabbed()
        {
            BarBackgroundColor = Color.Black;
            BarTextColor = Look.Colors.LookRed;
            Title = "MELDETIA";
            // Tab order follows the Add order: the personal account tab appears first and the
            // payment tab second.
            Children.Add(new Page_Account()
            {
                Title = "Personal",
                Icon = "ico_meldetia_tab_person.png",
            });
            Children.Add(new Page_WayPay()
            {
                Title = "Pago",
                Icon = "ico_meldetia_tab_paycard.png",
            });
           
        }
    }
}
