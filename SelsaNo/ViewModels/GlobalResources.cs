using Microsoft.AspNetCore.SignalR.Client;
using SelsaNo.DataModels;
using Newtonsoft.Json;
using Rg.Plugins.Popup.Services;
using System;
using System.IO;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace SelsaNo.ViewModels;

/// <summary>
/// One shared instance through App. It holds the session user, the hub connection and the last
/// pending update that server notifications are matched against.
/// </summary>
public class GlobalResources : ViewModel
{
    // Define un objeto de tipo Stream
    public Stream resourceStream;

    // Id de la máquina
    private Guid _machineId;

    // Define un objeto de tipo MarketUser
    private MarketUser _sesionMarketUser;

    // Define un objeto de tipoHubConnection
    public HubConnection _hubConnection;

    //  Lo definimos porque la reconexion
    private int reconnectAttempts = 0;

    // La cantidad maxima de Reconectar
    const int maxReconnectAttempts = 5;

    //  El tiempo que se espera antes de la reconexion
    TimeSpan reconnectDelay = TimeSpan.FromSeconds(5);

    // Definimos una variable para el Last Server Hub Object ID
    private string _lastServerHubObjectId;

    // Definimos una variable para el Last Server Hub Object Type
    public string _lastServerHubUpdateType;

    // define un Objeto para la imagen del QR
    public string _qrImage;

    string MonectaApi = SelsaNo.Services.Settings.ShopUrl;
    /// <summary>
    /// Shape of the JSON payload of ReceiveObjectUpdateNotification.
    /// </summary>
    private class Notification
    {
        public string ObjectId { get; set; }
        public bool SuccessfulUpdate { get; set; }
    }

    // Creamos un objeto de uso no uso en forma general de GlobalResources 
    public static GlobalResources App = new GlobalResources();

    /// <summary>
    /// An empty string means no pending update. The notification handler compares against "", not
    /// null.
    /// </summary>
    public GlobalResources()
    {
        // Imicializar las variables
        LastServerHubObjectId = "";
        LastServerHubUpdateType = "";
    }

    public Guid ID
    {
        get =>
        _machineId;
        set =>
        SetProperty(ref _machineId, value);
    }

    public MarketUser SesionMarketUser
    {
        get => _sesionMarketUser;
        set=> SetProperty(ref _sesionMarketUser, value);
    }

    public HubConnection hubConnection {

        get => _hubConnection; 
        
        set => SetProperty(ref _hubConnection, value);
    }

    public string LastServerHubObjectId
    {
        get => _lastServerHubObjectId;
        set => SetProperty(ref _lastServerHubObjectId, value);
    }

    public string LastServerHubUpdateType
    {
        get => _lastServerHubUpdateType;
        set  => SetProperty(ref _lastServerHubUpdateType, value);
    }

    // metodo para actualizar imagen del qr
    public string QrImage
    {
        get => _qrImage;
        set => SetProperty(ref _qrImage, value);
    }

    /// <summary>
    /// Callers cannot await this. It returns at its first await and the connection continues in the
    /// background.
    /// </summary>
    public async void InitializeSignalRConnection()
    {
        //Indicamos la ruta del Hubs
        string url = MonectaApi + Xamarin.Forms.Application.Current.Properties["IxterelSufix"]?.ToString() + "Api/SyncHub " ;

        QrImage = "Hola como estas";

        // Crear la conexión al Hub
        this.hubConnection = new HubConnectionBuilder()

           .WithUrl(url)

           .Build();

        // El método que maneja las notificaciones de actualización de objetos

        hubConnection.On<string>("ReceiveObjectUpdateNotification", (notificationJson) =>
        {
            // A notification counts only while both the object id and the update type are set.
            // Otherwise the error popup is shown.
            if (LastServerHubObjectId != "" && LastServerHubUpdateType != "")
            {

                var notification = JsonConvert.DeserializeObject<Notification>(notificationJson);

                // && binds tighter than ||, so the Reboot and Force Sync exclusion applies only to
                // the update-type match. An object-id match with a successful update shows success
                // for any type.
                if (
                   (notification.ObjectId == LastServerHubObjectId && notification.SuccessfulUpdate) ||
                   (notification.ObjectId == LastServerHubUpdateType && notification.SuccessfulUpdate)
                   && LastServerHubUpdateType != "Reboot" && LastServerHubUpdateType != "Force Sync")
                {
                    DisplaySuccessAlert();
                }
            }
            else
            {
                DisplayErrorAlert();
            }

            // Inicializa los valores para una nueva peticion
            LastServerHubObjectId = "";
            LastServerHubUpdateType = "";

        });

        // Waits using the current attempt count, then reconnects. After a successful connection
        // the count is 0, so the first wait is 5 s.
        hubConnection.Closed += async (error) =>
        {

            await Task.Delay(GetReconnectDelay());

            await ConnectToSignalR();
        };

        // Conectar a SignalR
        await ConnectToSignalR();
    }

    // conecta a Hub
    private async Task ConnectToSignalR()
    {
        try
        {
            await hubConnection.StartAsync();

            // Polls every second until the state reports Connected.
            while (hubConnection.State != HubConnectionState.Connected)
            {
                await Task.Delay(1000);
            }

            // Reset so the next dropped connection starts again from the shortest delay.
            reconnectAttempts = 0;
            Console.WriteLine("Connection established successfully.");
        }
        catch (Exception ex)
        {
            Console.WriteLine("Error connecting: " + ex.Message);
            await ReconnectWithDelay();
        }
    }

    //   Reintentar la conexión  
    private async Task ReconnectWithDelay()
    {
        // At most 5 retries follow a failed start. The count is raised before the delay, giving
        // waits of 10, 20, 40, 80 and 160 s. After that, no further retries are made.
        if (reconnectAttempts < maxReconnectAttempts)
        {
            reconnectAttempts++;
            await Task.Delay(GetReconnectDelay());
            await ConnectToSignalR();
        }
        else
        {
            Console.WriteLine("Maximum number of connection attempts reached. Stopping attempts.");
        }
    }

    // Retorna el tiempo a esperar luego del reintento 
    private TimeSpan GetReconnectDelay()
    {
        // The delay doubles per attempt: 5 s × 2^n. For example, n = 0 gives 5 s and n = 3 gives
        // 40 s.
        return TimeSpan.FromSeconds(Math.Pow(2, reconnectAttempts) * reconnectDelay.TotalSeconds);
    }
    void DisplaySuccessAlert()
    {

        // Hub handlers do not run on the UI thread, so the popup is marshalled there.
        Device.BeginInvokeOnMainThread(() =>
        {
        AlertPay("https://cdn-icons-png.flaticon.com/512/190/190411.png");

        });
    }

    void DisplayErrorAlert()
    {

        Device.BeginInvokeOnMainThread(() =>
        {

            this.AlertPay("https://cdn-icons-png.flaticon.com/512/391/391247.png");

        });
        
    }

    // Alerta para el pago exitoso
    public async Task AlertPay(string iconSource)
    {
        // If the popup cannot be pushed, a plain alert is shown instead.
        try
        {
            // Mostrar la página emergente
            await PopupNavigation.Instance.PushAsync(new AlertPay(iconSource), true);

        }
        catch (Exception ex)
        {
            // Mostrar la página emergente
            await Application.Current.MainPage.DisplayAlert("Success", "Product updated successfully", "OK");
        }
    }
}
