/*
 * Holds compile-time constants for the license module, the log and error-reporting endpoints, and
 * the release identity that EntryPoint stamps onto each Serilog event and Sentry report.
 */
namespace Plugin
{
    public static class Consts
    {
        public const int PluginLicenseModuleId = 21016318;
        public const string SentryDsn = "https://SENTRY_PUBLIC_KEY@sentry.example/15";
        public const string ElkUrl = "https://logs.elk.example";
        public const string ReleaseVersion = "10.13.62";
        public const string ReleaseType = "official";
        public const string ProjectName = "iiko-sailplay";
        public const string SourceName = "plugin";
        public const string PluginName = "Plugin.SailPlayPlugin";
    }
}
