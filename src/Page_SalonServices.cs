/*
 * Builds the salon services screen entirely in code: a header with the salon image and a
 * "Servicios" banner, a list of services, and a bottom bar with a service count, a price and a
 * request image. Each dynamic value and the request tap come from bindings against a
 * VM_SalonServices created from the page's Navigation and the chosen salon. The constructor sets
 * that binding context, lets BuildScreen fill SL_Root, then places SL_Root in a RelativeLayout
 * that becomes the page content.
 */
using Xamarin.Forms;
using Newtonsoft.Json;
using Plugin.Geolocator;
using Plugin.Geolocator.Abstractions;
using Xamarin.Forms.Maps;
using ImageCircle.Forms.Plugin.Abstractions;
using Plugin.Vibrate;
using Acr.UserDialogs;

using Amazon;
using Amazon.S3;
using Amazon.S3.Model;
using Amazon.Runtime;
using System.Net.Http;
using Plugin.Media.Abstractions;
using System.Net.Http.Headers;

namespace MeldeTia
{
	public class Page_SalonServices : ContentPage
	{
		/// <summary>
		/// Vertical stack that BuildScreen fills; it is the only child of the page's
		/// RelativeLayout.
		/// </summary>
		StackLayout SL_Root;
		Salon _salonSel;
		public Page_SalonServices (Salon salon)
		{
			_salonSel = salon;
			this.Title = "Salon";

			RelativeLayout root = new RelativeLayout ();

			SL_Root = new StackLayout {
				HorizontalOptions = LayoutOptions.FillAndExpand,
				VerticalOptions = LayoutOptions.FillAndExpand,
				Orientation = StackOrientation.Vertical,
				BackgroundColor = Look.Colors.LookGray
			};


			// The binding paths used in BuildScreen (Source_ImgSalon, Source_ListServices,
			// SelectedService, Text_CountServices, Text_PriceServices, IsVisible_SLCar,
			// Command_ServiceRequest) are looked up on this object, which child views inherit as
			// their context.
			BindingContext = new VM_SalonServices (Navigation,_salonSel);
			BuildScreen (SL_Root);

			// Constraints pin SL_Root at (0,0) with the parent's width and height, so the stack
			// always covers the whole page, for example 360x640 on a 360x640 screen.
			root.Children.Add (SL_Root,
				Constraint.Constant (0),
				Constraint.Constant (0),
				Constraint.RelativeToParent ((Parent) => {
					return Parent.Width;
				}),
				Constraint.RelativeToParent ((Parent) => {
					return Parent.Height;
				})
			);

			Content = root;

		}



