/*
 * Builds the account screen in code and binds it to a new VM_Account. A RelativeLayout stacks
 * three children: the header image, the tappable round photo, and the column that BuildScreen
 * fills, placed from y 200 down. The page's BindingContext is inherited by every child, so each
 * SetBinding below names only a property path. Typing in a field writes back through its binding,
 * tapping the photo runs the command named by VM_Account.Command_CameraPropertyName, and the red
 * bar runs Command_UpdateUserInfo.
 */
using Acr.UserDialogs;
using Xamarin.Forms;
using ImageCircle.Forms.Plugin.Abstractions;
using Plugin.Media.Abstractions;
using Plugin.Media;

namespace MeldeTia
{
	/// <summary>
	/// The signed-in user's account, shown and edited. A 200-high header image sits behind a
	/// round photo, with the detail fields below. Every binding path is a string resolved against
	/// VM_Account, so renaming a property there leaves its field blank without a build error.
	/// </summary>
	public class Page_Account : ContentPage
	{
		/// <summary>
		/// Column below the header. It is created in the constructor, filled by BuildScreen and
		/// added to the RelativeLayout last.
		/// </summary>
		StackLayout SL_Root;

		public Page_Account ()
		{
			Title = "MELDETIA";

			// The image is fixed at 200 high and App.ScreenWidth wide. AspectFill crops the
			// picture to cover that box rather than letterboxing it.
			StackLayout topImage = new StackLayout{
				WidthRequest = App.ScreenWidth,
				HeightRequest = 200,
				Children = {
					new Image{
						HeightRequest = 200,
						WidthRequest = App.ScreenWidth,
						Source = ImageSource.FromResource("MeldeTia.Images.gl_bg_accountstext.jpg"),
						Aspect = Aspect.AspectFill
					},
				}
			};

			RelativeLayout layout = new RelativeLayout ();
			// Added first, so the later children of the RelativeLayout draw over it.
			layout.Children.Add (topImage, 
				Constraint.Constant (0),  
				Constraint.Constant (0),
				Constraint.RelativeToParent ((Parent) => {
					return Parent.Width;
				}), 
				Constraint.RelativeToParent ((Parent) => {
					return Parent.Height;
				})
			);

			var profileImage = new CircleImage 
			{ 
				HeightRequest = 80, 
				WidthRequest = 80, 
				Aspect = Aspect.AspectFill,
				BorderColor = Color.White,
				BorderThickness = 3,
				HorizontalOptions = LayoutOptions.Center
			};
			profileImage.SetBinding(Image.SourceProperty, "Source_Photo");
			var tapPhoto = new TapGestureRecognizer();
			// Unlike the other binding paths, this one comes from a constant on VM_Account, so a
			// rename there is caught at build time for this binding only.
			tapPhoto.SetBinding(TapGestureRecognizer.CommandProperty, VM_Account.Command_CameraPropertyName);
			profileImage.GestureRecognizers.Add(tapPhoto);

			// Centres the 80-wide photo when the layout is App.ScreenWidth wide. With a width of
			// 360, x is 360/2 - 40 = 140, so the photo spans 140 to 220 around the midpoint 180. A
			// y of 50 keeps it between 50 and 130, inside the 200-high header.
			layout.Children.Add (profileImage, 
				Constraint.Constant (App.ScreenWidth/2 - 40),
				Constraint.Constant (50), 
				Constraint.RelativeToParent ((Parent) => {
					return 80;
				}), 
				Constraint.RelativeToParent ((Parent) => {
					return 80;
				})
			);

			SL_Root = new StackLayout {
				HorizontalOptions = LayoutOptions.FillAndExpand,
				VerticalOptions = LayoutOptions.FillAndExpand,
				Orientation = StackOrientation.Vertical
			};
				
			// The view model receives the page's Navigation. Every binding created in BuildScreen
			// resolves against this instance.
			BindingContext = new VM_Account (Navigation);

			BuildScreen (SL_Root);

			// Starts right under the header and takes the remaining height. On a 640-high layout
			// that leaves 440 for the title strip, the form and the save bar.
			layout.Children.Add (SL_Root, 
				Constraint.Constant (0), 
				Constraint.Constant (200),
				Constraint.RelativeToParent ((Parent) => {
					return Parent.Width;
				}), 
				Constraint.RelativeToParent ((Parent) => {
					return Parent.Height - 200;
				})
			);

			Content = layout;
		}

