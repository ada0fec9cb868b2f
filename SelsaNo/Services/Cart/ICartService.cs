namespace SelsaNo.Services.Cart
{
    public interface ICartService
    {
        /// <summary>
        /// Puts the product into the cart and marks it as in the cart.
        /// </summary>
        void AddToCart(Models.Product product);
    }
}
