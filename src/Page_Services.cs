/*
 * Builds a screen with a top banner, a list of services and a tappable bottom bar, all stacked
 * inside SL_Root, which a RelativeLayout stretches over the whole page. The constructor sets a
 * VM_Services instance, created from the page's Navigation, as the binding context. The bindings
 * in BuildScreen name only property paths, so they resolve against that context once the controls
 * join the page's element tree. The list's items and selection bind two-way to Source_ListServices
 * and SelectedService, and the bottom bar's tap runs Command_ServiceRequest.
 */
using Xamarin.Forms;

namespace MeldeTia
{
    /// <summary>
    /// Page whose only field is the vertical stack that BuildScreen fills and the constructor
    /// places as the page's content.
    /// </summary>
    public class Page_Services : ContentPage
    {
        //*************************************************************************************************************************************
        //***** Controles
        //*************************************************************************************************************************************
        StackLayout SL_Root;

        //*************************************************************************************************************************************
        //***** Metodos Constructores
        //*************************************************************************************************************************************

        public Page_Services()
        {
            this.Title = "MELDETIA";

            RelativeLayout MainRelative = new RelativeLayout();

            this.SL_Root = new StackLayout { HorizontalOptions = LayoutOptions.FillAndExpand, VerticalOptions = LayoutOptions.FillAndExpand, Orientation = StackOrientation.Vertical };

            // None of the SetBinding calls in BuildScreen give an explicit source, so
            // Source_ListServices, SelectedService and Command_ServiceRequest are looked up on
            // this object once the controls are attached under the page.
            this.BindingContext = new VM_Services(this.Navigation);
            
            BuildScreen(this.SL_Root);


            // The constraints pin SL_Root at x 0 and y 0, with the parent's current width and
            // height, so it always covers the full layout; a 360 by 640 parent gives SL_Root 360
            // by 640.
            MainRelative.Children.Add(this.SL_Root,

                                        Constraint.Constant(0),
                                        Constraint.Constant(0),
                                        Constraint.RelativeToParent((Parent) =>
                                        {
                                            return Parent.Width;
                                        }),
                                        Constraint.RelativeToParent((Parent) =>
                                        {
                                            return Parent.Height;
                                        })
                                    );

            this.Content = MainRelative;

        }

        //*************************************************************************************************************************************
        //***** Metodo BuildScreen
        //*************************************************************************************************************************************

        void BuildScreen(StackLayout root)
        {


            //*********************************************
            //Usuario buscando
            StackLayout Sl_UserLooking = new StackLayout()
            {
                VerticalOptions = LayoutOptions.Start,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Orientation = StackOrientation.Vertical,
                BackgroundColor = Look.Colors.Danger,
                Padding = new Thickness(5)

            };

            //lbl
            Label label_UserLooking = new Label()
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Text = "SOLICITE EL TIPO DE SERVICIO",
                FontSize = Device.GetNamedSize(NamedSize.Default, typeof(Label)),
                HorizontalTextAlignment = TextAlignment.Center,
                VerticalTextAlignment = TextAlignment.Center,
                LineBreakMode = LineBreakMode.TailTruncation,
                FontAttributes = FontAttributes.Bold,
                TextColor = Look.Colors.White
            };


            Sl_UserLooking.Children.Add(label_UserLooking);


            // The padding insets the list 20 units from the left and right edges, with no top or
            // bottom inset.
            StackLayout SL_List = new StackLayout()
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Padding = new Thickness(20, 0, 20, 0)
            };

            LV_SalonServices Lv_Services = new LV_SalonServices()
            {
                BackgroundColor = Color.Transparent,
                SeparatorColor = Color.Transparent,
                RowHeight = 110,

            };

            //SetBinding
            Lv_Services.SetBinding(LV_SalonServices.ItemsSourceProperty, "Source_ListServices", BindingMode.TwoWay);
            // Because this binding is two-way, a tap writes the tapped item into SelectedService
            // before the ItemSelected handler below runs.
            Lv_Services.SetBinding(LV_SalonServices.SelectedItemProperty, "SelectedService", BindingMode.TwoWay);


            // Setting SelectedItem back to null clears the highlight, and through the two-way
            // binding it also pushes null into SelectedService. That change raises ItemSelected
            // again, this time with a null item.
            Lv_Services.ItemSelected += (sender, e) =>
            {
                // This null check stops that second event, so clearing the selection does not
                // recurse and a null value is never treated as a choice.
                if (e.SelectedItem == null) return;
                ((ListView)sender).SelectedItem = null; //De-select
            };

            SL_List.Children.Add(Lv_Services);

            TapGestureRecognizer TGR_Solicitar = new TapGestureRecognizer();
            // The recognizer is placed on the whole SL_Buscar bar rather than on its label, and
            // its command comes from the binding context.
            TGR_Solicitar.SetBinding(TapGestureRecognizer.CommandProperty, "Command_ServiceRequest");


            StackLayout SL_Buscar = new StackLayout()
            {
                VerticalOptions = LayoutOptions.End,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Orientation = StackOrientation.Vertical,
                BackgroundColor = Look.Colors.Danger,
                Padding = new Thickness(10),
                GestureRecognizers = { TGR_Solicitar }

            };
            //lbl
            Label label_Buscar = new Label()
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Text = "SOLICITAR",
                FontSize = Device.GetNamedSize(NamedSize.Large, typeof(Label)),
                HorizontalTextAlignment = TextAlignment.Center,
                VerticalTextAlignment = TextAlignment.Center,
                LineBreakMode = LineBreakMode.TailTruncation,
                FontAttributes = FontAttributes.Bold,
                TextColor = Look.Colors.White
            };


            SL_Buscar.Children.Add(label_Buscar);





            // The order of these calls sets the vertical order on screen: the banner at the top,
            // the list in the middle and the request bar at the bottom.
            root.Children.Add(Sl_UserLooking);
            root.Children.Add(SL_List);
            root.Children.Add(SL_Buscar);

        }
    }
}
