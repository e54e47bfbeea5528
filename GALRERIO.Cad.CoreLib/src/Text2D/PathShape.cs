/*
 * Turns a GDI+ GraphicsPath into OpenCASCADE faces. The constructor splits the path points into
 * closed SubShape outlines, starting a new one at each figure start. Containment tests between
 * outlines then sort them into outer outlines and outlines lying inside another. CombinedShape
 * fuses the outer faces and cuts every contained outline from the result, so inner outlines become
 * openings. SubShapes stays null until a first outline is added.
 */
namespace GALRERIO.Cad.CoreLib.Text2D
{
    using BELTETRA.OCDotNet;
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Drawing.Drawing2D;

    public class PathShape
    {
        public PathShape(GraphicsPath path)
        {
            this.SubShapes = null;
            SubShape shape = null;
            for (int i = 0; i < path.PointCount; i++)
            {
                // Type byte 0 is PathPointType.Start, the first point of a new figure; the outline
                // collected so far is closed and stored before a new one begins.
                if ((path.PathTypes[i] == 0) && (shape != null))
                {
                    shape.CloseShape();
                    this.AddShape(shape);
                    shape = null;
                }
                if (shape == null)
                {
                    shape = new SubShape();
                }
                // Only point positions are used, and the curve flags in the type bytes are
                // ignored, so Bezier control points become vertices of straight edges.
                shape.AddPoint(path.PathPoints[i]);
            }
            // Closes and stores the last figure; an empty path leaves SubShapes null.
            if (shape != null)
            {
                shape.CloseShape();
                this.AddShape(shape);
            }
        }

        public void AddShape(SubShape shape)
        {
            if (this.SubShapes == null)
            {
                this.SubShapes = new List<SubShape>();
            }
            this.SubShapes.Add(shape);
        }

        /// <summary>
        /// Only outlines that lie inside some other outline are candidates, and of those the ones
        /// inside container are kept; container itself is excluded.
        /// </summary>
        public List<SubShape> GetShapesContainedBy(SubShape container)
        {
            List<SubShape> list = new List<SubShape>();
            using (List<SubShape>.Enumerator enumerator = this.ContainedShapes.GetEnumerator())
            {
                while (enumerator.MoveNext())
                {
                    SubShape current = enumerator.Current;
                    if ((current != container) && container.Contains(current))
                    {
                        list.Add(current);
                    }
                }
            }
            return list;
        }

