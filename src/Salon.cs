/*
 * Plain data holder for one salon record, with Newtonsoft.Json imported; the lowercase property
 * names serve as its JSON keys.
 */
using Newtonsoft.Json;

namespace MeldeTia
{
	public class Salon
	{
		public Salon ()
		{
		}

		public int idSalon{ get; set;}
		public string name{ get; set;}
		public double distance{ get; set;}
		public double latitude{ get; set;}
		public double longitude{ get; set;}
		public string token{ get; set;}
		public string photo{ get; set;}
		public string address{ get; set;}
		public string phone{ get; set;}
		public string street{ get; set;}
		/// <summary>
		/// numInt is an int, so a JSON value for it must be numeric, unlike the string-typed
		/// numExt.
		/// </summary>
		public int numInt{ get; set;}
		public string numExt{ get; set;}
		public string colony{ get; set;}
		public string cp{ get; set;}
		public string phone1{ get; set;}
		public string phone2{ get; set;}
		public string status{ get; set;}
		public string photoURI{ get; set;}
		public string availability{ get; set;}
		public string schedule{ get; set;}
		public string email{ get; set;}
	}
}
