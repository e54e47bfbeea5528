/*
 * Computes the section edges where two shapes cut each other and records, for every such edge, its
 * ancestor face on each input. Make configures and runs the section, collects the edges of the
 * result, and fills a dictionary from edge to ParentFaces. A build failure, or an edge lacking a
 * face on either shape, raises an exception.
 */
using GALRERIO.Cad.CCUtils;
using BELTETRA.OCDotNet;
using System;
using System.Collections.Generic;

namespace GALRERIO.Cad.CoreLib
{
    public class ParentFaces
    {
        public OCTopoDS_Face FaceOnShape1;
        public OCTopoDS_Face FaceOnShape2;
    }

    public class InterSectionsResult
    {
        public OCTopoDS_Shape Shape1;
        public OCTopoDS_Shape Shape2;
        public List<OCTopoDS_Edge> Edges;
        public Dictionary<OCTopoDS_Edge, ParentFaces> Parents;
    }

    public class InterSections
    {
        public InterSectionsResult Make(OCTopoDS_Shape s1, OCTopoDS_Shape s2)
        {
            InterSectionsResult r = new InterSectionsResult()
            {
                Edges = new List<OCTopoDS_Edge>(),
                Parents = new Dictionary<OCTopoDS_Edge, ParentFaces>(),
                Shape1 = s1,
                Shape2 = s2
            };


            // The final false defers the computation, so the options below can be set before Build
            // runs.
            OCBRepAlgoAPI_Section section = new OCBRepAlgoAPI_Section(s1, s2, false);

            //if these lines are set intersection edges can not be exported
            section.ComputePCurveOn1(false);
            section.ComputePCurveOn2(false);
            section.Approximation(true);

            section.Build();
            if (!section.IsDone())
            {
                throw new Exception("Failed to make intersections");
            }

            var op = section.Shape();
            r.Edges.AddRange(op.Edges());

            foreach (var e in r.Edges)
            {
                ParentFaces parentFaces = new ParentFaces()
                {
                    FaceOnShape1 = new OCTopoDS_Face(),
                    FaceOnShape2 = new OCTopoDS_Face()
                };

                // Each call fills the empty face handed to it and reports whether an ancestor face
                // exists.
                bool has12 = section.HasAncestorFaceOn1(e, parentFaces.FaceOnShape1);
                bool has22 = section.HasAncestorFaceOn2(e, parentFaces.FaceOnShape2);

                if (!has12 || !has22)
                {
                    throw new Exception("Expect each edge has 2 parent faces");
                }

                // Dictionary.Add throws if an equal edge key is already present.
                r.Parents.Add(e, parentFaces);
            }

            return r;
        }
    }
}
