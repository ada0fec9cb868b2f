/*
 * Wraps the HTTP calls the app makes to its server: machine lists, product lists per machine,
 * store-code lookup, operator login and market user lookup. Store-specific URLs are built from
 * Settings.AppServerUrl plus the "IxterelSufix" value in Application.Current.Properties, so that
 * key must be set before those calls. Each method creates and disposes its own HttpClient for the
 * request. Failures come back as values, not exceptions: empty lists, a new MarketUser, or the
 * strings "Error" and "Invalid Store Code".
 */
using Newtonsoft.Json;
using SelsaNo.DataModels;
using SelsaNo.Services.IxterelServer;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace SelsaNo.Services.Products
{

    public class IxterelServerApi : IIxterelServer
    {
        private string IxterelApiUrl = Settings.AppServerUrl;
        /// <summary>
        /// Base for the store-code and operator-login endpoints, which sit outside any
        /// store-specific path.
        /// </summary>
        private string CustomerManagerUrl = Settings.AppServerUrl + "/CustomersManager";


        /// <summary>
        /// Request body for OperatorLogin; Newtonsoft serializes it with the property names Email
        /// and Password.
        /// </summary>
        public class WebLogin
        {
            public string Email { get; set; }
            public string Password { get; set; }
        }


        private ObservableCollection<MarketProduct> ProductListView = new ObservableCollection<MarketProduct>();
         
        /// <summary>
        /// Static, so every instance shares this one client, and each constructor call reconfigures
        /// it.
        /// </summary>
        private static HttpClient IxterelServerHttpClient = new HttpClient();


        /// <summary>
        /// Base for the suffix-based URLs. For suffix "Store1", a call yields base +
        /// "/Store1Api/Api/LiveSync/...".
        /// </summary>
        private string TelrivikApi = Settings.AppServerUrl;

        

        public IxterelServerApi()
        {

            // Clearing first stops repeated construction from stacking duplicate Accept headers on
            // the shared client.
            IxterelServerHttpClient.DefaultRequestHeaders.Clear();
            IxterelServerHttpClient.BaseAddress = new Uri(Settings.AppServerUrl + "/ServerApi/");
            // This three-minute timeout applies only to the shared client; the per-call clients
            // below keep HttpClient's default.
            IxterelServerHttpClient.Timeout = TimeSpan.FromMinutes(3);
            IxterelServerHttpClient.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));

        }



        public async Task<List<MarketProduct>> GetMarketProductsAsync()
        {
            Uri RestUrl = new Uri(TelrivikApi + "/" + (Application.Current.Properties["IxterelSufix"] as String) + "Api/Api/LiveSync/GetMachineProductList");
            // Reads "MachineId" as a Guid string outside the try. A missing key or a malformed
            // Guid throws to the caller instead of returning an empty list.
            var requestContent = new StringContent(Newtonsoft.Json.JsonConvert.SerializeObject(new Guid(Application.Current.Properties["MachineId"] as String)), Encoding.UTF8, "application/json");

            using var client = new HttpClient();

            try
            {
                using var httpResponseMessage = await client.PostAsync(RestUrl, requestContent);

                if (httpResponseMessage.IsSuccessStatusCode)
                {
                    // Results are sorted by Name. A "null" body makes OrderBy throw, and the catch
                    // turns that into an empty list.
                    return JsonConvert.DeserializeObject<List<MarketProduct>>(await httpResponseMessage.Content.ReadAsStringAsync()).OrderBy(product => product.Name).ToList();
                }
                else
                {

                    // Server errors and machines with no products both yield an empty list, so
                    // callers cannot tell them apart.
                    return new List<MarketProduct>();
                }
            }
            catch(Exception)
            {

                return new List<MarketProduct>();
            }


        }

        public async Task<string> GetMarketEndPointByStoreCodeAsync(string StoreCode)
        {

            Uri RestURl = new Uri(CustomerManagerUrl + "/Api/MobileStoreCodeAssignation");
            using var client = new HttpClient();

            try
            {
                if (StoreCode != null)
                {
                    // The body is the bare JSON number, so "0042" is sent as 42. A non-numeric
                    // code makes int.Parse throw inside the try, and the method returns "Error".
                    var CodeData = new StringContent(Newtonsoft.Json.JsonConvert.SerializeObject(int.Parse(StoreCode)), Encoding.UTF8, "application/json");

                    var httpResponseMessage = await client.PostAsync(RestURl, CodeData);
                    if (httpResponseMessage.IsSuccessStatusCode)
                    {

                        // The response body is returned unparsed and shares the return channel
                        // with the sentinel strings below.
                        return await httpResponseMessage.Content.ReadAsStringAsync();


                    }
                    else
                    {

                        return "Error";
                    }



                }
                else
                {

                    // Only null reaches this branch; an empty string goes to int.Parse and ends as
                    // "Error".
                    return "Invalid Store Code";

                }
            }
            catch (Exception)
            {
                return "Error";
            }

        }

        /// <summary>
        /// Returns the raw response body on success; a non-success status falls through to the
        /// final "Error".
        /// </summary>
        public async Task<string> OperatorLogin(string Email, string Password)
        {

            var webLogin = new WebLogin
            {
                Email = Email,
                Password = Password,
            };

            Uri RestURl = new Uri(CustomerManagerUrl + "/Api/MobileLoginOperator");



            using var client = new HttpClient();
            var WebLoginDataJson = new StringContent(Newtonsoft.Json.JsonConvert.SerializeObject(webLogin), Encoding.UTF8, "application/json");

            try
            {

                var httpResponseMessage = await client.PostAsync(RestURl, WebLoginDataJson);
                if (httpResponseMessage.IsSuccessStatusCode)
                {


                    return await httpResponseMessage.Content.ReadAsStringAsync();

                }






            }
            catch (Exception)
            {
                return "Error";




            }

            return "Error";



        }


        public async Task<MarketUser> MarketUserLoginAsync(MarketUser marketUser)
        {
            // This URL is fixed and never reads "IxterelSufix", so it needs no registered store.
            Uri RestURl = new Uri(Settings.AppServerUrl + "/ServerApi/Api/LiveSync/GetMarketUser");
            var requestContent = new StringContent(Newtonsoft.Json.JsonConvert.SerializeObject(marketUser), Encoding.UTF8, "application/json");

            using var client = new HttpClient();

            try
            {
                using var httpResponseMessage = await client.PostAsync(RestURl, requestContent);

                if (httpResponseMessage.IsSuccessStatusCode)
                {
                    return JsonConvert.DeserializeObject<MarketUser>(await httpResponseMessage.Content.ReadAsStringAsync());
                }
                else
                {
                    // On failure this returns a default MarketUser rather than null, so callers
                    // must check its fields to detect failure.
                    return new MarketUser();

                }
            }
            catch(Exception)
            {
                return new MarketUser();
            }


        }

        public async Task<List<Machine>> GetMachinesAsync()
        {


            // A missing "IxterelSufix" key throws here, outside the try, instead of returning an
            // empty list.
            Uri RestURl = new Uri(TelrivikApi + "/" + (Application.Current.Properties["IxterelSufix"] as String) + "Api/Api/LiveSync/GetMachineList");


            using var client = new HttpClient();

            try
            {
                // Plain GET with no body, unlike the POST calls around it.
                var httpResponseMessage = await client.GetAsync(RestURl);


                if (httpResponseMessage.IsSuccessStatusCode)
                {
                    var machines = JsonConvert.DeserializeObject<List<Machine>>(await httpResponseMessage.Content.ReadAsStringAsync());


                    // A "null" body leaves machines null, and Count() then throws into the catch.
                    // Every path therefore returns a non-null list.
                    if (machines.Count() > 0)
                    {
                        return machines;
                    }
                    else
                    {

                        return new List<Machine>();
                    }

                }
                else
                {

                    return new List<Machine>();
                }
            }
            catch (Exception)
            {

                return new List<Machine>();
            }

        }

        public async Task<List<MarketProduct>> GetMachineProductListAsync(Guid MachineId)
        {
            // Uses the caller's MachineId and the "Mobile" endpoint variant, not the stored
            // "MachineId" property.
            Uri RestURl = new Uri(TelrivikApi + "/" + (Application.Current.Properties["IxterelSufix"] as String) + "Api/Api/LiveSync/GetMachineProductListMobile");
            var requestContent = new StringContent(Newtonsoft.Json.JsonConvert.SerializeObject(MachineId), Encoding.UTF8, "application/json");

            using var client = new HttpClient();

            try
            {
                using var httpResponseMessage = await client.PostAsync(RestURl, requestContent);

                if (httpResponseMessage.IsSuccessStatusCode)
                {
                  
                    // Same sorting and null handling as GetMarketProductsAsync: a "null" body
                    // throws into the catch and yields an empty list.
                    return JsonConvert.DeserializeObject<List<MarketProduct>>(await httpResponseMessage.Content.ReadAsStringAsync()).OrderBy(product=> product.Name).ToList();
                  
                }
                else
                {

                    return new List<MarketProduct>();
                }
            }
            catch(Exception)
            {
                return new List<MarketProduct>();
            }

        }
    }
}
