/*
 * Shows a "Favoritos" page whose root is a vertical stack with 20-unit padding and spacing,
 * stretched to fill the page through a RelativeLayout. The page's binding context is a VM_Register
 * built from the page's own Navigation, and it is set before BuildScreen fills the stack.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using Look;
namespace MeldeTia
{
    public class Page_Favorites : ContentPage
    {
        //############################################################
        #region DECLARATIONS
        //############################################################
        StackLayout SL_Root;
        #endregion


        //############################################################
        #region INITIALIZATION
        //############################################################
        public Page_Favorites() 
        {
            Title = "Favoritos";
            RelativeLayout mainRL = new RelativeLayout();

            SL_Root = new StackLayout
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Spacing = 20,
                Padding = new Thickness(20),
                Orientation = StackOrientation.Vertical,
            };

            // Bindings created inside BuildScreen resolve against this view model, which gets the
            // page's Navigation.
            BindingContext = new VM_Register(Navigation);
            BuildScreen(SL_Root);

            // X and Y stay at 0 while width and height are read from the parent on every layout
            // pass, so the stack follows the page size; a 360x640 page rotated to 640x360 resizes
            // the stack to match.
            mainRL.Children.Add(SL_Root,
                Constraint.Constant(0),
                Constraint.Constant(0),
                Constraint.RelativeToParent((Parent) => { return Parent.Width; }),
                Constraint.RelativeToParent((Parent) => { return Parent.Height; }));

            Content = mainRL;
        }
        
        private void BuildScreen(StackLayout root)
        {
            
        }
        #endregion


    }
}
