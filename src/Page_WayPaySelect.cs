/*
 * Builds the payment screen in code. From top to bottom it shows a header, a card-brand row, the
 * list of saved cards, a tappable "add new card" row, a card-registration form whose visibility is
 * bound, a summary of the chosen services and a request bar. Each constructor creates the root
 * stack, sets a VM_WayPaySelect as BindingContext, fills the root through BuildScreen and shows it
 * as Content. Every value and action reaches the widgets through bindings by property name, so the
 * view model must expose exactly those names. A path that doesn't match binds nothing and raises
 * no error.
 */
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using MeldeTia.Components;

namespace MeldeTia
{
	public class Page_WayPaySelect : ContentPage
	{
		/// <summary>
		/// Root vertical stack. BuildScreen appends every section to it, so the order of its
		/// Children.Add calls is the on-screen order.
		/// </summary>
		private StackLayout SL_Root;

		/// <summary>
		/// Used when a salon is known. The salon is passed to the view model together with the
		/// services and the page's Navigation.
		/// </summary>
		public Page_WayPaySelect(List<SalonService> services, Salon salon)
		{
			this.Title = "Pagar Servicio";

			SL_Root = new StackLayout
			{
				HorizontalOptions = LayoutOptions.FillAndExpand,
				VerticalOptions = LayoutOptions.FillAndExpand,
				Spacing = 20,
				Padding = new Thickness(0, 20, 0, 0),
				Orientation = StackOrientation.Vertical,
			};

			// The view model is created here and becomes the binding source that all controls
			// built in BuildScreen inherit through the page.
			this.BindingContext = new VM_WayPaySelect(this.Navigation, services, salon);

			this.BuildScreen(this.SL_Root);

			this.Content = SL_Root;
		}

		/// <summary>
		/// Variant without a salon. It builds the same layout but gives the view model only the
		/// category services.
		/// </summary>
		public Page_WayPaySelect(List<CategoryService> services)
		{
			this.Title = "Pagar Servicio";

			SL_Root = new StackLayout
			{
				HorizontalOptions = LayoutOptions.FillAndExpand,
				VerticalOptions = LayoutOptions.FillAndExpand,
				Spacing = 20,
				Padding = new Thickness(0, 20, 0, 0),
				Orientation = StackOrientation.Vertical,
			};

			this.BindingContext = new VM_WayPaySelect(this.Navigation, services);

			this.BuildScreen(this.SL_Root);

			this.Content = SL_Root;
		}

		/// <summary>
		/// Builds the sections in a fixed sequence and adds each one to root, so reordering the
		/// blocks reorders the screen.
		/// </summary>
		private void BuildScreen(StackLayout root)
		{
			//--------------------------------------------------------------
			//Method of Pay
			var StackLayout_MOPBorn = new StackLayout
			{
				HorizontalOptions = LayoutOptions.FillAndExpand,
				BackgroundColor = Color.FromHex("#c7c7c7"),
				Padding = new Thickness(0, 0, 0, 1),
			};

			// The white panel sits inside a gray parent whose bottom padding is 1, so one unit of
			// gray shows below it as a divider line.
			var StackLayout_MOPBack = new StackLayout
			{
				HorizontalOptions = LayoutOptions.FillAndExpand,
				BackgroundColor = Look.Colors.White,
				Padding = new Thickness(20, 5, 20, 10)
			};

			var Label_MOP = new Label { Text = "FORMA DE PAGO", TextColor = Look.Colors.Gray, FontSize = Device.GetNamedSize(NamedSize.Default, typeof(Label)) };
			Label_MOP.HorizontalOptions = LayoutOptions.FillAndExpand;
			Label_MOP.HorizontalTextAlignment = TextAlignment.Start;

			StackLayout_MOPBack.Children.Add(Label_MOP);

			StackLayout_MOPBorn.Children.Add(StackLayout_MOPBack);

			root.Children.Add(StackLayout_MOPBorn);

			//--------------------------------------------------------------
			//Method Image
			var StackLayout_MethodOfPay = new StackLayout
			{
				HorizontalOptions = LayoutOptions.FillAndExpand,
				Orientation = StackOrientation.Horizontal,
				Spacing = 10,
				Padding = new Thickness(20, 0, 20, 0),
			};

			// A fixed 25 by 17 size keeps the card icon from stretching to the row height.
			var Image_CCards = new Image { Source = ImageSource.FromResource("MeldeTia.Images.ico_gl_ccard.png"), WidthRequest = 25, HeightRequest = 17, };
			var Label_CCards = new Label { Text = "Visa / Mastercard" };
			Label_CCards.HorizontalOptions = LayoutOptions.FillAndExpand;
			Label_CCards.HorizontalTextAlignment = TextAlignment.Start;
			Label_CCards.VerticalTextAlignment = TextAlignment.Center;

			StackLayout_MethodOfPay.Children.Add(Image_CCards);
			StackLayout_MethodOfPay.Children.Add(Label_CCards);

			root.Children.Add(StackLayout_MethodOfPay);

			// HeightRequest 140 caps the saved-card list so a long list doesn't push the sections
			// below it off screen.
			var Stack_ListCardBorn = new StackLayout
			{
				HorizontalOptions = LayoutOptions.Center,
				Padding = new Thickness(30, 0, 0, 0),
				BackgroundColor = Color.Transparent,
				HeightRequest = 140,
			};

			var LV_CreditCard = new LV_CreditCards();
			// Both bindings are TwoWay, so a card the user picks is written back to SelectedCard,
			// and the view model can also set the selection itself.
			LV_CreditCard.SetBinding(ListView.ItemsSourceProperty, new Binding("Source_ListCards", BindingMode.TwoWay));
			LV_CreditCard.SetBinding(ListView.SelectedItemProperty, new Binding("SelectedCard", BindingMode.TwoWay));
			LV_CreditCard.BackgroundColor = Color.Transparent;
			LV_CreditCard.SeparatorColor = Color.Transparent;

			Stack_ListCardBorn.Children.Add(LV_CreditCard);
			root.Children.Add(Stack_ListCardBorn);

			// Tapping anywhere on the "add new card" row, icon or label, runs
			// Command_ShowAddNewcard.
			var GSTL_ShowAddNewcard = new TapGestureRecognizer();
			GSTL_ShowAddNewcard.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("Command_ShowAddNewcard", BindingMode.OneWay));

