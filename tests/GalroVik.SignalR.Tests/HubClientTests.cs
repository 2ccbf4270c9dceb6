/*
 * Integration tests for the door and project hub clients: a fixture starts the HubStandIn web app
 * in process, real clients connect to it, and each test makes the app send a notification by
 * posting JSON to push/{hub}/{projectId}/{method}. Client callbacks write what they receive into a
 * channel. Because a registration is not known to have reached the hub until something arrives,
 * PushUntil keeps pushing and reading the channel until an expected item shows up. Connection
 * state is observed through StateChanged.
 */
using System.Text;
using System.Threading.Channels;
using GalroVik.API.Dto.Door;
using GalroVik.API.Dto.Project;
using GalroVik.SignalR.Clients;
using GalroVik.SignalR.Config;
using HubStandIn;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.SignalR.Client;
using Microsoft.Extensions.Logging.Abstractions;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Xunit;

namespace GalroVik.SignalR.Tests
{
    /// <summary>The hub stand-in, run in process on a free 127.0.0.1 port.</summary>
    public sealed class StandInFixture : IAsyncLifetime
    {
        public WebApplication App { get; private set; }
        public HttpClient Http { get; private set; }
        public SignalRConfig Config { get; private set; }

        public async Task InitializeAsync()
        {
            // Port 0 lets the operating system choose a free port; App.Urls then reports the
            // address actually bound.
            App = await StandIn.StartAsync(["--urls", "http://127.0.0.1:0"]);
            // The trailing slash makes relative paths such as push/... resolve beneath this
            // address.
            var url = App.Urls.Single() + "/";
            Http = new HttpClient { BaseAddress = new Uri(url) };
            Config = new SignalRConfig { EngineeringUrl = url };
        }

        public async Task DisposeAsync()
        {
            Http.Dispose();
            await App.DisposeAsync();
        }
    }

    public class HubClientTests(StandInFixture standIn) : IClassFixture<StandInFixture>
    {
        static readonly TimeSpan Timeout = TimeSpan.FromSeconds(5);
        /// <summary>
        /// Re-serializes received objects without their default-valued properties, so properties
        /// missing from the sparse sent JSON also drop out of the comparison; d2 sends no DoorQty,
        /// gets the default back, and it is omitted. An empty list is not a default, so it stays
        /// and matches the [] that was sent.
        /// </summary>
        static readonly JsonSerializer SetValuesOnly = JsonSerializer.Create(new JsonSerializerSettings { DefaultValueHandling = DefaultValueHandling.Ignore });

