using System;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json;

namespace MeldeTia
{
    /// <summary>
    /// Each call posts a JSON body and wraps the outcome in a result object; transport exceptions
    /// become code 100 with the exception message, and nothing is rethrown.
    /// </summary>
    public class TransactionServices : ITransaction
    {
        public TransactionServices()
        {
        }

        public async Task<OperResult<int>> InsertTransaction<T>(T generic)
        {
            StringContent w;
            OperResult<int> m = new OperResult<int>();

            w = new StringContent(JsonConvert.SerializeObject(generic), Encoding.UTF8, "application/json");

            try
            {
                HttpResponseMessage respose = await this.GetCustomHttpClient().PostAsync(ApiAddress.Resolve("https://api.services.example/dev/Service/insertTransaction"), w);

                // A non-success status neither throws nor sets an error code here, so the caller
                // gets the freshly constructed result with its default fields.
                if (respose.IsSuccessStatusCode)
                {
                    var myJson = await respose.Content.ReadAsStringAsync();
                    // The server's own result replaces the local one whole, so its code, message
                    // and data pass through unchanged.
                    m = JsonConvert.DeserializeObject<OperResult<int>>(myJson);
                }
            }
            catch (Exception ex)
            {
                m.mensaje = ex.Message;
                m.codigo = 100;
                m.data = 0;
            }

            return m;
        }

        /// <summary>
        /// Posts to the same insertTransaction endpoint as InsertTransaction but reads the reply as
        /// TransAssciates, which also carries associated records.
        /// </summary>
        public async Task<TransAssciates> InsertTransactionLook<T>(T generic)
        {
            StringContent w;
            TransAssciates m = new TransAssciates();

            w = new StringContent(JsonConvert.SerializeObject(generic), Encoding.UTF8, "application/json");

            try
            {
                HttpResponseMessage respose = await this.GetCustomHttpClient().PostAsync(ApiAddress.Resolve("https://api.services.example/dev/Service/insertTransaction"), w);

                if (respose.IsSuccessStatusCode)
                {
                    var myJson = await respose.Content.ReadAsStringAsync();
                    m = JsonConvert.DeserializeObject<TransAssciates>(myJson);
                }
            }
            catch (Exception ex)
            {
                m.mensaje = ex.Message;
                m.codigo = 100;
                m.data = 0;
                // Clearing associated keeps a failed result from carrying a partial list.
                m.associated = null;
            }

            return m;
        }

        public async Task<OperResult<Transaction>> getTransaction(int trans)
        {
            StringContent w;
            OperResult<Transaction> m = new OperResult<Transaction>();
            // The id travels wrapped in a RequestParameter rather than as a bare number, so the
            // body is a JSON object.
            var request = new RequestParameter<int>(trans);

            w = new StringContent(JsonConvert.SerializeObject(request), Encoding.UTF8, "application/json");

            try
            {
                HttpResponseMessage respose = await this.GetCustomHttpClient().PostAsync(ApiAddress.Resolve("https://api.services.example/prod/Service/getTransaction"), w);

                if (respose.IsSuccessStatusCode)
                {
                    var myJson = await respose.Content.ReadAsStringAsync();
                    m = JsonConvert.DeserializeObject<OperResult<Transaction>>(myJson);
                }
            }
            catch (Exception ex)
            {
                m.mensaje = ex.Message;
                m.codigo = 100;
                m.data = null;
            }

            return m;
        }

        public async Task<OperResult<bool>> UpdateTransaction<T>(T generic)
        {
            StringContent w;
            OperResult<bool> m = new OperResult<bool>();

            w = new StringContent(JsonConvert.SerializeObject(generic), Encoding.UTF8, "application/json");

            try
            {
                HttpResponseMessage respose = await this.GetCustomHttpClient().PostAsync(ApiAddress.Resolve("https://api.services.example/prod/Service/updateTransaction"), w);

                if (respose.IsSuccessStatusCode)
                {
                    var myJson = await respose.Content.ReadAsStringAsync();
                    m = JsonConvert.DeserializeObject<OperResult<bool>>(myJson);
                    // After a successful status, data is forced to true whatever the server put
                    // there; codigo and mensaje still come from the server.
                    m.data = true;
                }
            }
            catch (Exception ex)
            {
                m.mensaje = ex.Message;
                m.codigo = 100;
                m.data = false;
            }

            return m;
        }

        public async Task<OperResult<bool>> SendNotification<T>(T generic)
        {
            StringContent w;
            OperResult<bool> m = new OperResult<bool>();

            w = new StringContent(JsonConvert.SerializeObject(generic), Encoding.UTF8, "application/json");

            try
            {
                HttpResponseMessage respose = await this.GetCustomHttpClient().PostAsync(ApiAddress.Resolve("https://api.services.example/prod/Common/pushNotification"), w);

                if (respose.IsSuccessStatusCode)
                {
                    // The body is read but ignored; success rests on the HTTP status alone and the
                    // message is fixed locally.
                    await respose.Content.ReadAsStringAsync();
                    m.mensaje = "Se envio notifcacion";
                    m.codigo = 0;
                    m.data = true;
                }
            }
            catch (Exception ex)
            {
                m.mensaje = ex.Message;
                m.codigo = 100;
                m.data = false;
            }

            return m;
        }

        public async Task<OperResult<bool>> SendSMS<T>(T generic)
        {
            StringContent w;
            OperResult<bool> m = new OperResult<bool>();

            w = new StringContent(JsonConvert.SerializeObject(generic), Encoding.UTF8, "application/json");

            try
            {
                HttpResponseMessage respose = await this.GetCustomHttpClient().PostAsync(ApiAddress.Resolve("https://api.services.example/prod/Common/sendSMS"), w);

                if (respose.IsSuccessStatusCode)
                {
                    // As with notifications, only the status decides success and the reply body is
                    // discarded.
                    await respose.Content.ReadAsStringAsync();
                    m.mensaje = "Se envio notifcacion";
                    m.codigo = 0;
                    m.data = true;
                }
            }
            catch (Exception ex)
            {
                m.mensaje = ex.Message;
                m.codigo = 100;
                m.data = false;
            }

            return m;
        }

        /// <summary>
        /// Each call builds a new handler and client, so no connection state is shared between
        /// requests.
        /// </summary>
        public HttpClient GetCustomHttpClient()
        {
            var config = new HttpClientHandler();
            var response = new HttpClient(config);
            // Responses larger than 256,000 bytes fail while buffering, which lands in the
            // callers' catch as code 100.
            response.MaxResponseContentBufferSize = 256000;
            // A request still pending after 60 seconds is cancelled and likewise reported as code
            // 100.
            response.Timeout = TimeSpan.FromSeconds(60);

            return response;
        }
    }
}
