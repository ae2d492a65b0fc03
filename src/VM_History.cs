/*
 * Loads a service history list for the current user and opens a detail page for a chosen entry.
 * Which history is fetched and which detail page opens both depend on the same check: a nonzero
 * Globals.IDCUSTOMER first, then whether Globals.USRTYPE is the Peluquero type, otherwise the
 * associated id. Loading starts from either constructor, and the list reaches the view only
 * through PropertyChanged calls made after each fetch, since the list setter raises nothing.
 * Typing more than one character into Text_WildCard reloads the associated history and clears the
 * text.
 */
using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.Threading.Tasks;
using Xamarin.Forms;
using Look;

namespace MeldeTia
{
	public class VM_History : INotifyPropertyChanged
	{
		INavigation    Navigation;

		readonly IServServices _servServices;

		bool _navigateLastService;

		#region Public Properties

		// Text_WildCard
		string text_WildCard;
		public const string Text_WildCardPropertyName = "Text_WildCard";
		public string Text_WildCard
		{
			set
			{
				text_WildCard = value;
				// A value such as "ab" starts a reload, while "a" does not; the text itself is not
				// passed to the reload.
				if (text_WildCard.Length > 1)
				{
					ExecuteCommandRefresh();
				}
			}

			get { return text_WildCard; }
		}

		// CommandVerifyUser
		Command commandVerifyUser;
		public const string CommandVerifyUserPropertyName = "CommandVerifyUser";
		public Command CommandVerifyUser
		{
			get { return commandVerifyUser ?? (commandVerifyUser = new Command(async () => await ExecuteCommandVerifyUser())); }
		}

		// Source_ListServices
		List<HistoricItem> source_ListServices;
		public const string Source_ListServicesPropertyName = "Source_ListServices";
		public List<HistoricItem> Source_ListServices
		{
			set { source_ListServices = value;}
			get	{ return source_ListServices; }
		}

		// Service_Selected
		HistoricItem service_Selected;
		public const string Service_SelectedPropertyName = "Service_Selected";
		public HistoricItem Service_Selected
		{
			set
			{
				service_Selected = value;

				// The page type follows the same order of checks as Start_LoadDefault, so an item
				// opens in the detail page matching the list it came from.
				if (Globals.IDCUSTOMER != 0)
				{
					Navigation.PushAsync(new Page_ServiceDetail(service_Selected));
				}
				else if (Globals.USRTYPE == (int)Persistents.Type_User.Peluquero)
				{
					Navigation.PushAsync(new Page_ServiceDetailSalon(service_Selected));
				}
				else
				{
					Navigation.PushAsync(new Page_ServiceDetailAssociated(service_Selected));
				}

				// After the page is pushed the field is cleared, so the getter reads null once
				// navigation has started.
				service_Selected = null;
			}

			get	{ return service_Selected; }
		}

		#endregion

		#region Constructors

		public VM_History(INavigation navigation)
		{
			_navigateLastService = false;
			_servServices = new ServServices();
 
			Navigation = navigation;

			Start_LoadDefault();
		}

		public VM_History(INavigation navigation, bool navigate)
		{
			// Choosing this overload turns on opening the first item after loading, for the
			// customer and associated lists only.
			_navigateLastService = true;
			_servServices = new ServServices();
			Navigation    = navigation;

			Start_LoadDefault();
		}

		#endregion

		async void Start_LoadDefault()
		{
			Dialogs.ShowLoading();
			try
			{
				if (Globals.IDCUSTOMER != 0)
				{
					// A customer's own requests.
					OperResult<List<HistoricItem>> res = await _servServices.GetHistory(Globals.IDCUSTOMER);
					source_ListServices = res.data;
					OnPropertyChanged(Source_ListServicesPropertyName);
					if (_navigateLastService && source_ListServices.Count > 0)
						await NavigateLastService();
				}
				else if (Globals.USRTYPE == (int)Persistents.Type_User.Peluquero)
				{
					OperResult<List<HistoricItem>>  res = await _servServices.GetHistorySalon(Globals.IDSALON);
					source_ListServices = res.data;
					OnPropertyChanged(Source_ListServicesPropertyName);
				}
				else
				{
					OperResult<List<HistoricItem>>  res = await _servServices.GetHistoryAssociated(Globals.IDASSOCIATED);
					source_ListServices = res.data;
					OnPropertyChanged(Source_ListServicesPropertyName);
					// An empty associated list hides the loading dialog and returns early, so
					// there is no first item to open.
					if (source_ListServices.Count == 0)
					{
						Dialogs.HideLoading();
						return;
					}

					if(_navigateLastService)
					  await NavigateLastService();
				}

				Dialogs.HideLoading();
			}
			catch (Exception ex)
			{
				await Dialogs.AlertAsync("Exception", ex.Message);
			}

		}

		async Task NavigateLastService()
		{
			// This writes the field directly, so the setter's page navigation does not run here;
			// the item is only announced through the change notification.
			service_Selected = source_ListServices[0];
			OnPropertyChanged(Service_SelectedPropertyName);
		}

		async Task ExecuteCommandVerifyUser()
		{

			try
			{
				
			}
			catch (Exception e)
			{
				await Dialogs.AlertAsync("Exception", e.Message);
			}
		}


		async Task ExecuteCommandRefresh()
		{
			try
			{
				// Salon users get no reload; for everyone else the associated history is fetched
				// again, the wildcard field is set to an empty string without passing through its
				// setter, so no second reload starts, and Globals.HISTFROMSERVICE is reset.
				if (Globals.USRTYPE != (int)Persistents.Type_User.Peluquero)
				{
					Dialogs.ShowLoading();
					OperResult<List<HistoricItem>> res = await _servServices.GetHistoryAssociated(Globals.IDASSOCIATED);
					source_ListServices = res.data;
					OnPropertyChanged(Source_ListServicesPropertyName);
				    text_WildCard = "";
					OnPropertyChanged(Text_WildCardPropertyName);
					Globals.HISTFROMSERVICE = false;
					Dialogs.HideLoading();
				}
			}
			catch (Exception e)
			{
				await Dialogs.AlertAsync("Exception", e.Message);
			}
		}

		#region INotifyPropertyChanged implementation

		public event PropertyChangedEventHandler PropertyChanged;

		public void OnPropertyChanged(string propertyName)
		{
			if (PropertyChanged != null)
			{
				PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
			}
		}

		#endregion
	}
}