        [Theory]
        [InlineData(HubEndpoint.DoorHub, DoorHubMethods.OnDoorChange, typeof(List<DoorDto>),
            """[{"Id":"d1","CreatedDate":"2024-05-06T07:08:09Z","ProjectId":"p1","DoorNo":"A-101","DoorQty":2,"D2":{"Content":"EI30"},"H1":{"Qty":3,"Content":"Hinge","Surf":"SS"},"AttachedProjectDocumentList":[]},{"Id":"d2","ProjectId":"p1","DoorNo":"A-102","AttachedProjectDocumentList":[]}]""")]
        [InlineData(HubEndpoint.DoorHub, DoorHubMethods.OnDoorPackageAdd, typeof(DoorPackageDto),
            """{"Id":"pk1","ChangedDate":"2024-05-06T07:08:09Z","ProjectId":"p1","Name":"Fire doors","D3":"90x210","D5":{"Content":"Steel"}}""")]
        [InlineData(HubEndpoint.DoorHub, DoorHubMethods.OnDoorPackageRemove, typeof(string), "\"pk1\"")]
        [InlineData(HubEndpoint.ProjectHub, ProjectHubMethod.OnProjectUpdate, typeof(ProjectDto),
            """{"Id":"p1","CreatedDate":"2024-01-02T03:04:05Z","Name":"Clinic","ProjectNo":"P-7","RevLock":true,"LanguageId":2,"ClassicProjectId":12,"LastSyncDate":"2024-05-06T07:08:09Z","UsersInProject":[{"Id":"u1","UserId":"u1","ProjectId":"p1","RoleId":2,"Active":true}],"ProjectDoorStructure":[]}""")]
        [InlineData(HubEndpoint.ProjectHub, ProjectHubMethod.OnProjectCodeDetailAdd, typeof(List<ProjectCodeDetailDto>),
            """[{"Id":"c1","ProjectId":"p1","SystemCodeId":"s1","FieldName":"D2","Name":"EI30","Description":"Fire rated"},{"Id":"c2","ProjectId":"p1","FieldName":"D5","Name":"Steel"}]""")]
        [InlineData(HubEndpoint.ProjectHub, ProjectHubMethod.OnHardwareBundleAdd, typeof(HardwarePackageDto),
            """{"Id":"h1","ProjectId":"p1","Name":"Office set","HardwarePackageDetails":[{"Id":"hd1","FieldName":"H1","Hardware":{"Qty":3,"Content":"Hinge"}}]}""")]
        public async Task RegisteredClientReceivesPayloadIntact(string hub, string method, Type type, string json)
        {
            // Every handler on both clients writes to this one inbox, so a payload routed to the
            // wrong handler still arrives but fails the type check below.
            var inbox = Channel.CreateUnbounded<object>();
            // Adapts a RegisterOn... method so each payload goes into the inbox; TryWrite on an
            // unbounded channel never has to wait.
            void On<T>(Action<Action<T>> register) => register(payload => inbox.Writer.TryWrite(payload));
            using var door = await Connected(NewDoorClient());
            using var project = await Connected(NewProjectClient());
            On<List<DoorDto>>(door.RegisterOnDoorUpdate);
            On<DoorPackageDto>(door.RegisterOnDoorPackageAdd);
            On<string>(door.RegisterOnDoorPackageDelete);
            On<ProjectDto>(project.RegisterOnProjectUpdate);
            On<List<ProjectCodeDetailDto>>(project.RegisterOnProjectCodeDetailsAdd);
            On<HardwarePackageDto>(project.RegisterOnHardwareBundleAdd);
            // Joins both clients to project p1, the group every push in this test targets.
            door.RegisterForDoorNotifications("p1");
            project.RegisterForProjectNotifications("p1");

            // Any item ends the wait, so this is the first delivery after registration took
            // effect.
            var received = (await PushUntil(inbox, hub, "p1", method, json, _ => true)).Single();

            Assert.IsType(type, received);
            // The received and sent JSON must match as token trees, so a lost or renamed property
            // fails here.
            var got = JToken.FromObject(received, SetValuesOnly);
            Assert.True(JToken.DeepEquals(JToken.Parse(json), got), $"sent {json}\nreceived {got.ToString(Formatting.None)}");
        }

        [Theory]
        [InlineData(HubEndpoint.DoorHub)]
        [InlineData(HubEndpoint.ProjectHub)]
        public async Task NothingArrivesAfterUnregister(string hub)
        {
            var inbox = Channel.CreateUnbounded<object>();
            var (client, register, unregister, method) = await Open(hub, inbox);
            using var _client = client;
            register("p1");
            // Waits until deliveries to p1 work before testing the unregister.
            await Tag(inbox, hub, "p1", method, "p1");

            unregister("p1");
            register("marker"); // handled after the unregister, so its first delivery means p1 is left
            await Tag(inbox, hub, "marker", method, "marker");
            // Pushed before marker-after, so if the client were still in p1 this item would be
            // read before marker-after.
            await Push(hub, "p1", method, "\"p1-late\"");

            // Tag returns every item read up to marker-after, including any leftovers from earlier
            // repeated pushes.
            Assert.DoesNotContain("p1-late", await Tag(inbox, hub, "marker", method, "marker-after"));
        }

        // A hub that can't be reached leaves the client disconnected, and the failed start is reported, not thrown.
        [Fact]
        public async Task UnreachableHub_ReportsDisconnected()
        {
            // Binds port 0 to obtain a free port, then releases it so nothing is listening there.
            var listener = new System.Net.Sockets.TcpListener(System.Net.IPAddress.Loopback, 0);
            listener.Start();
            var url = $"http://127.0.0.1:{((System.Net.IPEndPoint)listener.LocalEndpoint).Port}/";
            listener.Stop();

            using var door = new DoorHubClient(NullLogger<BaseHubClient>.Instance, new SignalRConfig { EngineeringUrl = url }, "token");

            Assert.Equal(HubConnectionState.Disconnected, await FirstState(door));
        }

