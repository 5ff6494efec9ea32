using Resto.Front.Api;

namespace Plugin.SailPlay
{
    /// <summary>
    /// The SailPlay part reaches the host through this context.
    /// </summary>
    public static class PluginContext
    {
        public static IOperationService Operations { get; private set; }

        public static void Initialize()
        {
            Operations = Resto.Front.Api.PluginContext.Operations;
        }
    }
}
