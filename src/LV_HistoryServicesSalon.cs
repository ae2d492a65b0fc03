/*
 * A ListView whose rows each show one past service record, built entirely in code rather than
 * through a data template file. Each cell reads its row object dynamically, taking a status from
 * Historic, a photo and name from Associated, a date and number from Historic again, and photos
 * and prices from the ServiceHistoric list. Nothing is bound through a path except one label;
 * instead every view that shows data attaches its own BindingContextChanged handler and writes its
 * content by hand. Those handlers all read the cell's BindingContext, which the child views
 * inherit, so every part of a row is refreshed from the same object whenever the list binds or
 * rebinds the cell.
 */
using Xamarin.Forms;
using ImageCircle.Forms.Plugin.Abstractions;

namespace MeldeTia
{
	/// <summary>
	/// List control for the service history; it adds no members beyond its constructor, and all row
	/// behaviour lives in the nested cell type.
	/// </summary>
	public class LV_HistoryServicesSalon:ListView
	{
		/// <summary>
		/// Takes the ListView defaults for everything except the template, so the item source,
		/// caching and selection are left to whoever places this control.
		/// </summary>
		public LV_HistoryServicesSalon()
		{
			
			// The template names a type rather than a factory, so the list creates each cell
			// through the parameterless constructor of CustomCellLook; any state a row needs must
			// therefore come from the BindingContext set afterwards, not from constructor
			// arguments.
			this.ItemTemplate = new DataTemplate(typeof(CustomCellLook));

		}

		/// <summary>
		/// One row of the history list. Every member of the row object is reached through dynamic,
		/// so a row object lacking Historic, Associated or ServiceHistoric, or any member read from
		/// them, compiles fine and fails only at run time with a binder exception when the cell is
		/// bound.
		/// </summary>
		public class CustomCellLook : ViewCell
		{

