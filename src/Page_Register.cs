/*
 * Builds a sign-up form page whose fields and taps are all bound by property-name strings to a
 * view model chosen in the constructor: VM_Register for a plain sign-up, or VM_RegisterFaceBook
 * when a profile is given. The constructor creates a full-screen background image and a vertical
 * root stack, sets the binding context, and then has BuildScreen fill the stack with a fixed
 * header and a scrolling form. The page holds no form state itself. Every entry, switch, gender
 * image and tap command reads from and writes to the bound object, so the page only works if that
 * object exposes the exact names used here.
 */
using Xamarin.Forms;

using MeldeTia.Components;

namespace MeldeTia
{
    /// <summary>
    /// The page's layout is built once, in code, in the constructor, and is never rebuilt
    /// afterwards.
    /// </summary>
    public class Page_Register : ContentPage
    {
        #region Variables
        /// <summary>
        /// This is the only field. It is created in the constructor, filled by BuildScreen and then
        /// placed over the background, so BuildScreen must run after it is assigned.
        /// </summary>
        StackLayout SL_Root;
        #endregion
        /// <summary>
        /// Chains to the profile constructor with null, so a page created this way always gets a
        /// VM_Register as its binding context.
        /// </summary>
        public Page_Register() : this(null)
        {
        }

        /// <summary>
        /// With a Facebook profile the page signs that user up through VM_RegisterFaceBook, whose
        /// property names are the same.
        /// </summary>
        public Page_Register(ProfileFacebook profile)
        {
            // With the bar hidden, the tap on the header's back image is the page's only on-screen
            // way back.
            NavigationPage.SetHasNavigationBar(this, false);
            Title = "Registro";
            var BG = new Image
            {
                Source = ImageSource.FromResource("MeldeTia.Screens.Register.screen_register.png"),
                Aspect = Aspect.Fill
            };

            // The RelativeLayout lets the background and the form occupy the same area. Children
            // added later are drawn over earlier ones.
            var Root = new RelativeLayout();

            // Both size constraints read the parent RelativeLayout's current size, so the
            // background always matches the page. Aspect.Fill stretches the picture to that size
            // without keeping its ratio.
            Root.Children.Add(BG, Constraint.Constant(0), Constraint.Constant(0),
                Constraint.RelativeToParent((Parent) =>
                {
                    return Parent.Width;
                }),
                Constraint.RelativeToParent((Parent) =>
                {
                    return Parent.Height;
                }));

            SL_Root = new StackLayout
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Spacing = 20,
                Padding = new Thickness(20),
                Orientation = StackOrientation.Vertical
            };
            // The (object) cast gives both branches of the conditional a common type. The page's
            // INavigation is passed so the view model can move between pages. Controls added below
            // inherit this context, so every binding path in BuildScreen is looked up on whichever
            // object is chosen here.
            BindingContext = profile == null ? (object)new VM_Register(Navigation) : new VM_RegisterFaceBook(Navigation, profile);

            BuildScreen(SL_Root);

            // Added after the background, so the form is drawn on top of it with the same
            // full-size constraints.
            Root.Children.Add(SL_Root,
                Constraint.Constant(0),
                Constraint.Constant(0),
                Constraint.RelativeToParent((Parent) =>
                {
                    return Parent.Width;
                }),

                Constraint.RelativeToParent((Parent) =>
                {
                    return Parent.Height;
                }));

            this.Content = Root;
        }

