/*
 * In-memory transaction store seeded with one Visa card purchase. Reads return a snapshot array,
 * and creation assigns the next id, copies the input and inserts the new transaction first, so the
 * list stays newest-first.
 */
using SelsaNo.Models;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace SelsaNo.Services.Transactions
{
    public class TransactionService : ITransactionService
    {
        private readonly List<Transaction> _transactions = new List<Transaction>
        {
            new Transaction
            {
                PaymentMethod = PaymentMethod.CreditCard,
                CreditCardType = CreditCardType.Visa,
                Amount = 10.99f
            }
        };

        /// <summary>
        /// Static, so ids keep counting across instances: the first created transaction gets 123456
        /// and the next gets 123457.
        /// </summary>
        private static int _nextTransactionId = 123456;

        public async Task<Transaction[]> GetTransactionsAsync()
        {
            await Task.Delay(1000);  // Simulates backend process
            return _transactions.ToArray();            // Return result to ViewModel
        }

        public async Task<Transaction> CreateTransactionAsync(CreateTransactionInput input)
        {
            await Task.Delay(1000);   // Simulates backend process
            // CreditCardType stays null unless the input carried a card, which happens only for
            // the CreditCard method.
            var transaction = new Transaction
            {
                Id = _nextTransactionId++,
                Amount = input.Amount,
                PaymentMethod = input.PaymentMethod,
                CreditCardType = input.CreditCard?.Type
            };

            _transactions.Insert(0, transaction);

            return transaction;   // Return result to ViewModel
        }
    }
}
