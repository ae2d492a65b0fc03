/*
 * A view model for a rating screen. The constructor takes a navigation handle and a historic item,
 * then loads the associated person's photo, full name and stored score. Five commands each pick a
 * fixed score from 1 to 5, and each pick sets one of six visibility flags. The save command sends
 * the chosen score, the transaction ids, the device position and the associated's origin
 * coordinates through the transaction service, and leaves the page on success. The score travels
 * between the rating commands and the save in _globalCalif, and the property setters never raise
 * change events themselves.
 */
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using Xamarin.Forms;
using System.Threading.Tasks;

using Plugin.Geolocator;
using Plugin.Geolocator.Abstractions;
using Acr.UserDialogs;
using Plugin.Media;
using Plugin.Media.Abstractions;
using ImageCircle.Forms.Plugin.Abstractions;

using System.Net.Http;

using Amazon.Runtime;
using Amazon.S3;
using Amazon.S3.Model;
using Newtonsoft.Json;

namespace MeldeTia
{
	/// <summary>
	/// Binding source for the rating page; callers must write a property and then call
	/// OnPropertyChanged with its matching PropertyName constant.
	/// </summary>
	public class VM_Qualification:INotifyPropertyChanged
	{
		/// <summary>
		/// Used only to pop this page after a successful save.
		/// </summary>
		Xamarin.Forms.INavigation Navigation;
        IUserServices _userServices;
        IServServices _servServices;
        /// <summary>
        /// Created in the constructor; sends the rating update in UpdateServiceselected.
        /// </summary>
        ITransaction _transServices;

        /// <summary>
        /// The record being rated; it supplies the ids, status, associated person, coordinates and
        /// stored score.
        /// </summary>
        HistoricItem _serviceSel;

		Associated _associated;

		/// <summary>
		/// Score that the save sends; Start_LoadDefault and CalifMeldeTiaero write it.
		/// </summary>
		int _globalCalif;

        #region Propertys
		ImageSource source_ImgAss;
		public const string Source_ImgAssPropertyName = "Source_ImgAss";
		/// <summary>
		/// Plain assignment with no notification, so a bound image only refreshes after an explicit
		/// OnPropertyChanged, as Start_LoadDefault does.
		/// </summary>
		public ImageSource Source_ImgAss
		{
			get 
			{
			    return source_ImgAss; 
			}
			set
			{
				source_ImgAss=value;
			}
		}

		string text_NameAss;
		public const string Text_NameAssPropertyName = "Text_NameAss";
		public string Text_NameAss
		{
		   get
		   {
		       return text_NameAss;
		   }
		   set
		   {
		       text_NameAss = value;
		   }
		}




		Command calif_One;
		public const string Calif_OnePropertyName = "Calif_One";
		public Command Calif_One
		{
			get 
			{
				// Created on the first read and then cached, so every later read returns the same
				// Command instance.
				return calif_One ?? (calif_One = new Command(
				async ()=> await ExecuteCalif_One()));
			}
		}

		Command calif_Two;

		public const string Calif_TwoPropertyName = "Calif_Two";
		public Command Calif_Two
		{
			get 
			{
				return calif_Two ?? (calif_Two = new Command(
				async ()=> await ExecuteCalif_Two()));
			}
		}

		Command calif_Three;
		public const string Calif_ThreePropertyName = "Calif_Three";
		public Command Calif_Three
		{
			get 
			{
				return calif_Three ?? (calif_Three = new Command(
				async ()=> await ExecuteCalif_Three()));
			}
		}

		Command calif_Four;
		public const string Calif_FourPropertyName = "Calif_Four";
		public Command Calif_Four
		{
			get 
			{
				return calif_Four ?? (calif_Four = new Command(
				async ()=> await ExecuteCalif_Four()));
			}
		}

		Command calif_Five;
		public const string Calif_FivePropertyName = "Calif_Five";
		public Command Calif_Five
		{
			get 
			{
				return calif_Five ?? (calif_Five = new Command(
				async ()=> await ExecuteCalif_Five()));
			}
		}
        #endregion

