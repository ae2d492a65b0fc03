/*
 * Defines a list view whose rows show a circular photo next to a full name, with every row built
 * from the same cell template. The photo binds directly to the item's photo property. The label
 * text is built in code from name and lastname whenever the cell's binding context changes.
 */
using Xamarin.Forms;
using ImageCircle.Forms.Plugin.Abstractions;

namespace MeldeTia
{
	public class LV_AssociatedSalon : ListView
	{
		public LV_AssociatedSalon()
		{
			// Each time the template is instantiated, a new CustomCellLook is built.
			var CustomCells = new DataTemplate(() =>
				   {
					   return new CustomCellLook();
				   });
			this.ItemTemplate = CustomCells;
		}

		public class CustomCellLook : ViewCell
		{
			public CustomCellLook()
			{
				var cellWrapper = new StackLayout
				{
					HorizontalOptions = LayoutOptions.FillAndExpand,
					Padding = new Thickness(0, 0, 0, 10)
				};

				var vWrapper = new StackLayout
				{
					HorizontalOptions = LayoutOptions.FillAndExpand,
					VerticalOptions = LayoutOptions.FillAndExpand,
					Orientation = StackOrientation.Vertical,
					BackgroundColor = Color.FromHex("#c7c7c7"),
					Padding = new Thickness(1)
				};

				var hWrapper = new StackLayout
				{
					HorizontalOptions = LayoutOptions.FillAndExpand,
					VerticalOptions = LayoutOptions.FillAndExpand,
					Orientation = StackOrientation.Horizontal,
					BackgroundColor = Look.Colors.White,
					Padding = new Thickness(20, 20, 20, 20)
				};

				//Top imagen
				var Img_Photo = new CircleImage
				{
					BorderColor = Xamarin.Forms.Color.White,
					BorderThickness = 1,
					HeightRequest = 45,
					WidthRequest = 45,
					Aspect = Aspect.AspectFill,
					HorizontalOptions = LayoutOptions.Center,
				};
				Img_Photo.SetBinding(Xamarin.Forms.Image.SourceProperty, "photo");

				var Lbl_Name = new Label()
				{
					HorizontalTextAlignment = TextAlignment.Start,
					VerticalTextAlignment = TextAlignment.Center
				};
				// BindingContext here belongs to the cell and is read as dynamic, so name and
				// lastname are looked up at runtime on whatever item the row shows. For name "Ana"
				// and lastname "Ruiz" the label reads "Ana Ruiz". A null context leaves the text
				// unchanged.
				Lbl_Name.BindingContextChanged += (sender, e) =>
				{
					base.OnBindingContextChanged();
					dynamic context = BindingContext;
					if (context != null)
					{
						Lbl_Name.Text = context.name + " " + context.lastname;
					}
				};

				// Nesting gives a 1-unit grey frame (vWrapper padding) around the white row, with 10
				// units of space below each row.
				hWrapper.Children.Add(Img_Photo);
				hWrapper.Children.Add(Lbl_Name);
				vWrapper.Children.Add(hWrapper);
				cellWrapper.Children.Add(vWrapper);
				View = cellWrapper;
			}
		}
	} 
}
