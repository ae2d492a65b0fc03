/*
 * Retrieves history item lists three ways: by customer id, by associated id, and by salon id.
 */
using System.Threading.Tasks;
using System.Collections.Generic;


namespace MeldeTia

{
	public interface IServServices
	{
		Task<OperResult<List<HistoricItem>>> GetHistory(int idCustom);

		Task<OperResult<List<HistoricItem>>> GetHistoryAssociated(int idAssociated);

		Task<OperResult<List<HistoricItem>>> GetHistorySalon(int idSalon);
	}
}
