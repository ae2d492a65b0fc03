/*
 * Backs a credit-card payment screen: it loads the customer's saved cards when constructed, and
 * exposes five text fields for a new card plus a command that registers it. The command checks the
 * fields locally with CreditCardUtil and builds a CreditCard from them and
 * Look.Globals.IDCUSTOMER. It sends that card through the card service, and on success clears the
 * fields and reloads the list. The property setters raise no change events, so each path that
 * rewrites them calls OnPropertyChanged by name afterwards to refresh bound views.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Threading.Tasks;

using Xamarin.Forms;
using Plugin.Media;

namespace MeldeTia
{
	public class VM_WayPay : INotifyPropertyChanged
	{
		Xamarin.Forms.INavigation Navigation;

		/// <summary>
		/// Created in the constructor and used both to fetch the card list and to register new
		/// cards.
		/// </summary>
		readonly ICredtCardServices _creditCardsServices;

		#region - INotifyPropertyChanged -
		public event PropertyChangedEventHandler PropertyChanged;

		/// <summary>
		/// Raises the event only when a handler is attached; callers pass the matching PropertyName
		/// constant.
		/// </summary>
		public void OnPropertyChanged(string propertyName)
		{
			if (PropertyChanged != null)
				PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
		}
		#endregion

		#region - Public Commands -
		Command command_RegisterCreditCard;
		public const string Command_RegisterCreditCardPropertyName = "Command_RegisterCreditCard";
		public Command Command_RegisterCreditCard
		{
			get
			{
				// Created on first access and then reused, so every binding gets the same Command
				// instance; the async lambda returns control while registration runs.
				return command_RegisterCreditCard ?? (command_RegisterCreditCard = new Command(async () => await ExecuteCommand_RegisterCreditCard()));
			}
		}
		#endregion


		#region - Public Properties -
		/// <summary>
		/// These text setters only store the value; code that changes them must call
		/// OnPropertyChanged with the matching constant for the view to update.
		/// </summary>
		string text_UNameCard;
		public const string Text_UNameCardPropertyName = "Text_UNameCard";
		public string Text_UNameCard
		{
			set
			{
				text_UNameCard = value;
			}
			get
			{
				return text_UNameCard;
			}

		}

		string text_NumberCard;
		public const string Text_NumberCardPropertyName = "Text_NumberCard";
		public string Text_NumberCard
		{
			set
			{
				text_NumberCard = value;
			}
			get
			{
				return text_NumberCard;
			}

		}

		string text_ExYear;
		public const string Text_ExYearPropertyName = "Text_ExYear";
		public string Text_ExYear
		{
			set
			{
				text_ExYear = value;
			}
			get
			{
				return text_ExYear;
			}

		}

		string text_ExMonth;
		public const string Text_ExMonthPropertyName = "Text_ExMonth";
		public string Text_ExMonth
		{
			set
			{
				text_ExMonth = value;
			}
			get
			{
				return text_ExMonth;
			}

		}
		string text_Cvvt;
		public const string Text_CvvtPropertyName = "Text_Cvvt";
		public string Text_Cvvt
		{
			set
			{
				text_Cvvt = value;				
			}
			get
			{
				return text_Cvvt;
			}

		}

		List<CreditCard> source_ListCards;
		public const string Source_ListCardsPropertyName = "Source_ListCards";
		/// <summary>
		/// Replaced wholesale by the service result, and, like the text properties, assignment
		/// alone does not notify the view.
		/// </summary>
		public List<CreditCard> Source_ListCards
		{
			set
			{
				source_ListCards = value;
			}
			get
			{
				return source_ListCards;
			}

		}

		#endregion

        public VM_WayPay(INavigation navigation)
        {
			_creditCardsServices = new CredtCardServices();

            Navigation = navigation;

            // Not awaited, so the constructor returns before the cards arrive; the list shows once
            // the Source_ListCards notification fires.
            Start_LoadDefault();
        }

        /// <summary>
        /// Declared async void so the constructor can start it; exceptions are caught here because
        /// no caller awaits it.
        /// </summary>
        async void Start_LoadDefault()
        {
            try
            {
                Look.Dialogs.ShowLoading();

                var resultCreditCards = await _creditCardsServices.GetAllCreditCards(Look.Globals.IDCUSTOMER, 0);

                Source_ListCards = resultCreditCards.data;
                OnPropertyChanged(Source_ListCardsPropertyName);

                // Clears the entry fields and notifies each one so bound inputs show empty text.
                Text_UNameCard = "";
                Text_NumberCard = "";
                Text_ExYear = "";
                Text_ExMonth = "";
                Text_Cvvt = "";
                OnPropertyChanged(Text_UNameCardPropertyName);
                OnPropertyChanged(Text_NumberCardPropertyName);
                OnPropertyChanged(Text_ExYearPropertyName);
                OnPropertyChanged(Text_ExMonthPropertyName);
                OnPropertyChanged(Text_CvvtPropertyName);

                Look.Dialogs.HideLoading();
            }
            catch (Exception ex)
            {
                await Look.Dialogs.AlertAsync("Exception", ex.Message);
            }
        }

        #region - Commands -
        async Task ExecuteCommand_RegisterCreditCard ()
		{
			try
			{
                Look.Dialogs.ShowLoading();

                var creditCardUtil = new CreditCardUtil();

                // Any empty field stops registration before the card number itself is checked.
                if(string.IsNullOrEmpty(Text_UNameCard) ||
				   string.IsNullOrEmpty(Text_NumberCard)||
				   string.IsNullOrEmpty(Text_ExYear)    ||
				   string.IsNullOrEmpty(Text_ExMonth)   ||
				   string.IsNullOrEmpty(Text_Cvvt) )
                {
                    Look.Dialogs.HideLoading();
                    await Look.Dialogs.AlertAsync("Por favor, ingrese todos los datos solicitados.", "Informacion Incompleta");
                }
				else if (!creditCardUtil.isValidCard (Text_NumberCard))
				{
					Look.Dialogs.HideLoading();
					await Look.Dialogs.AlertAsync ("El número de la tarjeta no es válido.", "Informacion Erronea");
				}
                else
                { 
					// The card type is derived from the number only after isValidCard has accepted
					// it.
					string type = creditCardUtil.GetCardType (Text_NumberCard);

					// The expiry is built as year, slash, month: year "27" and month "05" give
					// "27/05".
					CreditCard paramsCreditcard = new CreditCard {
						customId = Look.Globals.IDCUSTOMER,
						cardNum = Text_NumberCard,
						expDate = Text_ExYear + "/" + Text_ExMonth,
						cvv = Text_Cvvt,
						type = type
					};

					OperResult<bool> opResult = await _creditCardsServices.RegisterCard (paramsCreditcard);

					// A codigo of 0 counts as success; any other value shows the service's mensaje
					// to the user.
					if (opResult.codigo == 0) {
						// Clears the form and reloads the list before the loading dialog is
						// hidden.
						await RefreshCreditCards ();
						Look.Dialogs.HideLoading ();
					} else {
						Look.Dialogs.HideLoading ();
						await Look.Dialogs.AlertAsync ("Error", opResult.mensaje);
					}
				}
				creditCardUtil = null;

            }
            catch (Exception ex)
            {
                // Hides the loading dialog shown at the start, then reports the exception message.
                Look.Dialogs.HideLoading();
                await Look.Dialogs.AlertAsync("Exception", ex.Message);
            }
        }

		/// <summary>
		/// Clears and notifies the five fields, then refetches the customer's cards and publishes
		/// them. Exceptions propagate to the caller's catch block.
		/// </summary>
		async Task RefreshCreditCards ()
		{
            Look.Dialogs.ShowLoading();

            Text_UNameCard = "";
            Text_NumberCard = "";
            Text_ExYear = "";
            Text_ExMonth = "";
            Text_Cvvt = "";
            OnPropertyChanged(Text_UNameCardPropertyName);
            OnPropertyChanged(Text_NumberCardPropertyName);
            OnPropertyChanged(Text_ExYearPropertyName);
            OnPropertyChanged(Text_ExMonthPropertyName);
            OnPropertyChanged(Text_CvvtPropertyName);

            var resultCreditCards = await _creditCardsServices.GetAllCreditCards(Look.Globals.IDCUSTOMER, 0);

            Source_ListCards = resultCreditCards.data;
            OnPropertyChanged(Source_ListCardsPropertyName);

            Look.Dialogs.HideLoading();
		}
		#endregion
	}
}
