using System.Net.Http;
using Plugin.Media.Abstractions;
using System.Threading.Tasks;

namespace MeldeTia
{
	/// <summary>
	/// GetSessionFacebook reports as a bool whether a Facebook session exists.
	/// </summary>
	public interface IFacebookServices
	{
		
        Task GetLoginFacebook();
		Task<bool> GetSessionFacebook();


	}
}
