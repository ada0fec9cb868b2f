/*
 * Lists the orders and creates one from payment, delivery and address input.
 */
using System.Threading.Tasks;

namespace SelsaNo.Services.Orders
{
    public interface IOrderService
    {
        Task<Models.Order[]> GetOrdersAsync();

        Task<Models.Order> CreateOrderAsync(CreateOrderInput input);
    }
}
