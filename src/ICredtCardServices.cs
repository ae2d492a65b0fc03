/*
 * Credit card operations: listing the cards for a customId filtered by a status value, registering
 * a card, and updating one through an arbitrary generic argument.
 */
using System;
using System.Net.Http;
using Plugin.Media.Abstractions;
using System.Threading.Tasks;
using System.Collections.Generic;


namespace MeldeTia

{
	public interface ICredtCardServices
	{
		Task<OperResult<List<CreditCard>>> GetAllCreditCards(int customId,int status);
		Task<OperResult<Boolean>> RegisterCard(CreditCard card);
		Task<OperResult<bool>> UpdaterCard<T>(T generic);
	}

}
