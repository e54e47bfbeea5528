/*
 * Builds the on-screen pieces that mark the angle at vertex org between the rays toward P1 and P2:
 * a dimension object and a translucent ring-sector face that fills the angle. The constructor
 * stores the points and plane, sets green and 0.7 transparency as defaults, then builds both
 * pieces, and CreateAISObjects hands out whichever pieces exist. Each builder leaves its field
 * null when any two of the three points coincide or the rays point the same way, so a degenerate
 * angle gives an empty array. The plane is read only when the rays are opposite, to pick the
 * normal of a straight angle.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BELTETRA.OCDotNet;
using GALRERIO.Cad.CCUtils;

namespace GALRERIO.Cad.CoreLib
{
    public class AngleDimension : AisObjectCreator
    {
        /// <summary>
        /// Dimension object set by CreateDimension; stays null for a degenerate angle.
        /// </summary>
        OCAIS_AngleDimension aix;
        
        OCgp_Pnt org;
        public OCgp_Pnt P1 { get; private set; }
        public OCgp_Pnt P2 { get; private set; }
        OCgp_Ax3 plane;

        /// <summary>
        /// Face filling the angle, set by CreateFace; stays null for a degenerate angle.
        /// </summary>
        OCTopoDS_Face face = null;
        public AngleDimension(OCgp_Pnt org, OCgp_Pnt p1, OCgp_Pnt p2, OCgp_Ax3 plane)
        {
            P1 = p1;
            this.org = org;
            P2 = p2;
            this.plane = plane;
            this.Color = System.Drawing.Color.Green;
            this.Transparency = 0.7;
            // Both builders read org, P1, P2 and plane, so every field must be assigned before
            // these calls.
            this.CreateDimension();
            CreateFace();
        }

        /// <summary>
        /// Returns true only when the vertex and both end points each match under
        /// OCUtils.EqualPoint, checked vertex first.
        /// </summary>
        public bool IsEqual(OCgp_Pnt org, OCgp_Pnt p1, OCgp_Pnt p2)
        {
            if (!OCUtils.EqualPoint(this.org,org)) return false;
            if (!OCUtils.EqualPoint(this.P1, p1)) return false;
            if (!OCUtils.EqualPoint(this.P2, p2)) return false;
            return true ;
        }

        void CreateFace()
        {
            face = null;
            if (OCUtils.EqualPoint(P1, P2))
            {
                return;
            }
            if (OCUtils.EqualPoint(org, P1))
            {
                return;
            }
            if (OCUtils.EqualPoint(org, P2))
            {
                return;
            }

            OCgp_Dir d1 = OCUtils.GetDir(org,P1);
            OCgp_Dir d2 = OCUtils.GetDir(org, P2);

            // Rays within 0.01 of the same direction make a zero angle, so no face is built.
            if (d1.IsEqual(d2, 0.01))
            {
                return;
            }

            OCgp_Dir dcross;

            // For opposite rays the cross product has no length and cannot become a direction, so
            // the plane normal is used as the arc axis instead.
            if (d1.IsOpposite(d2, 0.01))
            {
                dcross = plane.Direction();
            }
            else
            {
                dcross = d1.Crossed(d2);
                double angle = d2.Angle(d1);
            }

            // Both radii come from the distance to P2, even when P1 is farther: with |org P2| = 50
            // the sector runs from radius 10 to radius 40.
            double org_p2 = org.Distance(P2);
            double factor1 = org_p2*0.2;
            double factor2 = org_p2 * 0.8;
            OCgp_Pnt p1 = OCUtils.MovePoint(org, d1, factor1);
            OCgp_Pnt p2 = OCUtils.MovePoint(org, d1, factor2);
            OCgp_Pnt p3 = OCUtils.MovePoint(org, d2, factor1);
            OCgp_Pnt p4 = OCUtils.MovePoint(org, d2, factor2);

            // The loop goes outward along the first ray, along the outer arc to the second ray,
            // inward along that ray, then along the inner arc back to the start, so it closes.
            OCBRepBuilderAPI_MakeWire mkwire = new OCBRepBuilderAPI_MakeWire();
            OCBRepBuilderAPI_MakeEdge edgeattach = new OCBRepBuilderAPI_MakeEdge(p1, p2);
            mkwire.Add(edgeattach.Edge());

            // With the axis d1 × d2, the arc from the first ray to the second runs the short way
            // round; for opposite rays the plane normal decides which half is filled.
            OCgp_Circ cic = new OCgp_Circ(new OCgp_Ax2(org, dcross), factor2);
            edgeattach = new OCBRepBuilderAPI_MakeEdge(cic, p2, p4);
            mkwire.Add(edgeattach.Edge());

            edgeattach = new OCBRepBuilderAPI_MakeEdge(p4, p3);
            mkwire.Add(edgeattach.Edge());

            cic = new OCgp_Circ(new OCgp_Ax2(org, dcross), factor1);
            edgeattach = new OCBRepBuilderAPI_MakeEdge(cic, p1, p3);
            mkwire.Add(edgeattach.Edge());

            mkwire.Wire();

            // The second argument asks for a planar face bounded by the closed wire.
            OCBRepBuilderAPI_MakeFace fcmaker = new OCBRepBuilderAPI_MakeFace(mkwire.Wire(), true);
            face = fcmaker.Face();

        }

        /// <summary>
        /// Places both witness points at the larger of the two distances so they lie on one circle;
        /// for org at the origin, P1 at (10,0,0) and P2 at (0,5,0), dim is 10, the second point
        /// moves to (0,10,0) and the angle is π/2.
        /// </summary>
        private void CreateDimension()
        {
            this.aix = null;

            if (OCUtils.EqualPoint(P1, P2))
            {
                return;
            }

            if (OCUtils.EqualPoint(org,P1))
            {
                return;
            }

            if (OCUtils.EqualPoint(org, P2))
            {
                return; 
            }

            OCgp_Dir d1 = OCUtils.GetDir(org, P1);
            OCgp_Dir d2 = OCUtils.GetDir(org, P2);

            if (d1.IsEqual(d2, 0.01))
            {
               return;
            }

            OCgp_Dir dcross;
            double angle = 0;

            OCgp_Dir dtextplane=null;

            // A straight angle cannot be measured from the rays' cross product, so it is set to π
            // with the plane giving the normal and the text direction.
            if (d1.IsOpposite(d2, 0.01))
            {
                dcross = plane.Direction();
                angle = Math.PI;
                dtextplane = plane.YDirection();
            }
            else
            {
                dcross = d1.Crossed(d2);
                angle = d1.Angle(d2);
                dtextplane = new OCgp_Dir(d1.XYZ().Added(d2.XYZ()));
            }

            double d1_d = org.Distance(P1);
            double d2_d = org.Distance(P2);
            
            double dim = d1_d > d2_d ? d1_d : d2_d;
            OCgp_Pnt p1 = OCUtils.MovePoint(org, d1, dim);
            OCgp_Pnt p2 = OCUtils.MovePoint(org, d2, dim);

            OCAIS_AngleDimension aix = null;
            var ptext = OCUtils.MovePoint(org, dtextplane, dim);

            OCBRepBuilderAPI_MakeEdge emk1 = new OCBRepBuilderAPI_MakeEdge(p1, org);
            OCTopoDS_Edge e1 = emk1.Edge();

            OCBRepBuilderAPI_MakeEdge emk2 = new OCBRepBuilderAPI_MakeEdge(p2, org);
            OCTopoDS_Edge e2 = emk2.Edge();
            // The vertex is the middle argument; the two outer points are the ones moved to equal
            // distance.
            aix = new OCAIS_AngleDimension(p1, org, p2);

            OCGeom_Plane cp = new OCGeom_Plane(org, dcross);
            double dangle = angle*180 / Math.PI;
           
            OCPrs3d_TextAspect aspect = new OCPrs3d_TextAspect();
            aspect.SetColor(OCQuantity_NameOfColor.Quantity_NOC_BLACK);
            aix.Attributes().SetTextAspect(aspect);
            
            aix.SetColor(OCQuantity_NameOfColor.Quantity_NOC_BLACK);
            this.aix = aix;
        }

        /// <summary>
        /// Adds the face first and the dimension second; each call makes a new shape object for the
        /// face but returns the same dimension object, with selection mode 0 when Selectable and -1
        /// otherwise.
        /// </summary>
        public override OCAIS_InteractiveObject[] CreateAISObjects()
        {
            List<OCAIS_InteractiveObject> lst = new List<OCAIS_InteractiveObject>();

            if (face != null)
            {
                OCAIS_Shape aisface = new OCAIS_Shape(face);
                aisface.SetColor(OCColors.GetOCCColor(this.Color));
                aisface.SetTransparency(Transparency);
                lst.Add(aisface);
            }

            if (aix != null)
            {
                aix.SetSelectionMode(this.Selectable ? 0 : -1);
                lst.Add(aix);
            }

            return lst.ToArray();
        }
    }
}
