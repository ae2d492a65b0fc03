/*
 * Defines a list view whose rows show each bound item as a card built entirely in code. The
 * constructor points the list's item template at the nested CustomCellLook cell, so each row it
 * creates builds the same view tree. Fixed text comes from bindings to the item's serviceName,
 * descCategory, priceTotal and description properties. Other text and colours are set by
 * BindingContextChanged handlers that read the item dynamically. Tapping a row toggles a checkmark
 * that exists only on that cell's view.
 */
using System;


using Xamarin.Forms;
using Xamarin.Forms.Maps;
using Xamarin.Forms.Xaml;
using System.Runtime.CompilerServices;

namespace MeldeTia
{
	public class LV_CategoryServices : ListView
	{
		/// <summary>
		/// The template is built from a type, not from a view instance, so the list can create a
		/// fresh CustomCellLook for each row it shows. No ItemsSource is set here.
		/// </summary>
		public LV_CategoryServices()
		{
			DataTemplate cellCategoryLookTemplate = new DataTemplate(typeof(CustomCellLook));

			this.ItemTemplate = cellCategoryLookTemplate;
		}


		/// <summary>
		/// Builds, from the outside in: cellWrapper, then the bordered vWrapper, then the white
		/// hWrapper holding four sections. The sections are the Free tag, the header with name and
		/// time, the price and description block, and the subtitle.
		/// </summary>
		public class CustomCellLook : ViewCell
		{
			public CustomCellLook()
			{

				// The 10-unit bottom padding leaves a gap between consecutive cards.
				StackLayout cellWrapper = new StackLayout
				{
					HorizontalOptions = LayoutOptions.FillAndExpand,
					Padding = new Thickness(0, 0, 0, 10),
				};

				// The gray background with 1-unit padding around the white hWrapper shows as a
				// 1-unit gray border around the card.
				StackLayout vWrapper = new StackLayout
				{
					HorizontalOptions = LayoutOptions.FillAndExpand, Orientation = StackOrientation.Vertical, BackgroundColor = Color.FromHex("#c7c7c7"),
					VerticalOptions = LayoutOptions.FillAndExpand, Padding = new Thickness(1)
				};

				StackLayout hWrapper = new StackLayout
				{
					HorizontalOptions = LayoutOptions.FillAndExpand, 
					VerticalOptions = LayoutOptions.FillAndExpand,
					Orientation = StackOrientation.Vertical,
					BackgroundColor = Look.Colors.White,
				};

				// The right padding of 10 keeps the Free tag off the card's right edge.
				StackLayout WrapBtn = new StackLayout
				{
					HorizontalOptions = LayoutOptions.FillAndExpand,
					Padding = new Thickness(0, 5, 10, 0),
				};



                var Lbl_Free = new Label()
                {
                    Text = "Free",
                    TextColor = Look.Colors.LookRed,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    HorizontalTextAlignment = TextAlignment.End,
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    VerticalTextAlignment = TextAlignment.Center,
                    FontSize = Device.GetNamedSize(NamedSize.Micro, typeof(Label)),
                };

				WrapBtn.Children.Add(Lbl_Free);

                // The handler reads the cell's BindingContext, which child views inherit, rather
                // than the sender. Because the item is dynamic, isFree is resolved at runtime, and
                // a missing member throws when the context is set. A null context leaves the
                // colour as it was.
                WrapBtn.BindingContextChanged += (object sender, EventArgs i) =>
                {
                    base.OnBindingContextChanged();
                    dynamic item = BindingContext;
					if (item != null)
                    {
                        // An isFree of 0 paints the label white on the white hWrapper, so "Free"
                        // cannot be seen. Any other value, such as 1, shows it in red.
                        if (item.isFree == 0)
                        {
							Lbl_Free.TextColor = Look.Colors.White;
						}
                        else
                        {
							Lbl_Free.TextColor = Look.Colors.LookRed;
						}
                    }

                };

                hWrapper.Children.Add(WrapBtn);

				// The gray background with only 1 unit of bottom padding draws a thin divider line
				// under the white header row.
				StackLayout header = new StackLayout
				{
					HorizontalOptions = LayoutOptions.FillAndExpand, Orientation = StackOrientation.Vertical, BackgroundColor = Color.FromHex("#c7c7c7"),
					Padding = new Thickness(0, 0, 0, 1)
				};

                StackLayout header_wrapper = new StackLayout
                {
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    Orientation = StackOrientation.Horizontal,
                    BackgroundColor = Look.Colors.White,
                    Padding = new Thickness(10, 10, 10, 10),
                };

                Label headerLabel = new Label
                {
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    HorizontalTextAlignment = TextAlignment.Start,
                    VerticalTextAlignment = TextAlignment.Center,
                };
                // The label's text follows the item's serviceName property through the binding.
                headerLabel.SetBinding(Label.TextProperty, "serviceName");

                // EndAndExpand pushes the clock and time group to the right end of the header row.
                StackLayout wrapperTime = new StackLayout
                {
                    HorizontalOptions = LayoutOptions.EndAndExpand,
                    Orientation = StackOrientation.Horizontal
                };

                Image iconClock = new Image
                {
                    Source = ImageSource.FromResource("MeldeTia.Images.ico_gl_cell_clock.png"),
                    WidthRequest = 20,
                    HeightRequest = 20
                };

                Label Lbl_Time = new Label
                {
                    HorizontalOptions = LayoutOptions.EndAndExpand,
                    HorizontalTextAlignment = TextAlignment.End,
                    VerticalTextAlignment = TextAlignment.Center,
                    TextColor = Color.Gray,

                };

                // The text is set once per context change, not bound. For example, an
                // estimatedTime of 15 gives "15 mins".
                Lbl_Time.BindingContextChanged += (object sender, EventArgs i) =>
                {
                    base.OnBindingContextChanged();
                    dynamic item = BindingContext;
                    if (item != null)
                    {
                        Lbl_Time.Text = item.estimatedTime + " mins";
                    }

                };
                header_wrapper.Children.Add(headerLabel);
                wrapperTime.Children.Add(iconClock);
                wrapperTime.Children.Add(Lbl_Time);
                header_wrapper.Children.Add(wrapperTime);
                header.Children.Add(header_wrapper);

                StackLayout descWrapper = new StackLayout
                {
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    Orientation = StackOrientation.Vertical,
                    BackgroundColor = Look.Colors.White,
                    Padding = new Thickness(10, 10, 10, 10),
                };

                Label descLabel = new Label
                {
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    HorizontalTextAlignment = TextAlignment.Start,
                    VerticalTextAlignment = TextAlignment.Center,
                    TextColor = Color.Gray,
                };
                // This label is added after the price row, so the descCategory text appears below
                // the price.
                descLabel.SetBinding(Label.TextProperty, "descCategory");


                StackLayout price_wrapper = new StackLayout
                {
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    Orientation = StackOrientation.Horizontal
                };

                var Lbl_Price = new Label()
                {
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    HorizontalTextAlignment = TextAlignment.Start,
                    VerticalTextAlignment = TextAlignment.Center,
                };
                // The binding supplies the raw priceTotal value. The handler below then replaces
                // it with a dollar-prefixed string.
                Lbl_Price.SetBinding(Label.TextProperty, "priceTotal");


                Lbl_Price.BindingContextChanged += (object sender, EventArgs i) =>
                {
                    base.OnBindingContextChanged();
                    dynamic item = BindingContext;
                    if (item != null)
                    {
                        // A priceTotal of 12.5 gives "$ 12.5". No rounding or number format is
                        // applied, so the value prints as its own ToString gives it.
                        Lbl_Price.Text = string.Format("$ {0}", item.priceTotal);

                    }
                };
                 

                price_wrapper.Children.Add(Lbl_Price);

                // The checkmark starts hidden and is shown only by the Tapped handler below.
                var Lbl_Selected = new Label()
                {
                    Text = "✔",
                    FontSize = Device.GetNamedSize(NamedSize.Default, typeof(Label)),
                    HorizontalTextAlignment = TextAlignment.End,
                    VerticalTextAlignment = TextAlignment.Center,
                    LineBreakMode = LineBreakMode.TailTruncation,
                    FontAttributes = FontAttributes.Bold,
                    TextColor = Look.Colors.LookRed,
                    IsVisible = false
                };
                price_wrapper.Children.Add(Lbl_Selected);
                
                // Each tap flips the checkmark, so two taps return it to hidden. The state lives
                // only on this view: the bound item is not updated, and a new binding context does
                // not reset it.
                this.Tapped += delegate             
                {
                    if (Lbl_Selected.IsVisible == false)
                    {
                        Lbl_Selected.IsVisible = true;
                    }
                    else
                    {
                        Lbl_Selected.IsVisible = false;
                    }
                };

                descWrapper.Children.Add(price_wrapper);
                descWrapper.Children.Add(descLabel);

                // The zero top padding lets the subtitle sit right under descWrapper, which
                // already has 10 units of bottom padding.
                StackLayout listInfo = new StackLayout
                {
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    Orientation = StackOrientation.Vertical,
                    BackgroundColor = Look.Colors.White,
                    Padding = new Thickness(10, 0, 10, 10),
                };

                Label subtitleLabel = new Label
                {
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    HorizontalTextAlignment = TextAlignment.Start,
                    VerticalTextAlignment = TextAlignment.Center,
                    FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label)),
                };
                // The subtitle is bound to description, which is a different property from the
                // descCategory shown above it.
                subtitleLabel.SetBinding(Label.TextProperty, "description");

                listInfo.Children.Add(subtitleLabel);

                // The order of children sets the card's layout from top to bottom: Free tag,
                // header, price and description, then subtitle.
                hWrapper.Children.Add(header);
                hWrapper.Children.Add(descWrapper);
                hWrapper.Children.Add(listInfo);
				vWrapper.Children.Add(hWrapper);
                cellWrapper.Children.Add(vWrapper);

                // The outermost layout becomes the cell's content, and it must be set before the
                // cell is displayed.
                View = cellWrapper;
            }
                
        
        }
    

    }

}
