/*
 * Builds a card entry form whose fields, save button and saved-card list are all bound by name to
 * a VM_WayPay created with this page's navigation. TextChanged handlers keep each field within
 * limits: the card number to 17 characters, the year to four digits in a window from the current
 * year, the month to 01–12 and the CVV to three characters. A handler that rewrites Text raises
 * TextChanged again, so it re-runs on its own output until the value passes. Corrected text flows
 * back to the view model through the two-way Entry bindings.
 */
using MeldeTia.Components;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Maps;
using MeldeTia;
using Acr.UserDialogs;

namespace MeldeTia
{
    public class Page_WayPay : ContentPage
    {
        /// <summary>
        /// Root column with 20 padding and spacing; it holds the header label and a ScrollView, so
        /// only the form scrolls while the header stays in place.
        /// </summary>
        StackLayout SL_Root;
        public Page_WayPay()
        {
            this.Title = "MELDETIA";
            SL_Root = new StackLayout()
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Spacing = 20,
                Padding = new Thickness(20),
                Orientation = StackOrientation.Vertical
            };

            // Every binding path used below, such as Text_NumberCard and
            // Command_RegisterCreditCard, resolves against this view model, because child controls
            // inherit the page's BindingContext.
            this.BindingContext = new VM_WayPay(this.Navigation);
            this.BuildScreen(this.SL_Root);
            this.Content = this.SL_Root;
        }

        void BuildScreen(StackLayout root)
        {
            
            Label lbl_head = new Label()
            {
                Text = "Método de Pago",
                TextColor = Look.Colors.LookRed,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                HorizontalTextAlignment = TextAlignment.Center,
                FontSize = Device.GetNamedSize(NamedSize.Large, typeof(Label))
            };

            root.Children.Add(lbl_head);

            StackLayout sl_context = new StackLayout()
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Padding = new Thickness(20, 10, 20, 0),
                Spacing = 30,
                Orientation = StackOrientation.Vertical
            };

            var Entry_UNameCard = new LineEntry
            {
                Placeholder = "Nombre Apellido",
                Keyboard = Keyboard.Default,
                BorderColor = Look.Colors.LookRed
            };
            // Entry.Text binds two-way by default, so typed or corrected text is written to the
            // view model.
            Entry_UNameCard.SetBinding(Entry.TextProperty, "Text_UNameCard");

            var Entry_NumberCard = new LineEntry
            {
                Placeholder = "Número Tarjeta",
                BorderColor = Look.Colors.LookRed
            };

            // Dropping one character raises TextChanged again and trims again. Pasting 20
            // characters drops to 19, then 18, then 17, where the check stops.
            int cardMaxLength = 17;
            Entry_NumberCard.TextChanged += (sender, args) =>
            {
                string val = Entry_NumberCard.Text;
                if (val.Length > cardMaxLength)
                {
                    val = val.Remove(val.Length - 1);
                    Entry_NumberCard.Text = val;
                }
            };

            Entry_NumberCard.SetBinding(Entry.TextProperty, "Text_NumberCard");


