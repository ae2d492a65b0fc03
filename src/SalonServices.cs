/*
 * Calls the salon routes of the back end over HTTP. Each method passes its address through
 * ApiAddress.Resolve, reads the JSON reply into an OperResult and returns it. When the HTTP status
 * is not a success, the result is returned as newly constructed, with no message or code set.
 * Exceptions thrown inside the try, parsing ones included, become code 100 with the exception's
 * message. Every call builds a fresh HttpClient through GetCustomHttpClient.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json;

namespace MeldeTia
{
    /// <summary>
    /// Requests about the salons. Each call wraps the outcome in OperResult; transport and parse
    /// failures become code 100 with the exception message, and nothing is rethrown.
    /// </summary>
    public class SalonServices : ISalonServices
    {
        public SalonServices()
        {
        }

        /// <summary>
        /// The server answers with a list, and only its first salon is kept. An empty or null list
        /// throws inside the try, so the caller gets code 100 rather than an exception.
        /// </summary>
        public async Task<OperResult<Salon>> GetSalon(int idSalon)
        {
            OperResult<Salon> result = new OperResult<Salon>();
            try
            {
                // The id goes into the query string. For example, 7 gives ...getSalon?idSalon=7;
                // Resolve keeps this path and query when it swaps in the MELDETIA_API base.
                var uri = new Uri(ApiAddress.Resolve(string.Format("{0}?idSalon={1}", "https://api.services.example/prod/Salon/getSalon", idSalon)));
                var respuesta = await GetCustomHttpClient().GetAsync(uri);

                if (respuesta.IsSuccessStatusCode)
                {
                    var cont = await respuesta.Content.ReadAsStringAsync();
                    var listResult = JsonConvert.DeserializeObject<OperResult<List<Salon>>>(cont);
                    // The code and message are copied field by field because the reply's type (a
                    // list) differs from this method's (one salon).
                    result.codigo = listResult.codigo;
                    result.mensaje = listResult.mensaje;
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

        /// <summary>
        /// Stores the salon's availability and device token; data is true once the server took it.
        /// </summary>
        public async Task<OperResult<bool>> manageSalon<T>(T generic)
        {
            OperResult<bool> result = new OperResult<bool>();

            // The body is serialized before the try, so an exception here reaches the caller
            // instead of becoming code 100.
            var content = new StringContent(JsonConvert.SerializeObject(generic), Encoding.UTF8, "application/json");
            try
            {
                var respuesta = await GetCustomHttpClient().PostAsync(ApiAddress.Resolve("https://api.services.example/prod/Salon/manageSalon"), content);

                if (respuesta.IsSuccessStatusCode)
                {
                    var cont = await respuesta.Content.ReadAsStringAsync();
                    // On success the whole result is replaced by the server's reply, code and
                    // message included.
                    result = JsonConvert.DeserializeObject<OperResult<bool>>(cont);
                }
            }
            catch (Exception ex)
            {
                result.mensaje = ex.Message;
                result.codigo = 100;
                result.data = false;
            }

            return result;
        }

        public async Task<OperResult<List<Salon>>> GetActiveSalons()
        {
            OperResult<List<Salon>> result = new OperResult<List<Salon>>();
            try
            {
                // No query is needed, so the resolved string goes straight to the string overload
                // of GetAsync.
                var respuesta = await GetCustomHttpClient().GetAsync(ApiAddress.Resolve("https://api.services.example/prod/Salon/getActiveSalons"));

                if (respuesta.IsSuccessStatusCode)
                {
                    var cont = await respuesta.Content.ReadAsStringAsync();
                    result = JsonConvert.DeserializeObject<OperResult<List<Salon>>>(cont);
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

        public async Task<OperResult<List<SalonService>>> GetSalonServices(int idSalon)
        {
            OperResult<List<SalonService>> result = new OperResult<List<SalonService>>();
            try
            {
                // Builds the address the same way GetSalon does, with the salon id in the query.
                var uri = new Uri(ApiAddress.Resolve(string.Format("{0}?idSalon={1}", "https://api.services.example/prod/Salon/getSalonServices", idSalon)));
                var respuesta = await GetCustomHttpClient().GetAsync(uri);

                if (respuesta.IsSuccessStatusCode)
                {
                    var cont = await respuesta.Content.ReadAsStringAsync();
                    result = JsonConvert.DeserializeObject<OperResult<List<SalonService>>>(cont);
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
        /// Each call gets its own client and handler. MaxResponseContentBufferSize caps a buffered
        /// reply at 256000 bytes; a larger body makes the request throw, and the caller then sees
        /// code 100.
        /// </summary>
        public HttpClient GetCustomHttpClient()
        {
            return new HttpClient(new HttpClientHandler())
            {
                MaxResponseContentBufferSize = 256000
            };
        }
    }
}
