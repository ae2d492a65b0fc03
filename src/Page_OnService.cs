/*
 * Builds the screen shown while a requested service is on its way: a header banner, a row with the
 * salon's round photo beside its name, service number and arrival estimate, and a row of cancel
 * and contact buttons. All changing content comes from one-way property bindings and command
 * bindings against a VM_OnService created with this page's Navigation, so the page itself holds no
 * service data. The constructor sets the binding context, builds the view tree, and then makes
 * that tree the page content.
 */
using Xamarin.Forms;
using ImageCircle.Forms.Plugin.Abstractions;

namespace MeldeTia
{
	public class Page_OnService: ContentPage
	{
		/// <summary>
		/// Root vertical stack; BuildScreen fills it and the constructor then makes it the page
		/// content.
		/// </summary>
		StackLayout SL_Root;

		double pageWidth;
		double pageHeight;

		/// <summary>
		/// Records the latest size the layout gives the page. Xamarin.Forms calls this on each
		/// allocation, which happens after the constructor, so reads made during construction see
		/// the default of zero.
		/// </summary>
		protected override void OnSizeAllocated (double width, double height)
		{

			base.OnSizeAllocated (width, height);

			pageWidth = width;
			pageHeight = height;
		}

		public Page_OnService ()
		{

			SL_Root = new StackLayout { 
				HorizontalOptions = LayoutOptions.FillAndExpand, 
				VerticalOptions = LayoutOptions.FillAndExpand,
				Orientation = StackOrientation.Vertical, 

			};

			// The view model receives this page's Navigation object. The binding paths used below
			// must match its member names exactly, because a binding to an unknown name leaves the
			// target at its default value without raising an error.
			BindingContext = new VM_OnService (Navigation);
			BuildScreen (SL_Root);
			Content = SL_Root;
		}

		/// <summary>
		/// Adds three blocks to root: the header label, the service details, then the buttons. In
		/// the details block, the padded SL_DataService holds the horizontal SL_dos. Its left
		/// column, SL_dts, wraps the photo stack, and its right column, SL_dta, holds four labels.
		/// </summary>
		void BuildScreen(StackLayout root){

			Label LB_Header = new Label {

				HeightRequest = 45d,
				WidthRequest = pageWidth, 
				FontSize = Device.GetNamedSize(NamedSize.Default, typeof(Label)),
				HorizontalOptions = LayoutOptions.FillAndExpand,
				BackgroundColor = Look.Colors.Danger,
				TextColor = Look.Colors.White,
				FontAttributes = FontAttributes.Bold,
				HorizontalTextAlignment = TextAlignment.Center,
				VerticalTextAlignment = TextAlignment.Center,
				Text = "¡TU SERVICIO ESTA EN CAMINO!",

			};

			StackLayout SL_DataService = new StackLayout { 
				HorizontalOptions = LayoutOptions.FillAndExpand, 
				Orientation = StackOrientation.Vertical, 
				Padding = new Thickness(20,15,20,10),
			};

			// Horizontal row: the fixed-width image column on the left, and the text column on the
			// right taking the remaining width through StartAndExpand.
			StackLayout SL_dos = new StackLayout { 
				HorizontalOptions = LayoutOptions.FillAndExpand, 
				Orientation = StackOrientation.Horizontal,
				Spacing = 10,
			};

			// A fixed 82-unit column keeps the 80-unit photo in place however long the text beside
			// it is.
			StackLayout SL_dts = new StackLayout { 
				WidthRequest = 82,
				Spacing = 0,
			};

			StackLayout SL_Imgs = new StackLayout { 
				WidthRequest = 80,
				Spacing = 5,
				Orientation = StackOrientation.Vertical,
				Padding = new Thickness(5,5,5,10),
			};

			CircleImage IMG_Salon = new CircleImage {

				HeightRequest = 80,
				WidthRequest = 80,
				Aspect = Aspect.AspectFill,
				HorizontalOptions = LayoutOptions.Center,
				VerticalOptions = LayoutOptions.Center,
				BorderColor = Look.Colors.Success,
				BorderThickness = 2,

			};

			// The image source comes from the view model's Source_ImgSalon. Because the binding is
			// one-way, the image updates when the view model raises a change notification for that
			// property.
			IMG_Salon.SetBinding (Image.SourceProperty, new Binding ("Source_ImgSalon", BindingMode.OneWay));

			SL_Imgs.Children.Add (IMG_Salon);
			SL_dts.Children.Add (SL_Imgs);

			StackLayout SL_dta = new StackLayout { 
				HorizontalOptions = LayoutOptions.StartAndExpand, 
				VerticalOptions = LayoutOptions.Center,
			};

			// LB_1 to LB_4 stack as the salon name, the service number, a fixed caption, and the
			// arrival estimate. Tail truncation cuts long text at its end.
			Label LB_1 = new Label {

				HorizontalOptions = LayoutOptions.StartAndExpand,
				HorizontalTextAlignment = TextAlignment.Center, 
				VerticalTextAlignment = TextAlignment.Center, 
				LineBreakMode = LineBreakMode.TailTruncation,
				FontSize = Device.GetNamedSize(NamedSize.Default, typeof(Label)),
				TextColor = Look.Colors.Danger,

			};

			LB_1.SetBinding (Label.TextProperty, new Binding ("Text_SalonName", BindingMode.OneWay));

			Label LB_2 = new Label {

				HorizontalOptions = LayoutOptions.StartAndExpand,
				HorizontalTextAlignment = TextAlignment.Center, 
				VerticalTextAlignment = TextAlignment.Center, 
				LineBreakMode = LineBreakMode.TailTruncation,
				FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label)),
				TextColor = Color.Black,

			};

