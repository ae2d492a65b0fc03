/*
 * Asynchronous transaction operations: insert, fetch by id, update, and sending a notification or
 * SMS.
 */
using System.Net.Http;
using Plugin.Media.Abstractions;
using System.Threading.Tasks;

namespace MeldeTia

{
    public interface ITransaction
	{
		Task<OperResult<int>> InsertTransaction<T>(T generic);

        /// <summary>
        /// Unlike the others, this returns a bare TransAssciates, not an OperResult wrapper.
        /// </summary>
        Task<TransAssciates> InsertTransactionLook<T>(T generic);

        Task<OperResult<Transaction>> getTransaction(int trans);

        Task<OperResult<bool>> UpdateTransaction<T>(T generic);

        Task<OperResult<bool>> SendNotification<T>(T generic);

        Task<OperResult<bool>> SendSMS<T>(T generic);
    }


}
