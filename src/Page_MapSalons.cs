using Xamarin.Forms;

namespace MeldeTia
{
    public class Page_MapSalons : ContentPage
    {
        	/// <summary>
        	/// Empty page; nothing is placed on it yet.
        	/// </summary>
        	public Page_MapSalons() 
			{
            }
            
    }
}
