using Microsoft.Extensions.DependencyInjection;
using SelsaNo.Services.Address;
using SelsaNo.Services.Cart;
using SelsaNo.Services.IxterelServer;
using SelsaNo.Services.MachineProducts;
using SelsaNo.Services.Modals;
using SelsaNo.Services.Navigation;
using SelsaNo.Services.Orders;
using SelsaNo.Services.Pages;
using SelsaNo.Services.Platform;
using SelsaNo.Services.Products;
using SelsaNo.Services.Transactions;
using Xamarin.Forms;

namespace SelsaNo
{
    public partial class App : Application
    {
        public App()
        {
            InitializeComponent();

            // One instance of each service for the life of the app, so what they keep in memory
            // (cart, addresses, orders, products, searches, the navigation stack) persists.
            var services = new ServiceCollection();
            services.AddSingleton<IIxterelServer, IxterelServerApi>();
            services.AddSingleton<IMachineService, MachineService>();
            services.AddSingleton<IMachineProductsService, MachineProductsService>();
            services.AddSingleton<ITransactionService, TransactionService>();
            services.AddSingleton<IProductService, ProductService>();
            services.AddSingleton<IOrderService, OrderService>();
            services.AddSingleton<ICartService, CartService>();
            services.AddSingleton<IAddressService, AddressService>();
            services.AddSingleton<IModalService, ModalService>();
            services.AddSingleton<INavigationService, NavigationService>();
            services.AddSingleton<IPageService, PageService>();
            services.AddSingleton<IPlatformService, PlatformService>();
            Services.ServiceProvider.Init(services.BuildServiceProvider());

            Services.ServiceProvider.GetService<INavigationService>().Initialize();
        }
    }
}
