/*
 * A single asynchronous operation that resets a password, given the telefono string.
 */
using System.Net.Http;
using Plugin.Media.Abstractions;
using System.Threading.Tasks;


namespace MeldeTia

{
	public interface IPaswServices
	{
		

		Task<OperResult<bool>> ResetPassword(string telefono);

	


	}
}
