/*
 * Tests the entry point against the recording Host. Each test makes a Host, which puts itself into
 * the static host context, then builds or disposes an EntryPoint and compares the lines the host
 * recorded. Parallel runs are off because that context and Serilog's static Log are shared by all
 * tests. The tests cover the start and stop order, failures while starting or releasing, the
 * host-log sink's level mapping, and what reaches Sentry.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using Plugin.Extensions;
using Sentry;
using Serilog;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Plugin.Tests
{
    public class EntryPointTests
    {
        /// <summary>
        /// The start warning, as the host log is expected to receive it, quotes included. The stop
        /// line is the same text with Start replaced by Stop.
        /// </summary>
        private const string Start = "Warn Start project:\"iiko-sailplay\", version:\"10.13.62\", env:\"official\"";

        [Fact]
        public void StartsWithButtonAndStopsInOrder()
        {
            var host = new Host();
            var plugin = new EntryPoint();
            // The constructor alone is expected to add the menu button and then log the start
            // warning, in that order.
            Assert.Equal(new[] { "Button iiko-sailplay", Start }, host.Lines);
            // The host passes itself as the view manager, so the popup the callback shows lands in
            // Lines.
            host.Click(host);
            Assert.Equal("Popup iiko-sailplay: version:10.13.62, env:official", host.Lines.Last());
            host.Lines.Clear();
            // A second Dispose must not release the button or log the stop again, though each call
            // still logs "Plugin stopped."
            plugin.Dispose();
            plugin.Dispose();
            Assert.Equal(new[] { Start.Replace("Start", "Stop"), "Released", "Info Plugin stopped.", "Info Plugin stopped." }, host.Lines);
        }

        [Fact]
        public void StartFailureIsLoggedAndEmptyHostStarts()
        {
            // A terminal lookup that throws must be logged with its message rather than escape,
            // and then no start line is written.
            var host = new Host { TerminalError = new InvalidOperationException("no terminal") };
            new EntryPoint().Dispose();
            Assert.Contains("Error no terminal (no terminal)", host.Lines);
            Assert.DoesNotContain(Start, host.Lines);

            // With Empty, every host lookup returns null, and the plug-in must still start.
            host = new Host { Empty = true };
            new EntryPoint().Dispose();
            Assert.Contains(Start, host.Lines);
        }

        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void ReleaseFailureIsLoggedUnlessComAndStopStillRuns(bool com)
        {
            // A COM exception on release is expected to pass unlogged and any other to be logged;
            // either way the stopped message comes last.
            var host = new Host { ReleaseError = com ? (Exception)new InvalidComObjectException("stuck") : new InvalidOperationException("stuck") };
            new EntryPoint().Dispose();
            Assert.Equal(!com, host.Lines.Contains("Error stuck (stuck)"));
            Assert.Equal("Info Plugin stopped.", host.Lines.Last());
        }

        [Fact]
        public void IikoSinkMapsLevelsOntoHostLog()
        {
            var host = new Host();
            var logger = new LoggerConfiguration().MinimumLevel.Verbose().WriteTo.IikoSink().CreateLogger();
            logger.Error(new Exception("boom"), "error {Code}", 1);
            logger.Error("error");
            logger.Information("info");
            logger.Warning("warning");
            logger.Debug("debug");
            logger.Fatal(new Exception("boom"), "fatal");
            // Debug and Fatal both come out as Warn. Only Error passes the exception on, so a
            // fatal event with an exception still reads just "Warn fatal".
            Assert.Equal(new[] { "Error error 1 (boom)", "Error error", "Info info", "Warn warning", "Warn debug", "Warn fatal" }, host.Lines);
        }

        [Fact]
        public void WarningsBecomeTaggedSentryEventsAndInformationBreadcrumbs()
        {
            var host = new Host();
            var events = new List<SentryEvent>();
            using (new EntryPoint())
            {
                // The processor records each event and returns null, which makes the SDK drop it,
                // so nothing is sent.
                SentrySdk.ConfigureScope(scope => scope.AddEventProcessor(e =>
                {
                    events.Add(e);
                    return null;
                }));
                Log.Information("info");
                Log.Error("error {Code}", 7);
            }

            // Information adds only a breadcrumb. The Warning event is the stop warning logged on
            // dispose, which is still inside the using block; the start warning came before the
            // processor was added.
            Assert.Equal(new SentryLevel?[] { SentryLevel.Error, SentryLevel.Warning }, events.Select(e => e.Level));
            var sentryEvent = events.First();
            Assert.Equal("error 7", sentryEvent.Message.Message);
            Assert.Equal("info", sentryEvent.Breadcrumbs.Last().Message);
            Assert.Equal("10.13.62", sentryEvent.Release);
            Assert.Equal("official", sentryEvent.Environment);
            Assert.Equal("iiko-sailplay", sentryEvent.Extra["ProjectName"]);
            Assert.Equal(7, sentryEvent.Extra["Code"]);
            // Both tags equal host.Id because the Host uses one Id for terminal and department
            // alike.
            Assert.Equal(host.Id.ToString(), sentryEvent.Tags["TerminalId"]);
            Assert.Equal(host.Id.ToString(), sentryEvent.Tags["DepartmentId"]);
            Assert.Equal("Company", sentryEvent.Tags["CompanyName"]);
        }
    }
}
