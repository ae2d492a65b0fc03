/*
 * Builds a Xamarin.Forms page that lists the services of one chosen category and shows a footer
 * with a service count, a price and a request button. The constructor sets the title, makes the
 * root stack, and assigns a VM_CategServices view model as the BindingContext. BuildScreen then
 * fills the root with controls whose data and taps are bound by property name to that view model,
 * so those names must match its members.
 */
namespace MeldeTia
{
	using Xamarin.Forms;

	/// <summary>Page category services.</summary>
	public class Page_CategServices : ContentPage
	{
		/// <summary>The Root Layout of the page</summary>
		private StackLayout SL_Root;

		/// <summary>Initializes a new instance of the <see cref="MeldeTia.Page_CategServices"/> class.</summary>
		/// <param name="catSel">Selected category.</param>
		public Page_CategServices(Category catSel)
		{
			// catSel is dereferenced at once, so a null category throws a NullReferenceException
			// here.
			this.Title = catSel.description;

			this.SL_Root = new StackLayout 
			{
				HorizontalOptions = LayoutOptions.FillAndExpand,
				VerticalOptions = LayoutOptions.FillAndExpand,
				Spacing = 20,
				Padding = new Thickness(0, 20, 0, 0),
				Orientation = StackOrientation.Vertical,
			};

			// The view model receives the page's Navigation and the chosen category; every control
			// added in BuildScreen inherits this context.
			this.BindingContext = new VM_CategServices(this.Navigation, catSel);

			this.BuildScreen(this.SL_Root);
			this.Content = this.SL_Root;
		}

