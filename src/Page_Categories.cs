/*
 * Page that lists categories by binding an LV_Categories to a VM_Categories view model. The
 * constructor sets BindingContext before BuildScreen runs, and the list inherits it through the
 * page, so its items follow Source_ListCategories and its selection is pushed to SelectedCategory.
 */
#region Usings
using Xamarin.Forms;
#endregion

namespace MeldeTia
{
    public class Page_Categories : ContentPage
    {
        #region Instance Variables
        StackLayout SL_Root;
        #endregion

        #region Constructors
        public Page_Categories()
        {
            Title = "Categorias";

            SL_Root = new StackLayout
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Spacing = 20,
                Padding = new Thickness(20),
                Orientation = StackOrientation.Vertical
            };

            BindingContext = new VM_Categories(Navigation);
            BuildScreen(SL_Root);
            Content = SL_Root;
        }
        #endregion

        #region Methods
        private void BuildScreen(StackLayout root) {
            StackLayout mainStack = new StackLayout
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                Padding = new Thickness(20, 30, 20, 0),
            };

            LV_Categories lvWithCustomCell = new LV_Categories();

            lvWithCustomCell.SetBinding(ListView.ItemsSourceProperty, new Binding("Source_ListCategories", BindingMode.TwoWay));
            lvWithCustomCell.SetBinding(ListView.SelectedItemProperty, new Binding("SelectedCategory", BindingMode.TwoWay));
            
            lvWithCustomCell.BackgroundColor = Color.Transparent;
            lvWithCustomCell.SeparatorColor = Color.Transparent;
            // Every row gets this fixed height of 70 because HasUnevenRows is not set.
            lvWithCustomCell.RowHeight = 70;

            // Clearing the selection right after it is set lets the same row be tapped again;
            // through the two-way binding SelectedCategory receives the item, then null, and the
            // event raised for null returns early so the clearing does not repeat.
            lvWithCustomCell.ItemSelected += (sender, e) => {
                if (e.SelectedItem == null)
                {
                    return;
                }

                ((ListView)sender).SelectedItem = null;
            };

            mainStack.Children.Add(lvWithCustomCell);
            root.Children.Add(mainStack);
        }
        #endregion
    }
}
