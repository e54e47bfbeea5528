/*
 * Root of the frame model. It holds FEItem children plus cut infos, grid data and a work plane,
 * and keeps shared state in step as children change. Adding or removing a child reruns point
 * naming over all tubes inside a BeginUpdate/EndUpdate pair, and the end of an update renumbers
 * frames. It also looks up children by shape, shape type, vertex position or points ID, builds a
 * combined bounding box, and loads and stores its extra members.
 */
using BELTETRA.OCDotNet;
using WindMill.Archive;
using GALRERIO.Cad.CCUtils;
using GALRERIO.Cad.DxfLib;
using SOLSAREL.AppFrameWork;
using SOLSAREL.ModelBase;
using System;
using System.Collections.Generic;
using System.Linq;

namespace SOLSAREL.Models
{
    public class FEDocument : JD2ModelSameChildType<FEItem>
    {
        public WorkPlane WorkPlane = new WorkPlane();

        /// <summary>
        /// Transparency handed to each child as it is added.
        /// </summary>
        double transparency = 0.8;
        public FEDocument()
        {
            this.Name = "Frame";
        }

        public FECutInfos CutInfos { get; set; } = new FECutInfos();

        public FEGridDataList GridDataList { get; set; } = new FEGridDataList();

        /// <summary>
        /// A changed value is pushed to every current child; setting the same value does nothing.
        /// </summary>
        public double Transparency
        {
            get
            {
                return this.transparency;
            }

            set
            {
                if (value != this.transparency)
                {
                    this.transparency = value;
                    foreach (FEItem fm in Children)
                    {
                        fm.Transparency = this.transparency;
                    }
                }
            }
        }
        /// <summary>
        /// The removed item is no longer a child here, so renaming covers only the remaining tubes.
        /// </summary>
        protected override void OnAfterChildRemoved(JD2Node item)
        {
            this.UpdateShared(null);
            base.OnAfterChildRemoved(item);
        }
        /// <summary>
        /// Runs before the item becomes a child, so UpdateShared has to add it to the tube list
        /// itself.
        /// </summary>
        protected override void OnBeforeChildAdd(JD2Node item)
        {
            (item as FEItem).Transparency = this.Transparency;
            this.UpdateShared(item);
            base.OnBeforeChildAdd(item);
        }
        /// <summary>
        /// Collects all FETubeBase items plus the incoming tube when it is not already among them,
        /// then renames their points in one update.
        /// </summary>
        void UpdateShared(JD2Node item)
        {
            this.BeginUpdate();
            List<FETubeBase> et = this.ItemsOfType<FETubeBase>().ToList();
            FETubeBase t = item as FETubeBase;
            if (t != null && !et.Contains(t))
            {
                et.Add(t);
            }

            UpdatePointNames.Update(et);
            this.EndUpdate();
        }

        protected override void OnEndEndUpdate()
        {
            this.UpdateFrameNames();
            base.OnEndEndUpdate();
        }
        /// <summary>
        /// Numbers frames S1, S2 and so on in ItemsOfType order, then lets each frame rename its
        /// own contents. Every frame gets its number before any UpdateNames runs.
        /// </summary>
        public void UpdateFrameNames()
        {
            int n = 0;
            foreach (FEFrame f in this.ItemsOfType<FEFrame>())
            {
                f.Name = "S" + (++n).ToString();
            }

            foreach (FEFrame f in this.ItemsOfType<FEFrame>())
            {
                f.UpdateNames();
            }
        }

        public bool ContainsEdges()
        {
            foreach (FEItem child in Children)
            {
                if (child.IsEdge())
                {
                    return true;
                }
            }

            return false;
        }
        /// <summary>
        /// Grows the box over every child that has a shape; with no such child the box is returned
        /// as constructed.
        /// </summary>
        public OCBnd_Box GetBoundingBox()
        {
            OCBnd_Box result = new OCBnd_Box();
            foreach (FEItem child in Children)
            {
                if (child.Shape != null)
                {
                    OCBRepBndLib.Add(child.Shape, result, true);
                }

            }
            return result;
        }

        public bool ContainsBendedTubes()
        {
            return this.ContainsType<FEBendedTube>();
        }

        public bool ContainsTubeParts()
        {
            return this.ContainsType<FETubePart>();
        }
        public FEItem LookupByShape(OCTopoDS_Shape shape)
        {
            if (shape == null)
            {
                return null;
            }

            foreach (FEItem child in Children)
            {
                // Matches by shape identity; a child with a null shape is skipped.
                if (child.Shape != null && child.Shape.IsEqual(shape))
                {
                    return child;
                }
            }

            return null;
        }

