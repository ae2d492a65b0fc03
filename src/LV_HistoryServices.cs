/*
 * Builds the row look for a ListView of service history entries: LV_HistoryServices sets
 * CustomCellLook as its item template, and each cell lays out a date box, a service number and a
 * column of circular photos above a price total. The layout is wrapped in a grey border one unit
 * wide. The view tree is built once in the cell constructor. Labels and the photo column then fill
 * themselves in BindingContextChanged handlers that read the bound item through dynamic. Those
 * handlers expect Historic.createDate, Historic.noService and a ServiceHistoric list whose entries
 * carry photo and price. A member missing at runtime throws only when a row is bound, not at
 * compile time.
 */
using Xamarin.Forms;
using Plugin.Geolocator;
using Plugin.Media;
using Acr.UserDialogs;
using Amazon.S3.Model;
using ImageCircle.Forms.Plugin.Abstractions;
using System.Collections.Generic;

namespace MeldeTia
{
	public class LV_HistoryServices:ListView{
		public LV_HistoryServices ()
		{
			// A DataTemplate made from a type creates a CustomCellLook through its parameterless
			// constructor for each cell the ListView builds, so every cell sets up its own layout
			// and handlers.
			var viewCell = new DataTemplate (typeof(CustomCellLook));
			this.ItemTemplate = viewCell;

		}
		public class CustomCellLook:ViewCell {

