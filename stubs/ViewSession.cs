// Plain stand-in for the maker's view-session library, which no registry serves: it lets the
// plug-in start and stop, and does nothing else.
namespace Awesome.Iiko.ViewSession
{
    public static class ViewSession
    {
        public static void Initialize()
        {
        }

        public static void Shutdown()
        {
        }
    }
}
