/*
 * Loads machines from the machine service into an observable collection and filters them by name
 * as the search text changes. OnStart runs the first load, and each change of SearchText runs
 * SearchCommand, which reloads or refilters that same collection. Tapping a machine pushes its
 * product page with the machine as data, and logging out clears stored session keys before
 * returning to the welcome page.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using SelsaNo.Controls;
using SelsaNo.Models;
using SelsaNo.Pages;
using SelsaNo.Services.Navigation;
using SelsaNo.Services.Products;
using Xamarin.CommunityToolkit.ObjectModel;
using Xamarin.Forms;
using Application = Xamarin.Forms.Application;

namespace SelsaNo.ViewModels;

public class MachineListViewModel : ViewModel
{
    private readonly IMachineService _machineService;
    private LoadStatus _loadStatus;
    private string _searchText;

    /// <summary>
    /// Creating this view model also starts the shared hub connection through GlobalResources.App
    /// without awaiting it.
    /// </summary>
    public MachineListViewModel(IMachineService machineService)
    {
        // Inicializa Sesion de SignalR
        GlobalResources.App.InitializeSignalRConnection();

        _machineService = machineService;
        Machines = new ObservableCollection<Machine>();

        MachineProductListCommand = new AsyncCommand<Machine>(machine =>
        { 
            // Navega a la pagina seleccionada
            return _navigationService.PushAsync<MachineProductListPage>(new()
            {
                Data = machine
            });
        });

        // With allowsMultipleExecutions set to false, a second tap cannot start another logout
        // while the first is still running.
        LogOutCommand = new AsyncCommand(LogOutAsync, allowsMultipleExecutions: false);

        SearchCommand = new AsyncCommand(SearchMachinesAsync);
    }

    public LoadStatus LoadStatus
    {
        get => _loadStatus;
        set => SetProperty(ref _loadStatus, value);
    }

    public ObservableCollection<Machine> Machines { get; private set; }
    public ICommand OpenSearchCommand { get; }
    public ICommand MachineProductListCommand { get; }
    public ICommand LogOutCommand { get; }
    public ICommand SearchCommand { get; }
    public string SearchText
    {
        get => _searchText;
        set
        {
            // SetProperty returns true only when the value actually changed, so each distinct edit
            // runs a search and assigning the same text again does nothing.
            if (SetProperty(ref _searchText, value))
            {

                SearchCommand.Execute(null);
            }
        }
    }

    /// <summary>
    /// Removes the session keys and saves them before navigating, so the logout persists. Without
    /// IxterelSufix the hub URL cannot be built until it is set again.
    /// </summary>
    private async Task LogOutAsync()
    {
        // Remueve las características del Properties de Market
        Xamarin.Forms.Application.Current.Properties.Remove("OperatorManager");
        Xamarin.Forms.Application.Current.Properties.Remove("IxterelSufix");
        await Xamarin.Forms.Application.Current.SavePropertiesAsync();

        // Esto lo llevara a la primera página de pantalla de bienvenida
        await _navigationService.PushAsync<WelcomePage>(new NavigationOptions()
        {
            ClearHistory = true 
        });
    }

    public override void OnStart()
    {
        base.OnStart();

        _ = LoadMachinesAsync();
    }

    private async Task LoadMachinesAsync()
    {
        _modalService.ShowLoading("Loading Machines");

        LoadStatus = LoadStatus.Loading;
        Machine[] machines;
        try
        {
            machines = await _machineService.GetMachinesAsync();
        }
        catch (Exception ex)
        {
            // On a service error the loading indicator is hidden at once, status returns to None
            // and the current list is left as it was before the alert.
            _modalService.HideLoading();
            LoadStatus = LoadStatus.None;
            await Application.Current.MainPage.DisplayAlert("Error", ex.Message, "OK");
            return;
        }
        Machines.Clear();

        for (var i = 0; i < machines.Length; i++)
        {
            // Count is read before each Add on a just-cleared list, so the first, second and third
            // machines get Column 0, 1 and 0.
            machines[i].Column = Machines.Count % 2;
            Machines.Add(machines[i]);
        }

        LoadStatus = LoadStatus.Success;

        // The loading indicator stays up about one more second after success; returning false
        // makes the timer fire only once.
        Xamarin.Forms.Device.StartTimer(TimeSpan.FromSeconds(1), () =>
        {
            _modalService.HideLoading();
            return false;
        });
    }

    /// <summary>
    /// Each search fetches the machines again and keeps those whose name contains the text after
    /// both are lowercased, so "pump" matches "Water Pump 2".
    /// </summary>
    private async Task SearchMachinesAsync()
    {
        if (string.IsNullOrWhiteSpace(SearchText))
        {
            await LoadMachinesAsync();
            return;
        }

        // Actualiza la lista de las maquinas de acuerdo al resumen
        var machines = (await _machineService.GetMachinesAsync())
            .Where(m => m.Name.ToLower().Contains(SearchText.ToLower()))
            .ToList();

        Machines.Clear();

        for (var i = 0; i < machines.Count; i++)
        {
            machines[i].Column = Machines.Count % 2;
            Machines.Add(machines[i]);
        }

    }
}