        #region Propertys Visibilty
		/// <summary>
		/// The six flags below act as a one-hot set, and only CalifMeldeTiaero changes them,
		/// through the backing fields.
		/// </summary>
		bool isVisible_CalifZero;
		public const string IsVisible_CalifZeroPropertyName = "IsVisible_CalifZero";
		public bool IsVisible_CalifZero
		{
		   get
		   {
		       return isVisible_CalifZero;
		   }
		   set
		   {
		       isVisible_CalifZero = value;
		   }
		}

		bool isVisible_CalifOne;
		public const string IsVisible_CalifOnePropertyName = "IsVisible_CalifOne";
		public bool IsVisible_CalifOne
		{
		   get
		   {
		       return isVisible_CalifOne;
		   }
		   set
		   {
		       isVisible_CalifOne = value;
		   }
		}

		bool isVisible_CalifTwo;
		public const string IsVisible_CalifTwoPropertyName = "IsVisible_CalifTwo";
		public bool IsVisible_CalifTwo
		{
		   get
		   {
		       return isVisible_CalifTwo;
		   }
		   set
		   {
		       isVisible_CalifTwo = value;
		   }
		}

		bool isVisible_CalifThree;
		public const string IsVisible_CalifThreePropertyName = "IsVisible_CalifThree";
		public bool IsVisible_CalifThree
		{
		   get
		   {
		       return isVisible_CalifThree;
		   }
		   set
		   {
		       isVisible_CalifThree = value;
		   }
		}

		bool isVisible_CalifFour;
		public const string IsVisible_CalifFourPropertyName = "IsVisible_CalifFour";
		public bool IsVisible_CalifFour
		{
		   get
		   {
		       return isVisible_CalifFour;
		   }
		   set
		   {
		       isVisible_CalifFour = value;
		   }
		}

		bool isVisible_CalifFive;
		public const string IsVisible_CalifFivePropertyName = "IsVisible_CalifFive";
		public bool IsVisible_CalifFive
		{
		   get
		   {
		       return isVisible_CalifFive;
		   }
		   set
		   {
		       isVisible_CalifFive = value;
		   }
		}
        #endregion

        #region Observations Propertys
		string text_Observaciones;
		public const string Text_ObservacionesPropertyName = "Text_Observaciones";
		/// <summary>
		/// The setter does not notify; Start_LoadDefault raises this property's change event once
		/// after loading.
		/// </summary>
		public string Text_Observaciones
		{
		   get
		   {
		       return text_Observaciones;
		   }
		   set
		   {
		       text_Observaciones = value;
		   }
		}
        #endregion

        #region Command Save
		Command calif_Service;
		public const string Calif_ServicePropertyName = "Calif_Service";
		/// <summary>
		/// Bound to the save action; it sends whatever score _globalCalif holds at the time it
		/// runs.
		/// </summary>
		public Command Calif_Service
		{
			get 
			{
				return calif_Service ?? (calif_Service = new Command(
				async ()=> await ExecuteCalif_Service()));
			}
		}
        #endregion

        public event PropertyChangedEventHandler PropertyChanged;	

		/// <summary>
		/// Raises PropertyChanged for the given name; with no subscribers, the null check skips the
		/// call and nothing happens.
		/// </summary>
		public void OnPropertyChanged(string propertyName)
		{
			PropertyChangedEventHandler verify = PropertyChanged;

			if(verify!= null)
			{
		        PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
			}
		}

		/// <summary>
		/// Start_LoadDefault contains no await, so all of its loading finishes before the
		/// constructor returns.
		/// </summary>
		public VM_Qualification (Xamarin.Forms.INavigation navigation, HistoricItem item)
		{
			_serviceSel = item;
			_servServices = new ServServices();
            _transServices = new TransactionServices();
            Navigation = navigation;
			Start_LoadDefault();
		}


		/// <summary>
		/// Any exception here, such as a missing Associated, is caught with no message, so the page
		/// opens without a photo, name or highlighted score.
		/// </summary>
		private async void Start_LoadDefault()
		{
			try
			{
				// Set here as well as in CalifMeldeTiaero, because a stored score outside 0..5
				// matches no case there and must still survive to the save.
				_globalCalif = _serviceSel.Historic.qualification;

				_associated = _serviceSel.Associated;

				Source_ImgAss = _associated.photo;
		        OnPropertyChanged(Source_ImgAssPropertyName);

				// With name "A" and lastname "B", the result is "A B".
				Text_NameAss = string.Format("{0} {1}",_associated.name,_associated.lastname);
		        OnPropertyChanged(Text_NameAssPropertyName);

				// Selects the visible score level from the stored score; a value outside 0..5
				// leaves every flag false.
				CalifMeldeTiaero(_serviceSel.Historic.qualification);
				OnPropertyChanged(Text_ObservacionesPropertyName);

			}
			catch(Exception ex)
			{

			}
		}

