/*
 * A view model that loads a salon's list of associates when it is built and sends status updates
 * for a service request's transaction. Both constructors create the two service objects and then
 * start Start_LoadDefault without awaiting it; that method shows a loading dialog, queries with
 * the global salon id, stores the result in Source_ListServices and raises the change by name.
 * UpdateServiceselected sends the transaction, associate, current global position and status, then
 * shows an alert for the result code and calls dequeueNotificationService(false) on every outcome,
 * including exceptions.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Maps;
using System.ComponentModel;
using Acr.UserDialogs;
using Plugin.Media.Abstractions;
using Amazon.S3.Transfer;

namespace MeldeTia
{
    public class VM_AsscoiatedSalon : INotifyPropertyChanged
    {
        INavigation Navigation;

        readonly IAssociatedServices _assoServices;
        readonly ITransaction _transServices;
        ServiceRequest _itemSel;

        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Raises PropertyChanged for the given name; with no subscribers the null check makes it a
        /// no-op.
        /// </summary>
        public void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// The services must be assigned before Start_LoadDefault runs, because the load uses
        /// _assoServices; the load continues after the constructor returns.
        /// </summary>
        public VM_AsscoiatedSalon(INavigation navigation)
        {
            _assoServices = new AssociatedServices();
            _transServices = new TransactionServices();
            Navigation = navigation;
            Start_LoadDefault();
        }
            public VM_AsscoiatedSalon(INavigation navigation, ServiceRequest itemSel)
        {
            // Kept from the caller; the load and update paths do not read it.
            _itemSel = itemSel;
            _assoServices = new AssociatedServices();
            _transServices = new TransactionServices();
            Navigation = navigation;
            Start_LoadDefault();
        }

        List<Associated> source_ListServices;
        /// <summary>
        /// Passed to OnPropertyChanged by Start_LoadDefault, so it must match the property name
        /// exactly for bindings to refresh.
        /// </summary>
        public const string Source_ListServicesPropertyName = "Source_ListServices";
        public List<Associated> Source_ListServices
        {
            get
            {
                return source_ListServices;
            }
            set
            {
                // Reference comparison, so assigning the same list instance does nothing; the
                // setter never raises PropertyChanged, which is why Start_LoadDefault raises it
                // itself.
                if (source_ListServices == value)
                    return;

                source_ListServices = value;
            }
        }


        /// <summary>
        /// An async void cannot be awaited by the constructor, so errors are caught here and shown
        /// as an alert.
        /// </summary>
        async void Start_LoadDefault()
        {
            try
            {
                Look.Dialogs.ShowLoading();
                var param = new { type = 3, offset = 0, id = Look.Globals.IDSALON };
                var response = await _assoServices.GetAssociatedSalon(param);
                Source_ListServices = response.data;
                OnPropertyChanged(Source_ListServicesPropertyName);
                Look.Dialogs.HideLoading();
            }
            catch (Exception ex) { 
                await Look.Dialogs.AlertAsync("Exception", ex.Message);
            }
        }
        public async Task UpdateServiceselected(ServiceRequest itemSel, int status)
        {
            try
            {
                Look.Dialogs.ShowLoadingWithMessage("Aceptando..");
                // Latitude and longitude are read from the global position at the moment of the
                // call.
                var param = new { id = itemSel.idTransaction, idAssociated = itemSel.idAssociated, lat = Look.Globals.POSITION.Latitude, lng = Look.Globals.POSITION.Longitude, status = status };
                var result = await _transServices.UpdateTransaction(param);
                // Code 0 gets a success alert and codes 7 and 2 get their own messages, while any
                // other code falls to the generic failure; each branch hides the loading dialog
                // before awaiting its alert.
                if (result.codigo == 0)
                {
                    Look.Dialogs.HideLoading();
                    await Look.Dialogs.AlertAsync("Exito", "El cliente ahora espera por su servicio. Verifíca tu historial");
                    ((App)(Xamarin.Forms.Application.Current)).dequeueNotificationService(false);
                }
                else if (result.codigo == 7)
                {
                    Look.Dialogs.HideLoading();
                    await Look.Dialogs.AlertAsync("Error", "El servicio se canceló.");
                    ((App)(Xamarin.Forms.Application.Current)).dequeueNotificationService(false);
                }
                else if (result.codigo == 2)
                {
                    Look.Dialogs.HideLoading();
                    await Look.Dialogs.AlertAsync("Mensaje", "Ya se asigno el servicio al alguíen mas.");
                    ((App)(Xamarin.Forms.Application.Current)).dequeueNotificationService(false);
                }
                else
                {
                    Look.Dialogs.HideLoading();
                    await Look.Dialogs.AlertAsync("Error", "No se pudo iniciar el servicio.");
                    ((App)(Xamarin.Forms.Application.Current)).dequeueNotificationService(false);
                }



            }
            catch (Exception ex)
            {
                // The exception path also dequeues the notification, so it is released whatever
                // happens.
                await Look.Dialogs.AlertAsync("Exception", ex.Message);
                ((App)(Xamarin.Forms.Application.Current)).dequeueNotificationService(false);
            }
        }
    }
}