		void BuildScreen (StackLayout root)
		{

			// The outer gray stack has only a 1-unit bottom padding, so its gray shows as a thin
			// line beneath the white title strip.
			root.Children.Add(new StackLayout (){ 
				HorizontalOptions = LayoutOptions.FillAndExpand,
				BackgroundColor = Color.FromHex("#c7c7c7"),
				Padding = new Thickness( 0,  0,  0,  1),
				Children =  {
					new StackLayout(){ 
						HorizontalOptions = LayoutOptions.FillAndExpand, 
						BackgroundColor = Look.Colors.White,
						Padding = new Thickness(20, 10, 20, 10),
						Children = {
							new Label
							{ 
								Text = "TU INFO",
								TextColor = Look.Colors.Gray,
								FontSize = Device.GetNamedSize(NamedSize.Default, typeof(Label)),
								HorizontalOptions = LayoutOptions.FillAndExpand,
								HorizontalTextAlignment = TextAlignment.Start
							}
						}
					}
				} 
			});

			// Every field is editable; typing changes the bound account data, which the bar below saves.
			var entryName = new Components.LineEntry{ 
				Placeholder = "Nombre",
				BorderColor = Look.Colors.Gray,
			};
			entryName.SetBinding(Entry.TextProperty, "Text_Name");

			var entryLastName = new Components.LineEntry{
				Placeholder = "Apellidos",
				BorderColor = Look.Colors.Gray,
			};
			entryLastName.SetBinding(Entry.TextProperty, "Text_Apellidos");

			var entryMail = new Components.LineEntry{
				Placeholder = "Correo",
				BorderColor = Look.Colors.Gray,
				Keyboard = Keyboard.Email,
			};
			entryMail.SetBinding(Entry.TextProperty, "Text_mail");

			var entryPass = new Components.LineEntry{
				Placeholder = "Contraseña",
				BorderColor = Look.Colors.Gray,
				IsPassword = true,
			};
			entryPass.SetBinding(Entry.TextProperty, "Text_Pass");

			var entryPhone = new Components.LineEntry{
				Placeholder = "Teléfono",
				BorderColor = Look.Colors.Gray,
				Keyboard = Keyboard.Telephone,
			};
			entryPhone.SetBinding(Entry.TextProperty, "Text_Telefono");

			var entryCp = new Components.LineEntry{
				Placeholder = "CP",
				BorderColor = Look.Colors.Gray,
				Keyboard = Keyboard.Numeric,
			};
			entryCp.SetBinding(Entry.TextProperty, "Text_CP");

			var entryStreet = new Components.LineEntry{ 
				Placeholder = "Calle",
				BorderColor = Look.Colors.Gray,
				Keyboard = Keyboard.Default,
			};
			entryStreet.SetBinding(Entry.TextProperty, "Text_Calle");

			var entryColony = new Components.LineEntry{
				Placeholder = "Colonia",
				Keyboard = Keyboard.Default,
				BorderColor = Look.Colors.Gray
			};
			entryColony.SetBinding(Entry.TextProperty, "Text_Colonia");

			var entryNumInt = new Components.LineEntry{
				Placeholder = "N Interior",
				BorderColor = Look.Colors.Gray,
				Keyboard = Keyboard.Numeric,
			};
			entryNumInt.SetBinding(Entry.TextProperty, "Text_Nint");

			var entryNumExt = new Components.LineEntry{
				Placeholder = "N Exterior",
				BorderColor = Look.Colors.Gray,
				Keyboard = Keyboard.Numeric,
			};
			entryNumExt.SetBinding(Entry.TextProperty, "Text_Next");

			// Display order follows this list, not the declaration order above, so Colonia appears
			// before Calle.
			var form = new StackLayout { 
				HorizontalOptions = LayoutOptions.FillAndExpand,
				Padding = new Thickness(20, 20, 20, 20),
				Spacing = 30,
				Orientation = StackOrientation.Vertical,
				Children = {
					entryName,
					entryLastName,
					entryMail,
					entryPass,
					entryPhone,
					entryCp,
					entryColony,
					entryStreet,
					entryNumInt,
					entryNumExt,
				}
			};

			// The ScrollView lets the ten fields, 30 apart, scroll within the height left between
			// the title strip and the save bar.
			root.Children.Add (new ScrollView { Content = form });

			// The tap sits on the label, which fills the 54-high, screen-wide inner stack, so the
			// whole bar responds to it.
			var tapSave = new TapGestureRecognizer();
			tapSave.SetBinding(TapGestureRecognizer.CommandProperty, "Command_UpdateUserInfo");

			// The bar stays at the bottom, and a tap on it runs Command_UpdateUserInfo.
			root.Children.Add (new StackLayout () { 
				HorizontalOptions = LayoutOptions.FillAndExpand,
				VerticalOptions = LayoutOptions.EndAndExpand,
				HeightRequest = 54,
				BackgroundColor = Look.Colors.LookRed,
				Orientation = StackOrientation.Horizontal,
				Children = {
					new StackLayout{
						HeightRequest = 54,
						WidthRequest = App.ScreenWidth,
						Children = {
							new Label{ 
								Text = "Guardar Datos",
								TextColor = Look.Colors.White,
								FontAttributes = FontAttributes.Bold,
								HorizontalOptions = LayoutOptions.FillAndExpand,
								VerticalOptions = LayoutOptions.FillAndExpand,
								HorizontalTextAlignment = TextAlignment.Center,
								VerticalTextAlignment = TextAlignment.Center,
								GestureRecognizers = { 
									tapSave
								}
							}
						}
					}
				} 
			});
		}
	}
}
