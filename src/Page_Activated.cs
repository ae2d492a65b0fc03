/*
 * Builds an activation screen whose image and status label are bound by property name to a
 * VM_Activated view model created with the page's navigation. Tapping the image runs the view
 * model's Command_Activar command. The page hosts one vertical stack inside a RelativeLayout. A
 * small LoginAssociated data class sits alongside.
 */
using Xamarin.Forms;
using ImageCircle.Forms;

namespace MeldeTia
{
	public class Page_Activated : ContentPage
	{

		StackLayout SL_Root;
		double pageWidth, pageHeight;

		LV_HistoryServices LServices;

		public Page_Activated()
		{
			Title = "Actividad";

			RelativeLayout RLPage = new RelativeLayout();
			SL_Root = new StackLayout { HorizontalOptions = LayoutOptions.FillAndExpand, VerticalOptions = LayoutOptions.FillAndExpand, Orientation = StackOrientation.Vertical };

			// Bindings in BuildScreen resolve against this inherited context by name, so a renamed
			// view-model property leaves its control unbound without any error.
			BindingContext = new VM_Activated(Navigation);
			BuildScreen(SL_Root);

			// Pinning the stack at the origin with the parent's width and height makes it resize
			// together with the page.
			RLPage.Children.Add(SL_Root,
				Constraint.Constant(0),
				Constraint.Constant(0),
				Constraint.RelativeToParent(Parent => { return Parent.Width; }),
				Constraint.RelativeToParent(Parent => { return Parent.Height; }));
			Content = RLPage;
		}

		protected override void OnSizeAllocated(double width, double height)
		{
			base.OnSizeAllocated(width, height);
			pageWidth = width;
			pageHeight = height;
		}

		protected override void OnAppearing()
		{
			base.OnAppearing();

			// Clearing SelectedItem back to its default lets the same row raise a selection again
			// after the user returns to this page.
			if (LServices != null)
				LServices.ClearValue(ListView.SelectedItemProperty);
		}

		private void BuildScreen(StackLayout root)
		{
			TapGestureRecognizer tapActivar = new TapGestureRecognizer();
			// The tap recognizer inherits the image's binding context, so tapping the image
			// invokes Command_Activar.
			tapActivar.SetBinding(TapGestureRecognizer.CommandProperty, "Command_Activar");

			Image imgActivity = new Image
			{
				HeightRequest = 200,
				WidthRequest = 200
			};
			imgActivity.SetBinding(Image.SourceProperty, "Source_ImgActivity");
			imgActivity.GestureRecognizers.Add(tapActivar);

			Label lblActivo = new Label
			{
				HorizontalOptions = LayoutOptions.FillAndExpand,
				HorizontalTextAlignment = TextAlignment.Center,
				VerticalTextAlignment = TextAlignment.Center,
				FontAttributes = FontAttributes.Bold
			};
			lblActivo.SetBinding(Label.TextProperty, "Text_Activo");

			root.Children.Add(new StackLayout
			{
				HorizontalOptions = LayoutOptions.FillAndExpand,
				Padding = new Thickness(20,20,20,20),
				Orientation = StackOrientation.Vertical,
				Spacing = 30,
				Children = {

					new Label
					{
						Text = "¡Bienvenido a MeldeTia!\n Activate para recibir notificaciones de servicios disponibles cerca de ti.",
						HorizontalOptions = LayoutOptions.FillAndExpand,
						HorizontalTextAlignment = TextAlignment.Center,
						VerticalTextAlignment = TextAlignment.Center
					},

					imgActivity,

					lblActivo
				}
			});


		}

	}

	public class LoginAssociated
	{
		public LoginAssociated() { }
		public int type { get; set; }
		public int idAssociated { get; set; }
		public int idSalon { get; set; }

	}


}
