/*
 * Subscribes asynchronously to a named lobby; Unsuscribe is synchronous and returns a bool.
 */
using System.Threading.Tasks;
using Plugin.Media.Abstractions;

namespace MeldeTia
{
   public interface  ISocketServices
    {
         Task<bool> Suscribe(string lobby);
         bool Unsuscribe();
    }
}
