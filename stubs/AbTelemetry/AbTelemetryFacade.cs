// Stand-in for the maker's AbTelemetry library: usage events are only written to the app log.
using System;
using AbDefault;

namespace AbTelemetry
{
    public static class AbTelemetryFacade
    {
        public static void AddLocalEventTelemetry(string category, string action, string label, long? value = null, object extra = null, bool flag = false)
        {
            try
            {
                AbstractApplication.Log?.Info($"Telemetry event: {category}/{action}/{label} value={value} extra={extra} flag={flag}");
            }
            catch (Exception)
            {
                // Telemetry never disturbs the caller.
            }
        }
    }
}
