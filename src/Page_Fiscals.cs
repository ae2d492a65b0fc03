/*
 * Builds the tax-data form in code and binds it to a new VM_Fiscals, set as the page's
 * BindingContext and inherited by every field and the button. Seven LineEntry fields write their
 * text to the view model by property name, with the interior and exterior numbers sharing one row.
 * The Guardar Datos button runs that view model's Command_UpdateUserInfo.
 */
using Acr.UserDialogs;
using Xamarin.Forms;

namespace MeldeTia
{
	public class Page_Fiscals : ContentPage
	{
		/// <summary>
		/// Single vertical column holding the title and the scrolling form; it is also the page's
		/// whole Content.
		/// </summary>
		StackLayout SL_Root;

		public Page_Fiscals ()
		{
			Title = "MELDETIA";

			SL_Root = new StackLayout {
				HorizontalOptions = LayoutOptions.FillAndExpand,
				VerticalOptions = LayoutOptions.FillAndExpand,
				Spacing = 20,
				Padding = new Thickness (20),
				Orientation = StackOrientation.Vertical
			};

			BindingContext = new VM_Fiscals (Navigation);

			BuildScreen (SL_Root);

			Content = SL_Root;
		}

		void BuildScreen (StackLayout root)
		{
			root.Children.Add (new Label { 
				Text = "Información Fiscal",
				TextColor = Look.Colors.LookGreen,
				FontSize = Device.GetNamedSize(NamedSize.Large, typeof(Label)),
				HorizontalOptions = LayoutOptions.FillAndExpand,
				HorizontalTextAlignment = TextAlignment.Center
			});

			var entryRsoc = new Components.LineEntry{ 
				Placeholder = "Razón social",
				BorderColor = Look.Colors.LookGreen,
			};
			entryRsoc.SetBinding(Entry.TextProperty, "Text_Rsoc");

			var entryRfc = new Components.LineEntry{ 
				Placeholder = "Rfc",
				BorderColor = Look.Colors.LookGreen,
			};
			entryRfc.SetBinding(Entry.TextProperty, "Text_Rfc");

			var entryStreet = new Components.LineEntry{ 
				Placeholder = "Calle",
				BorderColor = Look.Colors.LookGreen,
			};
			entryStreet.SetBinding(Entry.TextProperty, "Text_Street");

			var entryNumInt = new Components.LineEntry{ 
				Placeholder = "Número interior",
				BorderColor = Look.Colors.LookGreen,
				Keyboard = Keyboard.Numeric
			};
			entryNumInt.SetBinding(Entry.TextProperty, "Text_NumInt");

			var entryNumExt = new Components.LineEntry{ 
				Placeholder = "Número exterior",
				BorderColor = Look.Colors.LookGreen,
				Keyboard = Keyboard.Numeric
			};
			entryNumExt.SetBinding(Entry.TextProperty, "Text_NumExt");

			var entryColony = new Components.LineEntry{ 
				Placeholder = "Colonia",
				BorderColor = Look.Colors.LookGreen,
			};
			entryColony.SetBinding(Entry.TextProperty, "Text_Colony");

			var entryCp = new Components.LineEntry{ 
				Placeholder = "Codigo postal",
				BorderColor = Look.Colors.LookGreen,
				Keyboard = Keyboard.Numeric
			};
			entryCp.SetBinding(Entry.TextProperty, "Text_Cp");

			var buttonSave = new Button { 
				Text = "Guardar Datos",
				TextColor = Color.White,
				BackgroundColor = Look.Colors.Danger,
				BorderColor = Color.Transparent,
				BorderRadius = 0,
				HorizontalOptions = LayoutOptions.FillAndExpand
			};
			// Bound through Button.CommandProperty rather than a tap gesture, so the button
			// follows the command's CanExecute and shows as disabled when it returns false.
			buttonSave.SetBinding(Button.CommandProperty, "Command_UpdateUserInfo");

			// Horizontal insets add up: root Padding 20 plus form Padding 20 puts each field 40
			// units from each side, and the top gets 20 + 10 = 30. The button sits inside the
			// form, so it scrolls with the fields.
			var form = new StackLayout { 
				HorizontalOptions = LayoutOptions.FillAndExpand,
				Padding = new Thickness(20, 10, 20, 0),
				Spacing = 30,
				Orientation = StackOrientation.Vertical,
				Children = {
					entryRsoc,
					entryRfc,
					entryStreet,
					new StackLayout{ 
						HorizontalOptions = LayoutOptions.FillAndExpand,
						Orientation = StackOrientation.Horizontal,
						Children = {
							entryNumInt,
							entryNumExt
						}
					},
					entryColony,
					entryCp,
					buttonSave,
				} 
			};

			// Keeps the lower fields and the button reachable when the column is shorter than the
			// form.
			root.Children.Add (new ScrollView { 
				Content = form
			});
		}
	}
}
