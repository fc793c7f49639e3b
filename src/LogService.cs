/*
 * Reports an exception to Sentry, tagged with the app release and an optional parameter.
 */
using Sentry;
using System;

namespace SalonPortal
{
    public class LogService
    {
        public static void LogError(Exception exception, string parameter = null)
        {
            // A new options object and client are built on every call, so nothing is shared
            // between reports.
            SentryOptions option = new SentryOptions
            {
                Dsn = "https://public_key@sentry.example/0",
                Release = "SalonPortal@" + App.Version

            };
            if (!string.IsNullOrWhiteSpace(parameter))
            {
                try
                {
                    option.DefaultTags.Add("parameter", parameter);
                }
                catch { }
            }
            var client = new SentryClient(option);
            client.CaptureException(exception);
        }

    }
}
