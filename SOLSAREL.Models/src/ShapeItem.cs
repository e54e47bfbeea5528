/*
 * A scene node that holds a shape along with its display transparency, colour and visibility. Each
 * setter ignores assignments equal to the current value. Otherwise it stores the new value and
 * raises a change event named after the property, using the names in `EventTypes`.
 */
using System.Drawing;
using BELTETRA.OCDotNet;
using SOLSAREL.AppFrameWork;

namespace SOLSAREL.Models
{
    public class ShapeItem : JD2Node
    {
        public static class EventTypes
        {
            public const string Transparency = "Transparency";
            public const string Color = "Color";
            public const string Visible = "Visible";
        }

        public OCTopoDS_Shape Shape
        {
            get; protected set;
        }

        private double _transparency = 0.0;
        public double Transparency
        {
            get
            {
                return _transparency;
            }
            set
            {
                // Returning early on an equal value keeps listeners from getting events that
                // change nothing.
                if (value == _transparency)
                    return;

                _transparency = value;
                RaiseChanged(EventTypes.Transparency,false);
            }
        }

        /// <summary>
        /// Starts as `default(Color)`. Equality on `System.Drawing.Color` also compares the name,
        /// so a named colour and the same ARGB built with `FromArgb` count as different and raise
        /// an event.
        /// </summary>
        private System.Drawing.Color _color;

        public System.Drawing.Color Color
        {
            get
            {
                return _color;
            }
            set
            {
                if (value == _color)
                    return;

                _color = value;
                RaiseChanged(EventTypes.Color,false);
            }
        }

        /// <summary>
        /// Items are visible until hidden.
        /// </summary>
        private bool _visible = true;

        public bool Visible
        {
            get { return _visible; }
            set {
                if (value == _visible)
                    return;

                _visible = value;
                RaiseChanged(EventTypes.Visible,false);
            }
        }
    }
}