        DoorHubClient NewDoorClient() => new(NullLogger<BaseHubClient>.Instance, standIn.Config, "token");

        ProjectHubClient NewProjectClient() => new(NullLogger<ProjectHubClient>.Instance, standIn.Config, "token");

        // The client starts connecting in its constructor, so subscribe right after constructing it.
        static async Task<HubConnectionState> FirstState(BaseHubClient client)
        {
            // Continuations run asynchronously so the test doesn't resume on the thread raising
            // StateChanged; TrySetResult keeps only the first state reported.
            var state = new TaskCompletionSource<HubConnectionState>(TaskCreationOptions.RunContinuationsAsynchronously);
            client.StateChanged += s => state.TrySetResult(s);
            // WaitAsync throws a TimeoutException if no state arrives within 5 s.
            return await state.Task.WaitAsync(Timeout);
        }

        /// <summary>
        /// Asserts the first state is Connected and returns the same client, so constructing and
        /// checking fit in one expression.
        /// </summary>
        static async Task<T> Connected<T>(T client) where T : BaseHubClient
        {
            Assert.Equal(HubConnectionState.Connected, await FirstState(client));
            return client;
        }

        /// <summary>A connected client whose string notification (a removed door package / code detail id) goes to the inbox.</summary>
        async Task<(BaseHubClient, Action<string>, Action<string>, string)> Open(string hub, Channel<object> inbox)
        {
            // Any hub value other than DoorHub gets a project client.
            if (hub == HubEndpoint.DoorHub)
            {
                var door = await Connected(NewDoorClient());
                door.RegisterOnDoorPackageDelete(id => inbox.Writer.TryWrite(id));
                return (door, door.RegisterForDoorNotifications, door.UnregisterFromDoorNotifications, DoorHubMethods.OnDoorPackageRemove);
            }
            var project = await Connected(NewProjectClient());
            project.RegisterOnProjectCodeDelete(id => inbox.Writer.TryWrite(id));
            return (project, project.RegisterForProjectNotifications, project.UnregisterFromProjectNotifications, ProjectHubMethod.OnProjectCodeDetailDelete);
        }

        /// <summary>
        /// EnsureSuccessStatusCode makes a rejected push throw rather than pass unnoticed.
        /// </summary>
        async Task Push(string hub, string projectId, string method, string json) =>
            (await standIn.Http.PostAsync($"push/{hub}/{projectId}/{method}", new StringContent(json, Encoding.UTF8, "application/json"))).EnsureSuccessStatusCode();

        /// <summary>
        /// The tag is sent as a JSON string, so p1 goes out as "p1", and only an item equal to the
        /// tag ends the wait.
        /// </summary>
        Task<List<object>> Tag(Channel<object> inbox, string hub, string projectId, string method, string tag) =>
            PushUntil(inbox, hub, projectId, method, JsonConvert.SerializeObject(tag), tag.Equals);

        /// <summary>
        /// Registration is sent unawaited, so pushes until the inbox yields an accepted item (bounded); returns all
        /// items read meanwhile.
        /// </summary>
        async Task<List<object>> PushUntil(Channel<object> inbox, string hub, string projectId, string method, string json, Func<object, bool> accept)
        {
            var seen = new List<object>();
            // At most 50 rounds, each one push and a 100 ms read window, so roughly 5 s of waiting
            // before giving up; repeated pushes can leave extra copies in the inbox for later
            // calls to read.
            for (var i = 0; i < 50; i++)
            {
                await Push(hub, projectId, method, json);
                // Each round gets a fresh 100 ms window; when it runs out, the cancellation is
                // caught below and the next round pushes again.
                using var wait = new CancellationTokenSource(100);
                try
                {
                    // The channel is never completed, so this loop ends only by returning or by
                    // the token cancelling it.
                    while (await inbox.Reader.WaitToReadAsync(wait.Token))
                    {
                        while (inbox.Reader.TryRead(out var item))
                        {
                            seen.Add(item);
                            if (accept(item))
                            {
                                return seen;
                            }
                        }
                    }
                }
                catch (OperationCanceledException)
                {
                }
            }
            // Reached only when all 50 rounds pass without an accepted item.
            throw new TimeoutException($"{method} to {projectId} on {hub} never arrived");
        }
    }
}