        /// <summary>
        /// Adds two children to the given stack: a header that stays fixed, then a ScrollView
        /// holding every field and the create button. Only the second part scrolls when the
        /// keyboard or a small screen leaves too little height.
        /// </summary>
        void BuildScreen(StackLayout root)
        {
            var Tap_Back = new TapGestureRecognizer();
            // Binding paths are plain strings matched by exact name against the binding context. A
            // name the object does not have leaves the tap doing nothing rather than raising an
            // error.
            Tap_Back.SetBinding(TapGestureRecognizer.CommandProperty, "Command_Back");

            var SL_Header = new StackLayout
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.Start,
                Orientation = StackOrientation.Horizontal,
                Children =
                {
                    new Image
                    {
                        // A transparent-looking 40 by 40 spacer on the right is the same width as
                        // this back image, so the FillAndExpand title is centred on the screen and
                        // not just between the two icons.
                        Source = ImageSource.FromResource("MeldeTia.Images.gl_btn_back_w.png"),
                        WidthRequest = 40,
                        HeightRequest = 40,
                        HorizontalOptions = LayoutOptions.Start,
                        GestureRecognizers =
                        {
                            Tap_Back
                        }
                    },
                    new Label
                    {
                        Text = "Crear Cuenta",
                        FontAttributes = FontAttributes.Bold,
                        TextColor = Look.Colors.White,
                        HorizontalOptions = LayoutOptions.FillAndExpand,
                        HorizontalTextAlignment = TextAlignment.Center,
                        VerticalTextAlignment = TextAlignment.Center,
                        VerticalOptions = LayoutOptions.FillAndExpand
                    },
                    new Image
                    {
                        Source = ImageSource.FromResource("MeldeTia.Images.gl_btn_space.png"),
                        WidthRequest = 40,
                        HeightRequest = 40,
                        HorizontalOptions = LayoutOptions.Start
                    }
                }

            };