			var StackLayout_NewCard = new StackLayout
			{
				HorizontalOptions = LayoutOptions.CenterAndExpand,
				Orientation = StackOrientation.Horizontal,
				Padding = new Thickness(30, 0, 0, 0),
			};

			var Image_NewCard = new Image { Source = ImageSource.FromResource("MeldeTia.Images.ico_gl_plus.png") };
			Label Label_NewCard = new Label { Text = "Agregar nueva tarjeta" };
			Label_NewCard.HorizontalOptions = LayoutOptions.FillAndExpand;
			Label_NewCard.HorizontalTextAlignment = TextAlignment.Start;
			Label_NewCard.VerticalTextAlignment = TextAlignment.Center;

			StackLayout_NewCard.Children.Add(Image_NewCard);
			StackLayout_NewCard.Children.Add(Label_NewCard);

			StackLayout_NewCard.GestureRecognizers.Add(GSTL_ShowAddNewcard);

			root.Children.Add(StackLayout_NewCard);


			//--------------------------------------------------------------
			//Add New Card
			var StackLayout_OneCardRow = new StackLayout
			{
				HorizontalOptions = LayoutOptions.FillAndExpand,
				Padding = new Thickness(20, 10, 20, 0),
				Spacing = 30,
				Orientation = StackOrientation.Vertical,
			};

			var Entry_UNameCard = new LineEntry { Placeholder = "Nombre Apellido", Keyboard = Keyboard.Default, BorderColor = Look.Colors.LookRed, };
			Entry_UNameCard.SetBinding(Entry.TextProperty, new Binding("Text_UNameCard"));


			var Entry_NumberCard = new LineEntry { Placeholder = "Número Tarjeta", Keyboard = Keyboard.Numeric, BorderColor = Look.Colors.LookRed, };
			// Maximum number of characters kept in the card-number field.
			int cardMaxLength = 17;
			// Drops the last character whenever the text is longer than the limit. Setting Text
			// raises TextChanged again, so a pasted 20-character string loses one character per
			// pass (20, 19, 18, 17) until it fits.
			Entry_NumberCard.TextChanged += (sender, args) =>
			{
				string text = Entry_NumberCard.Text; if ((text.Length) > cardMaxLength)
				{
					text = text.Remove(text.Length - 1); Entry_NumberCard.Text = text;
				}
			};

			Entry_NumberCard.SetBinding(Entry.TextProperty, new Binding("Text_NumberCard"));


			var StackLayoutDateCard = new StackLayout
			{
				HorizontalOptions = LayoutOptions.FillAndExpand,
				Orientation = StackOrientation.Horizontal,
			};

