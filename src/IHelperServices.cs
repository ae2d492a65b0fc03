/*
 * Asynchronously changes the app's root page, given a page name and Facebook profile data.
 */
using System.Threading.Tasks;

namespace MeldeTia
{
	public interface IHelperServices
	{
		
        Task ChangeRootAppPage(string page, ProfileFacebook datafb);

	}
}
