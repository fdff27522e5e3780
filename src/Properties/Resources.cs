namespace AlreBex.Properties
{
    using System.Drawing;

    internal static class Resources
    {
        // The image shown for a search result until its preview is ready.
        internal static Bitmap defimg
        {
            get { return new Bitmap(typeof(Resources).Assembly.GetManifestResourceStream("AlreBex.Properties.defimg.png")); }
        }
    }
}
