/*
 * User account operations: checking login from a generic argument, registering and updating a
 * User, and fetching a bare User by type and customId.
 */
using System.Net.Http;
using Plugin.Media.Abstractions;
using System.Threading.Tasks;

namespace MeldeTia
{
	public interface IUserServices
	{
         
        Task<OperResult<string>> CheckLogin<T> (T generic);
        Task<OperResult<string>> RegisterUser (User usr);
        Task<OperResult<string>> UpdateUser(User usr);
        Task<User> GetUser(int type,int customId);      
    }


}