			var Entry_ExYear = new LineEntry { Placeholder = "Año", WidthRequest = 60, Keyboard = Keyboard.Numeric, BorderColor = Look.Colors.LookRed, };
			// Keeps the year to at most four characters, and clamps a full four-character entry to
			// the range from the current year to six years later.
			Entry_ExYear.TextChanged += (sender, args) =>
			{
				string text = Entry_ExYear.Text; if ((text.Length) > 4)
				{
					// Returning after the trim leaves range checks to the TextChanged call that
					// the new Text triggers.
					text = text.Remove(text.Length - 1); Entry_ExYear.Text = text; return;
				}

				// Only a complete four-digit year is checked, so partial input such as "20" stays
				// untouched while the user types.
				if (text.Length == 4)
				{
					int yearInt;

					if (int.TryParse(text, out yearInt))
					{
						// With current year Y, entering a year below Y becomes Y and one above Y+6
						// becomes Y+6. Each new Text fires this handler again, which then passes
						// because the value is in range.
						int currentYear = DateTime.Now.Year;
						if (yearInt < currentYear)
						{
							Entry_ExYear.Text = "" + currentYear; return;
						}
						if (yearInt > (currentYear + 6))
						{
							Entry_ExYear.Text = "" + (currentYear + 6); return;
						}
					}
					else
					{
						// Four characters that don't parse as an integer are cleared.
						Entry_ExYear.Text = "";
					}
				}
			};
			Entry_ExYear.SetBinding(Entry.TextProperty, new Binding("Text_ExYear"));


			var Entry_ExMonth = new LineEntry { Placeholder = "Mes", WidthRequest = 60, Keyboard = Keyboard.Numeric, BorderColor = Look.Colors.LookRed, };
			// Keeps the month to two characters and clamps a full two-character value into 1 to
			// 12.
			Entry_ExMonth.TextChanged += (sender, args) =>
			{
				string text = Entry_ExMonth.Text;
				if ((text.Length) > 2)
				{
					text = text.Remove(text.Length - 1); Entry_ExMonth.Text = text; return;
				}

				// A single digit such as "5" is left alone. Only two-character input is parsed.
				if (text.Length == 2)
				{
					int monthInt;
					if (int.TryParse(text, out monthInt))
					{
						// "13" through "99" become "12", and "00" or a negative like "-1" becomes
						// "01". Both replacements are in range, so the re-raised event leaves them
						// as they are.
						if (monthInt > 12)
						{
							Entry_ExMonth.Text = "" + 12; return;
						}
						if (monthInt <= 0)
						{
							Entry_ExMonth.Text = "01"; return;
						}
					}
					else
					{
						Entry_ExMonth.Text = "";
					}
				}
			};
			Entry_ExMonth.SetBinding(Entry.TextProperty, new Binding("Text_ExMonth"));


			var Entry_Cvv = new LineEntry { Placeholder = "CVV", Keyboard = Keyboard.Numeric, BorderColor = Look.Colors.LookRed, };
			// Maximum CVV length. The handler below trims it the same way as the card number.
			int cardSecMaxLength = 3;
			Entry_Cvv.TextChanged += (sender, args) =>
			{
				string text = Entry_Cvv.Text; if ((text.Length) > cardSecMaxLength)
				{
					text = text.Remove(text.Length - 1); Entry_Cvv.Text = text;
				}
			};
			// Bound to Text_Cvvt. The view model property must carry that exact name.
			Entry_Cvv.SetBinding(Entry.TextProperty, new Binding("Text_Cvvt"));

			StackLayoutDateCard.Children.Add(Entry_ExYear);
			StackLayoutDateCard.Children.Add(Entry_ExMonth);
			StackLayoutDateCard.Children.Add(Entry_Cvv);

			StackLayout_OneCardRow.Children.Add(Entry_UNameCard);
			StackLayout_OneCardRow.Children.Add(Entry_NumberCard);
			StackLayout_OneCardRow.Children.Add(StackLayoutDateCard);


			var Button_AddNewCard = new Button
			{
				Text = "Registrar Tarjeta",
				TextColor = Color.White,
				BackgroundColor = Look.Colors.LookRed,
				BorderColor = Color.Transparent,
				BorderRadius = 20,
			};
			// The register button runs Command_RegisterCreditCard. The entries above bind their
			// Text properties to the view model, so the values typed and clamped here are what the
			// view model receives.
			Button_AddNewCard.SetBinding(Button.CommandProperty, new Binding("Command_RegisterCreditCard"));

			Button_AddNewCard.HorizontalOptions = LayoutOptions.FillAndExpand;
			StackLayout_OneCardRow.Children.Add(Button_AddNewCard);
			// The whole form, register button included, shows only while IsVisible_AddCard is
			// true.
			StackLayout_OneCardRow.SetBinding(StackLayout.IsVisibleProperty, new Binding("IsVisible_AddCard", BindingMode.OneWay));

			// The scroll view keeps the form's fields and button reachable when they don't fit in
			// the space left between the list and the bottom bars.
			var ScrollView = new ScrollView {
				Content = StackLayout_OneCardRow,
			};

			root.Children.Add(ScrollView);

