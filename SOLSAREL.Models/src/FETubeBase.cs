/*
 * Provides the shared base for tube items: it keeps a list of marker values, a set of cut-part
 * records and a child FEXYZPoints item built on demand. ApplyCutParts subtracts each recorded cut
 * shape from the descendant parts named by that record's paths, then refreshes the tube's shape.
 * Subclasses supply the polyline points, the profile and the center wire. The base versions return
 * null or throw. Archive load rebuilds the XYZ child, the cut records and the markers, and store
 * writes the markers and cut records next to the base item data.
 */
using BELTETRA.OCDotNet;
using GALRERIO.Cad.CoreLib;
using SOLSAREL.AppFrameWork;
using SOLSAREL.Models;
using System;
using System.Collections.Generic;
using System.Linq;
using WindMill.Archive;

namespace SOLSAREL.Models
{
    /// <summary>
    /// 管子，包括圆的和方的
    /// </summary>
    public class FETubeBase : FEItem
    {
        protected FEXYZPoints xyzPoints;

        protected List<OCgp_Pnt> polyPoints;
        /// <summary>
        /// The list is always replaced as a whole rather than edited, whether by SetMarkers, the
        /// copy constructor or loading.
        /// </summary>
        private List<double> markers = new List<double>();
        public IEnumerable<double> Markers => markers;
        public bool HasMarkers => markers.Count>0;
        public FECutPartInfos CutPartInfos { get; private set; } = new FECutPartInfos();

        public FETubeBase()
        {
        }

        public FETubeBase(FETubeBase orginal):base(orginal)
        {
            if (orginal.polyPoints != null)
            {
                this.polyPoints=new List<OCgp_Pnt>(orginal.polyPoints);
            }
            // Cut records are deep-cloned, so cutting a copy never alters the original's records.
            CutPartInfos = orginal.CutPartInfos.DeepClone();
            this.markers =new List<double>(orginal.markers);
        }

        public void ApplyCutParts()
        {
            // Every path in a record is cut with the same CutShape. Paths that resolve to nothing,
            // to a non-FEItem, or to an item without a shape are skipped.
            foreach (var cutPartInfo in CutPartInfos.Children)
            {
                var cutShape = cutPartInfo.CutShape;

                var partPathes = cutPartInfo.Paths;
                foreach (var path in partPathes)
                {
                    var part = GetOffspringByPath(path) as FEItem;
                    if (part != null && part.Shape != null)
                    {
                        var cutOper = new OCBRepAlgoAPI_Cut(part.Shape, cutShape);
                        // If the boolean cut fails, the part keeps its previous shape instead of
                        // receiving an empty result.
                        if (cutOper.IsDone())
                        {
                            part.Shape = cutOper.Shape();
                        }
                    }
                }
            }
            // This runs once after all cuts, so the tube's combined shape reflects every modified
            // part.
            UpdateShape(false);
        }

        public void SetMarkers(IEnumerable<double> markers)
        {
            this.markers =new List<double>(markers);
        }

        /// <summary>
        /// 用以生成法兰
        /// </summary>
        /// <returns></returns>
        public virtual List<OCgp_Pnt> GetPolyPoints()
        {
            return null;
        }

        /// <summary>
        /// 自动生成法兰
        /// </summary>
        public FEXYZPoints XyzPoints
        {
            get
            {
                if (xyzPoints == null)
                {
                    // With the base GetPolyPoints this stays null, so only subclasses that return
                    // points get an automatically added XYZ child. The child is created on first
                    // access and then reused.
                    var points = GetPolyPoints();
                    if (points != null)
                    {
                        xyzPoints = AddChild(new FEXYZPoints(points));
                    }
                }
                return xyzPoints;
            }
            set
            {
                // Null is rejected. An existing child is removed before a clone of the value is
                // added, so the caller's object never becomes a child.
                if (value == null)
                    throw new InvalidProgramException();
                if (value != xyzPoints)
                {
                    if (xyzPoints != null)
                    {
                        RemoveChild(xyzPoints);
                    }
                    xyzPoints = AddChild(value.Clone());
                }
            }
        }

        public override void LoadFromArchive(IFolder folder, ISerializeContext context)
        {
            base.LoadFromArchive(folder, context);
            // This picks up an XYZ child restored by the base load. An xyzFolder subfolder, when
            // present, replaces it through the setter.
            xyzPoints = FirstOfType<FEXYZPoints>();
            if (folder.FolderExist("CutPartInfos"))
            {
                CutPartInfos = MemberSerialize.LoadFromSubfolder<FECutPartInfos>(folder, context, "CutPartInfos");
            }
            if (folder.FolderExist("xyzFolder"))
            {
                var subfolder = folder.SubFolder("xyzFolder");
                var xyzItem = new FEXYZPoints();
                xyzItem.LoadFromArchive(subfolder, context);
                XyzPoints = xyzItem;
            }

            if (folder.FileExist("FETubeBase.Info"))
            {
                var infoDict = folder.LoadDataDictionary("FETubeBase.Info");
                if (infoDict.Contains("markers"))
                {
                    // The markers key is optional, so archives without it keep the empty list.
                    markers = infoDict.GetValue<List<double>>("markers");
                }
            }
        }

        public override void StoreToArchive(IFolder folder, ISerializeContext context)
        {
            base.StoreToArchive(folder, context);
            var dict = new DataDictionary();
            if (markers != null)
            {
                dict.AddValue("markers", markers);
            }
            MemberSerialize.StoreToSubfolder(folder, CutPartInfos, context, "CutPartInfos");
            folder.StoreDataDictionary("FETubeBase.Info", dict);
        }

        public virtual Profile2D GetProfile()
        {
            throw new NotImplementedException();
        }

        public virtual OCTopoDS_Wire GetCenterWire()
        {
            return null;
        }
    }
}
