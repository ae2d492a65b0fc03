/*
 * Calls a card web API and returns every outcome wrapped in an OperResult. Each method gets a new
 * client from GetCustomHttpClient, resolves an endpoint with ApiAddress.Resolve, sends query
 * parameters or a JSON body, and deserializes the response into the result. Exceptions become
 * results with codigo 100 and the exception message in mensaje. A non-success HTTP status returns
 * the freshly constructed default result.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading.Tasks;
using MeldeTia.BusinessLogic.Model;
using Newtonsoft.Json;

namespace MeldeTia
{
    public class CredtCardServices : ICredtCardServices
    {
        public async Task<OperResult<List<CreditCard>>> GetAllCreditCards(int customId, int status)
        {
            var _result = new OperResult<List<CreditCard>>();

            try
            {
                // The query is built by plain formatting: customId 7 and status 1 append
                // "?customId=7&status=1" to the apicardGetAll path before it is resolved.
                var uri = new Uri(ApiAddress.Resolve(string.Format("{0}?customId={1}&status={2}", Constants.apicardGetAll, customId, status)));

                HttpResponseMessage response = await GetCustomHttpClient().GetAsync(uri);

                if (response.IsSuccessStatusCode)
                {
                    var content = await response.Content.ReadAsStringAsync();
                    // The response replaces _result as a whole, so the server's codigo, mensaje
                    // and data are returned as the server sent them.
                    _result = JsonConvert.DeserializeObject<OperResult<List<CreditCard>>>(content);
                }

            }
            catch (Exception ex)
            {
                _result.mensaje = ex.Message;
                _result.codigo = 100;
                _result.data = null;
            }

            return _result;
        }




        public async Task<OperResult<bool>> RegisterCard(CreditCard card)
        {
            var _result = new OperResult<bool>();

            // Serialization runs outside the try, so an exception here reaches the caller instead
            // of becoming a codigo 100 result.
            var json = JsonConvert.SerializeObject(card);
            var content = new StringContent(json, Encoding.UTF8, "application/json");

            try
            {
                HttpResponseMessage response = await GetCustomHttpClient().PostAsync(ApiAddress.Resolve(Constants.apicardInsert), content);


                if (response.IsSuccessStatusCode)
                {
                    var result = await response.Content.ReadAsStringAsync();

                    _result = JsonConvert.DeserializeObject<OperResult<bool>>(result);
                    // As in UpdaterCard, data is set to true after any success status, whatever
                    // the body contained.
                    _result.data = true;
                }
            }
            catch (Exception ex)
            {
                _result.mensaje = ex.Message;
                _result.codigo = 100;
                _result.data = false;
            }

            return _result;
        }

        public async Task<OperResult<bool>> UpdaterCard<T>(T generic)
        {
            var _result = new OperResult<bool>();

            // Any T is accepted, and its JSON form is posted as it is to the apicardUpdate
            // endpoint.
            var json = JsonConvert.SerializeObject(generic);
            var content = new StringContent(json, Encoding.UTF8, "application/json");

            try
            {
                HttpResponseMessage response = await GetCustomHttpClient().PostAsync(ApiAddress.Resolve(Constants.apicardUpdate), content);


                if (response.IsSuccessStatusCode)
                {
                    var result = await response.Content.ReadAsStringAsync();

                    // The server's codigo and mensaje are kept, but data is overwritten with true
                    // just below, whatever the body said.
                    _result = JsonConvert.DeserializeObject<OperResult<bool>>(result);
                    _result.data = true;
                }

            }
            catch (Exception ex)
            {
                _result.mensaje = ex.Message;
                _result.codigo = 100;
                _result.data = false;
            }

            return _result;
        }



        public HttpClient GetCustomHttpClient()
        {
            // Each call creates a new client whose response buffer is limited to 256000 bytes. A
            // larger body makes the request throw, and the callers' catch blocks turn that into
            // codigo 100.
            var httpClient = new HttpClient(new HttpClientHandler())
            {
                MaxResponseContentBufferSize = 256000
            };

            return httpClient;
        }
    }
}
