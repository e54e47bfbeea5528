// Blank placeholders for the missing .resx resources of the forms in this part: images, the icon
// and the images of the image lists.
using System;
using System.ComponentModel;
using System.Drawing;
using System.Linq;

namespace VelviZa.Properties
{
    internal class Resources : ComponentResourceManager
    {
        public Resources(Type form) : base(form)
        {
        }

        /// <summary>
        /// A blank icon for the form's icon, a blank image for any other name.
        /// </summary>
        public override object GetObject(string name)
        {
            if (name.EndsWith("Icon"))
                return Icon.FromHandle(new Bitmap(16, 16).GetHicon());
            return new Bitmap(16, 16);
        }

        /// <summary>
        /// Images for an image list whose stream is missing, as many as its indices.
        /// </summary>
        public static Image[] BlankImages(int count)
        {
            return Enumerable.Range(0, count).Select(i => (Image)new Bitmap(16, 16)).ToArray();
        }
    }
}
