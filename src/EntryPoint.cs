/*
 * Starts and stops the plugin inside the host front-office API. The constructor first builds a
 * Serilog logger that writes to Sentry and to the host log. It then initializes the view session
 * and hands a shared subscription stack to Main.Run. Dispose undoes this in reverse: it stops
 * Main, disposes the stacked subscriptions newest first, shuts down the view session and flushes
 * the logger. Errors in either phase are written to the host log instead of being thrown.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using Awesome.Iiko.ViewSession;
using Plugin.Extensions;
using Plugin.SailPlay;
using Resto.Front.Api;
using Resto.Front.Api.Attributes;
using Sentry;
using Sentry.Serilog;
using Serilog;
using ILogger = Serilog.ILogger;
using PluginContext = Resto.Front.Api.PluginContext;

namespace Plugin
{
#pragma warning disable CS1591
    [PluginLicenseModuleId(Consts.PluginLicenseModuleId)]
    public sealed class EntryPoint : IFrontPlugin
    {
        /// <summary>
        /// Disposables collected during startup. Dispose pops them, so the last one pushed is
        /// released first.
        /// </summary>
        private readonly Stack<IDisposable> subscriptions;

        public EntryPoint()
        {
            subscriptions = new Stack<IDisposable>();
            // Any startup failure is caught and written to the host log, so the constructor does
            // not throw. Whatever subscriptions were pushed before the failure stay on the stack.
            try
            {
                // The logger has to exist first so that Log calls made during ViewSession and Main
                // startup reach the sinks.
                InitializeComponents();
                ViewSession.Initialize();
                Main.Run(subscriptions, Consts.ProjectName, Consts.ReleaseType, Consts.ReleaseVersion);
                // Logged at Warning so the start message passes the Sentry event threshold and is
                // reported as an event, not only as a breadcrumb.
                Log.Warning("Start project:{ProjectName}, version:{ReleaseVersion}, env:{ReleaseType}", Consts.ProjectName, Consts.ReleaseVersion, Consts.ReleaseType);
            }
            catch (Exception e)
            {
                PluginContext.Log.Error(e.Message, e);
            }
        }

        private void InitializeComponents()
        {
            InitializeLogger();
            SailPlay.PluginContext.Initialize();
        }

        private static void InitializeLogger()
        {
            Log.Logger = new LoggerConfiguration()
                .Enrich.WithProperty("ProjectName", Consts.ProjectName)
                .Enrich.WithProperty("SourceName", Consts.SourceName)
                .Enrich.WithProperty("ReleaseVersion", Consts.ReleaseVersion)
                .Enrich.WithProperty("ReleaseType", Consts.ReleaseType)
                .WriteTo.Sentry(item =>
                {
                    item.Dsn = Consts.SentryDsn;
                    item.SendDefaultPii = true;
                    item.StackTraceMode = StackTraceMode.Enhanced;
                    item.MaxBreadcrumbs = 200;
                    item.Environment = Consts.ReleaseType;
                    item.Release = Consts.ReleaseVersion;
                    // Information and higher become breadcrumbs, with the latest 200 kept and
                    // attached to later events. Only Warning and higher are sent as Sentry events.
                    item.MinimumBreadcrumbLevel = Serilog.Events.LogEventLevel.Information;
                    item.MinimumEventLevel = Serilog.Events.LogEventLevel.Warning;
                    // Reads host terminal and restaurant data while the sink is configured, so the
                    // host operations must already be reachable here.
                    AddIikoTags(item);
                })
                .WriteTo.IikoSink()
                .CreateLogger();
        }

        private static void AddIikoTags(SentrySerilogOptions item)
        {

            var hostTerminal = PluginContext.Operations.GetHostTerminal();
            // If the terminal, group or restaurant is missing, the null-conditional reads give a
            // null tag value instead of throwing.
            item.DefaultTags.Add("TerminalId", hostTerminal?.Id.ToString());
            item.DefaultTags.Add("TerminalName", hostTerminal?.Name);

            var hostTerminalsGroup = PluginContext.Operations.GetHostTerminalsGroup();
            item.DefaultTags.Add("TerminalsGroupId", hostTerminalsGroup?.Id.ToString());
            item.DefaultTags.Add("TerminalsGroupName", hostTerminalsGroup?.Name);

            var hostRestaurant = PluginContext.Operations.GetHostRestaurant();
            item.DefaultTags.Add("RestaurantName", hostRestaurant?.Name);
            item.DefaultTags.Add("DepartmentCode", hostRestaurant?.DepartmentCode);
            item.DefaultTags.Add("CompanyName", hostRestaurant?.CompanyName);
            item.DefaultTags.Add("DepartmentId", hostRestaurant?.DepartmentId.ToString());
        }

        public void Dispose()
        {
            try
            {
                // Main is stopped before its subscriptions are disposed. InvalidComObjectException
                // is swallowed silently here and below, while any other error is logged.
                Main.Stop();
            }
            catch (InvalidComObjectException) { }
            catch (Exception e)
            {
                PluginContext.Log.Error(e.Message, e);
            }

            while (subscriptions.Any())
            {
                // Each disposal has its own try block, so one failing subscription does not stop
                // the rest from being released.
                try
                {
                    subscriptions.Pop().Dispose();
                }
                catch (InvalidComObjectException) { }
                catch (Exception e)
                {
                    PluginContext.Log.Error(e.Message, e);
                }
            }

            try
            {
                ViewSession.Shutdown();
            }
            catch (Exception e)
            {
                PluginContext.Log.Error(e.Message, e);
            }

            // Flushes pending events to both sinks. After this Serilog is closed, so the final
            // message goes straight to the host log.
            Log.CloseAndFlush();
            PluginContext.Log.Info("Plugin stopped.");
        }
    }
#pragma warning restore CS1591
}
