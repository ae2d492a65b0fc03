/*
 * Shows a full-screen start page with no navigation bar: an embedded background image fills the
 * page, with a vertical stack of controls laid over it. VM_Main, built from the page's Navigation,
 * is the binding context, and the tap gestures on the images bind to its command properties.
 * BuildScreen places a "join us" label with a mail sign-up image and, below them, a login image in
 * a holder pushed to the bottom of the screen.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
namespace MeldeTia
{
    public class Page_Main : ContentPage
    {
        //############################################################
        #region DECLARATIONS
        //############################################################

        //Layout control
        StackLayout SL_Root;

        #endregion
        //############################################################
        #region INITIALIZATION
        //############################################################

        public Page_Main()
        {
            // Removes the navigation bar, so the background reaches the top edge when this page is
            // pushed inside a NavigationPage.
            NavigationPage.SetHasNavigationBar(this, false);

            // AspectFill scales the image to cover the whole page and crops any overflow, so no
            // gaps show on screens with other proportions.
            Image img_background = new Image
            {
                Source = ImageSource.FromResource("MeldeTia.Screens.screen_main.png"),
                Aspect = Aspect.AspectFill,
            };

            RelativeLayout mainRL = new RelativeLayout();

            // Added before SL_Root, so the RelativeLayout draws the background beneath the
            // controls.
            mainRL.Children.Add(img_background,
                Constraint.Constant(0),
                Constraint.Constant(0),
                Constraint.RelativeToParent((Parent) => { return Parent.Width; }),
                Constraint.RelativeToParent((Parent) => { return Parent.Height; }));

            // Spacing 0 leaves the vertical gaps to each holder's own padding and spacing.
            SL_Root = new StackLayout()
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Spacing = 0,
                Orientation = StackOrientation.Vertical,
            };

            BindingContext = new VM_Main(Navigation);
            BuildScreen(SL_Root);

            mainRL.Children.Add(SL_Root,
                Constraint.Constant(0),
                Constraint.Constant(0),
                Constraint.RelativeToParent((Parent) => { return Parent.Width; }),
                Constraint.RelativeToParent((Parent) => { return Parent.Height; }));

            Content = mainRL;
        }

        /// <summary>
        /// The outer holder uses EndAndExpand, so it takes the leftover height and its content sits
        /// at the bottom of the screen. The mail box gets 40 units of bottom padding and the login
        /// box 20.
        /// </summary>
        private void BuildScreen(StackLayout root)
        {
            // HOLDER 1 /1

            StackLayout SL_Holder_1 = new StackLayout()
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.EndAndExpand,
                Orientation = StackOrientation.Vertical,
                Padding = new Thickness(0, 0, 0, 0),
                Spacing = 20
            };

            // V_BOX HOLDER 1 /2

            StackLayout SL_BOX_Holder_1 = new StackLayout()
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Padding = new Thickness(0, 0, 0, 40),
            };

            // V_BOX HOLDER 1 /3
            Label LB_JoinUs = new Label
            {
                Text = "Únete a nosotros",
                HorizontalOptions = LayoutOptions.FillAndExpand,
                HorizontalTextAlignment = TextAlignment.Center,
                FontAttributes = FontAttributes.Bold,
                TextColor = Look.Colors.White,

            };


            var imgFBTapped = new TapGestureRecognizer();
            imgFBTapped.SetBinding(TapGestureRecognizer.CommandProperty, "Command_Facebook");

            Image IMG_Facebook = new Image()
            {
                Source = ImageSource.FromResource("MeldeTia.Screens.Main.btn_register_fb.png"),
                WidthRequest = 244,
                HeightRequest = 54,

            };
            IMG_Facebook.GestureRecognizers.Add(imgFBTapped);

            // Binding the gesture's Command to Command_Mail lets the view model handle the tap;
            // the image has no click handler of its own.
            var imgMailTapped = new TapGestureRecognizer();
            imgMailTapped.SetBinding(TapGestureRecognizer.CommandProperty, "Command_Mail");

            var IMG_Mail = new Image()
            {
                Source = ImageSource.FromResource("MeldeTia.Screens.Main.btn_register_mail.png"),
                WidthRequest = 244,
                HeightRequest = 54,
            };
            IMG_Mail.GestureRecognizers.Add(imgMailTapped);

            // Added in this order, so the label appears above the mail image.
            SL_BOX_Holder_1.Children.Add(LB_JoinUs);
            SL_BOX_Holder_1.Children.Add(IMG_Mail);

            // V_BOX HOLDER 2 /2

            StackLayout SL_BOX_Holder_2 = new StackLayout()
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Padding = new Thickness(0, 0, 0, 20),
            };

            // V_BOX HOLDER 2 /3
            var imgLoginTapped = new TapGestureRecognizer();
            // Binds to Command_Login on the same view model as the other gestures.
            imgLoginTapped.SetBinding(TapGestureRecognizer.CommandProperty, "Command_Login");

            var IMG_Login = new Image()
            {
                Source = ImageSource.FromResource("MeldeTia.Screens.Main.copy_login.png"),
                WidthRequest = 280,
                HeightRequest = 102,

            };
            IMG_Login.GestureRecognizers.Add(imgLoginTapped);

            SL_BOX_Holder_2.Children.Add(IMG_Login);

            // The sign-up box comes first, so the login image sits below it at the very bottom.
            SL_Holder_1.Children.Add(SL_BOX_Holder_1);
            SL_Holder_1.Children.Add(SL_BOX_Holder_2);

            // Called before the page's Content is set, so the full tree is built before SL_Root is
            // placed in the RelativeLayout.
            root.Children.Add(SL_Holder_1);
        }
        #endregion


    }
}
