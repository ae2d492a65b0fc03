/*
 * Builds the login screen in code. A background image fills a RelativeLayout, and a StackLayout is
 * laid over it. That layout holds a header with a back arrow and a body with the user and password
 * entries, the login button and three link buttons. VM_Login becomes the page's BindingContext,
 * and the child views inherit it. Every binding names its view-model member by a string, so the
 * compiler does not catch a renamed or missing member.
 */
using Xamarin.Forms;

namespace MeldeTia
{
    /// <summary>
    /// Login of the associates and the salons. Every value and action is bound by name to
    /// VM_Login, which fills in the user and password kept from the last login.
    /// </summary>
    public class Page_Login : ContentPage
    {
        /// <summary>
        /// The stacked content, made in the constructor and filled by BuildScreen.
        /// </summary>
        StackLayout SL_Root;

        public Page_Login()
        {
            // The navigation bar is hidden, so the header's back arrow, bound to the view model's
            // back command, is the page's own way back.
            NavigationPage.SetHasNavigationBar(this, false);
            Title = "Iniciar sesión";

            Image img_layout = new Image
            {
                Source = ImageSource.FromResource("MeldeTia.Screens.screen_main.png"),
                Aspect = Aspect.AspectFill
            };

            RelativeLayout RL_Root = new RelativeLayout();
            // The image is pinned at the origin and sized to the parent's full width and height,
            // so it follows every resize. AspectFill crops the picture rather than stretching it.
            RL_Root.Children.Add(img_layout, Constraint.Constant(0), Constraint.Constant(0),
                                             Constraint.RelativeToParent((Parent) => { return Parent.Width; }),
                                             Constraint.RelativeToParent((Parent) => { return Parent.Height; }));

            SL_Root = new StackLayout()
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Spacing = 20.0
            };

            // The child views inherit this context, so each binding made in BuildScreen resolves
            // against VM_Login. The page's Navigation is handed over so the view model can push or
            // pop pages.
            BindingContext = new VM_Login(Navigation);

            BuildScreen(SL_Root);

            // Added after the image, so RelativeLayout draws the form on top of the background.
            RL_Root.Children.Add(SL_Root, Constraint.Constant(0), Constraint.Constant(0),
                                          Constraint.RelativeToParent((Parent) => { return Parent.Width; }),
                                          Constraint.RelativeToParent((Parent) => { return Parent.Height; }));

            Content = RL_Root;
        }

        void BuildScreen(StackLayout root)
        {
            StackLayout SL_Header = new StackLayout()
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.Start,
                Orientation = StackOrientation.Horizontal,
                Padding = new Thickness(10, 25, 0, 0)
            };

            TapGestureRecognizer back_tap = new TapGestureRecognizer();
            // The tap's command comes from VM_Login's back command, matched by property name.
            back_tap.SetBinding(TapGestureRecognizer.CommandProperty, VM_Login.Command_BackPropertyName);
            Image img_back = new Image
            {
                Source = ImageSource.FromResource("MeldeTia.Images.gl_btn_back_w.png"),
                WidthRequest = 40,
                HeightRequest = 40,
                HorizontalOptions = LayoutOptions.Start,
                GestureRecognizers = { back_tap }
            };
            SL_Header.Children.Add(img_back);

            StackLayout SL_Body = new StackLayout()
            {
                Orientation = StackOrientation.Vertical,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                Padding = new Thickness(40, 40, 40, 20),
                Spacing = 25
            };

            Components.LineEntry etn_user = new Components.LineEntry
            {
                Placeholder = "Usuario",
                Keyboard = Keyboard.Email,
                TextColor = Look.Colors.White,
                BorderColor = Look.Colors.White
            };
            // Entry.Text binds two-way by default. Typed text reaches VM_Login, and the kept user
            // that VM_Login fills in shows here.
            etn_user.SetBinding(Entry.TextProperty, VM_Login.Text_UserPropertyName);

            Components.LineEntry etn_pass = new Components.LineEntry
            {
                Placeholder = "Contraseña",
                IsPassword = true,
                TextColor = Look.Colors.White,
                BorderColor = Look.Colors.White
            };
            // Two-way as well, so a kept password appears masked and edits flow back to the view
            // model.
            etn_pass.SetBinding(Entry.TextProperty, VM_Login.Text_PassPropertyName);

            Button btn_login = new Button
            {
                Text = "Iniciar sesión",
                TextColor = Look.Colors.White,
                BackgroundColor = Look.Colors.LookRed
            };
            // Tapping runs VM_Login's verify command, which reads the user and password the two
            // bindings above keep current.
            btn_login.SetBinding(Button.CommandProperty, VM_Login.CommandVerifyUserPropertyName);

            SL_Body.Children.Add(etn_user);
            SL_Body.Children.Add(etn_pass);
            SL_Body.Children.Add(btn_login);
            // Each link is a plain button that only differs by its text and the command name it
            // binds to.
            SL_Body.Children.Add(LinkButton("¿Olvidaste tu contraseña?", VM_Login.Command_ResetPswPropertyName));
            SL_Body.Children.Add(LinkButton("Registrarme", VM_Login.Command_GoRegisterPropertyName));
            SL_Body.Children.Add(LinkButton("Entrar con Facebook", VM_Login.Command_GoFacebookPropertyName));

            root.Children.Add(SL_Header);
            root.Children.Add(SL_Body);
        }

        /// <summary>
        /// A transparent, small-font button that looks like a link. Its command binding is resolved
        /// against the context the page inherits, so it works only once the button sits inside this
        /// page.
        /// </summary>
        static Button LinkButton(string text, string command)
        {
            Button button = new Button
            {
                Text = text,
                TextColor = Look.Colors.White,
                BackgroundColor = Color.Transparent,
                FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Button))
            };
            button.SetBinding(Button.CommandProperty, command);
            return button;
        }
    }
}