			//----------------------------------------------------------------
			//Button Services
			var StackLayout_ServicesBorn = new StackLayout
			{
				HorizontalOptions = LayoutOptions.FillAndExpand,
				VerticalOptions = LayoutOptions.EndAndExpand,
				BackgroundColor = Color.FromHex("#c7c7c7"),
				Padding = new Thickness(0, 1, 0, 0),
			};

			// Horizontal row with the service names on the left and the total and time stacked on
			// the right.
			var Stack_Service = new StackLayout
			{
				HorizontalOptions = LayoutOptions.FillAndExpand,
				VerticalOptions = LayoutOptions.FillAndExpand,
				Orientation = StackOrientation.Horizontal,
				BackgroundColor = Look.Colors.White,
				Padding = new Thickness(20, 10, 20, 0)
			};

			var Stack_Name = new StackLayout
			{
				HorizontalOptions = LayoutOptions.FillAndExpand,
				VerticalOptions = LayoutOptions.FillAndExpand,
				Orientation = StackOrientation.Vertical,
			};

			// Text_OneService and Text_TwoService fill two stacked lines and take whatever text
			// the view model supplies for each.
			var Label_OneService = new Label { VerticalTextAlignment = TextAlignment.Center };
			Label_OneService.SetBinding(Label.TextProperty, new Binding("Text_OneService"));

			Label_OneService.HorizontalOptions = LayoutOptions.FillAndExpand;
			Label_OneService.VerticalOptions = LayoutOptions.FillAndExpand;

			var Label_TwoService = new Label { VerticalTextAlignment = TextAlignment.Center };
			Label_TwoService.SetBinding(Label.TextProperty, new Binding("Text_TwoService"));

			Label_TwoService.HorizontalOptions = LayoutOptions.FillAndExpand;
			Label_TwoService.VerticalOptions = LayoutOptions.FillAndExpand;


			Stack_Name.Children.Add(Label_OneService);
			Stack_Name.Children.Add(Label_TwoService);


			// EndAndExpand pushes the total and time column to the right edge of the row.
			var StackBar = new StackLayout
			{	
				HorizontalOptions = LayoutOptions.EndAndExpand,
				VerticalOptions = LayoutOptions.CenterAndExpand,
				Orientation = StackOrientation.Vertical,
			};

			var Label_TotalService = new Label { TextColor = Look.Colors.LookRed, VerticalTextAlignment = TextAlignment.Center };
			Label_TotalService.HorizontalOptions = LayoutOptions.FillAndExpand;
			Label_TotalService.VerticalOptions = LayoutOptions.FillAndExpand;
			Label_TotalService.SetBinding(Label.TextProperty, new Binding("Text_TotalService"));


			var Label_TimeService = new Label { TextColor = Look.Colors.Gray, FontSize = Device.GetNamedSize(NamedSize.Micro, typeof(Label)), VerticalTextAlignment = TextAlignment.Center };
			Label_TimeService.HorizontalOptions = LayoutOptions.FillAndExpand;
			Label_TimeService.VerticalOptions = LayoutOptions.FillAndExpand;
			Label_TimeService.SetBinding(Label.TextProperty, new Binding("Text_TimeService"));

			StackBar.Children.Add(Label_TotalService);
			StackBar.Children.Add(Label_TimeService);

			Stack_Service.Children.Add(Stack_Name);
			Stack_Service.Children.Add(StackBar);

			StackLayout_ServicesBorn.Children.Add(Stack_Service);

			root.Children.Add(StackLayout_ServicesBorn);

			//---------------------------------------------------------
			//Button Request
			var StackLayout_RequestServiceBotton = new StackLayout
			{
				HorizontalOptions = LayoutOptions.FillAndExpand,
				VerticalOptions = LayoutOptions.EndAndExpand,
				BackgroundColor = Look.Colors.LookRed,
			};

			// The gesture sits on the red container rather than on the label, so a tap anywhere on
			// the bar runs Command_ServiceRequest.
			var GSTL_ServiceRequest = new TapGestureRecognizer();
			GSTL_ServiceRequest.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("Command_ServiceRequest", BindingMode.OneWay));

			// HeightRequest 54 sets the height of the bottom bar, and the centered alignments keep
			// the text in its middle.
			var Label_ServiceRequest = new Label
			{
				Text = "Solicitar Servicios",
				TextColor = Look.Colors.White,
				HorizontalOptions = LayoutOptions.FillAndExpand,
				HorizontalTextAlignment = TextAlignment.Center,
				VerticalTextAlignment = TextAlignment.Center,
				HeightRequest = 54,
			};

			StackLayout_RequestServiceBotton.GestureRecognizers.Add(GSTL_ServiceRequest);

			StackLayout_RequestServiceBotton.Children.Add(Label_ServiceRequest);

			root.Children.Add(StackLayout_RequestServiceBotton);
		}
	}
}
