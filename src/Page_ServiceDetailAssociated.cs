/*
 * Builds the detail page for one history entry entirely in code. The constructor stores the item,
 * creates a VM_ServiceDetailAssociated as the binding context and calls BuildScreen to assemble a
 * vertical root: a status label, a scrolling body and two bottom action bars. Nearly every text,
 * image, visibility flag and command is a binding by property name, so the page holds no service
 * logic. What is shown, hidden or run on tap is decided by the view model's properties. The only
 * page state outside bindings is the global flag set when the page disappears.
 */
using Xamarin.Forms;
using Acr.UserDialogs;
using Xamarin.Forms.Maps;
using ImageCircle.Forms.Plugin.Abstractions;

namespace MeldeTia
{
	/// <summary>
	/// A ContentPage whose layout is fixed at construction. Adding or reordering sections means
	/// editing BuildScreen, while changing content or visibility means changing the view model
	/// properties named in the bindings.
	/// </summary>
	public class Page_ServiceDetailAssociated : ContentPage
	{
		StackLayout SL_Root;
		Map MapBranch;

		/// <summary>
		/// The history entry passed to the constructor, also handed to the view model. Nothing else
		/// in this class reads it after it is stored.
		/// </summary>
		HistoricItem _itemSel;

		/// <summary>
		/// Hidden 1x1 label bound to Text_WildCard. It is the last child of the root, below both
		/// action bars.
		/// </summary>
		Label WildCard;

		double CdmxLat = 23.634501;
		double CdmxLon = -102.552784;

		/// <summary>
		/// Runs every time the page leaves the screen, whether it is popped or another page is
		/// pushed over it, so the flag is set in both cases.
		/// </summary>
		protected override void OnDisappearing ()
		{
			Look.Globals.HISTFROMSERVICE = true;
		}

		/// <summary>
		/// The item is not checked for null here and is passed as-is to the view model.
		/// </summary>
		public Page_ServiceDetailAssociated(HistoricItem item)
		{
			// Toolbar button whose command is resolved by name from the view model. The binding is
			// declared before the binding context exists and takes effect once the context is set
			// below.
			var TBI_Route = new ToolbarItem ();
			TBI_Route.Text = "Route";
			TBI_Route.SetBinding (MenuItem.CommandProperty, "Command_Route");
			ToolbarItems.Add (TBI_Route);

			Title = "Detalle Servicio";

			_itemSel = item;

			var SL_RootStack = new StackLayout {
				HorizontalOptions 	= LayoutOptions.FillAndExpand,
				VerticalOptions 	= LayoutOptions.FillAndExpand,
				Spacing             = 0,
				Orientation			= StackOrientation.Vertical
			}; SL_Root = SL_RootStack;

			// The context is set before the views are built. Every view created afterwards
			// inherits it once it is placed under the page's content, so all the string-named
			// bindings in BuildScreen resolve against this one view model.
			BindingContext = new VM_ServiceDetailAssociated (Navigation, item);
			BuildScreen (SL_Root);

			// Added after BuildScreen, so it lands after the scroll view and both action bars in
			// the root stack.
			WildCard = new Label{ HeightRequest = 1, WidthRequest = 1 };
			// TwoWay is declared, but a label never edits its own text, so in practice only
			// view-model changes flow into it.
			WildCard.SetBinding (Label.TextProperty, new Binding ("Text_WildCard", BindingMode.TwoWay));
			SL_Root.Children.Add (WildCard);

			// Assigning Content last attaches the finished tree to the page, which is when the
			// children pick up the page's binding context.
			Content = SL_Root;
		}

