/*
 * Asynchronous contract for calling a number given as a string, returning a bool.
 */
using System;
using System.Threading.Tasks;

namespace MeldeTia
{
    public interface ICallingServices
	{
		
        Task<bool> CallingNumber(String number);
	}
}
