/*
 * Lists the transactions and creates a new one from the given input, both asynchronously.
 */
using System.Threading.Tasks;
using SelsaNo.Models;

namespace SelsaNo.Services.Transactions
{
    public interface ITransactionService
    {
        Task<Transaction[]> GetTransactionsAsync();

        Task<Transaction> CreateTransactionAsync(CreateTransactionInput input);
    }
}
