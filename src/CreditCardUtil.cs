namespace MeldeTia {
	/// <summary>
	/// Finds a card brand from its number by regex and checks the Luhn checksum.
	/// </summary>
	public class CreditCardUtil
	{
		public const string AMEXPattern 			    = @"^3[47][0-9]{13}$";
		public const string MasterCardPattern 			= @"^5[1-5][0-9]{14}$";
		public const string VisaCardPattern 			= @"^4[0-9]{12}(?:[0-9]{3})?$";
		public const string DinersClubCardPattern 	    = @"^3(?:0[0-5]|[68][0-9])[0-9]{11}$";
		public const string enRouteCardPattern 		    = @"^(2014|2149)";
		public const string DiscoverCardPattern 		= @"^6(?:011|5[0-9]{2})[0-9]{12}$";
		public const string JCBCardPattern 			    = @"^(?:2131|1800|35\d{3})\d{11}$";

		protected System.Collections.Generic.Dictionary<string, string> _patterns;

		public System.Collections.Generic.Dictionary<string, string> CardPatterns {

			get{
				// The table is built lazily on first read; assigning a new dictionary replaces it
				// for later lookups.
				if (null == _patterns) {
					_patterns = new System.Collections.Generic.Dictionary<string, string> ();
					_patterns.Add ("AMEX", AMEXPattern);
					_patterns.Add ("MASTERCARD", MasterCardPattern);
					_patterns.Add ("VISA", VisaCardPattern);
					_patterns.Add ("DinersClub", DinersClubCardPattern);
					_patterns.Add ("enRoute", enRouteCardPattern);
					_patterns.Add ("Discover", DiscoverCardPattern);
					_patterns.Add ("JCB", JCBCardPattern);
				}
				return _patterns;
			}
			set
			{
				_patterns=value;
			}
		}
			
		public CreditCardUtil ()
		{
		}

		public string GetCardType(string cardNumber)
		{
			string cardType = "Unknown";

			try{
				// Spaces and dashes are removed so "4111 1111-1111 1111" is tested as 16 digits.
				string PAN = cardNumber.Replace (" ", "").Replace ("-", "");

				// Dictionary key order is not guaranteed, so the first match wins only because no
				// two patterns should overlap; enRoute has no end anchor and matches any number
				// starting 2014 or 2149.
				foreach (string cardname in CardPatterns.Keys) {
					if (new System.Text.RegularExpressions.Regex (CardPatterns [cardname]).IsMatch (PAN)) {
						cardType = cardname;
						break;
					}
				}
			}catch (System.Exception){

			}
			return cardType;
		}

		/// <summary>
		/// No digit or null check is done; non-digits give wrong values and null throws.
		/// </summary>
		public bool isValidCard(string tarjeta) {
			int suma = 0;
			bool oddPosition = true;
			// Walks from the rightmost digit; every second digit is doubled, and results over 9
			// have 9 subtracted, e.g. 7 gives 14, then 5.
			for (int i = tarjeta.Length - 1; i >= 0; i--) {
				if (!oddPosition) {
					int n = ((tarjeta [i] - 48) << 1);
					suma += (n >= 10) ? n - 9 : n;
				} else {
					suma += tarjeta [i] - 48;
				}
				oddPosition = !oddPosition;
			}
			// An empty string sums to 0 and so counts as valid.
			return suma % 10 == 0;
		}
		/*
		* Sumamos los dígitos de las posiciones impares. 
		* Sumamos todos los dígitos que estén en posición impar. 
		* Para entenderlo bien, vamos a poner un ejemplo con el número de tarjeta:
		* 5 4 7 7 1 0 0 2 0 3 3 5 5 9 5 5
		* Para sumar estos dígitos: 
		* 5 + 7 + 1 + 0 + 0 + 0 + 3 + 5 + 5 + 5 = 31
		* ------
		* 
		* Multiplicamos (por dos) los dígitos que estén en posición par. 
		* Por cada dígito que esté en posición par le tenemos que sumar otro. Nos quedaría es método de la manera siguiente. En vez de multiplicar el digito por 2, lo que hacemos es sumar ese mismo dígito otra vez (es más rápido, ya que cada vez que tenemos un dígito en posición par lo duplicamos y luego lo sumamos. Comprueba si el número de arriba es superior a 9, en ese caso le restamos 9).
		* 5 4 7 7 1 0 0 2 0 3 3 5 5 9 5 5
		* Por cada posición par nos quedaría
		* 4 * 2 : 4 + 4 = 8 (como es inferior a 9, lo dejamos así)
		* 7 * 2 : 7 + 7 = 14 (como es superior a 9, le restamos 9 y nos quedaría 5)
		* 0 * 2 : 0 + 0 = 0 (lo mismo para este y los 4 siguientes)...
		* 0 * 2 : 0 + 0 = 0
		* 0 * 2 : 0 + 0 = 0
		* 2 * 2 : 2 + 2 -9 = 4
		* 3 * 2 : 3 + 3 = 6
		* 5 * 2 : 5 + 5 -9 = 1
		* 9 * 2 : 9 + 9 = 18 -9 = 9
		* 5 * 2 : 5 + 5 -9 = 1
		* 
		* Suma de todos estos digitos: 8 + 5 + 0 + 0 + 0 + 4 + 6 + 1 + 9 + 1 = 34
		* 34 +31 (la anterior suma de los impares) = 65
		* 65 / 10 = 6,5.
		* Como no nos da un número exacto, la tarjeta no es válida.
		* 
		*
		*/
	}
}
