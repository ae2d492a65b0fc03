/*
 * Fetches categories and per-category services over HTTP and wraps them in OperResult values. Each
 * call builds its URI through ApiAddress.Resolve, sends a GET with a fresh HttpClient from
 * GetCustomHttpClient, and deserializes the body with Json.NET only on a success status. On a
 * non-success status the empty default OperResult is returned unchanged; on any exception its
 * mensaje takes the message, codigo becomes 100 and data is null.
 */
#region Usings
using System;
using System.Threading.Tasks;
using System.Net.Http;
using Newtonsoft.Json;
using System.Collections.Generic;
#endregion

namespace MeldeTia
{
    public class CategoryServices : ICategoryServices
    {
        #region Constructors
        public CategoryServices()
        {
        }
        #endregion

        #region Methods
        public async Task<OperResult<List<Category>>> GetCategories() {
                        
            OperResult<List<Category>> data = new OperResult<List<Category>>();

            try
            {
                Uri uri = new Uri(ApiAddress.Resolve("https://api.service.example/prod/Service/getCategories"));
                var response = await GetCustomHttpClient().GetAsync(uri);

                if (response.IsSuccessStatusCode)
                {
                    var content = await response.Content.ReadAsStringAsync();
                    // Replaces the default result entirely, so codigo and mensaje come from the
                    // server payload; a body of JSON null leaves data null here.
                    data = JsonConvert.DeserializeObject<OperResult<List<Category>>>(content);
                }
            }
            catch (Exception e)
            {
                data.mensaje = e.Message;
                data.codigo = 100;
                data.data = null;
            }
            return data;
        }
        #endregion

        #region Methods
        public async Task<OperResult<List<CategoryService>>> GetCategoryServices(int idCat)
        {

            OperResult<List<CategoryService>> data = new OperResult<List<CategoryService>>();

            try
            {
                // For idCat 5 the string before resolving is the getCategory address followed by
                // ?type=1&categoryId=5.
                Uri uri = new Uri(ApiAddress.Resolve(string.Format("{0}?type=1&categoryId={1}", "https://api.service.example/prod/Service/getCategory", idCat)));
                var response = await GetCustomHttpClient().GetAsync(uri);

                if (response.IsSuccessStatusCode)
                {
                    var content = await response.Content.ReadAsStringAsync();
                    data = JsonConvert.DeserializeObject<OperResult<List<CategoryService>>>(content);
                }
            }
            catch (Exception e)
            {
                data.mensaje = e.Message;
                data.codigo = 100;
                data.data = null;
            }
            return data;
        }

        public HttpClient GetCustomHttpClient()
        {
            HttpClient httpClient = new HttpClient(new HttpClientHandler()
            {});
            // A response body over 256000 bytes makes the request throw, which lands in the
            // callers' catch with codigo 100.
            httpClient.MaxResponseContentBufferSize = 256000;
            
            return httpClient;
        }
        #endregion
    }
}
