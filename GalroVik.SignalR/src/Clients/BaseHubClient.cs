/*
 * Wraps one SignalR connection per hub client. The constructor builds the connection against the
 * configured base URL plus a hub path, sends the given token on each connect, uses Newtonsoft JSON
 * and automatic reconnect, and starts it without waiting. Each lifecycle event (start result,
 * reconnecting, reconnected, closed) is logged and forwarded as the current HubConnectionState
 * through StateChanged. Derived clients use the protected connection to send group calls and to
 * attach message handlers.
 */
using Microsoft.AspNetCore.SignalR.Client;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using Newtonsoft.Json;
using GalroVik.SignalR.Config;
using System;
using System.Threading.Tasks;

namespace GalroVik.SignalR.Clients
{
    public class BaseHubClient : IDisposable
    {
        protected ILogger<BaseHubClient> logger;

        /// <summary>
        /// Derived clients call SendAsync and On on this connection. It is created once and never
        /// replaced, so automatic reconnects keep the handlers already attached.
        /// </summary>
        protected readonly HubConnection hubConnection;

        /// <summary>
        /// Receives the state read at the moment of each lifecycle event, for example Connected
        /// after a successful start or Disconnected after a failed one.
        /// </summary>
        public event Action<HubConnectionState> StateChanged;

        public BaseHubClient(ILogger<BaseHubClient> logger,
                             SignalRConfig signalRConfig,
                             string token,
                             string hubEndpoint)
        {
            this.logger = logger;
            // The URL is a plain concatenation, so EngineeringUrl needs its own trailing slash:
            // ".../api/" plus "doorHub" gives ".../api/doorHub". If the joined string is not a
            // valid absolute URI, new Uri throws and construction fails.
            hubConnection = new HubConnectionBuilder()
                .WithUrl(new Uri(signalRConfig.EngineeringUrl + hubEndpoint),
                options =>
                {
                    // The same captured token is returned for the first connect and for every
                    // automatic reconnect.
                    options.AccessTokenProvider = () => Task.FromResult(token);
                })
                .AddNewtonsoftJsonProtocol()
                .ConfigureLogging(logging =>
                {
                    logging.AddDebug();
                    logging.SetMinimumLevel(LogLevel.Debug);
                })
                .WithAutomaticReconnect()
                .Build();

            // These handlers are attached before StartConnection runs, so they are in place for
            // any reconnect or close after the first start.
            hubConnection.Closed += HubConnection_Closed;
            hubConnection.Reconnecting += HubConnection_Reconnecting;
            hubConnection.Reconnected += HubConnection_Reconnected;

            StartConnection();
        }

        /// <summary>
        /// Fire-and-forget: a failed start is logged here and the resulting state is still reported.
        /// </summary>
        private async void StartConnection()
        {
            try
            {
                await hubConnection.StartAsync();
            }
            catch (Exception ex)
            {
                logger.LogError(ex, GetType().Name + " connection failed to start " + ex.Message);
            }
            StateChanged?.Invoke(hubConnection.State);
        }

        protected Task HubConnection_Closed(Exception exception)
        {
            return Task.Run(() =>
            {
                StateChanged?.Invoke(hubConnection.State);
                if (exception != null)
                {
                    logger.LogError(exception, GetType().Name + " connection closed due to an error " + exception.Message);
                }
                else
                {
                    logger.LogInformation(GetType().Name + " connection closed without an error");
                }
            });
        }

        protected Task HubConnection_Reconnecting(Exception exception)
        {
            return Task.Run(() =>
            {
                StateChanged?.Invoke(hubConnection.State);
                if (exception != null)
                {
                    logger.LogError(exception, "Reconnecting " + GetType().Name + " due to an error " + exception.Message);
                }
                else
                {
                    logger.LogInformation("Reconnecting " + GetType().Name + " without an error");
                }
            });
        }

        protected Task HubConnection_Reconnected(string id)
        {
            // Unlike the Closed and Reconnecting handlers, this one reports the state
            // synchronously, and only the log entry runs on the thread pool.
            StateChanged?.Invoke(hubConnection.State);
            return Task.Run(() => logger.LogInformation("Reconnected " + GetType().Name + " with id: " + id));
        }

        public async void Dispose()
        {
            await hubConnection.StopAsync();
        }
    }
}
