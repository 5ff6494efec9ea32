// Stand-in for the Sentry sink for Serilog, which no registry here serves: it hands the work to
// the Sentry SDK.
using System;
using Sentry;
using Sentry.Serilog;
using Serilog.Configuration;
using Serilog.Core;
using Serilog.Events;

namespace Sentry.Serilog
{
    public class SentrySerilogOptions : SentryOptions
    {
        /// <summary>
        /// Nothing sets these here, so both levels stay at Verbose, the enum's first value. In the
        /// Sentry package, breadcrumbs default to Information and events to Error.
        /// </summary>
        public LogEventLevel MinimumBreadcrumbLevel { get; set; }
        public LogEventLevel MinimumEventLevel { get; set; }
    }

    /// <summary>
    /// Starts the SDK with its options; disposing it disposes the SDK, which flushes.
    /// </summary>
    internal sealed class SentrySink : ILogEventSink, IDisposable
    {
        private readonly SentrySerilogOptions _options;
        private readonly IDisposable _sdk;

        public SentrySink(SentrySerilogOptions options)
        {
            _options = options;
            _sdk = SentrySdk.Init(options);
        }

        public void Emit(LogEvent logEvent)
        {
            var message = logEvent.RenderMessage();
            if (logEvent.Level >= _options.MinimumEventLevel)
            {
                var sentryEvent = new SentryEvent(logEvent.Exception)
                {
                    Message = message,
                    Level = Level(logEvent.Level)
                };
                foreach (var property in logEvent.Properties)
                {
                    sentryEvent.SetExtra(property.Key, property.Value is ScalarValue scalar ? scalar.Value : property.Value.ToString());
                }

                SentrySdk.CaptureEvent(sentryEvent);
            }

            if (logEvent.Level >= _options.MinimumBreadcrumbLevel)
            {
                SentrySdk.AddBreadcrumb(message, level: (BreadcrumbLevel)Enum.Parse(typeof(BreadcrumbLevel), Level(logEvent.Level).ToString()));
            }
        }

        private static SentryLevel Level(LogEventLevel level)
        {
            switch (level)
            {
                case LogEventLevel.Fatal: return SentryLevel.Fatal;
                case LogEventLevel.Error: return SentryLevel.Error;
                case LogEventLevel.Warning: return SentryLevel.Warning;
                case LogEventLevel.Information: return SentryLevel.Info;
                default: return SentryLevel.Debug;
            }
        }

        public void Dispose() => _sdk.Dispose();
    }
}

namespace Serilog
{
    public static class SentrySinkExtensions
    {
        public static LoggerConfiguration Sentry(this LoggerSinkConfiguration loggerConfiguration, Action<SentrySerilogOptions> configure)
        {
            var options = new SentrySerilogOptions();
            configure(options);
            return loggerConfiguration.Sink(new SentrySink(options));
        }
    }
}
