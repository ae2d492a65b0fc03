/*
 * A Xamarin.Forms page that lists associates from its view model and, when opened with a service
 * request, lets the user pick one for that request. Each constructor stretches a vertical
 * StackLayout over a RelativeLayout, sets a VM_AsscoiatedSalon as the BindingContext and fills the
 * stack through BuildScreen. The list's rows come from the view model's Source_ListServices. A tap
 * only has an effect in request mode, and the list's selection is cleared each time the page
 * reappears.
 */
namespace MeldeTia
{
    using Xamarin.Forms;

    public class Page_AsscoiatedSalon : ContentPage
    {
        StackLayout SL_Root;
        double pageWidth = 0;
        double pageHeight = 0;

        LV_AssociatedSalon LAssociatedSalon;

        /// <summary>
        /// This is true only when the constructor gets a non-null ServiceRequest. It gates the
        /// ItemSelected handler, so the parameterless constructor gives a list where taps do
        /// nothing.
        /// </summary>
        bool isRequest = false;
        /// <summary>
        /// This is the request whose idAssociated is overwritten when a row is picked. It stays
        /// null outside request mode.
        /// </summary>
        ServiceRequest _itemSel;


        protected override void OnSizeAllocated(double width, double height)
        {

            base.OnSizeAllocated(width, height);

            this.pageWidth = width;
            this.pageHeight = height;



        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            if (LAssociatedSalon != null)
            {
                // Clearing the selection means a returning user sees no highlighted row and can
                // tap the same row again to fire ItemSelected.
                this.LAssociatedSalon.ClearValue(ListView.SelectedItemProperty);
            }
        }


        public Page_AsscoiatedSalon(ServiceRequest itemSel)
        {
            if (itemSel != null)
            {
                Title = "Selecciona un asociado";
                isRequest = true;
            }
            else
            {
                Title = "Asociados de Salon";
                isRequest = false;
            }

            _itemSel = itemSel;

            var rootLayoutView = new RelativeLayout();

            SL_Root = new StackLayout{ HorizontalOptions = LayoutOptions.FillAndExpand, VerticalOptions = LayoutOptions.FillAndExpand, Orientation = StackOrientation.Vertical };
            BindingContext = new VM_AsscoiatedSalon(Navigation);

            this.BuildScreen(SL_Root);


            // The zero x and y and the parent-relative width and height make SL_Root cover the
            // whole RelativeLayout, and these are recomputed whenever the parent resizes.
            rootLayoutView.Children.Add(SL_Root,
                                        Constraint.Constant(0),
                                        Constraint.Constant(0),
                                        Constraint.RelativeToParent((Parent) =>
            {
                return Parent.Width;
            }),
                                        Constraint.RelativeToParent((Parent) =>
            {
                return Parent.Height;
            }));


            Content = rootLayoutView;


        }

        /// <summary>
        /// This matches the other constructor with a null request. isRequest keeps its false
        /// default and _itemSel stays null.
        /// </summary>
        public Page_AsscoiatedSalon()
        {
            Title = "Asociados de Salon";

            var rootLayoutView = new RelativeLayout();

            SL_Root = new StackLayout { HorizontalOptions = LayoutOptions.FillAndExpand, VerticalOptions = LayoutOptions.FillAndExpand, Orientation = StackOrientation.Vertical };
            BindingContext = new VM_AsscoiatedSalon(Navigation);

            this.BuildScreen(SL_Root);


            rootLayoutView.Children.Add(SL_Root,
                                        Constraint.Constant(0),
                                        Constraint.Constant(0),
                                        Constraint.RelativeToParent((Parent) =>
            {
                return Parent.Width;
            }),
                                        Constraint.RelativeToParent((Parent) =>
            {
                return Parent.Height;
            }));


            Content = rootLayoutView;


        }




        private void BuildScreen(StackLayout root)
        {

            var rightSideRootArea = new StackLayout
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Padding = new Thickness(20, 20, 20, 20)
            };

            this.LAssociatedSalon = new LV_AssociatedSalon();

            LAssociatedSalon.SetBinding(ListView.ItemsSourceProperty, new Binding("Source_ListServices", BindingMode.TwoWay));
            this.LAssociatedSalon.BackgroundColor = Color.Transparent;
            this.LAssociatedSalon.SeparatorColor = Color.Transparent;
            this.LAssociatedSalon.RowHeight = 100;

            this.LAssociatedSalon.ItemSelected += (sender, e) =>
            {

                if (isRequest)
                {
                    // Setting SelectedItem to null below raises ItemSelected again with a null
                    // item, and this check turns that second event into a no-op.
                    if (e.SelectedItem != null)
                    {
                        // The cast assumes every bound item is an Associated. Any other item type
                        // throws an InvalidCastException here.
                        var selAssociated = (Associated)e.SelectedItem;
                        // The chosen associate's id is copied into the shared request before the
                        // view model receives it with the constant 2.
                        _itemSel.idAssociated = selAssociated.idAssociated;
                        ((ListView)sender).SelectedItem = null;

                        ((VM_AsscoiatedSalon)BindingContext).UpdateServiceselected(_itemSel, 2);


                    }
                }
            };



            rightSideRootArea.Children.Add(this.LAssociatedSalon);

            root.Children.Add(rightSideRootArea);
        }
    }
}
