using System.Windows.Forms;

namespace VelviZa
{
    public static class FormExtensions
    {
        /// <summary>
        /// Brings the window in front of the others and gives it the focus.
        /// </summary>
        public static void SetForeground(this Form form)
        {
            form.BringToFront();
            form.Activate();
        }
    }
}