		private void BuildScreen(StackLayout root)
		{
			StackLayout slContainer = new StackLayout()
			{
				HorizontalOptions = LayoutOptions.FillAndExpand,
				Padding = new Thickness(20, 10, 20, 0),
			};

			// List Services
			LV_CategoryServices lvServices = new LV_CategoryServices();
			// Both bindings are TwoWay, so a row picked in the list is written back to
			// SelectedService.
			lvServices.SetBinding(ListView.ItemsSourceProperty, new Binding("Source_ListServices", BindingMode.TwoWay));
			lvServices.SetBinding(ListView.SelectedItemProperty, new Binding("SelectedService", BindingMode.TwoWay));
			lvServices.BackgroundColor = Color.Transparent;
			lvServices.SeparatorColor = Color.Transparent;
			// Every row is drawn at this fixed height of 200 units.
			lvServices.RowHeight = 200;
			lvServices.Margin = new Thickness(0, 0, 0, 10);

			// Clearing SelectedItem right after a pick keeps the row from staying highlighted and
			// lets the same row be chosen again. Through the TwoWay binding, the null also reaches
			// SelectedService.
			lvServices.ItemSelected += (sender, e) =>
            {                
                // Setting SelectedItem to null raises ItemSelected again with a null item, and
                // returning here stops that second call from looping.
                if (e.SelectedItem == null)
                {
                    return;
                }

                ((ListView)sender).SelectedItem = null;
            };

			slContainer.Children.Add(lvServices);

			// This recognizer is attached to the small request image in the details row.
			TapGestureRecognizer OnTaped_Request = new TapGestureRecognizer();
			OnTaped_Request.SetBinding(TapGestureRecognizer.CommandProperty, "Command_ServiceRequest");

			StackLayout slFooter = new StackLayout()
	        {
				VerticalOptions = LayoutOptions.End,
				HorizontalOptions = LayoutOptions.FillAndExpand,
				Orientation = StackOrientation.Vertical,
				BackgroundColor = Look.Colors.LookRed,
				Padding = new Thickness(10),
	        };

			Label lblRequest = new Label()
			{ 
				HorizontalOptions = LayoutOptions.FillAndExpand,
				Text = "SOLICITAR",
				FontSize = Device.GetNamedSize(NamedSize.Large, typeof(Label)),
				HorizontalTextAlignment = TextAlignment.Center,
				VerticalTextAlignment = TextAlignment.Center,
				LineBreakMode = LineBreakMode.TailTruncation,
				FontAttributes = FontAttributes.Bold,
				TextColor = Look.Colors.White,
			};

			slFooter.Children.Add(lblRequest);

			// Footer Details
			StackLayout slFooterDetails = new StackLayout()
			{
				HorizontalOptions = LayoutOptions.FillAndExpand,
				VerticalOptions = LayoutOptions.EndAndExpand,
				BackgroundColor = Color.FromHex("#c7c7c7"),
				Padding = new Thickness(0, 1, 0, 0),
			};

			// The white row sits inside the grey parent, whose 1-unit top padding leaves a thin
			// grey line above it.
			StackLayout slDetails = new StackLayout()
			{
				HorizontalOptions = LayoutOptions.FillAndExpand,
				VerticalOptions = LayoutOptions.FillAndExpand,
				Orientation = StackOrientation.Horizontal,
				BackgroundColor = Look.Colors.White,
				Padding = new Thickness(10, 10, 10, 10),
			};

			// Stacks the count label above the price label.
			StackLayout SL_Horizontal = new StackLayout()
			{
				HorizontalOptions = LayoutOptions.FillAndExpand,
				VerticalOptions = LayoutOptions.FillAndExpand,
				Orientation = StackOrientation.Vertical,
			};

			Label lbService = new Label()
			{
				HorizontalOptions = LayoutOptions.FillAndExpand,
				VerticalOptions = LayoutOptions.FillAndExpand,
				VerticalTextAlignment = TextAlignment.Center
			};

			// The count and price texts come ready-made from the view model as Text_CountServices
			// and Text_PriceServices.
			lbService.SetBinding(Label.TextProperty, "Text_CountServices");

			Label lbPrice = new Label()
			{
				HorizontalOptions = LayoutOptions.FillAndExpand,
				VerticalOptions = LayoutOptions.FillAndExpand,
				VerticalTextAlignment = TextAlignment.Center,
				TextColor = Look.Colors.LookRed
			};

			lbPrice.SetBinding(Label.TextProperty, "Text_PriceServices");

			SL_Horizontal.Children.Add(lbService);
			SL_Horizontal.Children.Add(lbPrice);

			StackLayout SL_RequestCarWash = new StackLayout()
			{
				HorizontalOptions = LayoutOptions.EndAndExpand,
				VerticalOptions = LayoutOptions.CenterAndExpand,
				Orientation = StackOrientation.Vertical,
			};

			// The image loads as an embedded resource by its manifest name, and tapping it runs
			// Command_ServiceRequest.
			Image imgRequestMap = new Image()
			{
				Source = ImageSource.FromResource("MeldeTia.Images.ico_gl_btn_solicita.png"),
				WidthRequest = 90,
				HeightRequest = 36,
			};

			imgRequestMap.GestureRecognizers.Add(OnTaped_Request);

			SL_RequestCarWash.Children.Add(imgRequestMap);

			slDetails.Children.Add(SL_Horizontal);
			slDetails.Children.Add(SL_RequestCarWash);

			slFooterDetails.Children.Add(slDetails);
			// IsVisible_SLCar shows or hides the whole details footer, including its request
			// button.
			slFooterDetails.SetBinding(VisualElement.IsVisibleProperty, "IsVisible_SLCar");

			StackLayout SL_FrameRequest = new StackLayout()
			{
				HorizontalOptions = LayoutOptions.CenterAndExpand,
				Orientation = StackOrientation.Horizontal,
				Padding = new Thickness(0, 0, 0, 0),
				VerticalOptions = LayoutOptions.End,
			};

			TapGestureRecognizer OnTapped_RequestCarWash = new TapGestureRecognizer();
			OnTapped_RequestCarWash.SetBinding(TapGestureRecognizer.CommandProperty, "Command_ServiceRequest");

			Image imgRequest = new Image()
			{
				Source = ImageSource.FromResource("MeldeTia.Images.btn_services_request.png"),
				WidthRequest = 244,
				HeightRequest = 54
			};

			imgRequest.GestureRecognizers.Add(OnTapped_RequestCarWash);

			SL_FrameRequest.Children.Add(imgRequest);

			// Adding order sets the vertical order: the list comes first and the details footer
			// last. The footer's EndAndExpand pushes it to the bottom of the page.
			root.Children.Add(slContainer);
			root.Children.Add(slFooterDetails);
        }
	}
}
