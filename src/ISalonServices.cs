/*
 * Salon operations: fetching one salon by id, the active salons, or a salon's services, plus a
 * generic manageSalon call that returns a bool result.
 */
using System.Net.Http;
using Plugin.Media.Abstractions;
using System.Threading.Tasks;
using System.Collections.Generic;


namespace MeldeTia

{
	public interface ISalonServices
	{
		Task<OperResult<Salon>> GetSalon(int idSalon);

		Task<OperResult<bool>> manageSalon<T>(T generic);

		Task<OperResult<List<Salon>>> GetActiveSalons();

		Task<OperResult<List<SalonService>>> GetSalonServices(int idSalon);
	}
}