            // The form's side padding of 20 adds to the root stack's padding of 20, so fields sit
            // 40 in from each edge. On a 360-wide screen they are 280 wide.
            var SL_Incoming = new StackLayout
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Padding = new Thickness(20, 40, 20, 0),
                Spacing = 15,
                Orientation = StackOrientation.Vertical
            };

            #region Nombre
            // Each field follows the same pattern: a LineEntry bound to one view-model string,
            // then a stack that puts a small caption above it.
            var Entry_Nombre = new LineEntry
            {
                Keyboard = Keyboard.Default,
                TextColor = Look.Colors.White,
                BorderColor = Look.Colors.White,
            };
            // Entry.Text binds two-way by default, so typed text is written straight back to
            // Text_Name on the view model.
            Entry_Nombre.SetBinding(Entry.TextProperty, "Text_Name");

            var SL_Nombre = new StackLayout
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Orientation = StackOrientation.Vertical,
                Spacing = 5,
                Padding = new Thickness(0, 5, 0, 0),
                Children =
                {
                    new Label
                    {
                        Text = "NOMBRE",
                        TextColor = Look.Colors.White,
                        FontSize = Device.GetNamedSize(NamedSize.Micro, typeof(Label)),
                        HorizontalOptions = LayoutOptions.FillAndExpand,
                        HorizontalTextAlignment = TextAlignment.Start
                    },
                    Entry_Nombre
                }
            };
            #endregion

            #region Apellidos
            var Entry_Apellidos = new LineEntry
            {
                Keyboard = Keyboard.Default,
                TextColor = Look.Colors.White,
                BorderColor = Look.Colors.White,
            };
            // Text_Apellidos must exist on both view-model types, since either may be the binding
            // context.
            Entry_Apellidos.SetBinding(Entry.TextProperty, "Text_Apellidos");

            var SL_Apellidos = new StackLayout
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Orientation = StackOrientation.Vertical,
                Spacing = 5,
                Padding = new Thickness(0, 5, 0, 0),
                Children =
                {
                    new Label
                    {
                        Text = "Apellidos",
                        TextColor = Look.Colors.White,
                        FontSize = Device.GetNamedSize(NamedSize.Micro, typeof(Label)),
                        HorizontalOptions = LayoutOptions.FillAndExpand,
                        HorizontalTextAlignment = TextAlignment.Start
                    },
                    Entry_Apellidos

                }
            };
            #endregion

            #region Mail
            var Entry_Mail = new LineEntry
            {
                Keyboard = Keyboard.Email,
                TextColor = Look.Colors.White,
                BorderColor = Look.Colors.White,
            };
            // This path uses a lower-case m. Binding names are case-sensitive, so the view-model
            // property must be spelled exactly this way.
            Entry_Mail.SetBinding(Entry.TextProperty, "Text_mail");

            var SL_Mail = new StackLayout
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Orientation = StackOrientation.Vertical,
                Spacing = 5,
                Padding = new Thickness(0, 5, 0, 0),
                Children =
                {
                    new Label
                    {
                        Text = "Correo",
                        TextColor = Look.Colors.White,
                        FontSize = Device.GetNamedSize(NamedSize.Micro, typeof(Label)),
                        HorizontalOptions = LayoutOptions.FillAndExpand,
                        HorizontalTextAlignment = TextAlignment.Start
                    },
                    Entry_Mail

                }
            };
            #endregion

            #region Password
            // IsPassword masks the characters shown, while the full text still flows to Text_Pass
            // through the binding.
            var Entry_Pass = new LineEntry
            {
                Keyboard = Keyboard.Default,
                TextColor = Look.Colors.White,
                BorderColor = Look.Colors.White,
                IsPassword = true
            };
            Entry_Pass.SetBinding(Entry.TextProperty, "Text_Pass");

            var SL_Pass = new StackLayout
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Orientation = StackOrientation.Vertical,
                Spacing = 5,
                Padding = new Thickness(0, 5, 0, 0),
                Children =
                {
                    new Label
                    {
                        Text = "Contrasena",
                        TextColor = Look.Colors.White,
                        FontSize = Device.GetNamedSize(NamedSize.Micro, typeof(Label)),
                        HorizontalOptions = LayoutOptions.FillAndExpand,
                        HorizontalTextAlignment = TextAlignment.Start
                    },
                    Entry_Pass

                }
            };
            #endregion

            #region Phone
            var Entry_Phone = new LineEntry
            {
                Keyboard = Keyboard.Telephone,
                TextColor = Look.Colors.White,
                BorderColor = Look.Colors.White,
            };
            // The Telephone keyboard only changes which soft keyboard appears. It does not
            // restrict what text can reach Text_Telefono.
            Entry_Phone.SetBinding(Entry.TextProperty, "Text_Telefono");

            var SL_Phone = new StackLayout
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Orientation = StackOrientation.Vertical,
                Spacing = 5,
                Padding = new Thickness(0, 5, 0, 0),
                Children =
                {
                    new Label
                    {
                        Text = "Telefono",
                        TextColor = Look.Colors.White,
                        FontSize = Device.GetNamedSize(NamedSize.Micro, typeof(Label)),
                        HorizontalOptions = LayoutOptions.FillAndExpand,
                        HorizontalTextAlignment = TextAlignment.Start
                    },
                    Entry_Phone

                }
            };
            #endregion

            #region Genero
            // The gender images get no fixed Source here. What they show comes entirely from
            // Source_Male and Source_Women, so a choice is only visible if the tap commands change
            // those values on the view model.
            var Tap_Male = new TapGestureRecognizer();
            Tap_Male.SetBinding(TapGestureRecognizer.CommandProperty, "Command_Male");
            var Image_Male = new Image
            {
                WidthRequest = 45,
                HeightRequest = 45,
                GestureRecognizers =
                {
                    Tap_Male
                }
            };
            Image_Male.SetBinding(Image.SourceProperty, "Source_Male");

            var Tap_Women = new TapGestureRecognizer();
            Tap_Women.SetBinding(TapGestureRecognizer.CommandProperty, "Command_Women");
            var Image_Women = new Image
            {
                WidthRequest = 45,
                HeightRequest = 45,
                GestureRecognizers =
                {
                    Tap_Women
                }
            };
            // Left unset or null on the view model, this source leaves the 45 by 45 image blank,
            // and there is then little visible area left to tap.
            Image_Women.SetBinding(Image.SourceProperty, "Source_Women");

            var SL_RowGenero = new StackLayout
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Orientation = StackOrientation.Vertical,
                Spacing = 5,
                Padding = new Thickness(0, 5, 0, 0),
                Children =
                {
                    new Label
                    {
                        Text = "Sexo",
                        TextColor = Look.Colors.White,
                        FontSize = Device.GetNamedSize(NamedSize.Micro, typeof(Label)),
                        HorizontalOptions = LayoutOptions.FillAndExpand,
                        HorizontalTextAlignment = TextAlignment.Start
                    },
                    new StackLayout
                    {
                        Spacing = 30,
                        Orientation = StackOrientation.Horizontal,
                        HorizontalOptions = LayoutOptions.CenterAndExpand,
                        Children ={
                           new StackLayout
                           {
                              // Each choice is an image above a one-letter caption, and the tap
                              // recognizer sits on the image only. Tapping the letter does
                              // nothing.
                              Orientation = StackOrientation.Vertical,
                              Children =
                              {
                                  Image_Male,
                                  new Label
                                  {
                                      Text = "H",
                                      HorizontalTextAlignment = TextAlignment.Center,
                                      TextColor = Look.Colors.White,
                                      FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label))
                                  },
                              }
                           },
                          new StackLayout
                          {
                              Orientation = StackOrientation.Vertical,
                              Children =
                              {
                                  Image_Women,
                                  new Label
                                  {
                                      Text = "M",
                                      HorizontalTextAlignment = TextAlignment.Center,
                                      TextColor = Look.Colors.White,
                                      FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label))
                                  },
                              }
                          }
                    }
                    }
                }
            };
            #endregion

            #region Terminos
            var Switch_Terms = new Switch();
            // IsToggled also binds two-way by default, so flipping the switch updates
            // IsToggled_Terms directly.
            Switch_Terms.SetBinding(Switch.IsToggledProperty, "IsToggled_Terms");
            var Tap_Terms = new TapGestureRecognizer();
            // This tap sits on the label, not the switch, so tapping the text runs Command_Terms
            // without toggling the switch.
            Tap_Terms.SetBinding(TapGestureRecognizer.CommandProperty, "Command_Terms");

            var SL_Terms = new StackLayout
            {
                 HorizontalOptions = LayoutOptions.CenterAndExpand,
                 Orientation = StackOrientation.Horizontal,
                 Padding = new Thickness(0,10,0,0),
                 Children =
                 {
                     Switch_Terms,
                     new Label
                     {
                         TextColor = Look.Colors.White,
                         Text = "He leido y acepto los términos y condiciones ",
                         FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label)),
                         GestureRecognizers =
                         {
                             Tap_Terms
                         }
                     }
                 }
            };
            #endregion

            // The order of these calls sets the on-screen order. The password block is added
            // before the mail block, so the screen shows name, surnames, password, mail, phone,
            // gender, terms.
            SL_Incoming.Children.Add(SL_Nombre);
            SL_Incoming.Children.Add(SL_Apellidos);
            SL_Incoming.Children.Add(SL_Pass);
            SL_Incoming.Children.Add(SL_Mail);
            SL_Incoming.Children.Add(SL_Phone);
            SL_Incoming.Children.Add(SL_RowGenero);
            SL_Incoming.Children.Add(SL_Terms);



            #region Button Continue
            // Registration is started by tapping an image, not a Button, so the bound
            // Command_Register is the only action attached to it.
            var Tap_Register = new TapGestureRecognizer();
            Tap_Register.SetBinding(TapGestureRecognizer.CommandProperty, "Command_Register");

            var SL_ButtonCreate = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                Padding = new Thickness(0,20,0,0),
                Children =
                {
                    new Image
                    {
                        // The 244 by 54 size is fixed, so on screens narrower than about 324 (244
                        // plus the 80 of combined side padding) the image may not fit inside the
                        // form's width.
                        Source = ImageSource.FromResource("MeldeTia.Screens.Register.btn_register_create.png"),
                        WidthRequest = 244,
                        HeightRequest = 54,
                        GestureRecognizers =
                        {
                            Tap_Register
                        }
                    }
                }
            };
            #endregion


            // The create button is added last to the scrolling stack, so it scrolls with the form.
            // On short screens it is only reachable by scrolling to the end.
            SL_Incoming.Children.Add(SL_ButtonCreate);

            // The header is added before the ScrollView, so it stays at the top and does not move
            // while the form scrolls beneath it.
            root.Children.Add(SL_Header);
            // The ScrollView takes the space the root stack has left below the header, and its
            // content is the whole form stack built above.
            root.Children.Add(new ScrollView { Content=SL_Incoming });
         }
    }
}
