/*
 * Builds a password-recovery screen in code: a full-screen background image sits under a vertical
 * stack holding a header row with a back button and a body with instructions, a phone entry and a
 * tappable send label. The constructor hides the navigation bar, sets a VM_ResetPsw built from the
 * page's Navigation as binding context, has BuildScreen fill the stack, then layers the stack over
 * the image. The back tap, the entered number, the send tap and the send label's text all go
 * through bindings by property name.
 */
using Xamarin.Forms;

namespace MeldeTia
{
    public class Page_ResetPsw : ContentPage
    {
        /// <summary>
        /// Vertical stack that BuildScreen fills; it is laid over the background image at the same
        /// position and size.
        /// </summary>
        StackLayout SL_Root;

        public Page_ResetPsw()
        {
            NavigationPage.SetHasNavigationBar(this, false);

            Image img_layout = new Image
            {
                Source = ImageSource.FromResource("MeldeTia.Screens.screen_main.png"),
                Aspect = Aspect.AspectFill
            };

            RelativeLayout RL_Root = new RelativeLayout();
            // Both children are pinned at the origin and sized to the parent's width and height,
            // so the image covers the screen and the stack added later is drawn above it.
            RL_Root.Children.Add(img_layout, Constraint.Constant(0), Constraint.Constant(0),
                                             Constraint.RelativeToParent((Parent) => { return Parent.Width; }),
                                             Constraint.RelativeToParent((Parent) => { return Parent.Height; }));

            SL_Root = new StackLayout()
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Spacing = 20.0
            };

            // The bindings set in BuildScreen resolve against this context once the controls
            // become part of this page's visual tree.
            BindingContext = new VM_ResetPsw(Navigation);

            BuildScreen(SL_Root);

            RL_Root.Children.Add(SL_Root, Constraint.Constant(0), Constraint.Constant(0),
                                          Constraint.RelativeToParent((Parent) => { return Parent.Width; }),
                                          Constraint.RelativeToParent((Parent) => { return Parent.Height; }));

            Content = RL_Root;
        }

        /// <summary>
        /// Fills the given stack with a header row and a centered body; interactive parts are bound
        /// by name to the binding context instead of being wired to handlers.
        /// </summary>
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
            // Tapping the back image runs the context's Command_Back command.
            back_tap.SetBinding(TapGestureRecognizer.CommandProperty, "Command_Back");
            Image img_back = new Image
            {
                Source = ImageSource.FromResource("MeldeTia.Images.gl_btn_back_w.png"),
                WidthRequest = 40,
                HeightRequest = 40,
                HorizontalOptions = LayoutOptions.Start,
                GestureRecognizers = { back_tap }
            };

            Image img_logo = new Image
            {
                Source = ImageSource.FromResource("MeldeTia.Images.meldetia_logo.png"),
                WidthRequest = 70,
                HeightRequest = 70,
                HorizontalOptions = LayoutOptions.CenterAndExpand
            };

            Image img_space = new Image
            {
                Source = ImageSource.FromResource("MeldeTia.Images.gl_btn_space.png"),
                WidthRequest = 40,
                HeightRequest = 40,
                HorizontalOptions = LayoutOptions.Start
            };

            // The header holds the back button and a 40 by 40 spacer image.
            SL_Header.Children.Add(img_back);
            SL_Header.Children.Add(img_space);

            StackLayout SL_Body = new StackLayout()
            {
                Orientation = StackOrientation.Vertical,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                Padding = new Thickness(40, 40, 40, 20),
                Spacing = 33
            };

            Label lbl_instructions = new Label
            {
                Text = "Ingresa tu numero telefonico registrado en MeldeTia y recibiras un mensaje de texto con tu password.",
                TextColor = Look.Colors.White,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                HorizontalTextAlignment = TextAlignment.Center,
                VerticalTextAlignment = TextAlignment.Center
            };

            Components.LineEntry etn_tel = new Components.LineEntry
            {
                Placeholder = "Telefono",
                Keyboard = Keyboard.Telephone,
                TextColor = Look.Colors.White,
                BorderColor = Look.Colors.White
            };
            // Entry text binds two-way by default, so typed digits flow into Text_Tel.
            etn_tel.SetBinding(Entry.TextProperty, "Text_Tel");

            TapGestureRecognizer sms_tap = new TapGestureRecognizer();
            // The send button is a bold label whose tap runs Command_SendSms.
            sms_tap.SetBinding(TapGestureRecognizer.CommandProperty, "Command_SendSms");
            Label lbl_btn_sms = new Label
            {
                Text = "Enviar",
                TextColor = Look.Colors.White,
                FontAttributes = FontAttributes.Bold,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                HorizontalTextAlignment = TextAlignment.Center,
                FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label)),
                GestureRecognizers = { sms_tap }
            };
            // This binding replaces the "Enviar" literal with the context's Text_Send value.
            lbl_btn_sms.SetBinding(Label.TextProperty, "Text_Send");

            SL_Body.Children.Add(lbl_instructions);
            SL_Body.Children.Add(etn_tel);
            SL_Body.Children.Add(lbl_btn_sms);

            // The header goes first so it stays on top; the body's CenterAndExpand lets it take
            // the remaining height and center within it.
            root.Children.Add(SL_Header);
            root.Children.Add(SL_Body);
        }
    }
}
