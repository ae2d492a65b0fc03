/*
 * Calls a remote user API over HTTP. Login, registration and update POST JSON and read back an
 * OperResult<string>, while GetUser sends a GET and returns one record from a list. Every call
 * builds a fresh client from GetCustomHttpClient and passes its URL through ApiAddress.Resolve. A
 * non-success status leaves the default envelope: codigo 0 with null mensaje and data. An
 * exception thrown inside a try becomes codigo 100 with the exception message.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;

namespace MeldeTia
{
    public class UserServices : IUserServices
    {
        /// <summary>
        /// Any object can be sent as credentials, and it is serialized as-is, so its property names
        /// decide the JSON fields.
        /// </summary>
        public async Task<OperResult<String>> CheckLogin<T>(T generic)
        {
            var result = new OperResult<String>();
            // Serialization happens before the try, so an exception here reaches the caller
            // instead of becoming codigo 100.
            var content = new StringContent(JsonConvert.SerializeObject(generic),
                System.Text.Encoding.UTF8, "application/json");

            try
            {
                HttpClient client = GetCustomHttpClient();
                var response = await client.PostAsync(ApiAddress.Resolve("https://users-api.example/prod/User/login"), content);

                if (response.IsSuccessStatusCode)
                {
                    var body = await response.Content.ReadAsStringAsync();
                    // A body holding the JSON literal null makes this null, and that null is
                    // returned unchecked.
                    result = JsonConvert.DeserializeObject<OperResult<string>>(body);
                }
            }
            catch (Exception ex)
            {
                result.mensaje = ex.Message;
                result.codigo = 100;
                // Unlike RegisterUser and UpdateUser, this method also copies the message into
                // data.
                result.data = ex.Message;
            }

            return result;
        }

        public async Task<OperResult<string>> RegisterUser(User usr)
        {
            var result = new OperResult<string>();
            var content = new StringContent(JsonConvert.SerializeObject(usr),
                System.Text.Encoding.UTF8, "application/json");

            try
            {
                HttpClient client = GetCustomHttpClient();
                var response = await client.PostAsync(ApiAddress.Resolve("https://users-api.example/prod/User/registerClient"), content);

                if (response.IsSuccessStatusCode)
                {
                    var body = await response.Content.ReadAsStringAsync();
                    result = JsonConvert.DeserializeObject<OperResult<string>>(body);
                }
            }
            catch (Exception ex)
            {
                result.mensaje = ex.Message;
                result.codigo = 100;
            }

            return result;
        }

        public async Task<OperResult<string>> UpdateUser(User usr)
        {
            var result = new OperResult<string>();
            var content = new StringContent(JsonConvert.SerializeObject(usr),
                System.Text.Encoding.UTF8, "application/json");

            try
            {
                HttpClient client = GetCustomHttpClient();
                var response = await client.PostAsync(ApiAddress.Resolve("https://users-api.example/prod/User/updateCustom"), content);

                if (response.IsSuccessStatusCode)
                {
                    var body = await response.Content.ReadAsStringAsync();
                    result = JsonConvert.DeserializeObject<OperResult<string>>(body);
                }
            }
            catch (Exception ex)
            {
                result.mensaje = ex.Message;
                result.codigo = 100;
            }

            return result;
        }

        public async Task<User> GetUser(Int32 type, Int32 customId)
        {
            var result = new OperResult<List<User>>();

            try
            {
                HttpClient client = GetCustomHttpClient();
                // For type 1 and customId 42, Resolve receives the getCustomers address followed
                // by ?type=1&customId=42.
                var parametersUri = new Uri(ApiAddress.Resolve(string.Format("{0}?type={1}&customId={2}", "https://users-api.example/prod/User/getCustomers", type, customId)));
                var response = await client.GetAsync(parametersUri);

                if (response.IsSuccessStatusCode)
                {
                    var body = await response.Content.ReadAsStringAsync();
                    result = JsonConvert.DeserializeObject<OperResult<List<User>>>(body);
                }
            }
            catch (Exception ex)
            {
                result.mensaje = ex.Message;
                result.codigo = 100;
                result.data = null;
            }

            // Covers a null envelope, a failed call and an empty lookup. Any error text in mensaje
            // is dropped, so the caller only sees null.
            if (result == null || result.data == null || result.data.Count == 0)
                return null;

            // Only the first match is returned, even if the list holds several users.
            return result.data[0];
        }

        public HttpClient GetCustomHttpClient()
        {
            var httpClientHandler = new HttpClientHandler();
            HttpClient client = new HttpClient(httpClientHandler);
            // A response over 256000 bytes makes the request throw, and the callers' catch blocks
            // turn that into codigo 100.
            client.MaxResponseContentBufferSize = 256000;

            return client;
        }
    }
}
