/*
 * Builds a service detail screen entirely in code, with a map, the service's list and detail rows,
 * and bottom action bars. The constructor makes a VM_ServiceDetailSalon the page's BindingContext,
 * so every SetBinding path in the layout resolves against that view model, which also supplies the
 * commands behind the tap handlers. BuildScreen fills the root stack in order: a status label, a
 * scroll view with the body, then two action bars whose visibility the view model switches. Within
 * this page, only the map pin reads the HistoricItem directly; all other values come through
 * bindings. Leaving the page sets a global flag.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Maps;
using ImageCircle.Forms.Plugin.Abstractions;
using Plugin.Media.Abstractions;
using Look;
using SQLite;
using Xamarin.Forms.PlatformConfiguration;
using Acr.UserDialogs;
using Newtonsoft.Json;

namespace MeldeTia
{
	public class Page_ServiceDetailSalon : ContentPage
	{
		/// <summary>
		/// Outermost vertical stack. It ends up holding, in order, the status row, the scroll view,
		/// both action bars and the WildCard label.
		/// </summary>
		StackLayout SL_Root;
		/// <summary>
		/// Centered on Globals.POSITION rather than on the customer, and holds the single customer
		/// pin added in BuildScreen.
		/// </summary>
		Map MapBranch;
		/// <summary>
		/// Must be assigned before BuildScreen runs, because the pin's position, label and address
		/// are read from it there.
		/// </summary>
		HistoricItem _itemSel;
		/// <summary>
		/// Raised whenever the page leaves the screen, which includes another page being pushed on
		/// top, not only this page being popped, so the flag is set in both cases.
		/// </summary>
		protected override void OnDisappearing()
		{
			Globals.HISTFROMSERVICE = true;
		}
		/// <summary>
		/// A 1x1 label bound two-way to Text_WildCard. It is added after everything BuildScreen
		/// creates, so it is the last child of the root.
		/// </summary>
		Label WildCard;
		double CdmxLat = 23.634501;
		double CdmxLon = -102.552784;
		/// <summary>
		/// Expects a non-null item whose Historic and Customer are set; BuildScreen dereferences
		/// all three while building the pin, so a null there throws during construction.
		/// </summary>
		public Page_ServiceDetailSalon(HistoricItem item)
		{
			ToolbarItem btn_goRoute = new ToolbarItem
			{
				Text = "Route",
			};
			// The toolbar item gets the page's BindingContext, assigned a few lines below, so
			// Command_Route resolves on the view model.
			btn_goRoute.SetBinding(MenuItem.CommandProperty,"Command_Route");
			ToolbarItems.Add(btn_goRoute);
			this.Title = "Detalle Servicio";
			// Order matters: _itemSel has to be set before BuildScreen, which reads it for the map
			// pin.
			_itemSel = item;
			SL_Root = new StackLayout
			{
				HorizontalOptions = LayoutOptions.FillAndExpand,
				VerticalOptions = LayoutOptions.FillAndExpand,
				Spacing = 0,
				Orientation = StackOrientation.Vertical
			};
			// The view model receives the page's Navigation and the same item the page keeps in
			// _itemSel.
			BindingContext = new VM_ServiceDetailSalon(Navigation,item);
			BuildScreen(SL_Root);

			WildCard = new Label
			{
				HeightRequest = 1,
				WidthRequest = 1,
			};
			WildCard.SetBinding(Label.TextProperty, "Text_WildCard", BindingMode.TwoWay);
			SL_Root.Children.Add(WildCard);
			// Content is assigned only after the root has all its children, including WildCard.
			Content = SL_Root;
		}
		/// <summary>
		/// Appends the status stack, a scroll view wrapping SL_Body, SL_Options and SL_OptionsFin
		/// to root. The two option bars sit outside the scroll view, so they stay below the
		/// scrolling content instead of scrolling with it.
		/// </summary>
		void BuildScreen(StackLayout root)
		{

			StackLayout SL_State = new StackLayout
			{
				HorizontalOptions = LayoutOptions.FillAndExpand,
				Padding = new Thickness(0, 10, 0, 10)
			};
			Label lbl_Status = new Label
			{
				FontAttributes = FontAttributes.Bold,
				HorizontalOptions = LayoutOptions.FillAndExpand,
				HorizontalTextAlignment = TextAlignment.Center,
				VerticalTextAlignment = TextAlignment.Center,
				LineBreakMode = LineBreakMode.TailTruncation,
			};
			lbl_Status.SetBinding(Label.TextProperty, "Text_Status");
			SL_State.Children.Add(lbl_Status);

			root.Children.Add(SL_State);

			StackLayout SL_List = new StackLayout
			{
				HorizontalOptions = LayoutOptions.FillAndExpand,
				Padding = new Thickness(0,0,0,20)
			};
			LV_HistoryServices lv_ReportSales = new LV_HistoryServices();
			// Two-way binding to Source_ListServices; every row gets the fixed RowHeight of 175
			// set below.
			lv_ReportSales.SetBinding(ItemsView<Cell>.ItemsSourceProperty, "Source_ListServices", BindingMode.TwoWay);
			lv_ReportSales.BackgroundColor = Color.Transparent;
			lv_ReportSales.SeparatorColor = Color.Transparent;
			lv_ReportSales.RowHeight = 175;
			// Selection is cleared right away, so tapping a row triggers nothing here. Setting
			// SelectedItem to null raises ItemSelected again with a null item, and the guard
			// returns on that second call, so the handler does not loop.
			lv_ReportSales.ItemSelected += (sender, e) =>
			{
				if (e.SelectedItem == null)
				{
					return;
				}

				((ListView)sender).SelectedItem = null;
			};
			SL_List.Children.Add(lv_ReportSales);

			StackLayout SL_Main = new StackLayout
			{
				HorizontalOptions = LayoutOptions.FillAndExpand,
				Padding = new Thickness(20, 0, 20, 20),
				Spacing = 0,
				Orientation = StackOrientation.Horizontal
			};

				StackLayout SL_Image = new StackLayout
				{
					HorizontalOptions = LayoutOptions.StartAndExpand,
					VerticalOptions = LayoutOptions.CenterAndExpand,
				};
				// 70x70 circular avatar bound to Source_ImgAss; AspectFill crops a non-square
				// image to fill the circle.
				CircleImage img_ass = new CircleImage()
				{
					BorderColor = Color.White,
					BorderThickness = 1,
					HeightRequest = 70,
					WidthRequest = 70,
					Aspect = Aspect.AspectFill,
					HorizontalOptions = LayoutOptions.Center,
				};
				img_ass.SetBinding(CircleImage.SourceProperty, "Source_ImgAss");
				SL_Image.Children.Add(img_ass);

				StackLayout SL_Name = new StackLayout
				{
					HorizontalOptions = LayoutOptions.StartAndExpand,
					VerticalOptions = LayoutOptions.CenterAndExpand,
				};
				Label lbl_nameAss = new Label
				{
					HorizontalOptions = LayoutOptions.StartAndExpand,
					VerticalOptions = LayoutOptions.FillAndExpand,
					HorizontalTextAlignment = TextAlignment.Start,
					VerticalTextAlignment = TextAlignment.Center,
					FontAttributes = FontAttributes.Bold
				};
				lbl_nameAss.SetBinding(Label.TextProperty, "Text_NameAss");
				SL_Name.Children.Add(lbl_nameAss);
			SL_Main.Children.Add(SL_Image);
			SL_Main.Children.Add(SL_Name);

			StackLayout SL_Separator = new StackLayout
			{
				HorizontalOptions = LayoutOptions.FillAndExpand,
				HeightRequest = 1,
				BackgroundColor = Color.FromHex("#c7c7c7")
			};
			// Services row: a fixed icon followed by the Text_Services value.
			StackLayout services_layout = new StackLayout
			{
				HorizontalOptions = LayoutOptions.FillAndExpand,
				Orientation = StackOrientation.Horizontal,
				Padding = new Thickness(35, 20, 20, 20)
			};
				Image serviceImg = new Image()
				{
					Source = ImageSource.FromResource("MeldeTia.Images.ico_gl_cell_services.png"),
					WidthRequest = 24,
					HeightRequest = 24
				};
				Label lbl_services = new Label
				{
					TextColor = Colors.LookTextGray,
					HorizontalTextAlignment = TextAlignment.Start,
					VerticalTextAlignment = TextAlignment.Center,
					FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label)),
				};
				lbl_services.SetBinding(Label.TextProperty, "Text_Services");
			services_layout.Children.Add(serviceImg);
			services_layout.Children.Add(lbl_services);

			StackLayout SL_Separator2 = new StackLayout
			{
				HorizontalOptions = LayoutOptions.FillAndExpand,
				HeightRequest = 1,
				BackgroundColor = Color.FromHex("#c7c7c7")
			};
			// Duration row: icon, fixed caption, then the Text_Execution value. EndAndExpand on
			// the value label pushes it to the right edge.
			StackLayout schedule_layout = new StackLayout
			{
				HorizontalOptions = LayoutOptions.FillAndExpand,
				Orientation = StackOrientation.Horizontal,
				Padding = new Thickness(35, 20, 20, 20)
			};
				Image clockImg = new Image()
				{
					Source = ImageSource.FromResource("MeldeTia.Images.ico_gl_cell_clock.png"),
					WidthRequest = 24,
					HeightRequest = 24
				};
				Label lbl_inicio = new Label
				{
					Text = "Duracion del servicio",
					TextColor = Colors.LookTextGray,
					HorizontalTextAlignment = TextAlignment.Start,
					VerticalTextAlignment = TextAlignment.Center,
					FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label)),
				};
				Label lbl_start = new Label
				{
					HorizontalOptions = LayoutOptions.EndAndExpand,
					HorizontalTextAlignment = TextAlignment.End,
					VerticalTextAlignment = TextAlignment.Center,
				};
				lbl_start.SetBinding(Label.TextProperty, "Text_Execution");
			schedule_layout.Children.Add(clockImg);
			schedule_layout.Children.Add(lbl_inicio);
			schedule_layout.Children.Add(lbl_start);

			StackLayout SL_Separator3 = new StackLayout
			{
				HorizontalOptions = LayoutOptions.FillAndExpand,
				HeightRequest = 1,
				BackgroundColor = Color.FromHex("#c7c7c7")
			};
			StackLayout capacity_layout = new StackLayout
			{
				HorizontalOptions = LayoutOptions.FillAndExpand,
				Orientation = StackOrientation.Horizontal,
				Padding = new Thickness(35, 20, 20, 20)
			};
				Image clockImg2 = new Image()
				{
					Source = ImageSource.FromResource("MeldeTia.Images.ico_gl_serv_clock.png"),
					WidthRequest = 24,
					HeightRequest = 24
				};
				// Created before its caption but added after it below; the order of Children.Add,
				// not creation, sets the row order of icon, caption, value.
				Label lbl_arrived = new Label
				{
					HorizontalOptions = LayoutOptions.EndAndExpand,
					HorizontalTextAlignment = TextAlignment.End,
					VerticalTextAlignment = TextAlignment.Center,
				};
				lbl_arrived.SetBinding(Label.TextProperty, "Text_Arrived");

				Label lbl_arrived2 = new Label
				{
					Text ="Estimado de llegada del MeldeTiaero",
					LineBreakMode = LineBreakMode.TailTruncation,
					TextColor = Colors.LookTextGray,
					HorizontalTextAlignment = TextAlignment.Start,
					VerticalTextAlignment = TextAlignment.Center,
					FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label)),
				};
			capacity_layout.Children.Add(clockImg2);
			capacity_layout.Children.Add(lbl_arrived2);
			capacity_layout.Children.Add(lbl_arrived);

			// Rating row, shown by IsVisible_Calif. The separator below is bound to
			// IsVisible_SeparatorC, so the view model controls the two separately.
			StackLayout SL_Calificacion = new StackLayout
			{
				HorizontalOptions = LayoutOptions.FillAndExpand,
				Orientation = StackOrientation.Horizontal,
				Padding = new Thickness(35, 20, 20, 20)
			};
				Image clockImg3 = new Image()
				{
					Source = ImageSource.FromResource("MeldeTia.Images.star_ yellow.png"),
					WidthRequest = 24,
					HeightRequest = 24
				};
				// Only the label carries this recognizer, so a tap on the star icon does not run
				// Command_GoCalif.
				var tap_Goto = new TapGestureRecognizer();
				tap_Goto.SetBinding(TapGestureRecognizer.CommandProperty, "Command_GoCalif", BindingMode.TwoWay);
				Label lbl_califGo = new Label
				{
					Text = "Ir a calificar servicio",
					LineBreakMode = LineBreakMode.TailTruncation,
					TextColor = Colors.LookTextGray,
					HorizontalTextAlignment = TextAlignment.Start,
					VerticalTextAlignment = TextAlignment.Center,
					FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label)),
				};
				lbl_califGo.GestureRecognizers.Add(tap_Goto);
			SL_Calificacion.Children.Add(clockImg3);
			SL_Calificacion.Children.Add(lbl_califGo);
			SL_Calificacion.SetBinding(VisualElement.IsVisibleProperty, "IsVisible_Calif");

			StackLayout SL_Separator5 = new StackLayout
			{
				HorizontalOptions = LayoutOptions.FillAndExpand,
				HeightRequest = 1,
				BackgroundColor = Color.FromHex("#c7c7c7")
			};
			SL_Separator5.SetBinding(VisualElement.IsVisibleProperty, "IsVisible_SeparatorC");

			// A third of the screen height, for example 300 when App.ScreenHeight is 900.
			StackLayout SL_Map = new StackLayout
			{
				HorizontalOptions = LayoutOptions.FillAndExpand,
				HeightRequest = (App.ScreenHeight/3),
			};
			// The initial view covers 1.2 km around Globals.POSITION. A customer pin farther away
			// than that starts outside the visible area.
			MapBranch = new Map(MapSpan.FromCenterAndRadius(new Position(Convert.ToDouble(Globals.POSITION.Latitude), Convert.ToDouble(Globals.POSITION.Longitude)), Distance.FromKilometers(1.2)))
			{
				IsShowingUser = true,
				VerticalOptions = LayoutOptions.FillAndExpand,
				HorizontalOptions = LayoutOptions.FillAndExpand,

			};

			var position = new Position(Convert.ToDouble(_itemSel.Historic.latitude_c), Convert.ToDouble(_itemSel.Historic.longitude_c));
			var pin = new Pin
			{
				Type = PinType.Place,
				Position = position,
				Label = _itemSel.Customer.name,
				Address = _itemSel.Customer.street,
			};
			MapBranch.Pins.Add(pin);

			SL_Map.Children.Add(MapBranch);
			// Hiding by IsVisible_Map only hides the container; the map and its pin are still
			// created.
			SL_Map.SetBinding(VisualElement.IsVisibleProperty, "IsVisible_Map");

			// Start bar with Iniciar and Contactar, each half the screen width, for example 180 of
			// 360. IsVisible_Options also drives SL_Cancel, so the cancel button appears and
			// disappears together with this bar.
			StackLayout SL_Options = new StackLayout
			{
				HorizontalOptions = LayoutOptions.FillAndExpand,
				VerticalOptions = LayoutOptions.EndAndExpand,
				HeightRequest = 54,
				BackgroundColor = Colors.LookRed,
				Orientation = StackOrientation.Horizontal,
			};
				StackLayout SL_OptionStart = new StackLayout
				{
					HeightRequest = 54,
					WidthRequest = (App.ScreenWidth/2),
				};
				var tap_start = new TapGestureRecognizer();
				tap_start.SetBinding(TapGestureRecognizer.CommandProperty, "Start_Service");
				Label lbl_startService = new Label
				{
					Text = "Iniciar",
					TextColor = Colors.White,
					FontAttributes = FontAttributes.Bold,
					HorizontalOptions = LayoutOptions.FillAndExpand,
					VerticalOptions = LayoutOptions.FillAndExpand,
					HorizontalTextAlignment = TextAlignment.Center,
					VerticalTextAlignment = TextAlignment.Center,
				};
				lbl_startService.GestureRecognizers.Add(tap_start);
			SL_OptionStart.Children.Add(lbl_startService);

				StackLayout SL_OptionCall = new StackLayout
				{
					HeightRequest = 54,
					WidthRequest = (App.ScreenWidth / 2),
				};
				// This one recognizer is added to both Contactar labels, in this bar and in
				// SL_OptionsFin, so both run Command_CallNumber.
				var tap_callphone = new TapGestureRecognizer();
				tap_callphone.SetBinding(TapGestureRecognizer.CommandProperty, "Command_CallNumber", BindingMode.TwoWay);
				Label lbl_callService = new Label
				{
					Text = "Contactar",
					TextColor = Colors.White,
					FontAttributes = FontAttributes.Bold,
					HorizontalOptions = LayoutOptions.FillAndExpand,
					VerticalOptions = LayoutOptions.FillAndExpand,
					HorizontalTextAlignment = TextAlignment.Center,
					VerticalTextAlignment = TextAlignment.Center,
				};
				lbl_callService.GestureRecognizers.Add(tap_callphone);
			SL_OptionCall.Children.Add(lbl_callService);
			SL_Options.Children.Add(SL_OptionStart);
			SL_Options.Children.Add(SL_OptionCall);
			SL_Options.SetBinding(VisualElement.IsVisibleProperty, "IsVisible_Options");

			// Finish bar with Finalizar and Contactar, shown by IsVisible_OptionsFin. Its
			// visibility is independent of SL_Options, so whether one bar, both or none appear
			// depends only on the view model's two flags.
			StackLayout SL_OptionsFin = new StackLayout
			{
				HorizontalOptions = LayoutOptions.FillAndExpand,
				VerticalOptions = LayoutOptions.EndAndExpand,
				HeightRequest = 54,
				BackgroundColor = Colors.LookRed,
				Orientation = StackOrientation.Horizontal,
			};
				StackLayout SL_OptionFinal = new StackLayout
				{
					HeightRequest = 54,
					WidthRequest = (App.ScreenWidth / 2),
				};
				var tap_finaliza = new TapGestureRecognizer();
				// Bound with the default mode to Finalizar_Service.
				tap_finaliza.SetBinding(TapGestureRecognizer.CommandProperty, "Finalizar_Service");
				Label lbl_Fin = new Label
				{
					Text = "Finalizar",
					TextColor = Colors.White,
					FontAttributes = FontAttributes.Bold,
					HorizontalOptions = LayoutOptions.FillAndExpand,
					VerticalOptions = LayoutOptions.FillAndExpand,
					HorizontalTextAlignment = TextAlignment.Center,
					VerticalTextAlignment = TextAlignment.Center,
				};
				lbl_Fin.GestureRecognizers.Add(tap_finaliza);
			SL_OptionFinal.Children.Add(lbl_Fin);

				StackLayout SL_OptionCall2 = new StackLayout
				{
					HeightRequest = 54,
					WidthRequest = (App.ScreenWidth / 2),
				};
				Label lbl_callService2 = new Label
				{
					Text = "Contactar",
					TextColor = Colors.White,
					FontAttributes = FontAttributes.Bold,
					HorizontalOptions = LayoutOptions.FillAndExpand,
					VerticalOptions = LayoutOptions.FillAndExpand,
					HorizontalTextAlignment = TextAlignment.Center,
					VerticalTextAlignment = TextAlignment.Center,
				};
				lbl_callService2.GestureRecognizers.Add(tap_callphone);
			SL_OptionCall2.Children.Add(lbl_callService2);
			SL_OptionsFin.Children.Add(SL_OptionFinal);
			SL_OptionsFin.Children.Add(SL_OptionCall2);
			SL_OptionsFin.SetBinding(VisualElement.IsVisibleProperty, "IsVisible_OptionsFin");

			// Body order: map, address, list, provider row, then detail rows with separators, and
			// the cancel bar last.
			StackLayout SL_Body = new StackLayout
			{
				HorizontalOptions = LayoutOptions.FillAndExpand,
				VerticalOptions = LayoutOptions.FillAndExpand,
				Spacing = 0,
				Orientation = StackOrientation.Vertical
			};
			SL_Body.Children.Add(SL_Map);
			StackLayout SL_Address = new StackLayout
			{
				HorizontalOptions = LayoutOptions.FillAndExpand,
				Spacing = 0,
				Padding = new Thickness(5, 5, 5, 5)
			};
			Label lbl_address = new Label
			{
				HorizontalOptions = LayoutOptions.FillAndExpand,
				HorizontalTextAlignment = TextAlignment.Start,
				VerticalTextAlignment = TextAlignment.Start,
				FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label)),
			};
			lbl_address.SetBinding(Label.TextProperty, "Text_Address");
			SL_Address.Children.Add(lbl_address);
			// The address row has its own flag, IsVisible_Address, separate from IsVisible_Map.
			SL_Address.SetBinding(VisualElement.IsVisibleProperty, "IsVisible_Address");

			SL_Body.Children.Add(SL_Address);
			SL_Body.Children.Add(SL_List);
			SL_Body.Children.Add(SL_Main);
			SL_Body.Children.Add(SL_Separator);
			SL_Body.Children.Add(services_layout);
			SL_Body.Children.Add(SL_Separator2);
			SL_Body.Children.Add(schedule_layout);
			SL_Body.Children.Add(SL_Separator3);
			SL_Body.Children.Add(capacity_layout);
			SL_Body.Children.Add(SL_Calificacion);
			SL_Body.Children.Add(SL_Separator5);
			// Unlike the two option bars, the cancel bar sits inside SL_Body, so it scrolls with
			// the content. Its width is the full App.ScreenWidth.
			StackLayout SL_Cancel = new StackLayout
			{
				HeightRequest = 50,
				WidthRequest = App.ScreenWidth,
				HorizontalOptions = LayoutOptions.CenterAndExpand,
				VerticalOptions = LayoutOptions.End,
				BackgroundColor = Colors.LookRed,
				Padding = new Thickness(10,10,15,10),
			};
				var tap_cancel = new TapGestureRecognizer();
				// Bound with the default mode to Cancel_Service; only the label inside the bar
				// carries the tap, not the bar's padding.
				tap_cancel.SetBinding(TapGestureRecognizer.CommandProperty, "Cancel_Service");
				Label lbl_callcancel = new Label
				{
					Text = "Cancelar",
					TextColor = Colors.White,
					FontAttributes = FontAttributes.Bold,
					HorizontalOptions = LayoutOptions.FillAndExpand,
					VerticalOptions = LayoutOptions.FillAndExpand,
					HorizontalTextAlignment = TextAlignment.Center,
					VerticalTextAlignment = TextAlignment.Center,
				};
				lbl_callcancel.GestureRecognizers.Add(tap_cancel);
			SL_Cancel.Children.Add(lbl_callcancel);
			SL_Cancel.SetBinding(VisualElement.IsVisibleProperty, "IsVisible_Options");
			SL_Body.Children.Add(SL_Cancel);

			// The scroll view is the only scrolling part; the status row above it and the bars
			// added after it stay fixed.
			root.Children.Add(new ScrollView
			{
				Content = SL_Body
			});
			root.Children.Add(SL_Options);
			root.Children.Add(SL_OptionsFin);
		}
	}
}
