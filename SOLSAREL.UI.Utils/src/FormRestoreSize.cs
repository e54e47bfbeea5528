using System.Drawing;
using System.Windows.Forms;
using SOLSAREL.Config;

namespace SOLSAREL.UI.Utils
{
    /// <summary>
    /// Keeps a form's bounds and window state under an id in the user's settings.
    /// </summary>
    public static class FormRestoreSize
    {
        public class StoredSize
        {
            public Rectangle Bounds;
            public FormWindowState State;
        }

        public static void StoreSize(Form form, string id)
        {
            var bounds = form.WindowState == FormWindowState.Normal ? form.Bounds : form.RestoreBounds;
            ResourceManager.StoreObject(id, new StoredSize { Bounds = bounds, State = form.WindowState });
        }

        /// <summary>
        /// Bounds that lie on no screen any more are not restored.
        /// </summary>
        public static void RestoreSize(Form form, string id)
        {
            if (!(ResourceManager.GetObject(id) is StoredSize stored))
                return;
            if (Screen.FromRectangle(stored.Bounds).WorkingArea.IntersectsWith(stored.Bounds))
                form.Bounds = stored.Bounds;
            if (stored.State != FormWindowState.Minimized)
                form.WindowState = stored.State;
        }
    }
}
