/*
 * Shows a list of salon services, one bordered card per item, built from a row template that the
 * list instantiates for each bound item. The list only sets that template, and each card's labels
 * read fields from the item the card is bound to. Name, salon and description come from plain
 * property bindings by name, while time and price text are rebuilt in handlers each time the
 * card's binding context changes. A check mark on each card is shown or hidden by tapping, and
 * that state lives only in the card.
 */
using System;
using Xamarin.Forms;

namespace MeldeTia
{
    /// <summary>
    /// A list view whose rows are all drawn with the nested card cell, so callers only need to
    /// supply ItemsSource.
    /// </summary>
    public class LV_SalonServices : ListView
    {
        public LV_SalonServices()
        {
            // Passing the cell type rather than an instance lets the list create a fresh cell for
            // each row it displays.
            var template = new DataTemplate(typeof(CustomCellLook));

            ItemTemplate = template;
        }

        /// <summary>
        /// Builds the visual tree of one row card; items are read by property name, so any bound
        /// object must expose name, nameSalon, price, description and executionTime.
        /// </summary>
        public class CustomCellLook : ViewCell
        {
            public CustomCellLook()
            {
                // Service
                Label Lbl_Name = new Label
                {
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    HorizontalTextAlignment = TextAlignment.Start,
                    VerticalTextAlignment = TextAlignment.Center,
                };
                // A string path binding fails quietly if the item has no "name" member, leaving
                // the label empty instead of throwing.
                Lbl_Name.SetBinding(Label.TextProperty, "name");

                // Execution time
                Label Lbl_Time = new Label
                {
                    HorizontalOptions = LayoutOptions.EndAndExpand,
                    HorizontalTextAlignment = TextAlignment.End,
                    VerticalTextAlignment = TextAlignment.Center,
                    TextColor = Color.Gray,
                };
                // The handler fires on the label, but BindingContext inside the lambda is the
                // cell's own context, captured through the enclosing constructor.
                Lbl_Time.BindingContextChanged += (sender, i) =>
                {
                    // Calls the cell's own binding-context hook before reading the item.
                    OnBindingContextChanged();

                    // With dynamic, executionTime is looked up at run time, so an item without
                    // that member throws when this line's result is used rather than failing at
                    // compile time.
                    dynamic job = BindingContext;
                    // Skips the text update while the cell has no item, for example before it is
                    // bound.
                    if (job != null)
                    {
                        // For executionTime 45 this yields "45 mins"; the value is concatenated as
                        // is, with no rounding or unit conversion.
                        Lbl_Time.Text = job.executionTime + " mins";
                    }
                };

                // Salon info
                Label Lbl_Salon = new Label
                {
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    HorizontalTextAlignment = TextAlignment.Start,
                    VerticalTextAlignment = TextAlignment.Center,
                    TextColor = Color.Gray
                };
                // Shown under the price row in gray, as secondary text.
                Lbl_Salon.SetBinding(Label.TextProperty, "nameSalon");

                // Price
                Label Lbl_Price = new Label
                {
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    HorizontalTextAlignment = TextAlignment.Start,
                    VerticalTextAlignment = TextAlignment.Center,
                };
                // The plain binding gives the raw price, and the handler below writes a formatted
                // text over it whenever the context changes.
                Lbl_Price.SetBinding(Label.TextProperty, "price");

                // Same pattern as the time label: this reads the cell's item, not anything
                // specific to the price label.
                Lbl_Price.BindingContextChanged += (sender, i) =>
                {
                    OnBindingContextChanged();

                    dynamic job = BindingContext;
                    if (job != null)
                    {
                        // For price 25 the label reads "$ 25"; the value is inserted with its
                        // default string form, so 25.5 becomes "$ 25.5" with no fixed decimals.
                        Lbl_Price.Text = string.Format("$ {0}", job.price);
                    }
                };

                // Check mark placed to the right of the price, hidden until the card is tapped.
                Label Lbl_Selected = new Label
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

                // Tapping flips the mark's visibility; the choice is kept only on this label and
                // is not written back to the bound item.
                this.Tapped += (object sender, EventArgs args) => {
                    // Each tap alternates the state: hidden becomes shown, shown becomes hidden.
                    if (!Lbl_Selected.IsVisible)
                    {
                        Lbl_Selected.IsVisible = true;
                    }
                    else
                    {
                        Lbl_Selected.IsVisible = false;
                    }
                };

                // Description
                Label Lbl_Description = new Label
                {
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    HorizontalTextAlignment = TextAlignment.Start,
                    VerticalTextAlignment = TextAlignment.Center,
                    FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label)),
                };
                // Smaller font keeps the description visually below the title and price.
                Lbl_Description.SetBinding(Label.TextProperty, "description");

