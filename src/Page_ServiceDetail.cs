/*
 * Builds a detail screen for one HistoricItem entirely in code. The constructor wraps the item in
 * a VM_ServiceDetail as binding context, fills SL_Root through BuildScreen, and shows it inside a
 * ScrollView. BuildScreen creates labels, a list, images and tap recognizers whose text, items,
 * visibility and commands all come from bindings by property name on that view model, so the page
 * itself holds no data. Rows go into the root in a fixed order: status, services list, photo and
 * name, three detail rows and a rating row separated by thin dividers, then the cancel/contact
 * bar. A mistyped binding name fails silently and leaves the control empty.
 */
namespace MeldeTia
{
  using System;
  using Xamarin.Forms;
  using Look;
  using ImageCircle.Forms.Plugin.Abstractions;

  public class Page_ServiceDetail : ContentPage
    {
        public Page_ServiceDetail(HistoricItem item)
        {
            Title = "Detalle Servicio";
            // Every binding below resolves against this view model, which the controls inherit
            // from the page once SL_Root becomes its content.
            BindingContext = new VM_ServiceDetail(Navigation, item);
            // SL_Root already exists here because field initializers run before the constructor
            // body.
            BuildScreen(SL_Root);
            Content = new ScrollView { Content = SL_Root };
        }

        /// <summary>
        /// Spacing 0 keeps the 1-unit dividers flush against the rows, with gaps coming only from
        /// each row's Padding.
        /// </summary>
        StackLayout SL_Root = new StackLayout
        {
            HorizontalOptions = LayoutOptions.FillAndExpand,
            VerticalOptions = LayoutOptions.FillAndExpand,
            Spacing = 0,
            Orientation = StackOrientation.Vertical,
        };

        /// <summary>
        /// Creates each section, wires its bindings by name, and appends the sections to root.
        /// Status goes in first, and the rest are added together at the end, so the order of those
        /// final Add calls is the vertical order on screen.
        /// </summary>
        private void BuildScreen(StackLayout root)
        {
            Label LB_Status = new Label{
						FontAttributes = FontAttributes.Bold, 
						HorizontalOptions = LayoutOptions.FillAndExpand,
						HorizontalTextAlignment = TextAlignment.Center,
						VerticalTextAlignment = TextAlignment.Center
					};
            // Text comes from the view model's Text_Status, so the status wording is chosen there,
            // not here.
            LB_Status.SetBinding (Label.TextProperty, "Text_Status");

            StackLayout SL_STATUS = new StackLayout
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Padding = new Thickness(0, 20, 0, 0),
                Children = { 
					LB_Status
				}
            };

            root.Children.Add(SL_STATUS);

            StackLayout SL_SERVICES = new StackLayout
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Padding = new Thickness(0, 20, 0, 20),
            };


            // Every row of the list is fixed at 175 units high regardless of its content.
            LV_HistoryServices LV_HistoryServices = new LV_HistoryServices
            {
                BackgroundColor = Color.Transparent,
                SeparatorColor = Color.Transparent,
                RowHeight = 175
            };

            // Clears the selection right after it is made, so tapping a row leaves no highlight.
            // Setting SelectedItem to null raises ItemSelected again with a null item, and the
            // early return stops that second call from looping.
            LV_HistoryServices.ItemSelected +=
				new EventHandler<SelectedItemChangedEventArgs>((sender, e) =>
				{
					if (e.SelectedItem == null)
						return;
					((ListView)sender).SelectedItem = null;
				});


            // OneWay: the list only displays what Source_ListServices exposes and never writes
            // back to it.
            LV_HistoryServices.SetBinding(ListView.ItemsSourceProperty, new Binding("Source_ListServices", BindingMode.OneWay));
            SL_SERVICES.Children.Add(LV_HistoryServices);


            CircleImage IMG_Ass = new CircleImage
							{
								BorderColor = Color.White,
								BorderThickness = 1,
								HeightRequest = 70,
								WidthRequest = 70,
								Aspect = Aspect.AspectFill,
								HorizontalOptions = LayoutOptions.Center
							};
            // CircleImage is an Image subclass from the ImageCircle plugin, so
            // Image.SourceProperty binds its picture.
            IMG_Ass.SetBinding(Image.SourceProperty, "Source_ImgAss");

            Label LB_NameAss = new Label {
								HorizontalOptions = LayoutOptions.StartAndExpand,
								VerticalOptions = LayoutOptions.FillAndExpand,
								HorizontalTextAlignment = TextAlignment.Start,
								VerticalTextAlignment = TextAlignment.Center,
								FontAttributes = FontAttributes.Bold
							};
            LB_NameAss.SetBinding (Label.TextProperty, "Text_NameAss");

