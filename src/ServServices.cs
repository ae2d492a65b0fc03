/*
 * Fetches lists of history items from a web service by customer, associated or salon id, and
 * returns them wrapped in an OperResult. Each of the three methods builds a query URI with the id,
 * passes it through ApiAddress.Resolve, and sends a GET with a new client from
 * GetCustomHttpClient. A successful body is deserialized directly into the result. A non-success
 * status returns the result as first created, and any exception sets the message, code 100 and
 * null data.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;

namespace MeldeTia
{
	public class ServServices : IServServices
	{
		public ServServices()
		{
		}
        
		public async Task<OperResult<List<HistoricItem>>> GetHistory(int idCustom)
		{
			var res = new OperResult<List<HistoricItem>>();
			try {
				var uri = new Uri(ApiAddress.Resolve(string.Format("{0}?customId={1}", "https://services.example/prod/Service/history", idCustom)));

				HttpResponseMessage response = await GetCustomHttpClient().GetAsync(uri);

				// On a non-success status nothing here sets res, so the caller gets the
				// default-constructed result.
				if (response.IsSuccessStatusCode){
					var resStr = await response.Content.ReadAsStringAsync();
					// The whole reply replaces res, so mensaje, codigo and data all come from the
					// server's JSON.
					res = Newtonsoft.Json.JsonConvert.DeserializeObject<OperResult<List<HistoricItem>>>(resStr);
				}
			} catch (Exception err) {
				res.mensaje = err.Message;
				// Code 100 is set for any thrown exception, whether from building the URI, the
				// request or JSON parsing.
				res.codigo = 100;
				res.data = null;
			}

			return res;
		}


		public async Task<OperResult<List<HistoricItem>>> GetHistoryAssociated(int idAssociated) {
			var res = new OperResult<List<HistoricItem>>();
			try {
				var uri = new Uri(ApiAddress.Resolve(string.Format("{0}?idAssociated={1}", "https://services.example/dev/Service/historyAssociated", idAssociated)));

				HttpResponseMessage response = await GetCustomHttpClient().GetAsync(uri);

				if (response.IsSuccessStatusCode) {
					var resStr = await response.Content.ReadAsStringAsync();
					res = Newtonsoft.Json.JsonConvert.DeserializeObject<OperResult<List<HistoricItem>>>(resStr);
				}
			} catch (Exception err) {
				res.mensaje = err.Message;
				res.codigo = 100;
				res.data = null;
			}

			return res;
		}


		public async Task<OperResult<List<HistoricItem>>> GetHistorySalon(int idSalon) {
			var res = new OperResult<List<HistoricItem>>();
			try {
				var uri = new Uri(ApiAddress.Resolve(string.Format("{0}?idSalon={1}", "https://services.example/prod/Service/historySalon", idSalon)));

				HttpResponseMessage response = await GetCustomHttpClient().GetAsync(uri);

				if (response.IsSuccessStatusCode) {
					var resStr = await response.Content.ReadAsStringAsync();
					res = Newtonsoft.Json.JsonConvert.DeserializeObject<OperResult<List<HistoricItem>>>(resStr);
				}
			} catch (Exception err) {
				res.mensaje = err.Message;
				res.codigo = 100;
				res.data = null;
			}

			return res;
		}
        
        public HttpClient GetCustomHttpClient()
        {
            var httpClientHandler = new HttpClientHandler();
            // The buffer cap is 1024 * 250 = 256,000 bytes; a larger body makes the request throw,
            // which the callers' catch turns into code 100.
            return new HttpClient(httpClientHandler) { MaxResponseContentBufferSize = 1024 * 250 };
        }
	}
}
