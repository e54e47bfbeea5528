/*
 * Builds a ruled solid loft through a sequence of single-edge sections. Every LoftEdge of every
 * LoftEdges group becomes, in order, a one-edge wire, reversed first when requested. The first
 * section edge is then added again as the last section, so the loft closes on itself.
 * result.LoftWires lists the wires in the same order the generator receives them.
 */
using BELTETRA.OCDotNet;
using System;
using System.Collections.Generic;

using GALRERIO.Cad.CCUtils;

namespace GALRERIO.Cad.CoreLib
{
    public class LoftFromEdgesMaker
    {
        public LoftFromEdgesMakerResult Make(LoftEdgesMakerResult loftEdges, bool reversed)
        {
            // Holds the first section edge, after any reversal, so it can be reused as the closing
            // section.
            OCTopoDS_Edge referenceEdge = null;
            LoftFromEdgesMakerResult result = new LoftFromEdgesMakerResult() { LoftWires = new List<OCTopoDS_Wire>() };

            OCBRepOffsetAPI_ThruSections aGenerator = CreateThruSections();


            foreach (LoftEdges loftEdgesOnEdge in loftEdges.Edges)
            {
                foreach (LoftEdge loftEdge in loftEdgesOnEdge.Edges)
                {
                    OCTopoDS_Edge anEdge = loftEdge.Edge;
                    if (reversed)
                    {
                        anEdge = TopoCast.AsEdge(anEdge.Reversed());
                    }

                    if (referenceEdge == null)
                    {
                        referenceEdge = anEdge;
                    }

                    OCTopoDS_Wire loftWire = new OCBRepBuilderAPI_MakeWire(anEdge).Wire();
                    result.LoftWires.Add(loftWire);

                    aGenerator.AddWire(loftWire);
                }
            }


            // With N input edges the generator gets N+1 sections, and the last one is the same as
            // the first.
            OCTopoDS_Wire aDefWire = new OCBRepBuilderAPI_MakeWire(referenceEdge).Wire();

            aGenerator.AddWire(aDefWire);
            result.LoftWires.Add(aDefWire);

            aGenerator.Build();
            if (!aGenerator.IsDone())
            {
                throw new Exception("Failed to build loft");
            }

            result.Loft = aGenerator.Shape();
        return result;
        }

        /// <summary>
        /// Sections are solid and ruled, with a precision of 0.001 and only C0 continuity between
        /// them.
        /// </summary>
        private static OCBRepOffsetAPI_ThruSections CreateThruSections()
        {
            bool aIsSolid = true;
            bool aIsRuled = true;
            OCBRepOffsetAPI_ThruSections aGenerator = new OCBRepOffsetAPI_ThruSections(aIsSolid, aIsRuled, 0.001);


            aGenerator.SetContinuity(OCGeomAbs_Shape.GeomAbs_C0);
            return aGenerator;
        }
    }
}