		/// <summary>
		/// Each ExecuteCalif_N method passes its own fixed score; an exception is shown to the user
		/// as an alert with its message.
		/// </summary>
		private async Task ExecuteCalif_One()
		{
			try
			{
				CalifMeldeTiaero(1);
			}
			catch(Exception ex)
			{
				await Look.Dialogs.AlertAsync("Exception",ex.Message);
			}
		}

		private async Task ExecuteCalif_Two()
		{
			try
			{
				CalifMeldeTiaero(2);
			}
			catch(Exception ex)
			{
				await Look.Dialogs.AlertAsync("Exception",ex.Message);
			}
		}

		private async Task ExecuteCalif_Three()
		{
			try
			{
				CalifMeldeTiaero(3);
			}
			catch(Exception ex)
			{
				await Look.Dialogs.AlertAsync("Exception",ex.Message);
			}
		}

		private async Task ExecuteCalif_Four()
		{
			try
			{
				CalifMeldeTiaero(4);
			}
			catch(Exception ex)
			{
				await Look.Dialogs.AlertAsync("Exception",ex.Message);
			}
		}

		private async Task ExecuteCalif_Five()
		{
			try
			{
				CalifMeldeTiaero(5);
			}
			catch(Exception ex)
			{
				await Look.Dialogs.AlertAsync("Exception",ex.Message);
			}
		}

		//FUNCION GLOBAL DE CALIFICACIONES
		public void CalifMeldeTiaero(int calif)
		{

			// For a value from 0 to 5, sets only the matching flag to true, notifies all six
			// flags, and records the value. For example, 3 sets IsVisible_CalifThree to true, the
			// other five to false, and _globalCalif to 3. Any other value matches no case and
			// leaves both the flags and _globalCalif as they were.
			switch(calif)
			{
				case 0:
					isVisible_CalifZero=true;
					isVisible_CalifOne=false;
					isVisible_CalifTwo=false;
					isVisible_CalifThree=false;
					isVisible_CalifFour=false;
					isVisible_CalifFive=false;

					OnPropertyChanged(IsVisible_CalifZeroPropertyName);
					OnPropertyChanged(IsVisible_CalifOnePropertyName);
					OnPropertyChanged(IsVisible_CalifTwoPropertyName);
					OnPropertyChanged(IsVisible_CalifThreePropertyName);
					OnPropertyChanged(IsVisible_CalifFourPropertyName);
					OnPropertyChanged(IsVisible_CalifFivePropertyName);

					_globalCalif=0;

				break;

				case 1:

					isVisible_CalifZero=false;
					isVisible_CalifOne=true;
					isVisible_CalifTwo=false;
					isVisible_CalifThree=false;
					isVisible_CalifFour=false;
					isVisible_CalifFive=false;

					OnPropertyChanged(IsVisible_CalifZeroPropertyName);
					OnPropertyChanged(IsVisible_CalifOnePropertyName);
					OnPropertyChanged(IsVisible_CalifTwoPropertyName);
					OnPropertyChanged(IsVisible_CalifThreePropertyName);
					OnPropertyChanged(IsVisible_CalifFourPropertyName);
					OnPropertyChanged(IsVisible_CalifFivePropertyName);

					_globalCalif=1;

				break;

				case 2:
					isVisible_CalifZero=false;
					isVisible_CalifOne=false;
					isVisible_CalifTwo=true;
					isVisible_CalifThree=false;
					isVisible_CalifFour=false;
					isVisible_CalifFive=false;

					OnPropertyChanged(IsVisible_CalifZeroPropertyName);
					OnPropertyChanged(IsVisible_CalifOnePropertyName);
					OnPropertyChanged(IsVisible_CalifTwoPropertyName);
					OnPropertyChanged(IsVisible_CalifThreePropertyName);
					OnPropertyChanged(IsVisible_CalifFourPropertyName);
					OnPropertyChanged(IsVisible_CalifFivePropertyName);

					_globalCalif=2;
				break;

				case 3:
					isVisible_CalifZero=false;
					isVisible_CalifOne=false;
					isVisible_CalifTwo=false;
					isVisible_CalifThree=true;
					isVisible_CalifFour=false;
					isVisible_CalifFive=false;

					OnPropertyChanged(IsVisible_CalifZeroPropertyName);
					OnPropertyChanged(IsVisible_CalifOnePropertyName);
					OnPropertyChanged(IsVisible_CalifTwoPropertyName);
					OnPropertyChanged(IsVisible_CalifThreePropertyName);
					OnPropertyChanged(IsVisible_CalifFourPropertyName);
					OnPropertyChanged(IsVisible_CalifFivePropertyName);

					_globalCalif=3;
				break;

				case 4:
					isVisible_CalifZero=false;
					isVisible_CalifOne=false;
					isVisible_CalifTwo=false;
					isVisible_CalifThree=false;
					isVisible_CalifFour=true;
					isVisible_CalifFive=false;

					OnPropertyChanged(IsVisible_CalifZeroPropertyName);
					OnPropertyChanged(IsVisible_CalifOnePropertyName);
					OnPropertyChanged(IsVisible_CalifTwoPropertyName);
					OnPropertyChanged(IsVisible_CalifThreePropertyName);
					OnPropertyChanged(IsVisible_CalifFourPropertyName);
					OnPropertyChanged(IsVisible_CalifFivePropertyName);

					_globalCalif=4;

				break;

				case 5:
					isVisible_CalifZero=false;
					isVisible_CalifOne=false;
					isVisible_CalifTwo=false;
					isVisible_CalifThree=false;
					isVisible_CalifFour=false;
					isVisible_CalifFive=true;

					OnPropertyChanged(IsVisible_CalifZeroPropertyName);
					OnPropertyChanged(IsVisible_CalifOnePropertyName);
					OnPropertyChanged(IsVisible_CalifTwoPropertyName);
					OnPropertyChanged(IsVisible_CalifThreePropertyName);
					OnPropertyChanged(IsVisible_CalifFourPropertyName);
					OnPropertyChanged(IsVisible_CalifFivePropertyName);

					_globalCalif=5;
				break;
			}
		}

