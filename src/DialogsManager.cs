/*
 * Wraps the Acr.UserDialogs singleton to show and hide a loading indicator, show alerts and ask
 * confirm questions, with fixed Spanish texts. Each method calls UserDialogs.Instance directly and
 * keeps no state. An indicator shown by ShowLoading stays up until HideLoading or AlertAsync hides
 * it.
 */
using System;
using System.Threading.Tasks;
using Acr.UserDialogs;
using Xamarin.Forms;

namespace MeldeTia
{
    public class DialogsManager
    {
        public DialogsManager()
        {
        }

        public void ShowLoading()
        {
            // An empty string shows the indicator with no text.
            UserDialogs.Instance.ShowLoading("");
        }

        public void ShowLoadingWithMessage(string msg)
        {
            UserDialogs.Instance.ShowLoading(msg);
        }

        public void HideLoading()
        {
            UserDialogs.Instance.HideLoading();
        }

        public async Task AlertAsync(string tit, string msg)
        {
            // The loading indicator is hidden first, so a spinner left by ShowLoading does not
            // stay over the alert.
            UserDialogs.Instance.HideLoading();
            await UserDialogs.Instance.AlertAsync(msg, tit, "Aceptar", null);
        }

        public async Task<bool> DisplayMessageHasntLocation()
        {
            // Both branches return true on Intentar and false on Cancelar. Only the hint differs:
            // GPS when Look.Config.IsDroid is set, permissions otherwise.
            if(Look.Config.IsDroid)
            {
                return await UserDialogs.Instance.ConfirmAsync("No podemos obtener tu ubicación, por favor asegurate de que tu gps esta activo e intenta de nuevo", "Lo sentimos", "Intentar", "Cancelar", null);
            }
            else
            {
                return await UserDialogs.Instance.ConfirmAsync("No podemos obtener tu ubicación, por favor asegurate de que has aceptado los permisos necesarios e intenta de nuevo", "Lo sentimos", "Intentar", "Cancelar", null);
            }
        }

        public async Task<bool> DisplayCautionMessageCloseSession()
        {
            return await UserDialogs.Instance.ConfirmAsync("Seguro que desea cerrar sesión ?, esto tambien te inactivará.", "Cancelar", "OK", null, null);
        }
    }
}