			LB_2.SetBinding (Label.TextProperty, new Binding ("Text_NoServicio", BindingMode.OneWay));

			Label LB_3 = new Label {

				HorizontalOptions = LayoutOptions.StartAndExpand,
				HorizontalTextAlignment = TextAlignment.Center, 
				VerticalTextAlignment = TextAlignment.Center, 
				LineBreakMode = LineBreakMode.TailTruncation,
				FontSize = Device.GetNamedSize(NamedSize.Default, typeof(Label)),
				TextColor = Color.Black,
				Text = "Tiempo estimado de llegada:",
			};

			Label LB_4 = new Label {

				HorizontalOptions = LayoutOptions.StartAndExpand,
				HorizontalTextAlignment = TextAlignment.Center, 
				VerticalTextAlignment = TextAlignment.Center, 
				LineBreakMode = LineBreakMode.TailTruncation,
				FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label)),
				TextColor = Color.Black,

			};

			// Only the estimate value is bound; the caption above it is static text.
			LB_4.SetBinding (Label.TextProperty, new Binding ("Text_ETC", BindingMode.OneWay));

			SL_dta.Children.Add (LB_1);
			SL_dta.Children.Add (LB_2);
			SL_dta.Children.Add (LB_3);
			SL_dta.Children.Add (LB_4);

			SL_dos.Children.Add (SL_dts);
			SL_dos.Children.Add (SL_dta);

			SL_DataService.Children.Add (SL_dos);

			// Button row: both buttons share size and style, and CenterAndExpand splits the row's
			// width between them.
			StackLayout SL_down = new StackLayout { 
				VerticalOptions = LayoutOptions.StartAndExpand,
				HorizontalOptions = LayoutOptions.FillAndExpand,
				Orientation = StackOrientation.Horizontal,
				Spacing = 20,
				Padding = new Thickness(20,25,20,0),
			};

			Button BT_Cancel = new Button {

				Text = "CANCELAR",
				TextColor = Color.White,
				BackgroundColor = Look.Colors.LookGreen,
				BorderColor = Color.Transparent,
				BorderRadius = 0,
				HorizontalOptions = LayoutOptions.CenterAndExpand,
				VerticalOptions = LayoutOptions.CenterAndExpand,
				HeightRequest = 40, 
				WidthRequest = 100, 

			};

			// Tapping runs the view model's Command_Cancel, and that command's CanExecute decides
			// whether the button is enabled.
			BT_Cancel.SetBinding (Button.CommandProperty, "Command_Cancel");

			Button BT_Contact = new Button {

				Text = "CONTACTAR",
				TextColor = Color.White,
				BackgroundColor = Look.Colors.LookGreen,
				BorderColor = Color.Transparent,
				BorderRadius = 0,
				HorizontalOptions = LayoutOptions.CenterAndExpand,
				VerticalOptions = LayoutOptions.CenterAndExpand,
				HeightRequest = 40, 
				WidthRequest = 100, 

			};

			BT_Contact.SetBinding (Button.CommandProperty, "Command_Call");

			SL_down.Children.Add (BT_Cancel);
			SL_down.Children.Add (BT_Contact);

			// The order of these additions sets the top-to-bottom order on screen.
			root.Children.Add (LB_Header);
			root.Children.Add (SL_DataService);
			root.Children.Add (SL_down);
		}
	}
}
