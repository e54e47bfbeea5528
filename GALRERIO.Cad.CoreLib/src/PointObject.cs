/*
 * Wraps an optional 3D point as a displayable object: CreateAISObjects turns it into a vertex
 * shape that carries the inherited point aspect and selectability, or yields nothing when no point
 * is set.
 */
using BELTETRA.OCDotNet;
using System.Drawing;

namespace GALRERIO.Cad.CoreLib
{
    public class PointObject : AisObjectCreator
    {
        public PointObject() : this(null)
        {
        }
        public PointObject(OCgp_Pnt p)
            :base()
        {
            Point = p;
        }
        public PointObject(OCgp_Pnt p, Color color, double transparency, bool visible)
             : base( color, transparency, visible)
        {
            Point = p;
        }
        public OCgp_Pnt Point
        {
            get;
            set;
        }

        /// <summary>
        /// Returns one AIS_Shape built from a BRep vertex at Point, or an empty array when Point is
        /// null.
        /// </summary>
        public override OCAIS_InteractiveObject[] CreateAISObjects()
        {
            OCAIS_InteractiveObject[]  objs;
            if (Point != null)
            {
                var v = new OCBRepBuilderAPI_MakeVertex(this.Point).Vertex();
                OCAIS_Shape vs = new OCAIS_Shape(v);
                if(this.PointAspect != null)
                {
                    vs.Attributes().SetPointAspect(this.PointAspect);
                }

                // Selection mode 0 is used when Selectable is true, otherwise -1 is passed.
                vs.SetSelectionMode(Selectable ? 0 : -1);
                objs = new OCAIS_Shape[] { vs };
            }
            else
            {
                objs = new OCAIS_Shape[0];
            }
            return objs;
        }
    }
}
