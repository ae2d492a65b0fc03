/*
 * Posts a phone number as JSON to a password-recovery endpoint and wraps the outcome in an
 * OperResult<bool>. ResetPassword converts the number to a long, sends it through a new client
 * from GetCustomHttpClient, and on a success status deserializes the body and then forces data to
 * true.
 */
using System;
using System.Text;
using System.Threading.Tasks;

using System.Net.Http;

using Newtonsoft.Json;

namespace MeldeTia
{
    public class PaswServices:IPaswServices
    {
        public PaswServices()
        {
        }

        public async Task<OperResult<bool>> ResetPassword(string telefono)
        {
            OperResult<bool> result = new OperResult<bool>();

            // The number goes out as a JSON number, so "123" becomes {"telephone":123}.
            object cont = new
            {
                telephone = Convert.ToInt64(telefono)
            };

            var content = new StringContent(JsonConvert.SerializeObject(cont), Encoding.UTF8, "application/json");

            try
            {
                var httpClient = GetCustomHttpClient();

                var message = await httpClient.PostAsync(ApiAddress.Resolve("https://reset-api.example/prod/User/recoverPwdUser"), content);
                // On a non-success status the freshly constructed result is returned unchanged.
                if (message.IsSuccessStatusCode)
                {
                    string info = await message.Content.ReadAsStringAsync();
                    result = JsonConvert.DeserializeObject<OperResult<bool>>(info);
                    result.data = true;
                }
            }
            catch (Exception)
            {
                // A failed request or parse, including a response over the 256000-byte buffer
                // limit, yields code 1000 with data false.
                result.codigo = 1000;
                result.mensaje = "";
                result.data = false;
            }

            return result;
        }

        public HttpClient GetCustomHttpClient()
        {
            return new HttpClient(new HttpClientHandler())
            {
                MaxResponseContentBufferSize = 256000
            };
        }
    }
}
