/*
 * Backs a view that shows a salon image, a salon name, a service number and a time text, and
 * offers a cancel command. Both constructors create the user and salon service objects, store the
 * navigation, and then call Start_LoadDefault, which fills the four display properties with fixed
 * values. The property setters only store values, so each change is followed by an explicit
 * OnPropertyChanged call with that property's name constant. The cancel command is created on
 * first read and runs ExecuteCommandCancel, which turns any exception into an alert.
 */
using System;
using System.Threading.Tasks;
using System.ComponentModel;
using Xamarin.Forms;
using Xamarin.Forms.Maps;
using Acr.UserDialogs;
using Plugin.Geolocator;
using Plugin.Geolocator.Abstractions;
using Look;

namespace MeldeTia
{
    public class VM_OnService : INotifyPropertyChanged
    {

    	#region Properties
    	#region INavigation

    	private INavigation Navigation;

    	#endregion

    	#region Services
    	private readonly IUserServices _userServices;
    	private readonly ISalonServices _salonServices;

    	#endregion

    	#region Other variables

    	/// <summary>
    	/// Set only by the two-argument constructor, so it stays null when the one-argument
    	/// constructor is used.
    	/// </summary>
    	private Salon _salonSel;

    	#endregion

    	#region Commands

    	private Command commandCancel;

    	public const string CommandCancelPropertyName = "Command_Cancel";

    	#endregion

    	#region Source_ImgSalon

    	private ImageSource source_ImgSalon;

    	/// <summary>
    	/// Bindings match PropertyChanged events by name, so these constants must spell the
    	/// property names exactly.
    	/// </summary>
    	public const string Source_ImgSalonPropertyName = "Source_ImgSalon";

    	#endregion

    	#region Text_SalonName

    	private string text_SalonName;

    	public const string Text_SalonNamePropertyName = "Text_SalonName";

    	#endregion

    	#region Text_NoServicio

    	private string text_NoServicio;

    	public const string Text_NoServicioPropertyName = "Text_NoServicio";

    	#endregion

    	#region Text_ETC

    	private string text_ETC;

    	public const string Text_ETCPropertyName = "Text_ETC";

    	#endregion

    	#endregion


    	#region OnPropertyChanged
    	public event PropertyChangedEventHandler PropertyChanged;

    	/// <summary>
    	/// Callers pass one of the name constants so that bound controls re-read that property.
    	/// </summary>
    	public void OnPropertyChanged(string propertyName)
    	{
    		if (PropertyChanged != null)
    			PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
    	}

    	#endregion

    	#region Constructure

    	public VM_OnService(INavigation navigation, Salon salon)
    	{
    		this._userServices = new UserServices();
    		this._salonServices = new SalonServices();

    		this._salonSel = salon;

    		this.Navigation = navigation;

    		// Start_LoadDefault is async void, so the constructor does not wait for it, and its
    		// exceptions are caught inside it.
    		this.Start_LoadDefault();
    	}

    	public VM_OnService(INavigation navigation)
    	{
    		this._userServices = new UserServices();
    		this._salonServices = new SalonServices();

    		this.Navigation = navigation;

    		this.Start_LoadDefault();
    	}

    	#endregion

    	#region Commands

    	/// <summary>
    	/// Gets the command cancel.
    	/// </summary>
    	/// <value>The command cancel.</value>
    	public Command CommandCancel
    	{
    		get
    		{
    			// The ?? creates the command on first access and returns the same instance
    			// afterwards, so every binding shares one command.
    			return commandCancel ?? (commandCancel = new Command(async () => await ExecuteCommandCancel()));
    		}
    	}

    	/// <summary>
    	/// Gets or sets the source_ img salon.
    	/// </summary>
    	/// <value>The source_ img salon.</value>
    	public ImageSource Source_ImgSalon
    	{
    		get
    		{
    			return source_ImgSalon;
    		}
    		set
    		{
    			// Stores the value without raising PropertyChanged, and the same holds for the
    			// other setters. Code that assigns a property must notify separately.
    			source_ImgSalon = value;
    		}
    	}

    	/// <summary>
    	/// Gets or sets the text_ salon name.
    	/// </summary>
    	/// <value>The text_ salon name.</value>
    	public string Text_SalonName
    	{
    		get
    		{
    			return text_SalonName;
    		}
    		set
    		{
    			text_SalonName = value;
    		}
    	}

    	/// <summary>
    	/// Gets or sets the text_ no servicio.
    	/// </summary>
    	/// <value>The text_ no servicio.</value>
    	public string Text_NoServicio
    	{
    		get
    		{
    			return text_NoServicio;
    		}
    		set
    		{
    			text_NoServicio = value;
    		}
    	}

    	/// <summary>
    	/// Gets or sets the text_ etc.
    	/// </summary>
    	/// <value>The text_ etc.</value>
    	public string Text_ETC
    	{
    		get
    		{
    			return text_ETC;
    		}
    		set
    		{
    			text_ETC = value;
    		}
    	}

    	#endregion

    	#region Private functions

    	/// <summary>
    	/// Start_ load default.
    	/// </summary>
    	private async void Start_LoadDefault()
    	{
    		try
    		{
    			// new Uri throws on a malformed string, and the catch below absorbs that exception
    			// before any of the four properties is set.
    			this.Source_ImgSalon = ImageSource.FromUri(new Uri("http://lorempixel.com/500/250/"));
    			// Each assignment is paired with its own notification, so the view updates each
    			// field as soon as it is set.
    			this.OnPropertyChanged(Source_ImgSalonPropertyName);

    			this.Text_SalonName = "Beauty Bar";
    			this.OnPropertyChanged(Text_SalonNamePropertyName);

    			this.Text_NoServicio = "Servicio 23456";
    			this.OnPropertyChanged(Text_NoServicioPropertyName);

    			this.Text_ETC = "15 minutos";
    			this.OnPropertyChanged(Text_ETCPropertyName);
    		}
    		catch (Exception ex)
    		{

    		}
    	}

    	/// <summary>
    	/// Execute funtion command cancel.
    	/// </summary>
    	private async Task ExecuteCommandCancel()
    	{
    		try
    		{
    			
    		}
    		catch (Exception ex)
    		{
    			// Shows the exception message in an alert titled "Exception" instead of letting
    			// the exception escape the command.
    			await Dialogs.AlertAsync("Exception", ex.Message);
    		}
    	}

    	/// <summary>
    	/// Uses the same pattern as ExecuteCommandCancel: an exception is shown as an alert rather
    	/// than rethrown.
    	/// </summary>
    	private async Task ExecuteCommandCall()
    	{
    		try
    		{
    			
    		}
    		catch (Exception ex)
    		{
    			await Dialogs.AlertAsync("Exception", ex.Message);
    		}
    	}

    	#endregion
    }
}
