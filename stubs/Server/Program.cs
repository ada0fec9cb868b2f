// Stands in for the company's backend servers (the app server, the shop backend and the shop's SignalR hub),
// which can't be had here: the endpoints the app calls, answered from in-memory data seeded from data.json.
// Listens on 127.0.0.1:5000 unless --urls or ASPNETCORE_URLS names another address.
using System.Text.Json;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.SignalR;

var builder = WebApplication.CreateBuilder(args);
if (string.IsNullOrEmpty(builder.Configuration["urls"]))
    builder.WebHost.UseUrls("http://127.0.0.1:5000");
builder.Logging.AddFilter("Microsoft.AspNetCore", LogLevel.Warning);
builder.Services.ConfigureHttpJsonOptions(o => o.SerializerOptions.PropertyNamingPolicy = null);
builder.Services.AddSignalR();

var data = JsonSerializer.Deserialize<Data>(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "data.json")),
    new JsonSerializerOptions(JsonSerializerOptions.Web) { ReadCommentHandling = JsonCommentHandling.Skip });
foreach (var machine in data.Companies.SelectMany(c => c.Machines))
    foreach (var product in machine.Products)
        product.MachineId = machine.Id;
builder.Services.AddSingleton(data);

var app = builder.Build();

app.MapPost("/CustomersManager/Api/MobileStoreCodeAssignation", ([FromBody] int code) =>
{
    var company = data.Companies.FirstOrDefault(c => c.Stores.Any(s => s.Code == code));
    return company == null ? "Invalid Store Code" : company.Suffix + "|" + company.Stores.First(s => s.Code == code).MachineId;
});

app.MapPost("/CustomersManager/Api/MobileLoginOperator", (Login login) =>
{
    var company = data.Companies.FirstOrDefault(c => c.Operators.Any(o => string.Equals(o.Email, login.Email, StringComparison.OrdinalIgnoreCase)));
    if (company == null)
        return "Invalid Email";
    return company.Operators.Any(o => string.Equals(o.Email, login.Email, StringComparison.OrdinalIgnoreCase) && o.Password == login.Password) ? company.Suffix : "Invalid Password";
});

app.MapPost("/ServerApi/Api/LiveSync/GetMarketUser", (MarketUser user) =>
{
    var known = data.MarketUsers.FirstOrDefault(u => string.Equals(u.Email, user.Email, StringComparison.OrdinalIgnoreCase) && u.Password == user.Password);
    return new MarketUser { Id = known?.Id ?? Guid.Empty, Email = user.Email, Password = user.Password, MachineId = user.MachineId };
});

app.MapGet("/{suffix}Api/Api/LiveSync/GetMachineList", IResult (string suffix) =>
    data.Find(suffix) is { } company ? Results.Ok(company.Machines.Select(m => new { m.Id, m.CustomId })) : Results.NotFound());

foreach (var name in new[] { "GetMachineProductListMobile", "GetMachineProductList" })
    app.MapPost("/{suffix}Api/Api/LiveSync/" + name, IResult (string suffix, [FromBody] Guid machineId) =>
    {
        var machine = data.Find(suffix)?.Machines.FirstOrDefault(m => m.Id == machineId);
        lock (data)
            return machine == null ? Results.NotFound() : Results.Ok(machine.Products.ToList());
    });

app.MapPost("/{suffix}Api/Api/LiveSync/AddProduct", IResult (string suffix, MarketProduct product) =>
{
    var machine = data.Find(suffix)?.Machines.FirstOrDefault(m => m.Id == product.MachineId);
    if (machine == null)
        return Results.NotFound();
    lock (data)
    {
        if (machine.Products.Any(p => p.Barcodes().Intersect(product.Barcodes()).Any()))
            return Results.Text("BarcodeExists");
        product.Id = Guid.NewGuid();
        machine.Products.Add(product);
    }
    return Results.Text("Success");
});

app.MapHub<SyncHub>("/{suffix}Api/SyncHub");

app.Run();

class SyncHub(Data data) : Hub
{
    // Stores the quantity, minimum and maximum of the product named by Id and tells the caller whether it was found.
    public async Task SendMarketProductObjectUpdate(string json)
    {
        var update = JsonSerializer.Deserialize<MarketProduct>(json, JsonSerializerOptions.Web);
        var suffix = Context.GetHttpContext()?.Request.RouteValues["suffix"] as string;
        var product = data.Find(suffix)?.Machines.SelectMany(m => m.Products).FirstOrDefault(p => p.Id == update.Id);
        if (product != null)
            lock (data)
            {
                product.Quantity = update.Quantity;
                product.MinimumQuantity = update.MinimumQuantity;
                product.MaximumQuantity = update.MaximumQuantity;
            }
        await Clients.Caller.SendAsync("ReceiveObjectUpdateNotification", JsonSerializer.Serialize(new { ObjectId = update.Id.ToString(), SuccessfulUpdate = product != null }));
    }
}

class Data
{
    public List<Company> Companies { get; set; }
    public List<MarketUser> MarketUsers { get; set; }
    public Company Find(string suffix) => Companies.FirstOrDefault(c => c.Suffix == suffix);
}

class Company
{
    public string Suffix { get; set; }
    public List<Login> Operators { get; set; }
    public List<Store> Stores { get; set; }
    public List<Machine> Machines { get; set; }
}

class Login
{
    public string Email { get; set; }
    public string Password { get; set; }
}

class Store
{
    public int Code { get; set; }
    public Guid MachineId { get; set; }
}

class Machine
{
    public Guid Id { get; set; }
    public string CustomId { get; set; }
    public List<MarketProduct> Products { get; set; }
}

class MarketUser
{
    public Guid Id { get; set; }
    public string Email { get; set; }
    public string Password { get; set; }
    public Guid MachineId { get; set; }
}

// Status is the product's category in the app.
class MarketProduct
{
    public Guid Id { get; set; }
    public string Name { get; set; }
    public double Price { get; set; }
    public string Barcode { get; set; }
    public int MinimumQuantity { get; set; }
    public int MaximumQuantity { get; set; }
    public int Quantity { get; set; }
    public Guid MachineId { get; set; }
    public string ImageURL { get; set; }
    public string Status { get; set; }
    public string[] Barcodes() => (Barcode ?? "").Split(' ', StringSplitOptions.RemoveEmptyEntries);
}
