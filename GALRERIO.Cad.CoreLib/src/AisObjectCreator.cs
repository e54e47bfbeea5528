/*
 * Stores the display settings (color, transparency, point, line and material aspects,
 * selectability, selection mode and display mode) that a subclass reads when it builds OpenCASCADE
 * interactive objects in CreateAISObjects. The base class itself only keeps these values, exposing
 * each through a virtual property that a subclass may override.
 */
using System.Drawing;
using BELTETRA.OCDotNet;
using GALRERIO.Cad.CCUtils;

namespace GALRERIO.Cad.CoreLib
{
    public abstract class AisObjectCreator
    {
        protected Color _color;
        protected double _transparency;
        protected OCPrs3d_PointAspect _pointAspect;
        protected bool _selectable = false;
        protected OCGraphic3d_MaterialAspect _materialAspect = null;
        protected bool _interactiveObjectsChanged;
        protected OCPrs3d_LineAspect _lineAspect;

        /// <summary>
        /// Defaults to black with transparency 0.
        /// </summary>
        public AisObjectCreator()
            : this(Color.Black, //black
                0, true)
        {
        }

        public AisObjectCreator(Color color, double transparency, bool visible)
        {
            SelectionMode = 0;
            _color = color;
            _transparency = transparency;
            _lineAspect = null;
            // The point marker takes the constructor's color and size 3. Setting Color later
            // changes only _color, so the marker keeps the original color unless PointAspect is
            // replaced.
            _pointAspect = new OCPrs3d_PointAspect(
                OCAspect_TypeOfMarker.Aspect_TOM_POINT,
                OCColors.GetOCCColor(_color),
                3);
        }

        public virtual Color Color
        {
            get
            {
                return _color;
            }
            set
            {
                // Assigning an equal color returns early. Neither path raises any notification.
                if (this._color == value)
                {
                    return;
                }
                _color = value;
            }
        }

        public virtual double Transparency
        {
            get
            {
                return _transparency;
            }
            set
            {
                _transparency = value;
            }
        }

        public virtual bool Selectable
        {
            get { return _selectable; }
            set { _selectable = value; }
        }

        public int SelectionMode {get;set;}

        public virtual OCGraphic3d_MaterialAspect MaterialAspect
        {
            get { return _materialAspect; }
            set { _materialAspect = value; }
        }
        protected int _displayMode = 1; //AIS_Shaded
        public virtual int DisplayMode
        {
            get
            {
                return _displayMode;
            }
            set
            {
                _displayMode = value;
            }
        }

        public virtual OCPrs3d_PointAspect PointAspect
        {
            get { return _pointAspect; }
            set { _pointAspect = value; }
        }

        public virtual OCPrs3d_LineAspect LineAspect
        {
            get
            {
                return _lineAspect;
            }
            set
            {
                _lineAspect = value;
            }
        }

        /// <summary>
        /// Subclasses return the interactive objects for the stored settings; the array lets one
        /// creator produce several objects.
        /// </summary>
        public abstract OCAIS_InteractiveObject[] CreateAISObjects();
    }
}
