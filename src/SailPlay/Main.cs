using System;
using System.Collections.Generic;
using Serilog;

namespace Plugin.SailPlay
{
    public static class Main
    {
        private static string _projectName;
        private static string _releaseType;
        private static string _releaseVersion;

        /// <summary>
        /// Adds the plug-ins menu button, whose click shows the version and env; the button is
        /// pushed onto subscriptions, so the caller releases it.
        /// </summary>
        public static void Run(Stack<IDisposable> subscriptions, string projectName, string releaseType, string releaseVersion)
        {
            _projectName = projectName;
            _releaseType = releaseType;
            _releaseVersion = releaseVersion;
            subscriptions.Push(PluginContext.Operations.AddButtonToPluginsMenu(projectName,
                viewManager => viewManager.ShowOkPopup(projectName, $"version:{releaseVersion}, env:{releaseType}")));
        }

        public static void Stop()
        {
            Log.Warning("Stop project:{ProjectName}, version:{ReleaseVersion}, env:{ReleaseType}", _projectName, _releaseVersion, _releaseType);
        }
    }
}
