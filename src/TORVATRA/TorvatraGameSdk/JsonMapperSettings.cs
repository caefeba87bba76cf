using System;
using System.Globalization;
using TORVATRA.Unity.Json;

namespace TorvatraGameSdk
{
    /// <summary>
    /// The SDK's JSON settings: dates (Payment.orderedTime, executedTime) are written as ISO 8601,
    /// the form the platform's REST API reads.
    /// </summary>
    public static class JsonMapperSettings
    {
        public static void Initialize()
        {
            JsonMapper.RegisterExporter<DateTime>((value, writer) => writer.Write(value.ToString("yyyy-MM-ddTHH:mm:ssK", CultureInfo.InvariantCulture)));
        }
    }
}
