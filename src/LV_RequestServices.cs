/*
 * Defines a list view whose rows each show one bold, word-wrapped label bound to the item's name
 * property. Two plain data classes sit alongside it. ServiceRequest holds ids, customer
 * coordinates, a cost, a services string and an approximate time. ReqService carries just a name.
 */
using Xamarin.Forms;

namespace MeldeTia
{
	public class ServiceRequest
	{
		public ServiceRequest()
		{
		}

		public int idCustom { get; set; }

		public int idAssociated { get; set; }

		public int idSalon { get; set; }

		public int idTransaction { get; set; }

		public decimal latitudeC { get; set; }

		public decimal longitudeC { get; set; }

		public decimal cost { get; set; }

		public string services { get; set;}
		public int timeAprox { get; set; }
	}

	/// <summary>
	/// LV sevicios.
	/// </summary>
	public class LV_RequestServices : ListView
	{
		public LV_RequestServices()
		{
			var CustomCells = new DataTemplate(() =>
				   {
					   return new CustomServCell();
				   });
			this.ItemTemplate = CustomCells;
		}

		public class CustomServCell : ViewCell
		{
			public CustomServCell()
			{
				// The 15-unit side padding keeps the text away from the row edges.
				var sl = new StackLayout
				{
					HorizontalOptions = LayoutOptions.FillAndExpand,
					VerticalOptions = LayoutOptions.FillAndExpand,
					Padding = new Thickness(15, 0, 15, 0)
				};

				var Lbl_Day = new Label
				{
					VerticalOptions = LayoutOptions.CenterAndExpand,
					HorizontalOptions = LayoutOptions.FillAndExpand,
					FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label)),
					HorizontalTextAlignment = TextAlignment.Start,
					VerticalTextAlignment = TextAlignment.Center,
					LineBreakMode = LineBreakMode.WordWrap,
					FontAttributes = FontAttributes.Bold
				};
				// Binding by the name path fits items such as ReqService; an item with no name
				// property leaves the label empty.
				Lbl_Day.SetBinding(Xamarin.Forms.Label.TextProperty, "name");

				sl.Children.Add(Lbl_Day);

				View = sl;
			}
		}
	}


	public class ReqService
	{
		public ReqService()
		{
			
		}
		public string name { get; set; }
	}
}
