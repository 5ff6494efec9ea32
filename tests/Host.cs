/*
 * A fake host for the tests. Its constructor writes it into the static PluginContext, so each new
 * Host replaces the one before. Each log, popup, button or release call appends one text line to
 * Lines. Fields set before the plug-in starts steer the failures: TerminalError, Empty and
 * ReleaseError.
 */
using System;
using System.Collections.Generic;
using Resto.Front.Api;

namespace Plugin.Tests
{
    /// <summary>
    /// Plays the host: sets itself into the host's context, records what the plug-in writes to the
    /// host log, the buttons it adds and releases, and the popups it shows.
    /// </summary>
    internal sealed class Host : ILog, IOperationService, ITerminal, ITerminalsGroup, IRestaurant, IViewManager, IDisposable
    {
        public readonly List<string> Lines = new List<string>();
        public Action<IViewManager> Click;
        public Exception TerminalError;
        public Exception ReleaseError;
        public bool Empty;

        public Host()
        {
            PluginContext.Log = this;
            PluginContext.Operations = this;
        }

        public Guid Id { get; } = Guid.NewGuid();
        public Guid DepartmentId => Id;
        public string Name => "Name";
        public string DepartmentCode => "Code";
        public string CompanyName => "Company";

        public void Info(string message) => Lines.Add("Info " + message);
        public void Warn(string message) => Lines.Add("Warn " + message);
        public void Error(string message) => Lines.Add("Error " + message);
        public void Error(string message, Exception exception) => Lines.Add($"Error {message} ({exception.Message})");
        public void ShowOkPopup(string title, string message) => Lines.Add($"Popup {title}: {message}");

        /// <summary>
        /// TerminalError wins over Empty. Otherwise, Empty gives null here just as the other two
        /// lookups do.
        /// </summary>
        public ITerminal GetHostTerminal() => TerminalError != null ? throw TerminalError : Empty ? null : this;
        public ITerminalsGroup GetHostTerminalsGroup() => Empty ? null : this;
        public IRestaurant GetHostRestaurant() => Empty ? null : this;

        public IDisposable AddButtonToPluginsMenu(string caption, Action<IViewManager> callback)
        {
            Lines.Add("Button " + caption);
            Click = callback;
            // The button handle is the host itself, so releasing the button runs Dispose below.
            return this;
        }

        public void Dispose()
        {
            // "Released" is written before any throw, so a test sees the attempt even when the
            // release fails.
            Lines.Add("Released");
            if (ReleaseError != null)
            {
                throw ReleaseError;
            }
        }
    }
}
