// Stand-in for the API server's SignalR hubs (projectHub, doorHub), which can't be had here; not the real server.
// Hubs: RegisterToGroup/UnregisterFromGroup(projectId) add/remove the caller in that project's group.
// Server-side push: POST /push/{hub}/{projectId}/{method} with a JSON body sends method(body) to that group.
// Start: dotnet run --project stubs/HubStandIn [-- --urls http://127.0.0.1:PORT/]  (default http://127.0.0.1:5080/)
using Microsoft.AspNetCore.SignalR;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace HubStandIn
{
    public abstract class ProjectGroupHub : Hub
    {
        public Task RegisterToGroup(string projectId) => Groups.AddToGroupAsync(Context.ConnectionId, projectId);

        public Task UnregisterFromGroup(string projectId) => Groups.RemoveFromGroupAsync(Context.ConnectionId, projectId);
    }

    public class ProjectHub : ProjectGroupHub { }

    public class DoorHub : ProjectGroupHub { }

    public static class StandIn
    {
        public const string DefaultUrl = "http://127.0.0.1:5080/";

        public static async Task Main(string[] args) => await (await StartAsync(args)).WaitForShutdownAsync();

        /// <summary>Builds and starts the stand-in; --urls overrides DefaultUrl (port 0 picks a free port, see app.Urls).</summary>
        public static async Task<WebApplication> StartAsync(string[] args)
        {
            var builder = WebApplication.CreateBuilder(args);
            if (builder.Configuration["urls"] == null)
            {
                builder.WebHost.UseUrls(DefaultUrl);
            }
            builder.Services.AddSignalR().AddNewtonsoftJsonProtocol();

            var app = builder.Build();
            app.MapHub<ProjectHub>("/projectHub");
            app.MapHub<DoorHub>("/doorHub");
            app.MapPost("/push/{hub}/{projectId}/{method}", async (HttpContext http, string hub, string projectId, string method) =>
            {
                IHubClients clients = hub.ToLowerInvariant() switch
                {
                    "projecthub" => http.RequestServices.GetRequiredService<IHubContext<ProjectHub>>().Clients,
                    "doorhub" => http.RequestServices.GetRequiredService<IHubContext<DoorHub>>().Clients,
                    _ => null
                };
                if (clients == null)
                {
                    return Results.NotFound();
                }
                var body = await new StreamReader(http.Request.Body).ReadToEndAsync();
                // Dates stay strings so the payload is forwarded as sent.
                var payload = JsonConvert.DeserializeObject<JToken>(body, new JsonSerializerSettings { DateParseHandling = DateParseHandling.None });
                await clients.Group(projectId).SendAsync(method, payload);
                return Results.Accepted();
            });
            await app.StartAsync();
            return app;
        }
    }
}