		/// <summary>
		/// If the user never tapped a score, this sends the score loaded from the historic item.
		/// </summary>
		private async Task ExecuteCalif_Service()
		{
		    await UpdateServiceselected(_globalCalif);
		}

		/// <summary>
		/// Builds an anonymous payload from the selected record, the global device position and
		/// _globalCalif. The status is sent exactly as it was loaded.
		/// </summary>
		private async Task UpdateServiceselected(int calif)
		{
			try
			{
				Look.Dialogs.ShowLoadingWithMessage("Calificando..");

                var item = new
					{
						id = _serviceSel.Historic.idTransaction,
						id_service = _serviceSel.Historic.idAssociated,
						latitude = Look.Globals.POSITION.Latitude,
						longitude = Look.Globals.POSITION.Longitude,
						latitud_origen = _serviceSel.Associated.latitude,
						longitud_origen = _serviceSel.Associated.longitude,
						califcacion = _globalCalif,
						estado  =_serviceSel.Historic.status
					};

				// A true data flag in the response counts as success; anything else goes to the
				// error branch.
				var itemResponse = await _transServices.UpdateTransaction(item);


				if(itemResponse.data)
				{
				   // The loading overlay is hidden before each alert is awaited, and the same
				   // order holds in the exception handler.
				   Look.Dialogs.HideLoading();
				   await Look.Dialogs.AlertAsync("Exito","Calificacion exitosa.");
					// The page is popped only after the user dismisses the success alert.
					await Navigation.PopAsync();
				}
				else
				{
				   Look.Dialogs.HideLoading();
				   // On failure the page stays open with the chosen score, so the user can save
				   // again.
				   await Look.Dialogs.AlertAsync("Error","Problemas al calificar, intentelo de nuevo.");
				}

			}
			catch(Exception ex)
			{
				// Hides the loading overlay here too, so an exception from the service call or
				// from a null field never leaves it on screen.
				Look.Dialogs.HideLoading();
				await Look.Dialogs.AlertAsync("Exception",ex.Message);
			}
		}



	}
}
