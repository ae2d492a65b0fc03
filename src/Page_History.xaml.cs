/*
 * Shows a "Historial" page with one list of past services, bound to a VM_History view model
 * through its Source_ListServices and Service_Selected properties. BuildScreen reads global user
 * state once, at construction, to pick either the salon-style list or the regular one. The other
 * list field stays null, so OnAppearing checks both before use. On each appearance the list
 * selection is cleared. A hidden 1x1 label, bound two-way to Text_WildCard, lets OnAppearing write
 * a value back to the view model when Globals.HISTFROMSERVICE is set.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MeldeTia
{
    public class Page_History : ContentPage
    {
        //############################################################
        #region DECLARATIONS
        //############################################################
        StackLayout SL_Root;

        double pageWidth;
        double pageHeight;


        /// <summary>
        /// BuildScreen creates exactly one of these two lists, so at any time one of them is null.
        /// </summary>
        LV_HistoryServices LServices;
        LV_HistoryServicesSalon LServicesSalon;

        /// <summary>
        /// Created only by the parameterless constructor; the other constructor leaves it null.
        /// </summary>
        Label WildCard;
        #endregion

        /// <summary>
        /// Keeps the most recent size the layout system gave the page; the base call keeps the
        /// framework's own size handling.
        /// </summary>
        protected override void OnSizeAllocated(double width, double height)
        {
            base.OnSizeAllocated(width, height);

            pageWidth = width;
            pageHeight = height;
        }
        protected override void OnAppearing()
        {
            base.OnAppearing();
            // Clearing the selected item removes the highlight left from the last tap, so tapping
            // the same row again counts as a new selection.
            if (LServices != null)
            {
                LServices.ClearValue(ListView.SelectedItemProperty);
            }
            if (LServicesSalon != null)
            {
                LServicesSalon.ClearValue(ListView.SelectedItemProperty);
            }
            // Read on every appearance, not only the first, so the flag can take effect after
            // returning from another page.
            if (Look.Globals.HISTFROMSERVICE == true)
            {
                if (WildCard != null)
                {
                    // Through the two-way binding, this string is pushed into the view model's
                    // Text_WildCard property.
                    WildCard.Text = "Refesh";
                }
            }

        }
        #region INITIALIZATION
        //############################################################
        public Page_History()
        {
            Title = "Historial";
            RelativeLayout mainRL = new RelativeLayout();

            SL_Root = new StackLayout()
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Orientation = StackOrientation.Vertical
            };
            // Set before BuildScreen so the list bindings created there resolve against this view
            // model.
            BindingContext = new VM_History(Navigation);
            BuildScreen(SL_Root);

            // At 1x1 the label takes almost no space; it exists to carry a binding rather than to
            // be read.
            WildCard = new Label
            {
                HeightRequest = 1,
                WidthRequest = 1,
            };
            WildCard.SetBinding(Label.TextProperty, new Binding("Text_WildCard", mode: BindingMode.TwoWay));

            SL_Root.Children.Add(WildCard);

            mainRL.Children.Add(SL_Root,
                Constraint.Constant(0),
                Constraint.Constant(0),
                Constraint.RelativeToParent((Parent) => { return Parent.Width; }),
                Constraint.RelativeToParent((Parent) => { return Parent.Height; }));

            Content = mainRL;
        }
        /// <summary>
        /// Passes true as the view model's second argument and builds no WildCard label, so for
        /// pages made this way OnAppearing's WildCard branch does nothing.
        /// </summary>
        public Page_History(bool navigate)
        {
            Title = "Historial";
            RelativeLayout mainRL = new RelativeLayout();

            SL_Root = new StackLayout()
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Orientation = StackOrientation.Vertical
            };
            BindingContext = new VM_History(Navigation, true);
            BuildScreen(SL_Root);

            mainRL.Children.Add(SL_Root,
                Constraint.Constant(0),
                Constraint.Constant(0),
                Constraint.RelativeToParent((Parent) => { return Parent.Width; }),
                Constraint.RelativeToParent((Parent) => { return Parent.Height; }));

            Content = mainRL;
        }
        private void BuildScreen(StackLayout root)
        {
            StackLayout SL_Servicios = new StackLayout()
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Padding = new Thickness(20, 20, 20, 20),
                VerticalOptions = LayoutOptions.FillAndExpand
            };

            // The salon list is used only when the user type is Peluquero and IDCUSTOMER is 0; any
            // other type, or a Peluquero with a non-zero IDCUSTOMER, gets the regular list.
            if (Look.Globals.USRTYPE == (int)Persistents.Type_User.Peluquero && Look.Globals.IDCUSTOMER == 0)
            {
                LServicesSalon = new LV_HistoryServicesSalon();
                LServicesSalon.SetBinding(ItemsView<Cell>.ItemsSourceProperty, new Binding("Source_ListServices", mode: BindingMode.TwoWay));
                LServicesSalon.SetBinding(ListView.SelectedItemProperty, new Binding("Service_Selected", mode: BindingMode.TwoWay));
                LServicesSalon.BackgroundColor = Color.Transparent;
                LServicesSalon.SeparatorColor = Color.Transparent;
                // Fixed row height for the salon cells, taller than the 175 used by the regular
                // list.
                LServicesSalon.RowHeight = 240;

                SL_Servicios.Children.Add(LServicesSalon);
            }
            else
            {
                LServices = new LV_HistoryServices();
                LServices.SetBinding(ItemsView<Cell>.ItemsSourceProperty, new Binding("Source_ListServices", mode: BindingMode.TwoWay));
                LServices.SetBinding(ListView.SelectedItemProperty, new Binding("Service_Selected", mode: BindingMode.TwoWay));
                LServices.BackgroundColor = Color.Transparent;
                LServices.SeparatorColor = Color.Transparent;
                LServices.RowHeight = 175;
                SL_Servicios.Children.Add(LServices);
            }
            root.Children.Add(SL_Servicios);

        }
        #endregion
    }
}
