/*
 * Contract for playing a sound asynchronously, with no arguments or result.
 */
using System.Threading.Tasks;

namespace MeldeTia.Interfaces {
    public interface ISoundServices {
        Task PlaySound();
    }
}