            StackLayout sl_expired = new StackLayout()
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Orientation = StackOrientation.Horizontal
            };


            var Entry_ExYear = new LineEntry
            {
                Placeholder = "Año",
                WidthRequest = 60,
                Keyboard = Keyboard.Numeric,
                BorderColor = Look.Colors.LookRed
            };

            // Validar Year
            Entry_ExYear.TextChanged += (sender, args) =>
            {
                // Lengths under four are left alone; only the fifth character is removed, and a
                // full four-character value is then checked against the year window.
                string val = Entry_ExYear.Text;
                int intTemp;
                if (val.Length > 4)
                {
                    val = val.Remove(val.Length - 1);
                    Entry_ExYear.Text = val;
                    return;
                }
                // Año actual Smart year
                if (val.Length == 4)
                {
                    // Non-numeric four-character input is cleared, which re-raises the event with
                    // an empty value that passes untouched.
                    if (!Int32.TryParse(val, out intTemp))
                    {
                        Entry_ExYear.Text = "";
                        return;
                    }
                    int actualyear = DateTime.Now.Year;

                    // A past year is replaced by the current year. If the current year is Y, Y-1
                    // becomes Y and Y+9 becomes Y+6. Either rewritten value passes the checks on
                    // the next event.
                    if (intTemp < actualyear)
                    {
                        Entry_ExYear.Text = actualyear + "";
                        return;
                    }

                    if (intTemp > (actualyear + 6))
                    {
                        Entry_ExYear.Text = (actualyear + 6) + "";
                        return;
                    }
                }
            };

            Entry_ExYear.SetBinding(Entry.TextProperty, "Text_ExYear");

            var Entry_ExMonth = new LineEntry
            {
                Placeholder = "Mes",
                WidthRequest = 60,
                Keyboard = Keyboard.Numeric,
                BorderColor = Look.Colors.LookRed
            };
            // Validar Mes
            Entry_ExMonth.TextChanged += (sender, args) =>
            {
                // Same pattern as the year: a third character is dropped, and only a full
                // two-character value is checked.
                string val = Entry_ExMonth.Text;
                int intTemp;
                if (val.Length > 2)
                {
                    val = val.Remove(val.Length - 1);
                    Entry_ExMonth.Text = val;
                    return;
                }
                //  Mes Actual Smart 
                if (val.Length == 2)
                {
                    if (!Int32.TryParse(val, out intTemp))
                    {
                        Entry_ExMonth.Text = "";
                        return;
                    }
                    // For example, "13" becomes "12", and "00" or "-1" become "01"; a single digit
                    // such as "5" is kept as typed.
                    if (intTemp > 12)
                    {
                        Entry_ExMonth.Text = 12 + "";
                        return;
                    }
                    if (intTemp <= 0)
                    {
                        Entry_ExMonth.Text = "01";
                        return;
                    }

                }
            };

            Entry_ExMonth.SetBinding(Entry.TextProperty, "Text_ExMonth");

            var Entry_Cvv = new LineEntry
            {
                Placeholder = "CVV",
                Keyboard = Keyboard.Numeric,
                BorderColor = Look.Colors.LookRed
            };

            // The third digit is the limit; a fourth typed digit is removed by the re-raised event
            // as for the card number.
            int cardSecMaxLength = 3;
            Entry_Cvv.TextChanged += (sender, args) =>
            {
                string val = Entry_Cvv.Text;
                if (val.Length > cardSecMaxLength)
                {
                    val = val.Remove(val.Length - 1);
                    Entry_Cvv.Text = val;
                }
            };
            Entry_Cvv.SetBinding(Entry.TextProperty, "Text_Cvvt");

            sl_expired.Children.Add(Entry_ExYear);
            sl_expired.Children.Add(Entry_ExMonth);
            // Year, month and CVV share one horizontal row; year and month are 60 units wide.
            sl_expired.Children.Add(Entry_Cvv);

            sl_context.Children.Add(Entry_UNameCard);
            sl_context.Children.Add(Entry_NumberCard);
            sl_context.Children.Add(sl_expired);

            var Button_Save = new Xamarin.Forms.Button
            {
                Text = "Registrar Tarjeta",
                TextColor = Color.White,
                BackgroundColor = Look.Colors.Danger,
                BorderColor = Color.Transparent,
                BorderRadius = 0,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            // Tapping the button runs the view model's command; this page itself reads none of the
            // field values.
            Button_Save.SetBinding(Button.CommandProperty, "Command_RegisterCreditCard");
            sl_context.Children.Add(Button_Save);


            StackLayout SL_Cards = new StackLayout()
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Padding = new Thickness(0, 20, 0, 0),
                BackgroundColor = Color.Transparent
            };

            var LV_Cards = new LV_CreditCards();
            // The list shows whatever collection Source_ListCards holds, so adding cards is a
            // view-model change that this page picks up through the binding.
            LV_Cards.SetBinding(ListView.ItemsSourceProperty, new Binding("Source_ListCards", BindingMode.TwoWay));
            LV_Cards.BackgroundColor = Color.Transparent;
            LV_Cards.SeparatorColor = Color.Transparent;
            SL_Cards.Children.Add(LV_Cards);
            sl_context.Children.Add(SL_Cards);

            // Form and card list sit in one ScrollView so a long card list does not push the save
            // button off screen.
            root.Children.Add(new ScrollView { Content = sl_context });


           


        }

    }
}
