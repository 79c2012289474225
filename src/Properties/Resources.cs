using System.Drawing;
using System.IO;

namespace parietal.Properties
{
    /// <summary>
    /// The add-in's pictures, embedded beside this file; the art is a blank placeholder.
    /// </summary>
    internal static class Resources
    {
        static Stream Art(string name) => typeof(Resources).Assembly.GetManifestResourceStream("parietal.Properties." + name);

        internal static Icon pn_icon_symmetric => new Icon(Art("pn_icon_symmetric.ico"));

        internal static Bitmap excel_button_icon => new Bitmap(Art("excel_button_icon.png"));
    }
}