                // Bottom padding of 15 leaves a gap between consecutive cards in the list.
                StackLayout mainSL = new StackLayout
                {
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    Padding = new Thickness(0, 0, 0, 15),
                    Children =
                    {
                        new StackLayout
                        {
                            // A gray background with 1 unit of padding around a white child leaves
                            // a 1-unit gray border around the whole card.
                            HorizontalOptions = LayoutOptions.FillAndExpand,
                            VerticalOptions = LayoutOptions.FillAndExpand,
                            Orientation = StackOrientation.Vertical,
                            BackgroundColor = Color.FromHex("#c7c7c7"),
                            Padding = new Thickness(1),
                            Children =
                            {
                                new StackLayout
                                {
                                    // White fill inside the border; the sections below stack
                                    // vertically on it.
                                    HorizontalOptions = LayoutOptions.FillAndExpand,
                                    VerticalOptions = LayoutOptions.FillAndExpand,
                                    Orientation = StackOrientation.Vertical,
                                    BackgroundColor = Look.Colors.White,

                                    Children =
                                    {
                                        new StackLayout
                                        {
                                            // A gray layout with only bottom padding of 1 draws a
                                            // thin divider line under the header row.
                                            HorizontalOptions = LayoutOptions.FillAndExpand,
                                            Orientation = StackOrientation.Vertical,
                                            BackgroundColor = Color.FromHex("#c7c7c7"),
                                            Padding = new Thickness(0,0,0,1),
                                            Children =
                                            {
                                                // Service
                                                new StackLayout
                                                {
                                                    // Header row: the name fills the left, and the clock
                                                    // icon with the time is pushed to the right end.
                                                    HorizontalOptions = LayoutOptions.FillAndExpand,
                                                    Orientation = StackOrientation.Horizontal,
                                                    BackgroundColor = Look.Colors.White,
                                                    Padding = new Thickness(10),
                                                    Children =
                                                    {
                                                        Lbl_Name,

                                                        // Execution time
                                                        new StackLayout
                                                        {
                                                            HorizontalOptions = LayoutOptions.EndAndExpand,
                                                            Orientation = StackOrientation.Horizontal,
                                                            Children =
                                                            {
                                                                new Image
                                                                {
                                                                    // Loaded from an embedded resource, so the resource
                                                                    // name must match the assembly's embedded path
                                                                    // exactly, or the icon is blank.
                                                                    Source = ImageSource.FromResource("MeldeTia.Images.ico_gl_cell_clock.png"),
                                                                    WidthRequest = 20,
                                                                    HeightRequest = 20
                                                                },
                                                                Lbl_Time
                                                            }
                                                        }
                                                    }
                                                }
                                            }
                                        },

                                        // Salon info
                                        new StackLayout
                                        {
                                            HorizontalOptions = LayoutOptions.FillAndExpand,
                                            Orientation = StackOrientation.Vertical,
                                            BackgroundColor = Look.Colors.White,
                                            Padding = new Thickness(10),
                                            Children =
                                            {
                                                // Price
                                                new StackLayout
                                                {
                                                    // Price on the left and check mark on the same line,
                                                    // so the mark shows beside the price.
                                                    HorizontalOptions = LayoutOptions.FillAndExpand,
                                                    Orientation = StackOrientation.Horizontal,

                                                    Children =
                                                    {
                                                        Lbl_Price,
                                                        Lbl_Selected
                                                    }
                                                },
                                                Lbl_Salon
                                            }
                                        },

                                        // Description
                                        new StackLayout
                                        {
                                            HorizontalOptions = LayoutOptions.FillAndExpand,
                                            Orientation = StackOrientation.Vertical,
                                            BackgroundColor = Look.Colors.White,
                                            Padding = new Thickness(10, 0, 10, 10),
                                            Children =
                                            {
                                                Lbl_Description
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                };

                // The whole nested layout becomes the cell's content, so the row height follows
                // the height of this tree.
                View = mainSL;
            }
        }
    }
}