        /// <summary>
        /// Overlap here means the axis-aligned bounding boxes intersect, not that the outlines
        /// cross. SubShapes must be set.
        /// </summary>
        public bool HasOverlappingShape()
        {
            using (List<SubShape>.Enumerator enumerator = this.SubShapes.GetEnumerator())
            {
                while (enumerator.MoveNext())
                {
                    if (this.HasOverlappingShape(enumerator.Current))
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Returns null for a path with no outlines. For an outer ring with one inner ring, the
        /// outer face starts the result and the inner face is cut from it.
        /// </summary>
        public OCTopoDS_Shape CombinedShape()
        {
            if (!this.HasSubShapes())
            {
                return null;
            }
            OCTopoDS_Shape left = null;
            // Outer outlines are fused first, so every cut below applies to the combined area.
            foreach (SubShape shape2 in this.NonContainedShapes)
            {
                if (left != null)
                {
                    left = new OCBRepAlgoAPI_Fuse(left, shape2.CreateFace()).Shape();
                }
                else
                {
                    left = shape2.CreateFace();
                }
            }
            // An outline lying inside a hole is itself contained, so it is cut too rather than
            // added back.
            foreach (SubShape shape3 in this.ContainedShapes)
            {
                if (left != null)
                {
                    left = new OCBRepAlgoAPI_Cut(left, shape3.CreateFace()).Shape();
                }
                else
                {
                    left = shape3.CreateFace();
                }
            }
            return left;
        }

        public bool HasSubShapes() => 
            ((this.SubShapes != null) && (this.SubShapes.Count > 0));

        /// <summary>
        /// Compares shape with every other outline by reference, so an outline never counts as
        /// overlapping itself.
        /// </summary>
        private bool HasOverlappingShape(SubShape shape)
        {
            using (List<SubShape>.Enumerator enumerator = this.SubShapes.GetEnumerator())
            {
                while (enumerator.MoveNext())
                {
                    SubShape current = enumerator.Current;
                    if ((current != shape) && current.Overlaps(shape))
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// An outline counts as contained when any other outline holds all of its points. Because
        /// the list properties call this for every outline, their cost grows with the square of the
        /// outline count.
        /// </summary>
        private bool IsContained(SubShape shape)
        {
            using (List<SubShape>.Enumerator enumerator = this.SubShapes.GetEnumerator())
            {
                while (enumerator.MoveNext())
                {
                    SubShape current = enumerator.Current;
                    if ((current != shape) && current.Contains(shape))
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        private OCTopoDS_Shape CutShapes() => 
            CutShapes(this.SubShapes);

        private static OCTopoDS_Shape CutShapes(IEnumerable<SubShape> subShapes)
        {
            OCTopoDS_Shape shape = null;
            foreach (SubShape shape2 in subShapes)
            {
                if (shape == null)
                {
                    shape = shape2.CreateFace();
                    continue;
                }
                shape = new OCBRepAlgoAPI_Cut(shape, shape2.CreateFace()).Shape();
            }
            return shape;
        }

        private OCTopoDS_Shape FusedShapes(IEnumerable<SubShape> subShapes)
        {
            OCTopoDS_Shape shape = null;
            foreach (SubShape shape2 in subShapes)
            {
                if (shape == null)
                {
                    shape = shape2.CreateFace();
                    continue;
                }
                shape = new OCBRepAlgoAPI_Fuse(shape, shape2.CreateFace()).Shape();
            }
            return shape;
        }

        public List<SubShape> SubShapes { get; private set; }

        /// <summary>
        /// Recomputed on every read. ContainedShapes and NonContainedShapes together split
        /// SubShapes into two parts with no overlap.
        /// </summary>
        public List<SubShape> ContainedShapes
        {
            get
            {
                List<SubShape> list = new List<SubShape>();
                using (List<SubShape>.Enumerator enumerator = this.SubShapes.GetEnumerator())
                {
                    while (enumerator.MoveNext())
                    {
                        SubShape current = enumerator.Current;
                        if (this.IsContained(current))
                        {
                            list.Add(current);
                        }
                    }
                }
                return list;
            }
        }

        public List<SubShape> NonContainedShapes
        {
            get
            {
                List<SubShape> list = new List<SubShape>();
                using (List<SubShape>.Enumerator enumerator = this.SubShapes.GetEnumerator())
                {
                    while (enumerator.MoveNext())
                    {
                        SubShape current = enumerator.Current;
                        if (!this.IsContained(current))
                        {
                            list.Add(current);
                        }
                    }
                }
                return list;
            }
        }

        /// <summary>
        /// Union of all outline bounds in the Y-negated coordinates SubShape uses, or
        /// RectangleF.Empty when there are no outlines.
        /// </summary>
        public RectangleF Bounds
        {
            get
            {
                if (this.HasSubShapes())
                {
                    RectangleF empty = RectangleF.Empty;
                    using (List<SubShape>.Enumerator enumerator = this.SubShapes.GetEnumerator())
                    {
                        while (enumerator.MoveNext())
                        {
                            SubShape current = enumerator.Current;
                            // The first outline's bounds start the union; Empty marks that nothing
                            // has been added yet.
                            if (empty == RectangleF.Empty)
                            {
                                empty = current.Bounds;
                                continue;
                            }
                            empty = RectangleF.Union(empty, current.Bounds);
                        }
                    }
                    return empty;
                }
                return RectangleF.Empty;
            }
        }
    }
}
