/*
 * Builds a Xamarin.Forms detail page for one service request, with every changing value supplied
 * by a `VM_ServiceRequest` built in the constructor from the page's `Navigation` and the request.
 * `BuildScreen` fills the root vertical stack with three parts: a status heading, a scrollable
 * middle section and a fixed red bar holding the "Aceptar" and "Rechazar" taps. The middle section
 * shows the services list, the cost row, the estimated-arrival row and an optional rating link.
 * Each label text, list source, visibility flag and tap command is bound by property name to the
 * view model, and the page does no computing of its own.
 */
using System;


using Xamarin.Forms;
using Xamarin.Forms.Maps;

using MeldeTia;

namespace MeldeTia
{
	public class Page_ServiceRequest : ContentPage
	{
		StackLayout SL_Root;

		Double CdmxLat = 23.634501;
		Double CdmxLon = -102.552784;

		/// <summary>
		/// Holds the request given to the constructor; the same object is also handed to the view
		/// model.
		/// </summary>
		ServiceRequest _itemSel;
		Map MapBranch;
		public Page_ServiceRequest (ServiceRequest item)
		{
			this.Title = "Detalle Servicio";
			this._itemSel = item;
			SL_Root = new StackLayout {
				HorizontalOptions = LayoutOptions.FillAndExpand,
				VerticalOptions = LayoutOptions.FillAndExpand,
				Spacing = 0,
				Orientation = StackOrientation.Vertical
			};



			// Child views inherit this `BindingContext`, so each string path used in `BuildScreen`
			// (such as "Text_Status" or "Start_Service") is looked up on this view model. A path
			// that names no property leaves the binding empty, and Xamarin.Forms raises no error.
			this.BindingContext = 
				new VM_ServiceRequest (Navigation, item);

			BuildScreen (SL_Root);
			Content = SL_Root;
		}
		/// <summary>
		/// Adds three children to `root` in this order, top to bottom: the status heading, a
		/// `ScrollView` with the detail rows, and the button bar.
		/// </summary>
		void BuildScreen(StackLayout root)
		{
			var SL_Search = new StackLayout {
				HorizontalOptions = LayoutOptions.FillAndExpand,
				Padding = new Thickness(0,20,0,10),
			};
			Label Status_Text = new Label {
				FontAttributes = FontAttributes.Bold,
				HorizontalOptions = LayoutOptions.FillAndExpand,
				HorizontalTextAlignment = TextAlignment.Center,
				VerticalTextAlignment = TextAlignment.Center,
			};
			Status_Text.SetBinding (Label.TextProperty,"Text_Status");
			SL_Search.Children.Add (Status_Text);

			root.Children.Add (SL_Search);

			var SL_Services = new StackLayout {
				HorizontalOptions = LayoutOptions.FillAndExpand,
				Padding = new Thickness(0,0,0,20),
			};

			LV_RequestServices Lv_Services = new LV_RequestServices {
				BackgroundColor = Color.Transparent,
				SeparatorColor = Color.Transparent,
				HorizontalOptions = LayoutOptions.FillAndExpand,
				RowHeight = 80
			};
			// Clears each selection so rows never stay highlighted. Clearing the selection fires
			// `ItemSelected` again with a null item, and the early return ends that second call.
			Lv_Services.ItemSelected += (sender, e) => {
				if (e.SelectedItem == null) {
					return;
				}
				((ListView)sender).SelectedItem = null;
			};
			SL_Services.Children.Add (Lv_Services);
			// OneWay means the list follows `Source_ListServices` on the view model and never
			// writes back to it.
			Lv_Services.SetBinding (ListView.ItemsSourceProperty, new Binding ("Source_ListServices", BindingMode.OneWay));

			// A 1-unit-high gray strip drawn as a divider line; the same pattern repeats for
			// `SL_Separator2` to `SL_Separator4`.
			var SL_Separator = new StackLayout {
				HorizontalOptions  = LayoutOptions.FillAndExpand,
				HeightRequest = 1,
				BackgroundColor = Color.FromHex("#c7c7c7")
			};


			// The 35-unit left padding, shared by the cost, arrival and rating rows, lines up
			// their icons in one column.
			var SL_Cost = new StackLayout {
				HorizontalOptions = LayoutOptions.FillAndExpand,
				Orientation = StackOrientation.Horizontal,
				Padding = new Thickness (35, 20, 20, 20)
			};

			Image Ex_Image = new Image()
			{
				Source = ImageSource.FromResource (
					"MeldeTia.Images.ico_gl_cell_clock.png"
				),
				WidthRequest = 24,
				HeightRequest = 24
			};

			Label Ex_Label = new Label {
				Text = "Costo del servicio",
				TextColor = Look.Colors.LookTextGray,
				HorizontalTextAlignment = TextAlignment.Start,
				VerticalTextAlignment = TextAlignment.Center,
				FontSize = Device.GetNamedSize (NamedSize.Small,typeof(Label))
			};

			// `EndAndExpand` takes the leftover width of the horizontal row, pushing the bound
			// value to the right edge after the icon and caption.
			Label Value_Execution = new Label {
				HorizontalOptions = LayoutOptions.EndAndExpand,
				HorizontalTextAlignment = TextAlignment.End,
				VerticalTextAlignment = TextAlignment.Center,
			};

			Value_Execution.SetBinding (Label.TextProperty,"Text_Execution");
			SL_Cost.Children.Add (Ex_Image);
			SL_Cost.Children.Add (Ex_Label);
			SL_Cost.Children.Add (Value_Execution);


			var SL_Separator2 = new StackLayout {
				HorizontalOptions  = LayoutOptions.FillAndExpand,
				HeightRequest = 1,
				BackgroundColor = Color.FromHex("#c7c7c7")
			};


			var SL_Data = new StackLayout {
				HorizontalOptions = LayoutOptions.FillAndExpand,
				Orientation = StackOrientation.Horizontal,
				Padding = new Thickness (35, 20, 20, 20)
			};

			Image Us_Image = new Image()
			{
				Source = ImageSource.FromResource(
					"MeldeTia.Images.ico_gl_serv_clock.png"
				),
				WidthRequest = 24,
				HeightRequest = 24
			};

			Label User_Description = new Label {
				Text = "Tiempo estimado de llegada",
				LineBreakMode = LineBreakMode.TailTruncation,
				TextColor = Look.Colors.LookTextGray,
				HorizontalTextAlignment = TextAlignment.Start,
				VerticalTextAlignment = TextAlignment.Center,
				FontSize = Device.GetNamedSize (NamedSize.Small,typeof(Label))
			};

			Label Value_User = new Label {
				HorizontalOptions = LayoutOptions.EndAndExpand,
				HorizontalTextAlignment = TextAlignment.End,
				VerticalTextAlignment = TextAlignment.Center,
			};

			Value_User.SetBinding (Label.TextProperty,"Text_Arrived");

			SL_Data.Children.Add (Us_Image);
			SL_Data.Children.Add (User_Description);
			SL_Data.Children.Add (Value_User);


			var SL_Separator3 = new StackLayout {
				HorizontalOptions  = LayoutOptions.FillAndExpand,
				HeightRequest = 1,
				BackgroundColor = Color.FromHex("#c7c7c7")
			};


			var SL_Calif = new StackLayout {
				HorizontalOptions = LayoutOptions.FillAndExpand,
				Orientation = StackOrientation.Horizontal,
				Padding = new Thickness (35, 20, 20, 20)
			};

			Image Calif_Image = new Image()
			{
				Source = ImageSource.FromResource(
					"MeldeTia.Images.star_ yellow.png"
				),
				WidthRequest = 24,
				HeightRequest = 24
			};

			// Only the caption label gets this recognizer, so a tap on the star image does not run
			// `Command_GoCalif`.
			TapGestureRecognizer Tg_GoCalif = new TapGestureRecognizer();
			Tg_GoCalif.SetBinding (TapGestureRecognizer.CommandProperty, new Binding ("Command_GoCalif", BindingMode.OneWay));
			Label Calif_Text = new Label {
				Text = "Ir a calificar servicio",
				LineBreakMode = LineBreakMode.TailTruncation,
				TextColor = Look.Colors.LookTextGray,
				HorizontalTextAlignment = TextAlignment.Start,
				VerticalTextAlignment = TextAlignment.Center,
				FontSize = Device.GetNamedSize (NamedSize.Small,typeof(Label))
			};

			Calif_Text.GestureRecognizers.Add (Tg_GoCalif);
			SL_Calif.Children.Add (Calif_Image);
			SL_Calif.Children.Add (Calif_Text);
			// The whole rating row is shown or hidden by `IsVisible_Calif`. Its divider below is
			// bound to a separate flag, `IsVisible_SeparatorC`, so the view model must set both
			// flags together for the line to vanish with the row.
			SL_Calif.SetBinding (IsVisibleProperty, "IsVisible_Calif");


			var SL_Separator4 = new StackLayout {
				HorizontalOptions  = LayoutOptions.FillAndExpand,
				HeightRequest = 1,
				BackgroundColor = Color.FromHex("#c7c7c7")
			};
			SL_Separator4.SetBinding (IsVisibleProperty, "IsVisible_SeparatorC");

			// The height is a third of `App.ScreenHeight`; for example, a screen 900 units tall
			// gives 300.
			var SL_Mapa = new StackLayout {
				HorizontalOptions = LayoutOptions.FillAndExpand,
				HeightRequest = App.ScreenHeight/3
			};

			// This bar is added to `root` after the `ScrollView`, and with `EndAndExpand` it stays
			// pinned at the bottom with a height of 54.
			var SL_Buttons = new StackLayout {
				HorizontalOptions = LayoutOptions.FillAndExpand,
				VerticalOptions = LayoutOptions.EndAndExpand,
				HeightRequest = 54,
				BackgroundColor = Look.Colors.LookRed,
				Orientation = StackOrientation.Horizontal
			};

			// Each button area is half of `App.ScreenWidth`, so the two halves fill the bar side
			// by side; a width of 360 gives 180 each.
			var SL_Ok = new StackLayout {
				HeightRequest = 54,
				WidthRequest = App.ScreenWidth/2
			};

			TapGestureRecognizer TapOk = new TapGestureRecognizer();
			// A tap on "Aceptar" runs the view model's `Start_Service` command.
			TapOk.SetBinding (TapGestureRecognizer.CommandProperty,"Start_Service");

			Label Button_OkText = new Label
			{
				Text = "Aceptar",
				TextColor = Look.Colors.White,
				FontAttributes = FontAttributes.Bold,
				HorizontalOptions = LayoutOptions.FillAndExpand,
				VerticalOptions = LayoutOptions.FillAndExpand,
				HorizontalTextAlignment = TextAlignment.Center,
				VerticalTextAlignment = TextAlignment.Center,
			};
			Button_OkText.GestureRecognizers.Add (TapOk);
			SL_Ok.Children.Add (Button_OkText);


			var SL_Cancel = new StackLayout {
				HeightRequest = 54,
				WidthRequest = App.ScreenWidth/2
			};

			TapGestureRecognizer TapCancel = new TapGestureRecognizer();
			// A tap on "Rechazar" runs the view model's `Finalizar_Service` command.
			TapCancel.SetBinding (TapGestureRecognizer.CommandProperty, "Finalizar_Service");

			Label Button_CancelText = new Label
			{
				Text = "Rechazar",
				FontAttributes = FontAttributes.Bold,
				TextColor = Look.Colors.White,
				HorizontalOptions = LayoutOptions.FillAndExpand,
				VerticalOptions = LayoutOptions.FillAndExpand,
				HorizontalTextAlignment = TextAlignment.Center,
				VerticalTextAlignment = TextAlignment.Center,
			};
			Button_CancelText.GestureRecognizers.Add (TapCancel);
			SL_Cancel.Children.Add (Button_CancelText);

			SL_Buttons.Children.Add (SL_Ok);
			SL_Buttons.Children.Add (SL_Cancel);

			// The order of the `Add` calls below sets the top-to-bottom order of the scrolling
			// rows.
			var SL_Promo = new StackLayout {
				HorizontalOptions = LayoutOptions.FillAndExpand,
				VerticalOptions = LayoutOptions.FillAndExpand,
				Spacing = 0,
				Orientation = StackOrientation.Vertical
			};
			SL_Promo.Children.Add (SL_Mapa);
			SL_Promo.Children.Add (SL_Services);
			SL_Promo.Children.Add (SL_Separator);
			SL_Promo.Children.Add (SL_Cost);
			SL_Promo.Children.Add (SL_Separator2);
			SL_Promo.Children.Add (SL_Data);
			SL_Promo.Children.Add (SL_Separator3);
			SL_Promo.Children.Add (SL_Calif);
			SL_Promo.Children.Add (SL_Separator4);

			// Only this middle section scrolls; the status heading above it and the button bar
			// below it stay in place.
			root.Children.Add (new ScrollView{Content = SL_Promo});
			root.Children.Add (SL_Buttons);
		}
	}
}
