/*
 * Tracks a drag rectangle in screen coordinates. It starts as a zero-size window at the start
 * point. Each mouse move updates the end point and pushes the normalised rectangle to the view's
 * SelectionWindow. CloseDragger clears the window and drops the view, so later moves do nothing.
 */
using System;
using System.Drawing;

namespace GALRERIO.Cad.View.MouseListeners
{
    /// <summary>
    /// A rubber-band window dragged from a start point: the view shows the window between the start
    /// point and the mouse until CloseDragger.
    /// </summary>
    public class WindowSelectListener
    {
        private View3D view;

        public WindowSelectListener(View3D view, Point startPoint)
        {
            this.view = view;
            StartPoint = startPoint;
            EndPoint = startPoint;
        }

        public Point StartPoint { get; }
        public Point EndPoint { get; private set; }

        /// <summary>
        /// Min and max keep the size positive when dragging up or left: start (50,40) and end
        /// (10,90) give left 10, top 40, right 50, bottom 90.
        /// </summary>
        public Rectangle Window => Rectangle.FromLTRB(Math.Min(StartPoint.X, EndPoint.X), Math.Min(StartPoint.Y, EndPoint.Y),
            Math.Max(StartPoint.X, EndPoint.X), Math.Max(StartPoint.Y, EndPoint.Y));

        public void OnViewMouseMove(Point screenPoint)
        {
            if (view == null)
                return;
            EndPoint = screenPoint;
            view.SelectionWindow = Window;
        }

        public void CloseDragger()
        {
            if (view != null)
            {
                view.SelectionWindow = null;
                // Dropping the view makes a second CloseDragger call a no-op.
                view = null;
            }
        }
    }

    public class WindowSelectEventArgs : EventArgs
    {
        public WindowSelectEventArgs(Point startPoint, Point endPoint)
        {
            StartPoint = startPoint;
            EndPoint = endPoint;
        }

        public Point StartPoint { get; }
        public Point EndPoint { get; }
    }
}
