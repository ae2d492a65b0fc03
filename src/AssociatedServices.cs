/*
 * Sends associate-related requests to the remote API and wraps each reply in an OperResult. Most
 * request methods serialize their argument to JSON and POST it through a new HttpClient from
 * GetCustomHttpClient. The address comes from ApiAddress.Resolve with an AssociatedUrl entry, and
 * on a success status the body is deserialized as OperResult. Any exception inside the try sets
 * mensaje to the exception message and codigo to 100, so callers check codigo and mensaje instead
 * of catching. No state is shared between calls, so the methods can be called in any order.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json;
using System.Net.Http;
using Acr.UserDialogs;

namespace MeldeTia
{
    /// <summary>
    ///     Objeto que hara todas las solicitudes que tengan 
    ///     que ver con los asociados. 
    /// </summary>
    public class AssociatedServices : IAssociatedServices
    {
        public AssociatedServices()
        {

        }

        /// <summary>
        /// Returns the server's OperResult unchanged on a success status. On any other status the
        /// freshly constructed result comes back untouched, so it carries no message from the
        /// server.
        /// </summary>
        public async Task<OperResult<LoginAssociated>> loginAssociated<T>(T generic)
        {
            OperResult<LoginAssociated> result = new OperResult<LoginAssociated>();

            // Built before the try, so an exception while serializing the argument reaches the
            // caller instead of becoming codigo 100.
            var content = new StringContent(JsonConvert.SerializeObject(generic), Encoding.UTF8, "application/json");
            try
            {
                HttpResponseMessage respuesta = await GetCustomHttpClient().PostAsync(ApiAddress.Resolve(AssociatedUrl.loginAssociated), content);

                if (respuesta.IsSuccessStatusCode)
                {
                    var cont = await respuesta.Content.ReadAsStringAsync();
                    result = JsonConvert.DeserializeObject< OperResult<LoginAssociated>>(cont);
                }
            }
            catch (Exception ex)
            {
                result.mensaje = ex.Message;
                result.codigo = 100;
                result.data = null;
            }

            return result;
        }

        public async Task<OperResult<Associated>> GetAssociated<T>(T generic)
        {
            OperResult<Associated> result = new OperResult<Associated>();
            OperResult<List<Associated>> listResult = new OperResult<List<Associated>>();

            var content = new StringContent(JsonConvert.SerializeObject(generic), Encoding.UTF8, "application/json");
            try
            {
                var respuesta = await GetCustomHttpClient().PostAsync(ApiAddress.Resolve(AssociatedUrl.getAssociated), content);

                if (respuesta.IsSuccessStatusCode)
                {
                    var cont = await respuesta.Content.ReadAsStringAsync();

                    listResult = JsonConvert.DeserializeObject<OperResult<List<Associated>>>(cont);

                    result.codigo = listResult.codigo;
                    result.mensaje = listResult.mensaje;
                    // Keeps only the first associate of the returned list. An empty or missing
                    // list throws here, and the catch turns that into codigo 100 with data null.
                    result.data = listResult.data[0];

                }
            }
            catch (Exception ex)
            {
                result.mensaje = ex.Message;
                result.codigo = 100;
                result.data = null;
            }

            return result;
        }

        public async Task<OperResult<List<Associated>>> GetAllAssociates<T>(T generic)
        {
            OperResult<List<Associated>> result = new OperResult<List<Associated>>();

            // Ignores the generic argument. The body is always the current Look.Globals.POSITION
            // coordinates, serialized as an object with Latitude and Longitude properties, e.g.
            // {"Latitude":19.4,"Longitude":-99.1}.
            var content = new StringContent(JsonConvert.SerializeObject(new { Look.Globals.POSITION.Latitude, Look.Globals.POSITION.Longitude  }), Encoding.UTF8, "application/json");
            try
            {
                var respuesta = await GetCustomHttpClient().PostAsync(ApiAddress.Resolve(AssociatedUrl.getAssociatedDistanceAll), content);

                if (respuesta.IsSuccessStatusCode)
                {
                   var cont = await respuesta.Content.ReadAsStringAsync();
                    result = JsonConvert.DeserializeObject<OperResult<List<Associated>>>(cont);
                }
            }
            catch(Exception ex)
            {
                result.mensaje = ex.Message;
                result.codigo = 100;
                result.data = null;
            }

            return result;
        }
        /// <summary>
        /// Same flow as GetAllAssociates, but it sends the caller's object and posts to
        /// getAssociatedDistance instead of getAssociatedDistanceAll.
        /// </summary>
        public async Task<OperResult<List<Associated>>> GetOthersAssociates<T>(T generic)
        {
            OperResult<List<Associated>> result = new OperResult<List<Associated>>();

            var content = new StringContent(JsonConvert.SerializeObject(generic), Encoding.UTF8, "application/json");
            try
            {

                var respuesta = await GetCustomHttpClient().PostAsync(ApiAddress.Resolve(AssociatedUrl.getAssociatedDistance), content);

                if (respuesta.IsSuccessStatusCode)
                {
                    var cont = await respuesta.Content.ReadAsStringAsync();
                    result = JsonConvert.DeserializeObject<OperResult<List<Associated>>>(cont);
                }
            }
            catch (Exception ex)
            {
                result.mensaje = ex.Message;
                result.codigo = 100;
                result.data = null;
            }

            return result;
        }
        /// <summary>
        /// actualiza los datos de un asociado
        /// </summary>
        /// <param name="generic">objeto con los datos del asociado</param>
        /// <returns>OperResult</returns>
        public async Task<OperResult<bool>> UpdateAssociates<T>(T generic)
        {
            OperResult<bool> result = new OperResult<bool>();

            var content = new StringContent(JsonConvert.SerializeObject(generic), Encoding.UTF8, "application/json");
            try
            {
                HttpResponseMessage response = await GetCustomHttpClient().PostAsync(ApiAddress.Resolve(AssociatedUrl.updateAssociated), content);
                if (response.IsSuccessStatusCode)
                {
                    string cont = await response.Content.ReadAsStringAsync();
                    result = JsonConvert.DeserializeObject<OperResult<bool>>(cont);
                    // data is forced to true whenever the status is a success, whatever the body
                    // held for it. A failure status leaves data as constructed and puts the body
                    // in mensaje.
                    result.data = true;
                }
                else
                {
                    // The error body is the message the caller shows.
                    result.mensaje = await response.Content.ReadAsStringAsync();
                }

                response = null;
            }
            catch (Exception ex)
            {
                result.mensaje = ex.Message;
                result.codigo = 100;
                // Unlike the list methods, a failure sets data to false, since a bool cannot be
                // null.
                result.data = false;
            }
            return result;
        }

        /// <summary>
        /// Obtine los asociados de un saon en particular
        /// </summary>
        /// <param name="generic">Objeto Que contiene el usuario y su ID</param>
        public async Task<OperResult<List<Associated>>> GetAssociatedSalon<T>(T generic)
        {
            OperResult<List<Associated>> result = new OperResult<List<Associated>>();

            var content = new StringContent(JsonConvert.SerializeObject(generic), Encoding.UTF8, "application/json");
            try
            {
                // Posts to the same getAssociated address as GetAssociated but returns the whole
                // list, where GetAssociated keeps only its first element.
                var respuesta = await GetCustomHttpClient().PostAsync(ApiAddress.Resolve(AssociatedUrl.getAssociated), content);

                if (respuesta.IsSuccessStatusCode)
                {
                    var cont = await respuesta.Content.ReadAsStringAsync();
                    result = JsonConvert.DeserializeObject<OperResult<List<Associated>>>(cont);

                }
            }
            catch (Exception ex)
            {
                result.mensaje = ex.Message;
                result.codigo = 100;
                result.data = null;
            }

            return result;
        }

        /// <summary>
        /// Creates a new client and handler on every call, so no connection settings or headers
        /// carry over between requests.
        /// </summary>
        public HttpClient GetCustomHttpClient()
        {
            // Caps buffered responses at 256000 bytes. A larger body makes the request throw, and
            // each request method's catch turns that into codigo 100.
            return new HttpClient(new HttpClientHandler())
            {
                MaxResponseContentBufferSize = 256000
            };
        }
    }
}