		/// <summary>
		/// Assembles the child views and adds them to root in top-to-bottom order; the caller
		/// passes SL_Root.
		/// </summary>
		private void BuildScreen(StackLayout root){


			StackLayout SL_Header = new StackLayout 
			{
				HorizontalOptions = LayoutOptions.FillAndExpand,
				Orientation = StackOrientation.Vertical,
				Spacing = 0
			}; 

			Image Image_SalonServices = new Image {
				HeightRequest = 150,
				WidthRequest = App.ScreenWidth,
				Aspect = Aspect.AspectFill
			};
			// The image shows whatever the view model exposes as Source_ImgSalon, at a fixed
			// height of 150 and the full screen width, cropped by AspectFill.
			Image_SalonServices.SetBinding (Image.SourceProperty, new Binding ("Source_ImgSalon", BindingMode.TwoWay));


			Label Label_SalonServices = new Label 
			{
				HeightRequest = 50,
				HorizontalOptions = LayoutOptions.FillAndExpand,
				BackgroundColor = Look.Colors.LookRed,
				TextColor = Look.Colors.White,
				HorizontalTextAlignment = TextAlignment.Center,
				VerticalTextAlignment = TextAlignment.Center,
				Text = "Servicios"
			};

			SL_Header.Children.Add (Image_SalonServices);
			SL_Header.Children.Add (Label_SalonServices);

			StackLayout SL_Content = new StackLayout()
			{
				HorizontalOptions = LayoutOptions.FillAndExpand,
				Padding = new Thickness(20,10,20,0)
			};

			LV_SalonServices LV_SalonServices = new LV_SalonServices();
			LV_SalonServices.SetBinding (ListView.ItemsSourceProperty,
				new Binding ("Source_ListServices", BindingMode.TwoWay));

			// Selection is bound both ways, so a tapped row is pushed into SelectedService on the
			// view model.
			LV_SalonServices.SetBinding
			(
				ListView.SelectedItemProperty, 
				new Binding ("SelectedService", BindingMode.TwoWay)
			);

			LV_SalonServices.BackgroundColor = Color.Transparent;
			LV_SalonServices.SeparatorColor = Color.Transparent;
			// Every row gets the same fixed height of 185, whatever its content.
			LV_SalonServices.RowHeight = 185;

			LV_SalonServices.Margin = new Thickness (0,0,0,10);
			// Clearing SelectedItem removes the row highlight and, through the two-way binding,
			// sets SelectedService back to null; that clearing fires ItemSelected again with a
			// null item, which the early return ignores.
			LV_SalonServices.ItemSelected += (sender, e) => {
				if(e.SelectedItem==null){ return;}
				((ListView)sender).SelectedItem = null;

			};

			SL_Content.Children.Add(LV_SalonServices);


			StackLayout SL_ProximaCita = new StackLayout 
			{
				VerticalOptions = LayoutOptions.End,
				HorizontalOptions = LayoutOptions.FillAndExpand,
				Orientation = StackOrientation.Vertical,
				BackgroundColor =  Look.Colors.LookRed,
				Padding = new Thickness (10)
			};

			Label Label_SolicitarSL = new Label {
				HorizontalOptions = LayoutOptions.FillAndExpand,
				Text = "SOLICITAR",
				FontSize = Device.GetNamedSize (NamedSize.Large, typeof(Label)), 
				HorizontalTextAlignment = TextAlignment.Center,
				VerticalTextAlignment = TextAlignment.Center,
				LineBreakMode = LineBreakMode.TailTruncation,
				FontAttributes = FontAttributes.Bold,
				TextColor = Look.Colors.White
			};
			SL_ProximaCita.Children.Add (Label_SolicitarSL);

			TapGestureRecognizer tLook_ServiceRequest = new TapGestureRecognizer ();
			// The tap runs the view model's Command_ServiceRequest, found by binding path rather
			// than by a direct reference.
			tLook_ServiceRequest.SetBinding (TapGestureRecognizer.CommandProperty, "Command_ServiceRequest");

			// The grey background shows only through the 1-unit top padding, drawing a thin line
			// above the white totals bar.
			StackLayout SL_ConteTotal = new StackLayout
			{
				HorizontalOptions = LayoutOptions.FillAndExpand,
				VerticalOptions = LayoutOptions.EndAndExpand,
				BackgroundColor = Color.FromHex("#c7c7c7"),
				Padding = new Thickness(0,1,0,0)
			};

			StackLayout SL_ConteWhite = new StackLayout
			{
				HorizontalOptions = LayoutOptions.FillAndExpand ,
				VerticalOptions = LayoutOptions.FillAndExpand,
				Orientation= StackOrientation.Horizontal,
				BackgroundColor = Look.Colors.White,
				Padding = new Thickness (10,10,10,10)
			};


			StackLayout SL_Totals = new StackLayout 
			{
				HorizontalOptions = LayoutOptions.FillAndExpand,
				VerticalOptions = LayoutOptions.FillAndExpand,
				Orientation = StackOrientation.Vertical
			};

			Label Label_CountServices = new Label
			{
				HorizontalOptions = LayoutOptions.FillAndExpand,
				VerticalOptions = LayoutOptions.FillAndExpand,
				VerticalTextAlignment = TextAlignment.Center
			};
			// Count and price texts are formatted by the view model; the labels only display
			// Text_CountServices and Text_PriceServices.
			Label_CountServices.SetBinding (Label.TextProperty, "Text_CountServices");


			Label Label_PriceServices = new Label
			{
				HorizontalOptions = LayoutOptions.FillAndExpand,
				VerticalOptions = LayoutOptions.FillAndExpand,
				VerticalTextAlignment = TextAlignment.Center,
				TextColor = Look.Colors.LookRed
			};

			Label_PriceServices.SetBinding (Label.TextProperty, "Text_PriceServices");


			SL_Totals.Children.Add( Label_CountServices);
			SL_Totals.Children.Add(Label_PriceServices);

			StackLayout SL_ConteRequest = new StackLayout() 
			{
				HorizontalOptions = LayoutOptions.EndAndExpand,
				VerticalOptions = LayoutOptions.CenterAndExpand,
				Orientation = StackOrientation.Vertical
			};


			Image Image_SolicitarCar = new Image{ 
				Source = ImageSource.FromResource ("MeldeTia.Images.ico_gl_btn_solicita.png"),
				WidthRequest = (90),
				HeightRequest = (36)
			};
			// Tapping the small request image is the way into Command_ServiceRequest on this
			// screen.
			Image_SolicitarCar.GestureRecognizers.Add(tLook_ServiceRequest);

			SL_ConteRequest.Children.Add (Image_SolicitarCar);


			SL_ConteWhite.Children.Add(SL_Totals);
			SL_ConteWhite.Children.Add(SL_ConteRequest);

			SL_ConteTotal.Children.Add (SL_ConteWhite);
			// The whole totals bar, request image included, is shown or hidden by IsVisible_SLCar.
			SL_ConteTotal.SetBinding (VisualElement.IsVisibleProperty,"IsVisible_SLCar");

			// SL_ConteRequestButton holds the second request button but is not added to root
			// either.
			StackLayout SL_ConteRequestButton = new StackLayout 
			{
				HorizontalOptions = LayoutOptions.CenterAndExpand,
				Orientation = StackOrientation.Horizontal,
				Padding = new Thickness(0,0,0,0),
				VerticalOptions = LayoutOptions.End
			};

			TapGestureRecognizer tLook_ServiceRequest2 = new TapGestureRecognizer ();
			tLook_ServiceRequest2.SetBinding (TapGestureRecognizer.CommandProperty, "Command_ServiceRequest");



			Image Image_SolicitarCar2 = new Image{ 
				Source = ImageSource.FromResource ("MeldeTia.Images.btn_services_request.png"),
				WidthRequest = (244),
				HeightRequest = (54)
			};
			Image_SolicitarCar2.GestureRecognizers.Add(tLook_ServiceRequest2);

			SL_ConteRequestButton.Children.Add (Image_SolicitarCar2);


			// Only the header, the list and the totals bar go into root, stacked in this order.
			root.Children.Add (SL_Header);
			root.Children.Add (SL_Content);
			root.Children.Add (SL_ConteTotal);

		}
	}
}
