/*
 * Gives lazy access to the embedded resources named AutoUpdater.Properties.Resources. The
 * ResourceManager is created the first time it is asked for, and the Http1 bitmap is read through
 * it on every get.
 */
namespace AutoUpdater.Properties
{
    /// <summary>
    /// The dialog's picture (Resources.resx).
    /// </summary>
    internal class Resources
    {
        private static global::System.Resources.ResourceManager resourceMan;

        internal static global::System.Resources.ResourceManager ResourceManager
        {
            get
            {
                if (resourceMan == null)
                {
                    resourceMan = new global::System.Resources.ResourceManager("AutoUpdater.Properties.Resources", typeof(Resources).Assembly);
                }
                return resourceMan;
            }
        }

        internal static System.Drawing.Bitmap Http1
        {
            // Each get asks the manager again, and a missing Http1 entry gives null.
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("Http1"); }
        }
    }
}
