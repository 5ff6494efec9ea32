using System;
using System.Reflection;
using Plugin;
using Resto.Front.Api.Attributes;

namespace Example
{
    /// <summary>
    /// Plays the host, which starts a plug-in only where its licence holds the plug-in's module.
    /// This host holds no licence, so it never starts the plug-in.
    /// </summary>
    internal static class Program
    {
        private static void Main()
        {
            var moduleId = typeof(EntryPoint).GetCustomAttribute<PluginLicenseModuleIdAttribute>().ModuleId;
            Console.WriteLine($"Module {moduleId} is not licensed: {typeof(EntryPoint).FullName} is not started.");
        }
    }
}
