/*
 * Lists credit cards with one custom row per item: a card icon, the number masked down to its last
 * four characters, and delete and select icons at the row's end. Each row reads its item through
 * dynamic member access to cardNum and cardId, so bound items need both members. Tapping the
 * delete icon sends a status change for that row's card and, if it succeeds, reloads the parent
 * list's items. Tapping the row itself only switches the select icon between two images.
 */
using Xamarin.Forms;

namespace MeldeTia
{
    public class LV_CreditCards : ListView
    {
        public LV_CreditCards()
        {
            // A type-based template makes the list construct a new CustomCell, with its own
            // handlers and captured locals, for each cell it creates.
            DataTemplate CellTemplate = new DataTemplate(typeof(CustomCell));
            this.ItemTemplate = CellTemplate;         
        }

        public class CustomCell : ViewCell
        {
            Image Img_Delete;
            Image Img_Select;
            public CustomCell()
            {
                 
                var CustomLayout = new StackLayout{
                    HorizontalOptions=LayoutOptions.Center,
                    VerticalOptions=LayoutOptions.FillAndExpand
                    
                };


                var container1 = new StackLayout
                    {            
                        HorizontalOptions = LayoutOptions.StartAndExpand,
                        VerticalOptions = LayoutOptions.CenterAndExpand,
                        Orientation = StackOrientation.Horizontal, 
                        Spacing=15,

                    };

              
                var iconPayment = new Image();
                iconPayment.Source = ImageSource.FromResource("MeldeTia.Images.ico_gl_mastercard.png");
                iconPayment.WidthRequest = 25;
                iconPayment.HeightRequest = 17;
                container1.Children.Add(iconPayment);


                var Lbl_Question = new Label
                {
                    FontSize = Device.GetNamedSize(NamedSize.Default, typeof(Label)),
                    HorizontalTextAlignment = TextAlignment.Start,
                    VerticalTextAlignment = TextAlignment.Center,
                    LineBreakMode = LineBreakMode.TailTruncation,
                    FontAttributes=FontAttributes.Bold,
                };
                // The full bound number is replaced below by the masked form whenever the label's
                // binding context changes.
                Lbl_Question.SetBinding(Label.TextProperty, "cardNum");
                Lbl_Question.BindingContextChanged += (sender, e) =>
                {
                    OnBindingContextChanged();
                    // Member lookup on a dynamic value happens at run time, so an item without a
                    // cardNum member throws RuntimeBinderException here.
                    dynamic card = this.BindingContext;

                    if (card != null)
                    {
                        // Keeps only the last four characters, so cardNum needs at least four; for
                        // example, "5500000000001234" has Length 16, so Substring(12) gives
                        // "1234".
                        string cardNum = card.cardNum.Substring(card.cardNum.Length - 4);



                        Lbl_Question.Text = "**** **** **** " + cardNum;


                    }

                };
                container1.Children.Add(Lbl_Question);

                var container2 = new StackLayout
                {
                    HorizontalOptions = LayoutOptions.End,
                    Spacing=15,
                    VerticalOptions = LayoutOptions.CenterAndExpand,
                    Orientation = StackOrientation.Horizontal,
                };




                // Shared by the two closures below: it is set from the item's cardId on each
                // binding-context change and read by the delete tap, and it stays 0 until a
                // context arrives.
                int idCreditCard = 0;
                Img_Delete = new Image
                {
                    Source = ImageSource.FromResource("MeldeTia.Images.card_delete.png"),
                    WidthRequest = 20,
                    HeightRequest = 20
                };

                Img_Delete.BindingContextChanged += (sender, e) =>
                {
                    OnBindingContextChanged();
                    dynamic card = this.BindingContext;
                    if (card != null)
                    {                        
                        idCreditCard =card.cardId;
                    }

                };

                var tapDelete = new TapGestureRecognizer();
                tapDelete.Tapped += (sender, e) =>
                {
                    Img_Delete.Source = ImageSource.FromResource("MeldeTia.Images.card_delete_red.png");

                    // DeleteCreditCard is async void, so it is not awaited and the tap handler
                    // returns while the request is still running.
                    DeleteCreditCard(idCreditCard);
                };
                Img_Delete.GestureRecognizers.Add(tapDelete);
                container2.Children.Add(Img_Delete);





                var tapSelect = new TapGestureRecognizer();

                Img_Select = new Image
                {
                    Source = ImageSource.FromResource("MeldeTia.Images.card_select.png"),
                    WidthRequest = 20,
                    HeightRequest = 20
                };

                // Selection is kept only in this captured flag and the image; the bound item is
                // never updated, so the flag starts false for every new cell.
                var IsSelected = false;
                // The cell's own Tapped event fires on a tap anywhere in the row and switches
                // between the plain and red select images.
                this.Tapped += (sender, args) =>
                {
                   

                    if (IsSelected == false)
                    {
                        Img_Select.Source = ImageSource.FromResource("MeldeTia.Images.card_select_red.png");
                        IsSelected = true;
                    }
                    else
                    {
                        Img_Select.Source = ImageSource.FromResource("MeldeTia.Images.card_select.png");
                        IsSelected = false;
                    }
                };

  
                container2.Children.Add(Img_Select);
                // Nesting container2 inside container1's horizontal row keeps both icons on the
                // same line as the card icon and the label.
                container1.Children.Add(container2);
                CustomLayout.Children.Add(container1);
                View = CustomLayout;

            }



            public async void DeleteCreditCard(int idCard)
            {
                // The card is deactivated (status 1), so the active list (status 0) leaves it out;
                // the list this cell sits in then shows that list again.
                ICredtCardServices cards = new CredtCardServices();
                var result = await cards.UpdaterCard(new { cardId = idCard, status = 1 });
                // A codigo other than 0, or a Parent that is not a ListView, leaves the shown
                // items unchanged.
                if (result.codigo == 0 && Parent is ListView list)
                    list.ItemsSource = (await cards.GetAllCreditCards(Look.Globals.IDCUSTOMER, 0)).data;
            }
        }
    }
}
