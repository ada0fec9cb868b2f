/*
 * Keeps orders in a list owned by this instance, with the newest at index 0. CreateOrderAsync
 * builds an order from the input and inserts it at the front. GetOrdersAsync returns an array
 * copy. Both complete at once.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

namespace SelsaNo.Services.Orders
{
    /// <summary>
    /// Keeps the orders in memory for the life of this instance, newest first.
    /// </summary>
    public class OrderService : IOrderService
    {
        private readonly List<Models.Order> _orders = new List<Models.Order>();

        public Task<Models.Order[]> GetOrdersAsync()
        {
            return Task.FromResult(_orders.ToArray());
        }

        public Task<Models.Order> CreateOrderAsync(CreateOrderInput input)
        {
            // Ids follow the count, so the third order created gets Id 3.
            var order = new Models.Order
            {
                Id = _orders.Count + 1,
                PaymentMethod = input.PaymentMethod,
                DeliveryMethod = input.DeliveryMethod,
                ShippingAddress = input.ShippingAddress
            };
            _orders.Insert(0, order);

            return Task.FromResult(order);
        }
    }
}
