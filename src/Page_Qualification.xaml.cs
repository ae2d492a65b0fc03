/*
 * Builds a code-only Xamarin.Forms page that asks the user to rate a finished service from a
 * HistoricItem and add notes. The constructor creates a VM_Qualification for the item, sets it as
 * the BindingContext, and then has BuildScreen fill a vertical StackLayout that is wrapped in a
 * ScrollView. Every dynamic value (picture, name, star row visibility, notes text) and every tap
 * is wired by property name to that view model, so the page holds no rating state of its own. The
 * stars are drawn as six pre-built rows, and boolean bindings pick which of them appear.
 */
using Xamarin.Forms;
using ImageCircle.Forms.Plugin.Abstractions;
using Xamarin.Forms.Maps;

namespace MeldeTia
{
	/// <summary>
	/// Rating page with no XAML; all layout and bindings are built in code.
	/// </summary>
	public class Page_Qualification : ContentPage
	{
		/// <summary>
		/// Root vertical container that BuildScreen fills and the constructor puts inside a
		/// ScrollView.
		/// </summary>
		StackLayout SL_Root;
		/// <summary>
		/// The page's Navigation is passed to the view model along with the item, so the view model
		/// can move between pages.
		/// </summary>
		public Page_Qualification (HistoricItem item)
		{
			Title = "Detalle Servicio";

			SL_Root = new StackLayout {
				HorizontalOptions = LayoutOptions.FillAndExpand,
				VerticalOptions = LayoutOptions.FillAndExpand,
				Spacing = 0,
				Orientation = StackOrientation.Vertical
			};

			// The context is set before BuildScreen so the string paths used there
			// ("Source_ImgAss", "Calif_One", and so on) resolve against VM_Qualification. The
			// children inherit it once SL_Root becomes part of the page's content.
			BindingContext = new VM_Qualification (this.Navigation, item);

			// Children are added in display order, so the order of the Add calls in BuildScreen is
			// the order on screen.
			BuildScreen (SL_Root);

			// The ScrollView keeps the lower parts, such as the notes editor and the submit bar,
			// reachable on short screens.
			Content = new ScrollView { Content = SL_Root };
		}