		/// <summary>
		/// Fills the given root in a fixed order: the status label, then a ScrollView over all
		/// detail sections, then the start bar and the finish bar, both below the scroll area.
		/// Inside the scroll view the order is: map area, warning and address, service list,
		/// associate photo and name, services count, duration, arrival time, rating link and the
		/// cancel button. Section visibility is driven by the IsVisible_* bindings, so sections can
		/// be hidden without changing layout code.
		/// </summary>
		void BuildScreen (StackLayout root) {
			var statusStack = new StackLayout {
				HorizontalOptions = LayoutOptions.FillAndExpand,
				Padding           = new Thickness(0, 10, 0, 10)
			};
			var statusLabel = new Label {
				FontAttributes 			= FontAttributes.Bold,
				HorizontalOptions		= LayoutOptions.FillAndExpand,
				HorizontalTextAlignment = TextAlignment.Center,
				VerticalTextAlignment 	= TextAlignment.Center,
				LineBreakMode			= LineBreakMode.TailTruncation
			};
			statusLabel.SetBinding (Label.TextProperty, "Text_Status");
			statusStack.Children.Add (statusLabel);

			root.Children.Add (statusStack);

			var BodyStack = new StackLayout {
				HorizontalOptions 	= LayoutOptions.FillAndExpand,
				Padding           	= new Thickness(0, 0, 0, 20)
			};

			// Service cards come from Source_ListServices. The transparent background and
			// separators leave each card's own look as the only visible framing.
			var cardStack = new LV_HistoryServices ();
			cardStack.SetBinding(ItemsView<Cell>.ItemsSourceProperty, new Binding ("Source_ListServices", BindingMode.TwoWay));
			cardStack.BackgroundColor = Color.Transparent;
			cardStack.SeparatorColor = Color.Transparent;
			// Rows have a fixed height of 175, so every card gets that height regardless of its
			// content.
			cardStack.RowHeight = 175;

			// Selection is cleared immediately, so tapping a card leaves no highlight and the same
			// card can be tapped again.
			cardStack.ItemSelected += (sender,e) => {
				// Clearing the selection raises ItemSelected a second time with a null item. This
				// guard ends that second call instead of clearing again.
				if (e.SelectedItem == null){
					return;
				}
				((ListView)sender).SelectedItem = null;
			};
			BodyStack.Children.Add (cardStack);

			var AssociatedStack = new StackLayout {
				HorizontalOptions 	= LayoutOptions.FillAndExpand,
				Padding 			= new Thickness(20, 0, 20, 20),
				Spacing 			= 0,
				Orientation 		= StackOrientation.Horizontal
			};

			var assLeftStack = new StackLayout {
				HorizontalOptions 	= LayoutOptions.StartAndExpand,
				VerticalOptions 	= LayoutOptions.CenterAndExpand
			};

			// Circular 70x70 photo of the associate. AspectFill crops the image to fill the circle
			// instead of leaving empty bars.
			var imageCircle = new CircleImage{ 
				HeightRequest 	= 70, 
				WidthRequest 	= 70,
				Aspect 			= Aspect.AspectFill,
				HorizontalOptions = LayoutOptions.Center,
				BorderColor = Color.White,
				BorderThickness = 1
			};
			imageCircle.SetBinding (Image.SourceProperty, "Source_ImgAss");
			assLeftStack.Children.Add (imageCircle);

			var assCenterStack = new StackLayout {
				HorizontalOptions 	= LayoutOptions.StartAndExpand,
				VerticalOptions		= LayoutOptions.CenterAndExpand
			};
			var assName = new Label {
				HorizontalOptions		= LayoutOptions.StartAndExpand,
				VerticalOptions			= LayoutOptions.FillAndExpand,
				HorizontalTextAlignment = TextAlignment.Start,
				VerticalTextAlignment 	= TextAlignment.Center,
				FontAttributes 			= FontAttributes.Bold
			};
			assName.SetBinding (Label.TextProperty, "Text_NameAss");
			assCenterStack.Children.Add (assName);

			// Separators are 1-unit-high stacks with a gray background, used as horizontal rules
			// between rows.
			var assSeparator = new StackLayout {
				HorizontalOptions = LayoutOptions.FillAndExpand,
				HeightRequest     = 1,
				BackgroundColor   = Color.FromHex ("#c7c7c7")
			};

			AssociatedStack.Children.Add (assLeftStack);
			AssociatedStack.Children.Add (assCenterStack);

			var NumberStack = new StackLayout {
				HorizontalOptions 	= LayoutOptions.FillAndExpand,
				Orientation 		= StackOrientation.Horizontal,
				Padding 			= new Thickness(35, 20, 20, 20)
			};
			// Icons are loaded as embedded resources, so the resource name must match the
			// assembly's manifest name exactly or no image is shown.
			var numberImage = new Image {
				Source 		= ImageSource.FromResource ("MeldeTia.Images.ico_gl_cell_services.png"),
				WidthRequest	= 24,
				HeightRequest 	= 24
			};
			var lblServices = new Label {
				TextColor 				= Look.Colors.LookTextGray,
				HorizontalTextAlignment	= TextAlignment.Start,
				VerticalTextAlignment 	= TextAlignment.Center,
				FontSize 				= Device.GetNamedSize (NamedSize.Small, typeof(Label))
			};
			lblServices.SetBinding (Label.TextProperty, "Text_Services");
			NumberStack.Children.Add (numberImage);
			NumberStack.Children.Add (lblServices);

			var numberSeparator = new StackLayout {
				HorizontalOptions = LayoutOptions.FillAndExpand,
				HeightRequest     = 1,
				BackgroundColor   = Color.FromHex ("#c7c7c7")
			};

			var DurationStack = new StackLayout {
				HorizontalOptions 	= LayoutOptions.FillAndExpand,
				Orientation 		= StackOrientation.Horizontal,
				Padding 			= new Thickness(35, 20, 20, 20)
			};
			var imgTime = new Image {
				Source 		= ImageSource.FromResource ("MeldeTia.Images.ico_gl_cell_clock.png"),
				WidthRequest	= 24,
				HeightRequest 	= 24
			};
			var lblTimeTitle = new Label {
				Text					= "Duracion del servicio",
				TextColor 				= Look.Colors.LookTextGray,
				HorizontalTextAlignment	= TextAlignment.Start,
				VerticalTextAlignment 	= TextAlignment.Center,
				FontSize 				= Device.GetNamedSize (NamedSize.Small, typeof(Label))
			};
			// EndAndExpand pushes the bound duration value to the right edge of the row, opposite
			// the title.
			var lblTimeDate = new Label {
				HorizontalOptions		= LayoutOptions.EndAndExpand,
				HorizontalTextAlignment	= TextAlignment.End,
				VerticalTextAlignment 	= TextAlignment.Center,
			};
			lblTimeDate.SetBinding (Label.TextProperty, "Text_Execution");

			DurationStack.Children.Add (imgTime);
			DurationStack.Children.Add (lblTimeTitle);
			DurationStack.Children.Add (lblTimeDate);

			var durationSeparator = new StackLayout {
				HorizontalOptions 	= LayoutOptions.FillAndExpand,
				HeightRequest     	= 1,
				BackgroundColor   	= Color.FromHex ("#c7c7c7")
			};

			var TimeStack = new StackLayout {
				HorizontalOptions 	= LayoutOptions.FillAndExpand,
				Orientation 		= StackOrientation.Horizontal,
				Padding 			= new Thickness(35, 20, 20, 20)
			};
			var imgTimeArrived = new Image {
				Source 		= ImageSource.FromResource ("MeldeTia.Images.ico_gl_serv_clock.png"),
				WidthRequest	= 24,
				HeightRequest 	= 24
			};
			// The arrival value is aligned to the right edge like the duration value. It is
			// created before its title but added after it, so the title stays on the left.
			var lblTime = new Label {
				HorizontalOptions		= LayoutOptions.EndAndExpand,
				HorizontalTextAlignment	= TextAlignment.End,
				VerticalTextAlignment 	= TextAlignment.Center,
			};
			lblTime.SetBinding (Label.TextProperty, "Text_Arrived");
			var lblTimeEstimated = new Label {
				Text					= "Estimado de llegada del MeldeTiaero",
				LineBreakMode			= LineBreakMode.TailTruncation,
				TextColor 				= Look.Colors.LookTextGray,
				HorizontalTextAlignment	= TextAlignment.Start,
				VerticalTextAlignment 	= TextAlignment.Center,
				FontSize 				= Device.GetNamedSize (NamedSize.Small, typeof(Label))
			};
			TimeStack.Children.Add (imgTimeArrived);
			TimeStack.Children.Add (lblTimeEstimated);
			TimeStack.Children.Add (lblTime);

			var timeSeparator = new StackLayout {
				HorizontalOptions = LayoutOptions.FillAndExpand,
				HeightRequest     = 1,
				BackgroundColor   = Color.FromHex ("#c7c7c7")
			};

			var CalifStack = new StackLayout {
				HorizontalOptions 	= LayoutOptions.FillAndExpand,
				Orientation 		= StackOrientation.Horizontal,
				Padding 			= new Thickness(35, 20, 20, 20)
			};
			var imgCalif = new Image {
				Source 		= ImageSource.FromResource ("MeldeTia.Images.star_ yellow.png"),
				WidthRequest	= 24,
				HeightRequest 	= 24
			};
			// The rating command is attached to the label only, so taps on the star icon beside it
			// do nothing.
			var tapCalif = new TapGestureRecognizer ();
			tapCalif.SetBinding (TapGestureRecognizer.CommandProperty, new Binding ("Command_GoCalif", BindingMode.TwoWay));
			var lblCalif = new Label {
				Text					= "Ir a calificar servicio",
				LineBreakMode			= LineBreakMode.TailTruncation,
				TextColor 				= Look.Colors.LookTextGray,
				HorizontalTextAlignment	= TextAlignment.Start,
				VerticalTextAlignment 	= TextAlignment.Center,
				FontSize 				= Device.GetNamedSize (NamedSize.Small, typeof(Label))
			}; lblCalif.GestureRecognizers.Add (tapCalif);
			CalifStack.Children.Add (imgCalif);
			CalifStack.Children.Add (lblCalif);
			// The rating row and its separator use separate flags, IsVisible_Calif and
			// IsVisible_SeparatorC, so the view model must set both to hide the section cleanly.
			CalifStack.SetBinding (StackLayout.IsVisibleProperty, "IsVisible_Calif");

			var califSeparator = new StackLayout {
				HorizontalOptions = LayoutOptions.FillAndExpand,
				HeightRequest     = 1,
				BackgroundColor   = Color.FromHex ("#c7c7c7")
			};
			califSeparator.SetBinding (StackLayout.IsVisibleProperty, "IsVisible_SeparatorC");

			// Height is one third of App.ScreenHeight; on a 640-unit screen that is about 213. The
			// stack is added with no children here, so only its reserved space and bound
			// visibility take effect.
			var mapStack = new StackLayout {
				HorizontalOptions 	= LayoutOptions.FillAndExpand,
				HeightRequest     	= App.ScreenHeight / 3
			};
			mapStack.SetBinding (StackLayout.IsVisibleProperty, "IsVisible_Map");

			// Start bar, split into two halves of App.ScreenWidth / 2 each. For example, a
			// 360-wide screen gives 180 and 180, so the two labels divide the red bar evenly.
			var OperationStack = new StackLayout {
				HorizontalOptions	= LayoutOptions.FillAndExpand,
				VerticalOptions 	= LayoutOptions.EndAndExpand,
				HeightRequest 		= 54,
				BackgroundColor 	= Look.Colors.LookRed,
				Orientation 		= StackOrientation.Horizontal
			};

			var initOperation = new StackLayout {
				HeightRequest 	= 54,
				WidthRequest	= App.ScreenWidth / 2
			};
			var assStar = new TapGestureRecognizer ();
			assStar.SetBinding (TapGestureRecognizer.CommandProperty, "Start_Service");
			var assStarOption = new Label {
				Text 			= "Iniciar",
				TextColor		= Look.Colors.White,
				FontAttributes 	= FontAttributes.Bold,
				HorizontalOptions		= LayoutOptions.FillAndExpand,
				VerticalOptions 		= LayoutOptions.FillAndExpand,
				HorizontalTextAlignment	= TextAlignment.Center,
				VerticalTextAlignment 	= TextAlignment.Center
			}; assStarOption.GestureRecognizers.Add (assStar);
			initOperation.Children.Add (assStarOption);

			var endOperation = new StackLayout {
				HeightRequest 	= 54,
				WidthRequest	= App.ScreenWidth / 2
			};
			// One recognizer bound to Command_CallNumber serves both Contactar labels. The finish
			// bar reuses it below, so both labels run the same command.
			var assCallStart = new TapGestureRecognizer ();
			assCallStart.SetBinding (TapGestureRecognizer.CommandProperty, new Binding ("Command_CallNumber", BindingMode.TwoWay));
			var finallyCallAssStart = new Label {
				Text 			= "Contactar",
				TextColor		= Look.Colors.White,
				FontAttributes 	= FontAttributes.Bold,
				HorizontalOptions		= LayoutOptions.FillAndExpand,
				VerticalOptions 		= LayoutOptions.FillAndExpand,
				HorizontalTextAlignment	= TextAlignment.Center,
				VerticalTextAlignment 	= TextAlignment.Center
			}; finallyCallAssStart.GestureRecognizers.Add (assCallStart);
			endOperation.Children.Add (finallyCallAssStart);

			OperationStack.Children.Add (initOperation);
			OperationStack.Children.Add (endOperation);
			// Shown by IsVisible_Options, while the finish bar below is shown by
			// IsVisible_OptionsFin. Which bar appears is decided entirely by these two view-model
			// flags.
			OperationStack.SetBinding (StackLayout.IsVisibleProperty, "IsVisible_Options");

			var OperationFinStack = new StackLayout {
				HorizontalOptions	= LayoutOptions.FillAndExpand,
				VerticalOptions 	= LayoutOptions.EndAndExpand,
				HeightRequest 		= 54,
				BackgroundColor 	= Look.Colors.LookRed,
				Orientation 		= StackOrientation.Horizontal
			};
			var assFinOption = new StackLayout {
				HeightRequest 	= 54,
				WidthRequest	= App.ScreenWidth / 2
			};
			var finService = new TapGestureRecognizer ();
			finService.SetBinding (TapGestureRecognizer.CommandProperty, "Finalizar_Service");
			var lblFin = new Label {
				Text 			= "Finalizar",
				TextColor		= Look.Colors.White,
				FontAttributes 	= FontAttributes.Bold,
				HorizontalOptions		= LayoutOptions.FillAndExpand,
				VerticalOptions 		= LayoutOptions.FillAndExpand,
				HorizontalTextAlignment	= TextAlignment.Center,
				VerticalTextAlignment 	= TextAlignment.Center
			}; lblFin.GestureRecognizers.Add (finService);
			assFinOption.Children.Add (lblFin);

			var assCallFin = new StackLayout {
				HeightRequest 	= 54,
				WidthRequest	= App.ScreenWidth / 2
			};
			// Second Contactar label. It gets the same assCallStart recognizer as the start bar
			// instead of a new one.
			var finallyCallAssFin = new Label {
				Text 			= "Contactar",
				TextColor		= Look.Colors.White,
				FontAttributes 	= FontAttributes.Bold,
				HorizontalOptions		= LayoutOptions.FillAndExpand,
				VerticalOptions 		= LayoutOptions.FillAndExpand,
				HorizontalTextAlignment	= TextAlignment.Center,
				VerticalTextAlignment 	= TextAlignment.Center
			}; finallyCallAssFin.GestureRecognizers.Add (assCallStart);
			assCallFin.Children.Add (finallyCallAssFin);

			OperationFinStack.Children.Add (assFinOption);
			OperationFinStack.Children.Add (assCallFin);
			OperationFinStack.SetBinding (StackLayout.IsVisibleProperty, "IsVisible_OptionsFin");

			var addressStack = new StackLayout {
				HorizontalOptions	= LayoutOptions.FillAndExpand,
				VerticalOptions 	= LayoutOptions.FillAndExpand,
				Spacing 			= 0,
				Orientation			= StackOrientation.Vertical
			};
			addressStack.Children.Add (mapStack);

			// The red warning line and the address label share this stack, so they are shown or
			// hidden together through IsVisible_Address.
			var warningStack = new StackLayout {
				HorizontalOptions 	= LayoutOptions.FillAndExpand,
				Spacing 			= 0,
				Padding				= new Thickness(5, 5, 5, 5)
			};
			var warning = new Label {
				HorizontalOptions		= LayoutOptions.FillAndExpand,
				HorizontalTextAlignment	= TextAlignment.Center,
				VerticalTextAlignment	= TextAlignment.Center,
				FontSize				= Device.GetNamedSize (NamedSize.Small, typeof(Label)),
				TextColor				= Xamarin.Forms.Color.White,
				BackgroundColor			= Look.Colors.LookRed
			}; warning.SetBinding (Label.TextProperty, "Text_Warning");
			warningStack.Children.Add (warning);

			var txtAddress = new Label {
				HorizontalOptions		= LayoutOptions.FillAndExpand,
				HorizontalTextAlignment	= TextAlignment.Start,
				VerticalTextAlignment	= TextAlignment.Start,
				FontSize				= Device.GetNamedSize (NamedSize.Small, typeof(Label))
			}; txtAddress.SetBinding (Label.TextProperty, "Text_Address");
			warningStack.Children.Add (txtAddress);
			warningStack.SetBinding (StackLayout.IsVisibleProperty, "IsVisible_Address");

			var separatorInitialPage = new StackLayout {
				HorizontalOptions 	= LayoutOptions.FillAndExpand,
				HeightRequest     	= 1,
				BackgroundColor   	= Color.FromHex("#c7c7c7")
			};

			// The order of these Add calls sets the section order in the scroll view. To insert a
			// section, place its Add call at the matching position.
			addressStack.Children.Add (warningStack);
			addressStack.Children.Add (BodyStack);
			addressStack.Children.Add (AssociatedStack);
			addressStack.Children.Add (assSeparator);
			addressStack.Children.Add (NumberStack);
			addressStack.Children.Add (numberSeparator);
			addressStack.Children.Add (DurationStack);
			addressStack.Children.Add (durationSeparator);
			addressStack.Children.Add (TimeStack);
			addressStack.Children.Add (CalifStack);
			addressStack.Children.Add (califSeparator);

			// Full-width cancel button placed at the end of the scroll content rather than in the
			// bottom bars, so it is reached by scrolling.
			var btnCancelStart = new StackLayout {
				HeightRequest 		= 50,
				WidthRequest		= App.ScreenWidth,
				HorizontalOptions 	= LayoutOptions.CenterAndExpand,
				VerticalOptions 	= LayoutOptions.End,
				BackgroundColor 	= Look.Colors.LookRed,
				Padding 			= new Thickness(10, 10, 15, 10)
			};
			var cancelarStart = new TapGestureRecognizer ();
			cancelarStart.SetBinding (TapGestureRecognizer.CommandProperty, "Cancel_Service");
			var cancelOption = new Label {
				Text 					= "Cancelar",
				TextColor				= Look.Colors.White,
				FontAttributes			= FontAttributes.Bold,
				HorizontalOptions		= LayoutOptions.FillAndExpand,
				VerticalOptions 		= LayoutOptions.FillAndExpand,
				HorizontalTextAlignment	= TextAlignment.Center,
				VerticalTextAlignment 	= TextAlignment.Center
			}; cancelOption.GestureRecognizers.Add (cancelarStart);
			btnCancelStart.Children.Add (cancelOption);
			// Bound to the same IsVisible_Options flag as the start bar, so Cancelar appears and
			// disappears together with Iniciar.
			btnCancelStart.SetBinding (StackLayout.IsVisibleProperty, "IsVisible_Options");
			addressStack.Children.Add (btnCancelStart);

			// Only this middle section scrolls. The status label above and the two action bars
			// added next stay in place in the root.
			root.Children.Add (new ScrollView{ Content = addressStack });
			root.Children.Add (OperationStack);
			root.Children.Add (OperationFinStack);
		}
	}
}