			/// <summary>
			/// Builds the entire view tree once; the only per-row work happens later in the
			/// handlers attached here, which rewrite texts, sources and child images each time the
			/// cell's context changes.
			/// </summary>
			public CustomCellLook()
			{

                // The bottom padding of 10 leaves a gap beneath each record, so consecutive rows
                // read as separate cards.
                View = new StackLayout {
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    Padding = new Thickness (0, 0, 0, 10),
                    Children = {

                        new StackLayout {
                            // The grey background combined with a padding of 1 and a spacing of 1
                            // makes the grey show only as thin lines: around the card's edge and
                            // between its white sections, since every section sets its own white
                            // background.
                            HorizontalOptions = LayoutOptions.FillAndExpand,
                            VerticalOptions = LayoutOptions.FillAndExpand,
                            Orientation = StackOrientation.Vertical,
                            BackgroundColor = Color.FromHex ("#c7c7c7"),
                            Padding = new Thickness (1),
                            Spacing = 1,
                            Children={

                                new StackLayout {
                                    // Header band holding only the status text, padded 10 above
                                    // and below.
                                    HorizontalOptions = LayoutOptions.FillAndExpand,
                                    Orientation = StackOrientation.Horizontal,
                                    Padding = new Thickness (0, 10, 0, 10),
                                    BackgroundColor = Color.White,
                                    Children = {
                                        new Label {
                                            // Fills the band's width and centres its text, so the
                                            // status sits in the middle of the card.
                                            HorizontalOptions = LayoutOptions.FillAndExpand,
                                            HorizontalTextAlignment = TextAlignment.Center,
                                            VerticalTextAlignment = TextAlignment.Center,
                                        }.Apply (i=>{
                                            // BindingContext inside this lambda is the cell's own
                                            // property, not the label's, because the lambda is
                                            // written in the cell constructor; the label's context
                                            // changing is only the trigger, and the value read is
                                            // the one the list assigned to the cell.
                                            i.BindingContextChanged += (sender, e) => {
                                                // The base keyword here resolves to the cell's base
                                                // class, ViewCell, so this runs the cell's inherited
                                                // OnBindingContextChanged, not the label's.
                                                base.OnBindingContextChanged();
                                                // When the context is cleared to null, the label is
                                                // not touched and keeps whatever status text it last
                                                // showed.
                                                if(BindingContext!=null){
                                                    // Status codes are compared as strings, so the value
                                                    // must equal one of "1" to "9" exactly; for example
                                                    // a status of "4" gives "Finalizado", while a status
                                                    // such as "10" or " 4" matches no case and leaves
                                                    // the previous text in place.
                                                    switch(((dynamic)BindingContext).Historic.status){
                                                        case "1":
                                                            i.Text="No Asignado";
                                                            break;
                                                        case "2":
                                                            i.Text="Asignado";
                                                            break;
                                                        case "3":
                                                            i.Text="Iniciado";
                                                            break;
                                                        case "4":
                                                            i.Text="Finalizado";
                                                            break;
                                                        case "5":
                                                            // Codes 5 and 9 are both cancellations by the client
                                                            // and differ only in the text's last words, so a
                                                            // change to either one has to keep them distinct.
                                                            i.Text="Cancelado por el cliente en tiempo";
                                                            break;
                                                        case "6":
                                                            i.Text="Pago Rechazado";
                                                            break;
                                                        case "7":
                                                            i.Text="No Aceptado";
                                                            break;
                                                        case "8":
                                                            i.Text="Cancelado por asociado";
                                                            break;
                                                        case "9":
                                                            i.Text="Cancelado por el cliente fuera de tiempo";
                                                            break;
                                                    }

                                                }
                                            };
                                        }),

                                    }
                                },

                            new StackLayout {
                                    HorizontalOptions = LayoutOptions.FillAndExpand,
                                    Orientation = StackOrientation.Horizontal,
                                    Padding = new Thickness (20, 10, 0, 10),
                                    Spacing = 20,
                                    BackgroundColor = Color.White,
                                    Children = {
                                    
                                    new CircleImage{ 
                                        // Round photo of the associated person, fixed at 45 by 45;
                                        // AspectFill crops a non-square picture to fill the circle
                                        // rather than leaving empty bands.
                                        BorderColor = Color.White,
                                        BorderThickness = 1,
                                        HeightRequest = 45,
                                        WidthRequest = 45,
                                        Aspect = Aspect.AspectFill,
                                        HorizontalOptions = LayoutOptions.Center,
                                    }.Apply(img_ass=>{
                                        // Same pattern as the status label: the handler reads the
                                        // cell's context and refreshes the photo on every rebind.
                                        img_ass.BindingContextChanged += (sender, e) => {
                                            base.OnBindingContextChanged();
                                            if(BindingContext!=null){
                                                // The photo value is assigned through dynamic, so
                                                // its conversion to the Source property's type is
                                                // resolved at run time; a value with no such
                                                // conversion fails when the row is bound.
                                                img_ass.Source = ((dynamic)BindingContext).Associated.photo;
                                            }
                                        };
                                    }),

                                    new Label {
                                            HorizontalOptions = LayoutOptions.StartAndExpand,
                                            HorizontalTextAlignment = TextAlignment.Start,
                                            VerticalTextAlignment = TextAlignment.Center,

                                        }.Apply (i => {
                                            // The name label sits to the right of the photo and
                                            // takes the remaining width, aligned to the start.
                                            i.BindingContextChanged += (sender, e) => {
                                              base.OnBindingContextChanged();
                                              if(BindingContext!=null){
                                                    // Joins the first name and last name with one space;
                                                    // for example a name of "A" and a last name of "B"
                                                    // shows "A B".
                                                    i.Text = ((dynamic)BindingContext).Associated.name+" "+((dynamic)BindingContext).Associated.lastname;
                                              }  
                                            };
                                        }),
                                    }
                                },

                        new StackLayout
                            {
                                HorizontalOptions = LayoutOptions.FillAndExpand, 
                                VerticalOptions = LayoutOptions.FillAndExpand,
                                Orientation = StackOrientation.Horizontal,
                                BackgroundColor = Look.Colors.White, 
                                Padding= new Thickness(10),
                                Children = {
                                        
                                        new StackLayout{
                                            // Date box fixed at 70 wide; its grey background and
                                            // padding of 1 draw a one-unit border around the white
                                            // block inside it.
                                            WidthRequest = 70,
                                            HorizontalOptions = LayoutOptions.Start,
                                            VerticalOptions = LayoutOptions.CenterAndExpand,
                                            BackgroundColor = Color.FromHex ("#c7c7c7"),
                                            Padding = new Thickness (1),
                                            Children = {
                                                new StackLayout {
                                                    // White inner block, padded 15 on every side, that
                                                    // stacks the day above the month.
                                                    Orientation = StackOrientation.Vertical,
                                                    BackgroundColor = Look.Colors.White,
                                                    Padding = new Thickness (15,15,15,15),
                                                    Children = {
                                                        new Label {
                                                            // Day number, drawn large, bold and in the red from
                                                            // Look.Colors so it stands out from the month below
                                                            // it.
                                                            HorizontalTextAlignment = TextAlignment.Center,
                                                            VerticalTextAlignment = TextAlignment.Center,
                                                            TextColor = Look.Colors.LookRed,
                                                            FontAttributes = (FontAttributes.Bold),
                                                            FontSize = Device.GetNamedSize (NamedSize.Large, typeof(Label)),
                                                        }.Apply (i => {
                                                            // Refreshes the day on every context change from
                                                            // Historic.createDate.
                                                            i.BindingContextChanged += (sender, e) => {
                                                                base.OnBindingContextChanged();
                                                                if(BindingContext!=null){
                                                                // The day is formatted with no padding, so the 5th
                                                                // shows "5" and the 25th shows "25".
                                                                i.Text = string.Format("{0}",((dynamic)BindingContext).Historic.createDate.Day);
                                                                }

                                                            };
                                                        }),
                                                        new Label {
                                                            HorizontalTextAlignment = TextAlignment.Center,
                                                            VerticalTextAlignment = TextAlignment.Center,
                                                            Text = "Dic"
                                                        }.Apply (i => {
                                                            // The month label starts as "Dic" before any row is
                                                            // bound; the handler below replaces it with an
                                                            // upper-case abbreviation.
                                                            i.BindingContextChanged += (sender, e) => {
                                                                base.OnBindingContextChanged();
                                                                if(BindingContext!=null){
                                                                    // Months are matched by number, 1 to 12; a Month
                                                                    // outside that range hits no case and leaves the
                                                                    // previous text.
                                                                    switch(((dynamic)BindingContext).Historic.createDate.Month){
                                                                        // Abbreviations are Spanish and upper case, so for
                                                                        // example a month of 8 shows "AGO" and a month of 1
                                                                        // shows "ENE".
                                                                        case 1:  i.Text="ENE";         break;
                                                                        case 2:  i.Text="FEB";         break;
                                                                        case 3:  i.Text="MAR";         break;
                                                                        case 4:  i.Text="ABR";         break;
                                                                        case 5:  i.Text="MAY";         break;
                                                                        case 6:  i.Text="JUN";          break;
                                                                        case 7:  i.Text="JUL";          break;
                                                                        case 8:  i.Text="AGO";          break;
                                                                        case 9:  i.Text="SEP";          break;
                                                                        case 10: i.Text="OCT";          break;
                                                                        case 11: i.Text="NOV";          break;
                                                                        case 12: i.Text="DIC";          break;
                                                                    }
                                                                }
                                                            };
                                                        }),
                                                }
                                            }
                                        },
                                }, 

                                new StackLayout {
                                    HorizontalOptions = LayoutOptions.Start,
                                    VerticalOptions = LayoutOptions.CenterAndExpand, 
                                    Padding = new Thickness (1),

                                    Children = {
                                            new StackLayout {
                                                // Service number block, placed to the right of the
                                                // date box with the same 15 padding.
                                                Orientation = StackOrientation.Vertical,
                                                BackgroundColor = Look.Colors.White,
                                                Padding = new Thickness (15,15,15,15),
                                                Children = {
                                                    new Label {
                                                        // Fixed caption above the number; it never changes
                                                        // with the row.
                                                        HorizontalTextAlignment = TextAlignment.Start,
                                                        VerticalTextAlignment = TextAlignment.Start,
                                                        Text = "Servicio No.",
                                                        TextColor = Look.Colors.LookRed,
                                                        FontAttributes = (FontAttributes.Bold),
                                                        LineBreakMode = LineBreakMode.MiddleTruncation

                                                    },
                                                    new Label {
                                                    HorizontalTextAlignment = TextAlignment.Start,
                                                    VerticalTextAlignment = TextAlignment.Start,
                                                    LineBreakMode = LineBreakMode.MiddleTruncation,
                                                    }.Apply(i=>{i.SetBinding(Label.TextProperty, "noService");
                                                            // The binding just above looks for noService on the
                                                            // row object itself, while this handler writes
                                                            // Historic.noService; both set the same Text
                                                            // property.
                                                            i.BindingContextChanged += (sender, e) => {
                                                                base.OnBindingContextChanged();
                                                                if(BindingContext!=null){
                                                                    // Formats the number through "{0}", so any value
                                                                    // type is shown with its default string form; for
                                                                    // example 1532 becomes "1532".
                                                                    i.Text = string.Format("{0}",((dynamic)BindingContext).Historic.noService);
                                                               }
                                                            };
                                                        }),

                                                    }
                                                }
                                            },

                                        },

                        new StackLayout{
                                   HorizontalOptions = LayoutOptions.FillAndExpand,
                                   VerticalOptions = LayoutOptions.CenterAndExpand,
                                   Padding = new Thickness (1),
                                   Children = {
                                        new StackLayout {
                                            // Right-hand block, pushed to the end of the details
                                            // row, that stacks the service photos above the price
                                            // total.
                                            HorizontalOptions = LayoutOptions.End,
                                            Orientation = StackOrientation.Vertical,
                                            BackgroundColor = Look.Colors.White,
                                            Padding = new Thickness (15,15,15,15),
                                            Children = {
                                                new StackLayout {
                                                    // Spacing 0 keeps the photos touching, so the strip
                                                    // stays narrow: two at 40 make it 80 wide, three at
                                                    // 30 make 90, four at 20 make 80, and one at 45
                                                    // makes 45.
                                                    HorizontalOptions = LayoutOptions.EndAndExpand,
                                                    Orientation = StackOrientation.Horizontal,
                                                    Spacing = 0,
                                                }.Apply(Sl_Wrap_Images =>{
         
                                                    // Images are added to this layout on every context
                                                    // change, after the images of the row bound before
                                                    // are taken off.
                                                    Sl_Wrap_Images.BindingContextChanged += (sender, e) => {
                                                        // As in the other handlers, base resolves to
                                                        // ViewCell, so this runs the cell's inherited
                                                        // method.
                                                        base.OnBindingContextChanged();
                                                        if(BindingContext!=null){
                                                            // Clearing first matters because images are added
                                                            // fresh each time; without it a rebound cell would
                                                            // keep the previous row's photos and append the new
                                                            // ones after them.
                                                            Sl_Wrap_Images.Children.Clear();

                                                            // Entries with a count above 1 take this branch and
                                                            // get one image per entry, shrinking as the count
                                                            // grows: 2 at 40, 3 at 30, 4 at 20. A count above 4
                                                            // shows the first four, as a count of 4 does.
                                                            if(((dynamic)BindingContext).ServiceHistoric.Count>1){

                                                                // The outer test reads Count through dynamic, but
                                                                // this and the later tests cast ServiceHistoric to a
                                                                // List of ServiceHistoric; a list of any other type
                                                                // passes the outer test yet throws an invalid cast
                                                                // here.
                                                                if(((System.Collections.Generic.List<ServiceHistoric>)((dynamic)BindingContext).ServiceHistoric).Count==1){
                                                                        
                                                                    Sl_Wrap_Images.Children.Add(new CircleImage{
                                                                        BorderColor = Color.White,
                                                                        BorderThickness = 1,
                                                                        HeightRequest = 45,
                                                                        WidthRequest = 45,
                                                                        Aspect = Aspect.AspectFill,
                                                                        HorizontalOptions = LayoutOptions.Center,
                                                                        Source = ((System.Collections.Generic.List<ServiceHistoric>)((dynamic)BindingContext).ServiceHistoric)[0].photo,
                                                                    });

                                                                }else if(((System.Collections.Generic.List<ServiceHistoric>)((dynamic)BindingContext).ServiceHistoric).Count==2){

                                                                    // Photos are added in list order, so entry 0 is
                                                                    // leftmost and each following entry sits to its
                                                                    // right.
                                                                    Sl_Wrap_Images.Children.Add(new CircleImage{
                                                                        BorderColor = Color.White,
                                                                        BorderThickness = 1,
                                                                        HeightRequest = 40,
                                                                        WidthRequest = 40,
                                                                        Aspect = Aspect.AspectFill,
                                                                        HorizontalOptions = LayoutOptions.Center,
                                                                        Source = ((System.Collections.Generic.List<ServiceHistoric>)((dynamic)BindingContext).ServiceHistoric)[0].photo,
                                                                    });
                                                                    Sl_Wrap_Images.Children.Add(new CircleImage{
                                                                        BorderColor = Color.White,
                                                                        BorderThickness = 1,
                                                                        HeightRequest = 40,
                                                                        WidthRequest = 40,
                                                                        Aspect = Aspect.AspectFill,
                                                                        HorizontalOptions = LayoutOptions.Center,
                                                                        Source = ((System.Collections.Generic.List<ServiceHistoric>)((dynamic)BindingContext).ServiceHistoric)[1].photo,
                                                                    });

                                                                }else if(((System.Collections.Generic.List<ServiceHistoric>)((dynamic)BindingContext).ServiceHistoric).Count==3){

                                                                    // With three entries, each photo is taken by index
                                                                    // 0, 1 and 2, so the list must hold at least that
                                                                    // many, which the count check guarantees.
                                                                    Sl_Wrap_Images.Children.Add(new CircleImage{
                                                                        BorderColor = Color.White,
                                                                        BorderThickness = 1,
                                                                        HeightRequest = 30,
                                                                        WidthRequest = 30,
                                                                        Aspect = Aspect.AspectFill,
                                                                        HorizontalOptions = LayoutOptions.Center,
                                                                        Source = ((System.Collections.Generic.List<ServiceHistoric>)((dynamic)BindingContext).ServiceHistoric)[0].photo,
                                                                    });
                                                                    Sl_Wrap_Images.Children.Add(new CircleImage{
                                                                        BorderColor = Color.White,
                                                                        BorderThickness = 1,
                                                                        HeightRequest = 30,
                                                                        WidthRequest = 30,
                                                                        Aspect = Aspect.AspectFill,
                                                                        HorizontalOptions = LayoutOptions.Center,
                                                                        Source = ((System.Collections.Generic.List<ServiceHistoric>)((dynamic)BindingContext).ServiceHistoric)[1].photo,
                                                                    });
                                                                    Sl_Wrap_Images.Children.Add(new CircleImage{
                                                                        BorderColor = Color.White,
                                                                        BorderThickness = 1,
                                                                        HeightRequest = 30,
                                                                        WidthRequest = 30,
                                                                        Aspect = Aspect.AspectFill,
                                                                        HorizontalOptions = LayoutOptions.Center,
                                                                        Source = ((System.Collections.Generic.List<ServiceHistoric>)((dynamic)BindingContext).ServiceHistoric)[2].photo,
                                                                    });

                                                                }else if(((System.Collections.Generic.List<ServiceHistoric>)((dynamic)BindingContext).ServiceHistoric).Count>=4){

                                                                    // The last test is "at least 4", so for example a
                                                                    // list of six entries still shows only indices 0 to
                                                                    // 3; entries 4 and 5 are counted in the total below
                                                                    // but have no photo.
                                                                    Sl_Wrap_Images.Children.Add(new CircleImage{
                                                                        BorderColor = Color.White,
                                                                        BorderThickness = 1,
                                                                        HeightRequest = 20,
                                                                        WidthRequest = 20,
                                                                        Aspect = Aspect.AspectFill,
                                                                        HorizontalOptions = LayoutOptions.Center,
                                                                        Source = ((System.Collections.Generic.List<ServiceHistoric>)((dynamic)BindingContext).ServiceHistoric)[0].photo,                                                            
                                                                    });
                                                                    Sl_Wrap_Images.Children.Add(new CircleImage{
                                                                        BorderColor = Color.White,
                                                                        BorderThickness = 1,
                                                                        HeightRequest = 20,
                                                                        WidthRequest = 20,
                                                                        Aspect = Aspect.AspectFill,
                                                                        HorizontalOptions = LayoutOptions.Center,
                                                                        Source = ((System.Collections.Generic.List<ServiceHistoric>)((dynamic)BindingContext).ServiceHistoric)[1].photo,                                                            
                                                                    });

                                                                    Sl_Wrap_Images.Children.Add(new CircleImage{
                                                                        BorderColor = Color.White,
                                                                        BorderThickness = 1,
                                                                        HeightRequest = 20,
                                                                        WidthRequest = 20,
                                                                        Aspect = Aspect.AspectFill,
                                                                        HorizontalOptions = LayoutOptions.Center,
                                                                        Source = ((System.Collections.Generic.List<ServiceHistoric>)((dynamic)BindingContext).ServiceHistoric)[2].photo,                                                            
                                                                    });
                                                                    Sl_Wrap_Images.Children.Add(new CircleImage{
                                                                        BorderColor = Color.White,
                                                                        BorderThickness = 1,
                                                                        HeightRequest = 20,
                                                                        WidthRequest = 20,
                                                                        Aspect = Aspect.AspectFill,
                                                                        HorizontalOptions = LayoutOptions.Center,
                                                                        Source = ((System.Collections.Generic.List<ServiceHistoric>)((dynamic)BindingContext).ServiceHistoric)[3].photo,                                                            
                                                                    });
                                                                }

                                                            }else if(((dynamic)BindingContext).ServiceHistoric.Count==1){

                                                                // A count of 1 lands here, and its entry is read.
                                                                // An empty list shows no image.
                                                                var services=((System.Collections.Generic.List<ServiceHistoric>)((dynamic)BindingContext).ServiceHistoric);
                                                                // The single photo uses 45, the same size as the
                                                                // associated person's photo, so a one-service row
                                                                // matches the avatar above it.
                                                                Sl_Wrap_Images.Children.Add(new CircleImage{
                                                                    BorderColor = Color.White,
                                                                    BorderThickness = 1,
                                                                    HeightRequest = 45,
                                                                    WidthRequest = 45,
                                                                    Aspect = Aspect.AspectFill,
                                                                    HorizontalOptions = LayoutOptions.Center,
                                                                    Source = services[0].photo,
                                                                }); 

                                                            }
                                                        }
                                                    };
                                                }),
                                                new Label {
                                                    HorizontalTextAlignment = TextAlignment.End,
                                                    VerticalTextAlignment = TextAlignment.Center,
                                                    Text = "$ 000"
                                                }.Apply (i => {
                                                    // The total is recomputed from the list on every
                                                    // context change, so it never carries over from a
                                                    // previous row.
                                                    i.BindingContextChanged += (sender, e) => {
                                                       base.OnBindingContextChanged();
                                                       if(BindingContext!=null){
                                                            // The decimal starts at 0.0M, with one decimal
                                                            // place, which shapes the printed result: an empty
                                                            // list shows "$ 0.0".
                                                            var totalC=0.0M;
                                                            // Each entry's price is added through dynamic, so
                                                            // the addition is resolved at run time against each
                                                            // price's actual type; a price that cannot be added
                                                            // to a decimal fails when the row is bound.
                                                            foreach(dynamic _item in ((dynamic)BindingContext).ServiceHistoric){
                                                                // Decimal addition keeps the larger number of
                                                                // decimal places, so prices 120 and 80.5 give 0.0,
                                                                // then 120.0, then 200.5.
                                                                totalC+=_item.price;
                                                            }
                                                            // The amount is formatted with the current culture's
                                                            // decimal separator after a dollar sign and a space;
                                                            // for example a total of 200.5 shows "$ 200.5".
                                                            i.Text = string.Format("$ {0}",totalC);
                                                        }
                                                    };
                                                }),
                                            }
                                        },
                                    }
                                },
                            }
                        },
                            }
                        },
                    }
                };
            
			}
	

		}
	}
}
