using System.Collections.Generic;

namespace SelsaNo.Services.Cart
{
    /// <summary>
    /// Keeps the cart in memory for the life of this instance.
    /// </summary>
    public class CartService : ICartService
    {
        private readonly List<Models.Product> _products = new List<Models.Product>();

        public void AddToCart(Models.Product product)
        {
            // A product already in the cart is not added twice.
            if (!_products.Contains(product))
            {
                _products.Add(product);
            }

            product.IsInCart = true;
        }
    }
}
