/*
 * ListView subclass that renders each bound item through CustomCell, a row holding one large, bold
 * label truncated at its tail. The label binds to a property named description on the row's item,
 * so items without that property show blank text.
 */
#region Usings
using Xamarin.Forms;
#endregion

namespace MeldeTia
{
    public class LV_Categories: ListView
    {
        #region Instance Variables
        #endregion

        #region Constructs
        public LV_Categories()
        {
            // A type-based template makes the list construct a new CustomCell for each row, with
            // that row's item as the cell's BindingContext.
            var dataTemplate = new DataTemplate(typeof(CustomCell)); 
            
            ItemTemplate = dataTemplate;
        }
        #endregion

        #region Methods
        #endregion

        #region Classes 
        public class CustomCell: ViewCell
        {
            #region Constructs
            public CustomCell()
            {
                var stackLayout = new StackLayout
                {
                    #region Initial Values
                    HorizontalOptions = LayoutOptions.StartAndExpand,
                    VerticalOptions = LayoutOptions.FillAndExpand
                    #endregion
                };

                Label categoryNameLabel = new Label
                {
                    #region Initial Values
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    FontSize = Device.GetNamedSize(NamedSize.Large, typeof(Label)),
                    HorizontalTextAlignment = TextAlignment.Start,
                    VerticalTextAlignment = TextAlignment.Center,
                    LineBreakMode = LineBreakMode.TailTruncation,
                    FontAttributes = FontAttributes.Bold
                    #endregion
                };
                // The path is resolved by name at runtime, so renaming Category.description
                // silently empties the label.
                categoryNameLabel.SetBinding(Label.TextProperty, "description");
                
                stackLayout.Children.Add(categoryNameLabel);

                View = stackLayout;
            }
            #endregion
        }
        #endregion
    }
}
