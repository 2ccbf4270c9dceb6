// Example of GalroVik.SignalR: connects a DoorHubClient and a ProjectHubClient to the hubs (e.g. stubs/HubStandIn),
// registers for one project and prints every notification received.
// Usage: dotnet run --project examples/SignalRExample -- [hubBaseUrl=http://127.0.0.1:5080/] [projectId=demo] [seconds=until Ctrl+C]
using GalroVik.API.Dto.Door;
using GalroVik.API.Dto.Project;
using GalroVik.SignalR.Clients;
using GalroVik.SignalR.Config;
using Microsoft.AspNetCore.SignalR.Client;
using Microsoft.Extensions.Logging.Abstractions;
using Newtonsoft.Json;

// With no arguments the example uses the local hub address, project "demo" and no time limit.
var url = args.Length > 0 ? args[0] : "http://127.0.0.1:5080/";
var projectId = args.Length > 1 ? args[1] : "demo";
// A third argument that is not an integer makes int.Parse throw before anything connects; zero or
// a negative number means wait for Ctrl+C only, since the wait below checks seconds > 0.
var seconds = args.Length > 2 ? int.Parse(args[2]) : 0;
var config = new SignalRConfig { EngineeringUrl = url.EndsWith("/") ? url : url + "/" };

// Connect returns after the first reported state, whatever it is, so the example goes on even if
// that state is not Connected; using var disposes both clients when the program ends.
using var door = await Connect(new DoorHubClient(NullLogger<BaseHubClient>.Instance, config, "example"));
using var project = await Connect(new ProjectHubClient(NullLogger<ProjectHubClient>.Instance, config, "example"));

// Handlers are set before the clients join the project's groups, so a push that arrives right
// after joining already has a handler.
door.RegisterOnDoorUpdate(Print<List<DoorDto>>("doorHub OnDoorChange"));
door.RegisterOnDoorPackageAdd(Print<DoorPackageDto>("doorHub OnDoorPackageAdd"));
door.RegisterOnDoorPackageUpdate(Print<DoorPackageDto>("doorHub OnDoorPackageUpdate"));
door.RegisterOnDoorPackageDelete(Print<string>("doorHub OnDoorPackageRemove"));
project.RegisterOnProjectAdd(Print<ProjectDto>("projectHub OnProjectAdd"));
project.RegisterOnProjectUpdate(Print<ProjectDto>("projectHub OnProjectUpdate"));
project.RegisterOnProjectDelete(Print<ProjectDto>("projectHub OnProjectDelete"));
project.RegisterOnDoorAdd(Print<List<DoorDto>>("projectHub OnDoorAdd"));
project.RegisterOnDoorsUpdate(Print<List<DoorDto>>("projectHub OnDoorsChange"));
project.RegisterOnDoorDelete(Print<List<DoorDto>>("projectHub OnDoorDelete"));
project.RegisterOnProjectCodeDetailsAdd(Print<List<ProjectCodeDetailDto>>("projectHub OnProjectCodeDetailAdd"));
project.RegisterOnProjectCodeUpdate(Print<ProjectCodeDetailDto>("projectHub OnProjectCodeDetailUpdate"));
project.RegisterOnProjectCodeDelete(Print<string>("projectHub OnProjectCodeDetailDelete"));
project.RegisterOnUnusedProjectCodeDelete(Print<List<ProjectCodeDetailDto>>("projectHub NotifyProjectCodeDetailDelete"));
project.RegisterOnHardwareBundleAdd(Print<HardwarePackageDto>("projectHub OnHardwareBundleAdd"));
project.RegisterOnHardwareBundleDelete(Print<string>("projectHub OnHardwareBundleDelete"));
project.RegisterOnHardwareBundleUpdate(Print<HardwarePackageDto>("projectHub OnHardwareBundleChange"));

door.RegisterForDoorNotifications(projectId);
project.RegisterForProjectNotifications(projectId);
Console.WriteLine($"Registered for project {projectId} at {config.EngineeringUrl}; waiting for notifications.");

var stop = new TaskCompletionSource();
// Setting e.Cancel keeps Ctrl+C from killing the process, so the wait ends normally and the
// clients are disposed; TrySetResult lets a second Ctrl+C pass without throwing.
Console.CancelKeyPress += (_, e) => { e.Cancel = true; stop.TrySetResult(); };
// With seconds = 30 this ends at Ctrl+C or after 30 seconds, whichever comes first.
await (seconds > 0 ? Task.WhenAny(stop.Task, Task.Delay(TimeSpan.FromSeconds(seconds))) : stop.Task);

// Null properties are left out of the printed JSON.
static Action<T> Print<T>(string name) =>
    payload => Console.WriteLine($"{name}: {JsonConvert.SerializeObject(payload, new JsonSerializerSettings { NullValueHandling = NullValueHandling.Ignore })}");

// The client starts connecting in its constructor; StateChanged then reports the state.
static async Task<T> Connect<T>(T client) where T : BaseHubClient
{
    // Only the first state completes this source; later changes are ignored here, and if
    // StateChanged never fires the await never ends.
    var state = new TaskCompletionSource<HubConnectionState>();
    client.StateChanged += s => state.TrySetResult(s);
    Console.WriteLine($"{typeof(T).Name}: {await state.Task}");
    return client;
}
