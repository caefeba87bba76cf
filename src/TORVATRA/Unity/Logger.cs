using System;
using UniRx;
using UniRx.Diagnostics;
using UnityEngine;

namespace TORVATRA.Unity
{
    /// <summary>
    /// The SDK's log. Entries written with Log go out on logStream, which SdkPlugin filters,
    /// prefixes and writes to the engine's console.
    /// </summary>
    internal static class Logger
    {
        static readonly Subject<LogEntry> stream = new Subject<LogEntry>();

        public static IObservable<LogEntry> logStream
        {
            get { return stream; }
        }

        internal static void Log(LogType logType, string message)
        {
            stream.OnNext(new LogEntry("TORVATRA", logType, DateTime.Now, message));
        }
    }
}
