/*
 * Holds one IApplication in a static field that any code can read or replace.
 */
namespace Dorladex.Hosting
{
    public static class ApplicationHost
    {
        private static IApplication application;

        public static IApplication Application
        {
            get { return application; }
            set { application = value; }
        }
    }
}
