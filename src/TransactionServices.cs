/*
 * Sends JSON payloads to remote service endpoints over HTTP and turns each reply into a result
 * object. Each method serializes its input with Newtonsoft.Json as UTF-8 application/json, posts
 * it through a new client from GetCustomHttpClient to an address passed through
 * ApiAddress.Resolve, and on a success status either deserializes the reply body or fills in a
 * fixed success result. On a non-success status the freshly constructed result is returned
 * untouched. Any exception inside the try block comes back as codigo 100 with the exception
 * message. No state is kept between calls, so the methods can be called in any order.
 */
using System;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json;

namespace MeldeTia
{
    public class TransactionServices : ITransaction
    {
        public TransactionServices()
        {
        }

        /// <summary>
        /// Returns the server's OperResult&lt;int&gt; as deserialized from the reply, so the
        /// codigo, mensaje and data values come from the server on success.
        /// </summary>
        public async Task<OperResult<int>> InsertTransaction<T>(T generic)
        {
            StringContent content;
            OperResult<int> result = new OperResult<int>();

            // Serialization happens before the try block, so an exception thrown while serializing
            // goes to the caller instead of becoming a codigo 100 result.
            content = new StringContent(JsonConvert.SerializeObject(generic), Encoding.UTF8, "application/json");

            try
            {
                // The try block covers the post, reading the body and deserializing it, so network
                // errors, the 60 second timeout and malformed JSON all end in the catch below.
                HttpResponseMessage response = await this.GetCustomHttpClient().PostAsync(ApiAddress.Resolve("https://api.services.example/dev/Service/insertTransaction"), content);

                if (response.IsSuccessStatusCode)
                {
                    var myJson = await response.Content.ReadAsStringAsync();
                    result = JsonConvert.DeserializeObject<OperResult<int>>(myJson);
                }
            }
            catch (Exception ex)
            {
                // Code 100 marks a caught exception, and data is reset to 0 so no partial value is
                // returned.
                result.mensaje = ex.Message;
                result.codigo = 100;
                result.data = 0;
            }

            return result;
        }

        /// <summary>
        /// Posts to the same insert endpoint as InsertTransaction but reads the reply as
        /// TransAssciates, whose associated member carries extra data from the server.
        /// </summary>
        public async Task<TransAssciates> InsertTransactionLook<T>(T generic)
        {
            StringContent content;
            TransAssciates result = new TransAssciates();

            content = new StringContent(JsonConvert.SerializeObject(generic), Encoding.UTF8, "application/json");

            try
            {
                HttpResponseMessage response = await this.GetCustomHttpClient().PostAsync(ApiAddress.Resolve("https://api.services.example/dev/Service/insertTransaction"), content);

                if (response.IsSuccessStatusCode)
                {
                    var myJson = await response.Content.ReadAsStringAsync();
                    result = JsonConvert.DeserializeObject<TransAssciates>(myJson);
                }
            }
            catch (Exception ex)
            {
                result.mensaje = ex.Message;
                result.codigo = 100;
                result.data = 0;
                // Clears associated so a failed call carries only the message and code.
                result.associated = null;
            }

            return result;
        }

        public async Task<OperResult<Transaction>> getTransaction(int trans)
        {
            StringContent content;
            OperResult<Transaction> result = new OperResult<Transaction>();
            // The integer is wrapped in RequestParameter<int>, so the body is that wrapper's JSON
            // rather than a bare number.
            var request = new RequestParameter<int>(trans);

            content = new StringContent(JsonConvert.SerializeObject(request), Encoding.UTF8, "application/json");

            try
            {
                HttpResponseMessage response = await this.GetCustomHttpClient().PostAsync(ApiAddress.Resolve("https://api.services.example/prod/Service/getTransaction"), content);

                if (response.IsSuccessStatusCode)
                {
                    var myJson = await response.Content.ReadAsStringAsync();
                    result = JsonConvert.DeserializeObject<OperResult<Transaction>>(myJson);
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

        public async Task<OperResult<bool>> UpdateTransaction<T>(T generic)
        {
            StringContent content;
            OperResult<bool> result = new OperResult<bool>();

            content = new StringContent(JsonConvert.SerializeObject(generic), Encoding.UTF8, "application/json");

            try
            {
                HttpResponseMessage response = await this.GetCustomHttpClient().PostAsync(ApiAddress.Resolve("https://api.services.example/prod/Service/updateTransaction"), content);

                if (response.IsSuccessStatusCode)
                {
                    var myJson = await response.Content.ReadAsStringAsync();
                    result = JsonConvert.DeserializeObject<OperResult<bool>>(myJson);
                    // Sets data to true whatever the server sent, so any success status counts as
                    // an update while codigo and mensaje keep the server's values.
                    result.data = true;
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

        public async Task<OperResult<bool>> SendNotification<T>(T generic)
        {
            StringContent content;
            OperResult<bool> result = new OperResult<bool>();

            content = new StringContent(JsonConvert.SerializeObject(generic), Encoding.UTF8, "application/json");

            try
            {
                HttpResponseMessage response = await this.GetCustomHttpClient().PostAsync(ApiAddress.Resolve("https://api.services.example/prod/Common/pushNotification"), content);

                if (response.IsSuccessStatusCode)
                {
                    // The body is read but not used. The result is built here, so success means
                    // only that the HTTP status was in the 2xx range.
                    await response.Content.ReadAsStringAsync();
                    result.mensaje = "Se envio notifcacion";
                    result.codigo = 0;
                    result.data = true;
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

        /// <summary>
        /// Works like SendNotification, with the same success message and codes, and posts to the
        /// SMS path instead.
        /// </summary>
        public async Task<OperResult<bool>> SendSMS<T>(T generic)
        {
            StringContent content;
            OperResult<bool> result = new OperResult<bool>();

            content = new StringContent(JsonConvert.SerializeObject(generic), Encoding.UTF8, "application/json");

            try
            {
                HttpResponseMessage response = await this.GetCustomHttpClient().PostAsync(ApiAddress.Resolve("https://api.services.example/prod/Common/sendSMS"), content);

                if (response.IsSuccessStatusCode)
                {
                    await response.Content.ReadAsStringAsync();
                    result.mensaje = "Se envio notifcacion";
                    result.codigo = 0;
                    result.data = true;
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

        /// <summary>
        /// Builds a new handler and client for every request. A buffered reply larger than 256000
        /// bytes, or one slower than 60 seconds, raises an exception that the calling method turns
        /// into a codigo 100 result.
        /// </summary>
        public HttpClient GetCustomHttpClient()
        {
            var handler = new HttpClientHandler();
            var client = new HttpClient(handler);
            client.MaxResponseContentBufferSize = 256000;
            client.Timeout = TimeSpan.FromSeconds(60);

            return client;
        }
    }
}
