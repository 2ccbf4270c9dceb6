using Microsoft.ApplicationInsights;
using Microsoft.ApplicationInsights.Extensibility;
using System;

namespace SydeBex.Wpf.Logging
{
    /// <summary>
    /// Application Insights client, set up from ApplicationInsights.config when the app has one.
    /// </summary>
    public static class Telemetry
    {
        private static readonly TelemetryClient _client = new TelemetryClient(TelemetryConfiguration.CreateDefault());

        public static void TrackException(Exception exception)
        {
            _client.TrackException(exception);
        }

        public static void Flush()
        {
            _client.Flush();
        }
    }
}