		/// <summary>
		/// Adds, from top to bottom: the heading, a separator, the intro text, the picture, the
		/// name, six star rows, the notes editor, and the submit bar. Nothing is returned; root is
		/// changed in place.
		/// </summary>
		void BuildScreen (StackLayout root)
		{
			root.Children.Add (new StackLayout {
				HorizontalOptions = LayoutOptions.FillAndExpand,
				Padding = new Thickness (0, 20, 0, 20),
				Children = {
					new Label { Text = "Gracias por habernos elegido", FontAttributes = FontAttributes.Bold, HorizontalOptions = LayoutOptions.FillAndExpand, HorizontalTextAlignment = TextAlignment.Center, VerticalTextAlignment = TextAlignment.Center }
				}
			});

			// A StackLayout with HeightRequest 1 and a gray background, used as a thin horizontal
			// rule under the heading.
			root.Children.Add (new StackLayout {
				HorizontalOptions = LayoutOptions.FillAndExpand,
				HeightRequest = 1,
				BackgroundColor = Color.FromHex ("#c7c7c7"),
			});

			// The message is split into four separate centred labels instead of one wrapped label,
			// so the line breaks are fixed by these strings and not by screen width.
			root.Children.Add (new StackLayout {
				HorizontalOptions = LayoutOptions.FillAndExpand,
				VerticalOptions = LayoutOptions.Start,
				Padding = new Thickness (20, 20, 20, 20),
				Children = {
					new Label { Text = "Para MeldeTia es muy importante proveer", TextColor = Look.Colors.LookTextGray, HorizontalOptions = LayoutOptions.FillAndExpand, HorizontalTextAlignment = TextAlignment.Center, VerticalTextAlignment = TextAlignment.Center },
					new Label { Text = " servicios de calidad. Es por eso que te", TextColor = Look.Colors.LookTextGray, HorizontalOptions = LayoutOptions.FillAndExpand, HorizontalTextAlignment = TextAlignment.Center, VerticalTextAlignment = TextAlignment.Center },
					new Label { Text = "invitamos a calificar el servicio que has", TextColor = Look.Colors.LookTextGray, HorizontalOptions = LayoutOptions.FillAndExpand, HorizontalTextAlignment = TextAlignment.Center, VerticalTextAlignment = TextAlignment.Center },
					new Label { Text = " recibido de nuestro MeldeTiaero.", TextColor = Look.Colors.LookTextGray, HorizontalOptions = LayoutOptions.FillAndExpand, HorizontalTextAlignment = TextAlignment.Center, VerticalTextAlignment = TextAlignment.Center },
				}
			});


			// A 70x70 round picture from the ImageCircle plugin. AspectFill crops the source to
			// fill the circle without stretching it.
			var img_Ass = new CircleImage {
				BorderColor = Color.White,
				BorderThickness = 1,
				HeightRequest = 70,
				WidthRequest = 70,
				Aspect = Aspect.AspectFill,
				HorizontalOptions = LayoutOptions.Center,
			};
			// Its image comes only from the view model's Source_ImgAss property; no default source
			// is set here.
			img_Ass.SetBinding (Image.SourceProperty, "Source_ImgAss");

			root.Children.Add (new StackLayout {
				HorizontalOptions = LayoutOptions.CenterAndExpand,
				Children = {
					img_Ass,
				}
			});

			var lbl_NameAss = new Label {
				HorizontalOptions = LayoutOptions.FillAndExpand,
				HorizontalTextAlignment = TextAlignment.Center,
				VerticalTextAlignment = TextAlignment.Center,
				FontAttributes = FontAttributes.Bold,
			};
			// The name text comes from Text_NameAss; the label has no fallback text.
			lbl_NameAss.SetBinding (Label.TextProperty, "Text_NameAss");

			root.Children.Add (new StackLayout {
				HorizontalOptions = LayoutOptions.FillAndExpand,
				Padding = new Thickness (10, 10, 10, 10),
				Children = { 
					lbl_NameAss
				}
			});


			// Five recognizers, one per star position, each bound to a command named Calif_One to
			// Calif_Five. The same five objects are attached to the matching star in all six rows
			// below, so tapping the nth star runs Calif_N no matter which row is visible.
			var tap_One = new TapGestureRecognizer ();
			tap_One.SetBinding (TapGestureRecognizer.CommandProperty, "Calif_One");
			var tap_Two = new TapGestureRecognizer ();
			tap_Two.SetBinding (TapGestureRecognizer.CommandProperty, "Calif_Two");
			var tap_Three = new TapGestureRecognizer ();
			tap_Three.SetBinding (TapGestureRecognizer.CommandProperty, "Calif_Three");
			var tap_Four = new TapGestureRecognizer ();
			tap_Four.SetBinding (TapGestureRecognizer.CommandProperty, "Calif_Four");
			var tap_Five = new TapGestureRecognizer ();
			tap_Five.SetBinding (TapGestureRecognizer.CommandProperty, "Calif_Five");


			// The row for zero stars: all five images are gray. Each later row turns one more star
			// yellow from the left, so row k shows k yellow stars followed by 5 − k gray ones.
			var sl_CalifZero = new StackLayout {
				HorizontalOptions = LayoutOptions.CenterAndExpand,
				Spacing = 15,
				Padding = new Thickness (10, 10, 10, 10),
				Orientation = StackOrientation.Horizontal,
				Children = {
					new Image {
						// Images are loaded as embedded resources by their full resource name, so
						// a change to the file name or its location must match these strings
						// exactly.
						Source = ImageSource.FromResource ("MeldeTia.Images.star_gray.png"),
						WidthRequest = 24,
						HeightRequest = 24,
						GestureRecognizers = { tap_One },
					},
					new Image {
						Source = ImageSource.FromResource ("MeldeTia.Images.star_gray.png"),
						WidthRequest = 24,
						HeightRequest = 24,
						GestureRecognizers = { tap_Two },

					},
					new Image {
						Source = ImageSource.FromResource ("MeldeTia.Images.star_gray.png"),
						WidthRequest = 24,
						HeightRequest = 24,
						GestureRecognizers = { tap_Three },

					},
					new Image {
						Source = ImageSource.FromResource ("MeldeTia.Images.star_gray.png"),
						WidthRequest = 24,
						HeightRequest = 24,
						GestureRecognizers = { tap_Four },

					},
					new Image {
						Source = ImageSource.FromResource ("MeldeTia.Images.star_gray.png"),
						WidthRequest = 24,
						HeightRequest = 24,
						GestureRecognizers = { tap_Five },

					},
				}
			};
			// Each row's visibility has its own flag in the view model. Only the flags decide what
			// shows; if several were true at once, those rows would stack vertically.
			sl_CalifZero.SetBinding (StackLayout.IsVisibleProperty, "IsVisible_CalifZero");
			root.Children.Add (sl_CalifZero);

			// The one-star row has the first star yellow and the other four gray.
			var sl_CalifOne = new StackLayout {
				HorizontalOptions = LayoutOptions.CenterAndExpand,
				Spacing = 15,
				Padding = new Thickness (10, 10, 10, 10),
				Orientation = StackOrientation.Horizontal,
				Children = {
					new Image {
						Source = ImageSource.FromResource ("MeldeTia.Images.star_ yellow.png"),
						WidthRequest = 24,
						HeightRequest = 24,
						GestureRecognizers = { tap_One },
					},
					new Image {
						Source = ImageSource.FromResource ("MeldeTia.Images.star_gray.png"),
						WidthRequest = 24,
						HeightRequest = 24,
						GestureRecognizers = { tap_Two },

					},
					new Image {
						Source = ImageSource.FromResource ("MeldeTia.Images.star_gray.png"),
						WidthRequest = 24,
						HeightRequest = 24,
						GestureRecognizers = { tap_Three },

					},
					new Image {
						Source = ImageSource.FromResource ("MeldeTia.Images.star_gray.png"),
						WidthRequest = 24,
						HeightRequest = 24,
						GestureRecognizers = { tap_Four },

					},
					new Image {
						Source = ImageSource.FromResource ("MeldeTia.Images.star_gray.png"),
						WidthRequest = 24,
						HeightRequest = 24,
						GestureRecognizers = { tap_Five },

					},
				}
			};
			// Shown when IsVisible_CalifOne is true, for example after a tap on the first star, if
			// the view model sets the flag that way.
			sl_CalifOne.SetBinding (StackLayout.IsVisibleProperty, "IsVisible_CalifOne");
			root.Children.Add (sl_CalifOne);


			// The two-star row has stars one and two yellow.
			var sl_CalifTwo = new StackLayout {
				HorizontalOptions = LayoutOptions.CenterAndExpand,
				Spacing = 15,
				Padding = new Thickness (10, 10, 10, 10),
				Orientation = StackOrientation.Horizontal,
				Children = {
					new Image {
						Source = ImageSource.FromResource ("MeldeTia.Images.star_ yellow.png"),
						WidthRequest = 24,
						HeightRequest = 24,
						GestureRecognizers = { tap_One },
					},
					new Image {
						Source = ImageSource.FromResource ("MeldeTia.Images.star_ yellow.png"),
						WidthRequest = 24,
						HeightRequest = 24,
						GestureRecognizers = { tap_Two },

					},
					new Image {
						Source = ImageSource.FromResource ("MeldeTia.Images.star_gray.png"),
						WidthRequest = 24,
						HeightRequest = 24,
						GestureRecognizers = { tap_Three },

					},
					new Image {
						Source = ImageSource.FromResource ("MeldeTia.Images.star_gray.png"),
						WidthRequest = 24,
						HeightRequest = 24,
						GestureRecognizers = { tap_Four },

					},
					new Image {
						Source = ImageSource.FromResource ("MeldeTia.Images.star_gray.png"),
						WidthRequest = 24,
						HeightRequest = 24,
						GestureRecognizers = { tap_Five },

					},
				}
			};
			sl_CalifTwo.SetBinding (StackLayout.IsVisibleProperty, "IsVisible_CalifTwo");
			root.Children.Add (sl_CalifTwo);


			// The three-star row has three yellow and two gray stars. Example: while this row
			// shows, tapping its fourth (gray) star runs Calif_Four through tap_Four.
			var sl_CalifThree = new StackLayout {
				HorizontalOptions = LayoutOptions.CenterAndExpand,
				Spacing = 15,
				Padding = new Thickness (10, 10, 10, 10),
				Orientation = StackOrientation.Horizontal,
				Children = {
					new Image {
						Source = ImageSource.FromResource ("MeldeTia.Images.star_ yellow.png"),
						WidthRequest = 24,
						HeightRequest = 24,
						GestureRecognizers = { tap_One },
					},
					new Image {
						Source = ImageSource.FromResource ("MeldeTia.Images.star_ yellow.png"),
						WidthRequest = 24,
						HeightRequest = 24,
						GestureRecognizers = { tap_Two },

					},
					new Image {
						Source = ImageSource.FromResource ("MeldeTia.Images.star_ yellow.png"),
						WidthRequest = 24,
						HeightRequest = 24,
						GestureRecognizers = { tap_Three },

					},
					new Image {
						Source = ImageSource.FromResource ("MeldeTia.Images.star_gray.png"),
						WidthRequest = 24,
						HeightRequest = 24,
						GestureRecognizers = { tap_Four },

					},
					new Image {
						Source = ImageSource.FromResource ("MeldeTia.Images.star_gray.png"),
						WidthRequest = 24,
						HeightRequest = 24,
						GestureRecognizers = { tap_Five },

					},
				}
			};
			sl_CalifThree.SetBinding (StackLayout.IsVisibleProperty, "IsVisible_CalifThree");
			root.Children.Add (sl_CalifThree);


			// The four-star row has only the fifth star gray.
			var sl_CalifFour = new StackLayout {
				HorizontalOptions = LayoutOptions.CenterAndExpand,
				Spacing = 15,
				Padding = new Thickness (10, 10, 10, 10),
				Orientation = StackOrientation.Horizontal,
				Children = {
					new Image {
						Source = ImageSource.FromResource ("MeldeTia.Images.star_ yellow.png"),
						WidthRequest = 24,
						HeightRequest = 24,
						GestureRecognizers = { tap_One },
					},
					new Image {
						Source = ImageSource.FromResource ("MeldeTia.Images.star_ yellow.png"),
						WidthRequest = 24,
						HeightRequest = 24,
						GestureRecognizers = { tap_Two },

					},
					new Image {
						Source = ImageSource.FromResource ("MeldeTia.Images.star_ yellow.png"),
						WidthRequest = 24,
						HeightRequest = 24,
						GestureRecognizers = { tap_Three },

					},
					new Image {
						Source = ImageSource.FromResource ("MeldeTia.Images.star_ yellow.png"),
						WidthRequest = 24,
						HeightRequest = 24,
						GestureRecognizers = { tap_Four },

					},
					new Image {
						Source = ImageSource.FromResource ("MeldeTia.Images.star_gray.png"),
						WidthRequest = 24,
						HeightRequest = 24,
						GestureRecognizers = { tap_Five },

					},
				}
			};
			sl_CalifFour.SetBinding (StackLayout.IsVisibleProperty, "IsVisible_CalifFour");
			root.Children.Add (sl_CalifFour);


			// The five-star row has all stars yellow, so a tap on any star here still runs that
			// star's own command.
			var sl_CalifFive = new StackLayout {
				HorizontalOptions = LayoutOptions.CenterAndExpand,
				Spacing = 15,
				Padding = new Thickness (10, 10, 10, 10),
				Orientation = StackOrientation.Horizontal,
				Children = {
					new Image {
						Source = ImageSource.FromResource ("MeldeTia.Images.star_ yellow.png"),
						WidthRequest = 24,
						HeightRequest = 24,
						GestureRecognizers = { tap_One },
					},
					new Image {
						Source = ImageSource.FromResource ("MeldeTia.Images.star_ yellow.png"),
						WidthRequest = 24,
						HeightRequest = 24,
						GestureRecognizers = { tap_Two },

					},
					new Image {
						Source= ImageSource.FromResource ("MeldeTia.Images.star_ yellow.png"),
						WidthRequest = 24,
						HeightRequest = 24,
						GestureRecognizers = { tap_Three },

					},
					new Image {
						Source= ImageSource.FromResource ("MeldeTia.Images.star_ yellow.png"),
						WidthRequest = 24,
						HeightRequest = 24,
						GestureRecognizers = { tap_Four },

					},
					new Image {
						Source = ImageSource.FromResource ("MeldeTia.Images.star_ yellow.png"),
						WidthRequest = 24,
						HeightRequest = 24,
						GestureRecognizers = { tap_Five },

					},
				}
			};
			// The last star row added; the notes editor follows it.
			sl_CalifFive.SetBinding (StackLayout.IsVisibleProperty, "IsVisible_CalifFive");
			root.Children.Add (sl_CalifFive);



			// The placeholder-like text set here is replaced by the bound Text_Observaciones value
			// once the binding applies.
			var ed_Observaciones = new Editor {
				BackgroundColor = Color.White,
				Text = "Observaciones del servicio...",
				TextColor = Look.Colors.LookTextGray,
				FontSize = Device.GetNamedSize (NamedSize.Small, typeof(Editor)),
				HorizontalOptions = LayoutOptions.FillAndExpand,
				VerticalOptions = LayoutOptions.FillAndExpand,
				HeightRequest = 60,
			};
			// Editor.Text binds two-way by default, so what the user types is written back to
			// Text_Observaciones for the submit command to read.
			ed_Observaciones.SetBinding (Editor.TextProperty, "Text_Observaciones");

			// The outer padding keeps the editor 20 units away from the screen edges.
			root.Children.Add (new StackLayout {
				HorizontalOptions = LayoutOptions.FillAndExpand,
				Padding = new Thickness (20, 20, 20, 20),
				Children = {
					new StackLayout {
						// An inner layout with 1-unit padding and a gray background shows as a
						// 1-unit border around the white editor.
						HorizontalOptions = LayoutOptions.FillAndExpand,
						Padding = new Thickness (1, 1, 1, 1),
						BackgroundColor = Color.FromHex ("#c7c7c7"),
						Children = {
							ed_Observaciones
						}
					}
				}
			});

			// Bound to Calif_Service, which runs when the submit label is tapped.
			var tap_Service = new TapGestureRecognizer ();
			tap_Service.SetBinding (TapGestureRecognizer.CommandProperty, "Calif_Service");

			// The red bar at the bottom is 54 units high. EndAndExpand pushes it to the end of the
			// remaining vertical space.
			root.Children.Add (new StackLayout {
				HorizontalOptions = LayoutOptions.FillAndExpand,
				VerticalOptions = LayoutOptions.EndAndExpand,
				HeightRequest = 54,
				BackgroundColor = Look.Colors.LookRed,
				Orientation = StackOrientation.Horizontal,
				Children = {
					new StackLayout { 
						// Its width is set from App.ScreenWidth, not from layout options, so the
						// bar depends on that value having been set before this page is built.
						HeightRequest = 54,
						WidthRequest = App.ScreenWidth,
						Children = {
							new Label { 
								// The tap recognizer sits on the label, which fills the bar, so a
								// tap anywhere on the bar's text area submits.
								Text = "Calificar y Enviar",
								TextColor = Look.Colors.White,
								FontAttributes = FontAttributes.Bold,
								HorizontalOptions = LayoutOptions.FillAndExpand,
								VerticalOptions = LayoutOptions.FillAndExpand,
								HorizontalTextAlignment = TextAlignment.Center,
								VerticalTextAlignment = TextAlignment.Center,
								GestureRecognizers = { tap_Service },
							}

						}
					}
				}
			});
		}


	}
}