			/// <summary>
			/// Nesting, outer to inner: a stack with ten units of bottom padding separating rows, a
			/// grey border stack, then a white horizontal row holding the three sections.
			/// </summary>
			public CustomCellLook ()
			{
				var StackViewAll = new StackLayout {
					HorizontalOptions=LayoutOptions.FillAndExpand,
					Padding=new Thickness(0, 0, 0, 10) }; 
				// The grey background shows only through the one-unit padding around the white
				// child, which is what draws the thin border line.
				var viewBorder = new StackLayout { 
					HorizontalOptions=LayoutOptions.FillAndExpand,VerticalOptions=LayoutOptions.FillAndExpand, 
					Orientation=StackOrientation.Vertical ,
					Padding=new Thickness(1), BackgroundColor = Color.FromHex("#c7c7c7") }; // Borde View
				var viewInterContentDos = new StackLayout { 
					HorizontalOptions=LayoutOptions.FillAndExpand,
					VerticalOptions=LayoutOptions.FillAndExpand,
					Orientation=StackOrientation.Horizontal,
					Padding=new Thickness(10) ,BackgroundColor= Look.Colors.White
				}; // Vista interior
				// Same border trick as the outer row, at a fixed width of 70 so the date box keeps
				// its width whatever the day and month text.
				var Stack_Lbl_Date_All = new StackLayout {
					WidthRequest = 70,
					HorizontalOptions = LayoutOptions.Start,
					VerticalOptions = LayoutOptions.CenterAndExpand,
					Padding = new Thickness (1),BackgroundColor=Color.FromHex("#c7c7c7")};
				var viewInterContentCenter = new StackLayout { //Strack para date time
					Orientation=StackOrientation.Vertical,
					Padding=new Thickness (15), BackgroundColor= Look.Colors.White }; //Vista interior para date Time

				Label Lbl_Day = new Label { 
					HorizontalTextAlignment=TextAlignment.Center,
					VerticalTextAlignment=TextAlignment.Center, 
					TextColor=Look.Colors.LookRed, // Retomar el color del look
					FontAttributes=FontAttributes.Bold, // Bold to Day
					// Size to day
					FontSize = Device.GetNamedSize(NamedSize.Large, typeof(Label)) // La fuente se Adapta a la pantalla en la que esta corriendo la app
				};
				// Each label inherits the cell's binding context, so this fires when the cell gets
				// a new item. The null check skips the case where the cell is not bound. Day
				// prints with no leading zero, so the 5th shows as "5".
				Lbl_Day.BindingContextChanged += delegate {
					OnBindingContextChanged();
					dynamic item = BindingContext;
					if(item != null){
						Lbl_Day.Text =  string.Format("{0}",item.Historic.createDate.Day);
					}
				};

				Label Lbl_Mont = new Label {
					HorizontalTextAlignment=TextAlignment.Center,
					VerticalTextAlignment=TextAlignment.Center, Text = "Dic" }; // Label for Mont 

				Lbl_Mont.BindingContextChanged += delegate {
					OnBindingContextChanged();
					dynamic item = BindingContext;
					if(item != null){
						int month = item.Historic.createDate.Month;
						// Maps month numbers to upper-case Spanish abbreviations; 12 gives "DIC".
						// A value outside 1 to 12 matches no case and leaves the previous text,
						// which is "Dic" before the first item.
						switch(month){  // Identifica el mes y lo pone en forma de string
						case 1:
							Lbl_Mont.Text= "ENE";
							break;
						case 2:
							Lbl_Mont.Text = "FEB";
							break;
						case 3:
							Lbl_Mont.Text = "MAR";
							break;
						case 4:
							Lbl_Mont.Text = "ABR";
							break;
						case 5:
							Lbl_Mont.Text = "MAY";
							break;
						case 6:
							Lbl_Mont.Text = "JUN";
							break;
						case 7:
							Lbl_Mont.Text = "JUL";
							break;
						case 8:
							Lbl_Mont.Text = "AGO";
							break;
						case 9:
							Lbl_Mont.Text= "SEP";
							break;
						case 10:
							Lbl_Mont.Text = "OCT";
							break;
						case 11:
							Lbl_Mont.Text = "NOV";
							break;
						case 12:
							Lbl_Mont.Text = "DIC";
							break;
						}
					}
				};

				viewInterContentCenter.Children.Add(Lbl_Day);
				viewInterContentCenter.Children.Add (Lbl_Mont);
				Stack_Lbl_Date_All.Children.Add (viewInterContentCenter);
				viewInterContentDos.Children.Add (Stack_Lbl_Date_All);

				// Constent numer service

				var Stack_Lbl_Numb_Service = new StackLayout{
					HorizontalOptions = LayoutOptions.Start,
					VerticalOptions = LayoutOptions.CenterAndExpand,
					Padding = new Thickness (1), }; // Predece a todos los Box,Text,image etc
				var viewInterContentServices = new StackLayout {
					Orientation=StackOrientation.Vertical,
					Padding=new Thickness (15), BackgroundColor= Look.Colors.White };

				Label Lbl_Service = new Label {
					HorizontalTextAlignment=TextAlignment.Start,
					VerticalTextAlignment=TextAlignment.Start, Text = "Servicio No.", TextColor=Look.Colors.LookRed, FontAttributes=FontAttributes.Bold,LineBreakMode=LineBreakMode.MiddleTruncation };
				Label Lbl_Serv = new Label {
					HorizontalTextAlignment=TextAlignment.Start,
					VerticalTextAlignment=TextAlignment.Start ,LineBreakMode=LineBreakMode.MiddleTruncation}; 
				// The handler below also writes Text from item.Historic.noService whenever the
				// context changes.
				Lbl_Serv.SetBinding (Label.TextProperty, "noService");

				Lbl_Serv.BindingContextChanged+= delegate {
					OnBindingContextChanged();
					dynamic item = BindingContext;
					if(item != null){
						
						// string.Format turns a null argument into empty text, so a missing
						// service number shows a blank line rather than throwing.
						Lbl_Serv.Text = string.Format("{0}",item.Historic.noService);
					}
				};
				viewInterContentServices.Children.Add (Lbl_Service);
				viewInterContentServices.Children.Add (Lbl_Serv);
				Stack_Lbl_Numb_Service.Children.Add (viewInterContentServices);


				//Images Content and Total
				var Stack_Frame_ImageTotal = new StackLayout {
					HorizontalOptions = LayoutOptions.FillAndExpand,
					VerticalOptions = LayoutOptions.CenterAndExpand,
					Padding = new Thickness (1), }; // Predece a todos los Box,Text,image etc


				// End alignment keeps the photo and total column against the right edge of the
				// row, even though its wrapper stack fills the remaining width.
				var viewInterContentImageTotalsD = new StackLayout {
					HorizontalOptions=LayoutOptions.End,
					Orientation=StackOrientation.Vertical,
					Padding=new Thickness (15), BackgroundColor= Look.Colors.White }; //Vista interior para Imagenes y total


				// Spacing 0 stacks the photos touching, so their sizes below add up exactly to the
				// column height.
				var Sl_Wrap_Images = new StackLayout {
					HorizontalOptions = LayoutOptions.EndAndExpand,
					Orientation = StackOrientation.Vertical,
					Spacing = 0
				};

				// Photos are built in code on each binding change because their number depends on
				// the item, which a fixed template binding cannot express. The photos of the item
				// bound before are taken off first.
				Sl_Wrap_Images.BindingContextChanged += delegate {
					OnBindingContextChanged ();
					dynamic item = BindingContext;
					if (item!=null) {
						Sl_Wrap_Images.Children.Clear ();
						int count = item.ServiceHistoric.Count;
						if (count > 1) {
							// A list of five or more photos shows its first four, as a list of
							// four does.
							List<ServiceHistoric> Images = item.ServiceHistoric;
							// Photo size shrinks as the count grows so the column stays short. One
							// photo is 45 units, two are 40 each (80 tall), three are 30 each (90
							// tall) and four are 20 each (80 tall).
							if (Images.Count == 1) {
								var Image1 = new CircleImage {
									BorderColor = Color.White,
									BorderThickness = 1,
									HeightRequest = 45,
									WidthRequest = 45,
									Aspect = Aspect.AspectFill,
									HorizontalOptions = LayoutOptions.Center,
									Source = Images[0].photo
								};
								Sl_Wrap_Images.Children.Add (Image1);
							}else if (Images.Count == 2) {
								var Image1 = new CircleImage {
									BorderColor = Color.White,
									BorderThickness = 1,
									HeightRequest = 40,
									WidthRequest = 40,
									Aspect = Aspect.AspectFill,
									HorizontalOptions = LayoutOptions.Center,
									Source = Images[0].photo
								};
								var Image2 = new CircleImage {
									BorderColor = Color.White,
									BorderThickness = 1,
									HeightRequest = 40,
									WidthRequest = 40,
									Aspect = Aspect.AspectFill,
									HorizontalOptions = LayoutOptions.Center,
									Source = Images[1].photo
								};
								Sl_Wrap_Images.Children.Add (Image1);
								Sl_Wrap_Images.Children.Add (Image2);
							}else if (Images.Count == 3) {
								var Image1 = new CircleImage {
									BorderColor = Color.White,
									BorderThickness = 1,
									HeightRequest = 30,
									WidthRequest = 30,
									Aspect = Aspect.AspectFill,
									HorizontalOptions = LayoutOptions.Center,
									Source = Images[0].photo
								};
								var Image2 = new CircleImage {
									BorderColor = Color.White,
									BorderThickness = 1,
									HeightRequest = 30,
									WidthRequest = 30,
									Aspect = Aspect.AspectFill,
									HorizontalOptions = LayoutOptions.Center,
									Source = Images[1].photo
								};
								var Image3 = new CircleImage {
									BorderColor = Color.White,
									BorderThickness = 1,
									HeightRequest = 30,
									WidthRequest = 30,
									Aspect = Aspect.AspectFill,
									HorizontalOptions = LayoutOptions.Center,
									Source = Images[2].photo
								};
								Sl_Wrap_Images.Children.Add (Image1);
								Sl_Wrap_Images.Children.Add (Image2);
								Sl_Wrap_Images.Children.Add (Image3);
							}else if (Images.Count >= 4) {
								// Only indexes 0 to 3 are read, so a longer list needs no bounds
								// check here.
								var Image1 = new CircleImage {
									BorderColor = Color.White,
									BorderThickness = 1,
									HeightRequest = 20,
									WidthRequest = 20,
									Aspect = Aspect.AspectFill,
									HorizontalOptions = LayoutOptions.Center,
									Source = Images[0].photo
								};
								var Image2 = new CircleImage {
									BorderColor = Color.White,
									BorderThickness = 1,
									HeightRequest = 20,
									WidthRequest = 20,
									Aspect = Aspect.AspectFill,
									HorizontalOptions = LayoutOptions.Center,
									Source = Images[1].photo
								};
								var Image3 = new CircleImage {
									BorderColor = Color.White,
									BorderThickness = 1,
									HeightRequest = 20,
									WidthRequest = 20,
									Aspect = Aspect.AspectFill,
									HorizontalOptions = LayoutOptions.Center,
									Source = Images[2].photo
								};
								var Image4 = new CircleImage {
									BorderColor = Color.White,
									BorderThickness = 1,
									HeightRequest = 20,
									WidthRequest = 20,
									Aspect = Aspect.AspectFill,
									HorizontalOptions = LayoutOptions.Center,
									Source = Images[3].photo
								};
								
								Sl_Wrap_Images.Children.Add (Image1);
								Sl_Wrap_Images.Children.Add (Image2);
								Sl_Wrap_Images.Children.Add (Image3);
								Sl_Wrap_Images.Children.Add (Image4);
							}
						}else if (count == 1) {
							// This branch handles a service list of one entry and reads only its
							// first photo; an empty list shows none.
							List<ServiceHistoric> Images = item.ServiceHistoric;
							// Same 45-unit size as the single-photo case in the branch above, so a
							// single photo looks the same however it is reached.
							var Image1 = new CircleImage {
								BorderColor = Color.White,
								BorderThickness = 1,
								HeightRequest = 45,
								WidthRequest = 45,
								Aspect = Aspect.AspectFill,
								HorizontalOptions = LayoutOptions.Center,
								Source = Images[0].photo
							};
							Sl_Wrap_Images.Children.Add (Image1);

						}
					}
				};

				// "$ 000" only shows until the first item is bound.
				Label Lbl_Total = new Label { 
					HorizontalTextAlignment=TextAlignment.End,
					VerticalTextAlignment=TextAlignment.Center, Text = "$ 000" }; // Label for $ 000000
				Lbl_Total.BindingContextChanged += delegate {
					OnBindingContextChanged();
					dynamic item = BindingContext;
					if(item != null){

						// The total is the sum of price over every ServiceHistoric entry,
						// accumulated as decimal. An empty list gives "$ 0", and prices of 120.50
						// and 80 give "$ 200.50". The separator follows the current culture.
						decimal Total=0;
						foreach (var x in item.ServiceHistoric) {
							Total+=x.price;
						}
						Lbl_Total.Text=string.Format("$ {0}",Total);
					}
				}; 

				// Adding order makes the photos sit above the total inside the right-hand column.
				viewInterContentImageTotalsD.Children.Add (Sl_Wrap_Images);
				viewInterContentImageTotalsD.Children.Add (Lbl_Total);
				Stack_Frame_ImageTotal.Children.Add (viewInterContentImageTotalsD);

				// Row order is date box, service number, then photos and total. The last is the
				// only one with FillAndExpand horizontally, so it takes whatever width is left.
				viewInterContentDos.Children.Add (Stack_Lbl_Numb_Service);
				viewInterContentDos.Children.Add (Stack_Frame_ImageTotal);
				viewBorder.Children.Add (viewInterContentDos);
				StackViewAll.Children.Add (viewBorder);
				// Assigning View makes this tree the cell's content; nothing is shown for the cell
				// until this runs at the end of the constructor.
				View = StackViewAll;
			}
		}
	}
}