            // Horizontal row of the photo and the name, each wrapped in its own StackLayout so
            // both can be centred vertically.
            StackLayout SL_1 = new StackLayout { 
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Padding = new Thickness(20, 0, 20, 20),
                Spacing = 0,
                Orientation = StackOrientation.Horizontal,
                Children =
				{
					new StackLayout {
						HorizontalOptions = LayoutOptions.StartAndExpand,
						VerticalOptions = LayoutOptions.CenterAndExpand,
						Children = {
							IMG_Ass
						}
					},
					new StackLayout {
						HorizontalOptions = LayoutOptions.StartAndExpand,
						VerticalOptions = LayoutOptions.CenterAndExpand,
						Children =
						{
							LB_NameAss
						}
					}
				}
            };

            // Dividers are StackLayouts one unit high whose grey background is the visible line.
            StackLayout SL_DivOne = new StackLayout
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                HeightRequest = 1,
                BackgroundColor = Color.FromHex("#c7c7c7")
            };

            Label LB_Services = new Label{
						TextColor = Colors.LookTextGray, 
						HorizontalTextAlignment = TextAlignment.Start,
						VerticalTextAlignment = TextAlignment.Center,
						FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label)),
					};
            // Only the text is bound; the icon beside it is a fixed embedded resource.
            LB_Services.SetBinding(Label.TextProperty, "Text_Services");

            StackLayout SL_2 = new StackLayout
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Orientation = StackOrientation.Horizontal,
                Padding = new Thickness(35, 20, 20, 20),
                Children =
				{
					new Image { 
						// FromResource looks up an embedded resource by its full manifest name, so
						// a name that matches no resource shows no image.
						Source = ImageSource.FromResource ("MeldeTia.Images.ico_gl_cell_services.png"),
						WidthRequest = 24,
						HeightRequest = 24
					},
					LB_Services
				}
            };

            StackLayout SL_DivTwo = new StackLayout
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                HeightRequest = 1,
                BackgroundColor = Color.FromHex("#c7c7c7")
            };

            // EndAndExpand pushes this value to the right edge, opposite the left-aligned caption
            // with the same padding.
            Label LB_Execution = new Label{
						HorizontalOptions = LayoutOptions.EndAndExpand,
						HorizontalTextAlignment = TextAlignment.End,
						VerticalTextAlignment = TextAlignment.Center
					};
            LB_Execution.SetBinding(Label.TextProperty, "Text_Execution");

            StackLayout SL_3 = new StackLayout
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Orientation = StackOrientation.Horizontal,
                Padding = new Thickness(35, 20, 20, 20),
                Children =
				{
					new Image { 
						Source = ImageSource.FromResource ("MeldeTia.Images.ico_gl_cell_clock.png"),
						WidthRequest = 24,
						HeightRequest = 24
					},
					new Label{
						Text = "Duracion del servicio",
						TextColor = Colors.LookTextGray, 
						HorizontalTextAlignment = TextAlignment.Start,
						VerticalTextAlignment = TextAlignment.Center,
						FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label)),
					}
					,
					LB_Execution
				}
            };

            StackLayout SL_DivThree = new StackLayout
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                HeightRequest = 1,
                BackgroundColor = Color.FromHex("#c7c7c7")
            };

            Label LB_Arrived = new Label{
						HorizontalOptions = LayoutOptions.EndAndExpand,
						HorizontalTextAlignment = TextAlignment.End,
						VerticalTextAlignment = TextAlignment.Center
					};
            // Holds the view model's Text_Arrived value, right-aligned like the duration value
            // above.
            LB_Arrived.SetBinding(Label.TextProperty, "Text_Arrived");

            StackLayout SL_4 = new StackLayout
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Orientation = StackOrientation.Horizontal,
                Padding = new Thickness(35, 20, 20, 20),
                Children =
				{
					new Image { 
						Source = ImageSource.FromResource ("MeldeTia.Images.ico_gl_serv_clock.png"),
						WidthRequest = 24,
						HeightRequest = 24
					},
					new Label{
						Text = "Estimado de llegada del MeldeTiaero",
						LineBreakMode = LineBreakMode.TailTruncation,
						TextColor = Colors.LookTextGray, 
						HorizontalTextAlignment = TextAlignment.Start,
						VerticalTextAlignment = TextAlignment.Center,
						FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label))
					}
					,
					LB_Arrived
				}
            };

            StackLayout SL_DivFour = new StackLayout
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                HeightRequest = 1,
                BackgroundColor = Color.FromHex("#c7c7c7")
            };

            TapGestureRecognizer TGR_Calif = new TapGestureRecognizer();
            // The recognizer is attached only to the caption label, so taps on the star icon or on
            // the row padding do not run Command_GoCalif.
            TGR_Calif.SetBinding (TapGestureRecognizer.CommandProperty, new Binding("Command_GoCalif", BindingMode.OneWay));

            StackLayout SL_5 = new StackLayout
            {

                HorizontalOptions = LayoutOptions.FillAndExpand,
                Orientation = StackOrientation.Horizontal,
                Padding = new Thickness(35, 20, 20, 20),

                Children =
				{
					new Image { 
						Source = ImageSource.FromResource ("MeldeTia.Images.star_ yellow.png"),
						WidthRequest = 24,
						HeightRequest = 24
					},
					new Label{
						Text = "Ir a calificar servicio",
						LineBreakMode = LineBreakMode.TailTruncation,
						TextColor = Colors.LookTextGray, 
						HorizontalTextAlignment = TextAlignment.Start,
						VerticalTextAlignment = TextAlignment.Center,
						FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label)),
						GestureRecognizers = { 
                            TGR_Calif
                        }
					}
				}
            };
            // Visibility of the rating row and of its divider below are bound to separate flags,
            // IsVisible_Calif and IsVisible_SeparatorC, so the view model must set both to keep
            // them consistent.
            SL_5.SetBinding(StackLayout.IsVisibleProperty, "IsVisible_Calif");

            StackLayout SL_DivFive = new StackLayout
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                HeightRequest = 1,
                BackgroundColor = Color.FromHex("#c7c7c7")
            };
            SL_DivFive.SetBinding(StackLayout.IsVisibleProperty, "IsVisible_SeparatorC");

            TapGestureRecognizer TGR_Cancel = new TapGestureRecognizer();
            // Binds to Cancel_Service in the default binding mode, while the other commands are
            // bound OneWay by explicit Binding objects.
            TGR_Cancel.SetBinding (TapGestureRecognizer.CommandProperty, "Cancel_Service");

            TapGestureRecognizer TGR_Contact = new TapGestureRecognizer();
            TGR_Contact.SetBinding (TapGestureRecognizer.CommandProperty, new Binding("Command_CallNumber", BindingMode.OneWay));

            // Bottom action bar, 54 units high with a red background, split into two equal halves
            // for Cancelar and Contactar.
            StackLayout SL_SECURE = new StackLayout
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.EndAndExpand,
                HeightRequest = 54,
                BackgroundColor = Colors.LookRed,
                Orientation = StackOrientation.Horizontal,
                Children =
				{
					new StackLayout{
						// Each half requests half of App.ScreenWidth, evaluated once when the page
						// is built; for example, 360 gives two halves of 180.
						HeightRequest = 54,
						WidthRequest = App.ScreenWidth / 2,
						Children =
						{
							new Label{ 
								// Taps register only on the label, which fills its half of the
								// bar, not on the surrounding StackLayout.
								Text = "Cancelar", 
								TextColor = Colors.White,
								FontAttributes = FontAttributes.Bold,
								HorizontalOptions = LayoutOptions.FillAndExpand,
								VerticalOptions = LayoutOptions.FillAndExpand,
								HorizontalTextAlignment = TextAlignment.Center,
								VerticalTextAlignment = TextAlignment.Center,
								GestureRecognizers = { 
                                    TGR_Cancel }
							}
						}
					},
					new StackLayout{
						HeightRequest = 54,
						WidthRequest = App.ScreenWidth / 2,
						Children =
						{
							new Label{ 
								// Tapping this label runs Command_CallNumber through TGR_Contact.
								Text = "Contactar", 
								TextColor = Colors.White, 
								FontAttributes = FontAttributes.Bold,
								HorizontalOptions = LayoutOptions.FillAndExpand,
								VerticalOptions = LayoutOptions.FillAndExpand,
								HorizontalTextAlignment = TextAlignment.Center,
								VerticalTextAlignment = TextAlignment.Center,
								GestureRecognizers = { 
                                    TGR_Contact }
							}
						}
					}
				}
            };
            // One flag, IsVisible_Options, shows or hides both actions together.
            SL_SECURE.SetBinding(StackLayout.IsVisibleProperty, "IsVisible_Options");


            // These Add calls set the vertical order after the status row added earlier: list,
            // photo and name, services, duration, arrival, rating, then the action bar, with
            // dividers in between.
            root.Children.Add(SL_SERVICES);
            root.Children.Add(SL_1);
            root.Children.Add(SL_DivOne);
            root.Children.Add(SL_2);
            root.Children.Add(SL_DivTwo);
            root.Children.Add(SL_3);
            root.Children.Add(SL_DivThree);
            root.Children.Add(SL_4);
            root.Children.Add(SL_DivFour);
            root.Children.Add(SL_5);
            root.Children.Add(SL_DivFive);
            root.Children.Add(SL_SECURE);
        }
    }
}
