/*
 * Declares async operations on associated records: login, fetching one, all, others or by salon,
 * and updating. Each takes an arbitrary generic argument and returns an OperResult wrapper.
 */
using System.Net.Http;
using Plugin.Media.Abstractions;
using System.Threading.Tasks;
using System.Collections.Generic;


namespace MeldeTia

{
	public interface IAssociatedServices
	{
		Task<OperResult<LoginAssociated>> loginAssociated<T>(T generic);

		Task<OperResult<Associated>> GetAssociated<T>(T generic);

		Task<OperResult<List<Associated>>> GetAllAssociates<T>(T generic);

		Task<OperResult<List<Associated>>> GetOthersAssociates<T>(T generic);

		Task<OperResult<bool>> UpdateAssociates<T>(T generic);

		Task<OperResult<List<Associated>>> GetAssociatedSalon<T>(T generic);
	}
}