        public IEnumerable<FEFrame> Frames()
        {
            return ItemsOfType<FEFrame>();
        }

        /// <summary>
        /// Like LookupByShape, but the match must also be of type T; an equal shape of another type
        /// is passed over.
        /// </summary>
        public T LookupByShape<T>(OCTopoDS_Shape shape) where T : FEItem
        {
            if (shape == null)
            {
                return null;
            }

            foreach (FEItem child in Children)
            {
                if (child.Shape != null && child.Shape.IsEqual(shape) && child is T)
                {
                    return child as T;
                }
            }

            return null;
        }

        public bool ContainsPoint(OCgp_Pnt p)
        {
            // Uses a default tolerance of 0.001 in model units.
            return this.ContainsPoint(p, 0.001);
        }

        public bool ContainsPoint(OCgp_Pnt p, double tolerance)
        {
            return this.GetPoint(p, tolerance) != null;
        }

        /// <summary>
        /// Returns the first vertex child within tolerance of p, or null.
        /// </summary>
        public FEItem GetPoint(OCgp_Pnt p, double tolerance)
        {
            foreach (FEItem child in Children)
            {
                if (child.IsVertex() && child.AsVertex().ToPoint().IsEqual(p, tolerance))
                {
                    return child;
                }
            }

            return null;
        }

        /// <summary>
        /// Lazily yields each child once per matching entry in shapeTypes, so a repeated type
        /// yields the same child twice; children with no shape are skipped.
        /// </summary>
        public IEnumerable<FEItem> LookupByShapeType(params OCTopAbs_ShapeEnum[] shapeTypes)
        {
            foreach (FEItem child in Children)
            {
                OCTopoDS_Shape sh = child.Shape;
                foreach (OCTopAbs_ShapeEnum shapeType in shapeTypes)
                {
                    if (sh != null && sh.ShapeType() == shapeType)
                    {
                        yield return child;
                    }
                }
            }
        }

        /// <summary>
        /// A frame matches when either its point set ID or the ID of any point in that set equals
        /// pointsId; the first matching frame wins.
        /// </summary>
        public FEFrame LookupFrameByPointsId(string pointsId)
        {
            foreach (FEFrame f in this.ItemsOfType<FEFrame>())
            {
                if (f.XyzPoints.ID == pointsId)
                {
                    return f;
                }

                if (f.XyzPoints.PointList.ContainsById(pointsId))
                {
                    return f;
                }
            }
            return null;
        }
        /// <summary>
        /// Missing subfolders leave CutInfos and GridDataList as they were; frame names are rebuilt
        /// after loading.
        /// </summary>
        public override void LoadFromArchive(IFolder folder, ISerializeContext context)
        {
            base.LoadFromArchive(folder, context);
            if (folder.FolderExist("CutInfos"))
            {
                this.CutInfos = MemberSerialize.LoadFromSubfolder<FECutInfos>(folder, context, "CutInfos");
            }

            if (folder.FolderExist("GridDataList"))
            {
                this.GridDataList = MemberSerialize.LoadFromSubfolder<FEGridDataList>(folder, context, "GridDataList");
            }

            this.UpdateFrameNames();
        }

        public override void StoreToArchive(IFolder folder, ISerializeContext context)
        {
            base.StoreToArchive(folder, context);
            MemberSerialize.StoreToSubfolder(folder, this.CutInfos, context, "CutInfos");
            MemberSerialize.StoreToSubfolder(folder, this.GridDataList, context, "GridDataList");
        }

        /// <summary>
        /// Yields at most one point per frame: whatever FindPoint returns for that frame, if not
        /// null.
        /// </summary>
        public IEnumerable<FEXYZPoint> GetXYZPoints(OCgp_Pnt point)
        {
            foreach (FEFrame f in this.ItemsOfType<FEFrame>())
            {
                FEXYZPoint p = f.XyzPoints.FindPoint(point);
                if (p != null)
                {
                    yield return p;
                }
            }
        }

        /// <summary>
        /// Returns the first node FirstMatchDeep finds that is an XYZ point other than p, has a
        /// different ID, is not a slave and sits at p's position; returns null when there is none.
        /// </summary>
        public FEXYZPoint FindMasterCandidate(FEXYZPoint p)
        {
            return this.FirstMatchDeep(
                (node) =>
                {
                    FEXYZPoint nnF = node as FEXYZPoint;
                    return (nnF != null
                           && nnF != p
                           && !nnF.MatchID(p.ID)
                           && !nnF.IsSlave()
                           && nnF.EqualPoint(p));
                }
                ) as FEXYZPoint;
        }
    }
}
