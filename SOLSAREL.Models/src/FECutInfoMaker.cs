/*
 * Builds an FECutInfo from OpenCascade shape lists by mapping each shape back to the document item
 * that owns it and recording that item's ID together with a part index. Make is the entry point:
 * it captures its inputs in a single-use instance, and MakeCutInfo then fills the shapes to cut
 * first and the tools second. Tools come either from the selected tool shapes or from every
 * document part whose shape has section edges with one of the cut shapes. Lookups walk
 * document.Children in order and stop at the first match. CollectFramesToCut, CollectFrames and
 * Intersect are static and need no instance.
 */
using BELTETRA.OCDotNet;
using GALRERIO.Cad.CCUtils;
using SOLSAREL.AppFrameWork;
using System;
using System.Collections.Generic;
using System.Linq;
using WindMill.Archive;
using WindMill.StructStorage;


namespace SOLSAREL.Models
{
    public class FECutInfoMaker
    {
        /// <summary>
        /// Inputs captured by the constructor; they stay unchanged and are read by every lookup
        /// during MakeCutInfo.
        /// </summary>
        FEDocument document;
        ShapePartnerList cutShapesList;
        bool cutWithAllOthers;
        ShapePartnerList toolShapesList;

        /// <summary>
        /// Erstellt einen FECutInfo
        /// </summary>
        /// <param name="toolShapesList">Shapes die schneiden</param>
        /// <param name="cutShapesList">Geschnittene Shapes</param>
        /// <param name="document">Das aktuelle Dokument mit denen die Shapes aufgeführt sind</param>
        /// <param name="cutWithAllOthers">Wenn ja dann wird die toolShapesList mit allen anderen im Dokument berücksichtigt.</param>
        /// <returns></returns>
        public static FECutInfo Make(ShapePartnerList toolShapesList, ShapePartnerList cutShapesList, FEDocument document, bool cutWithAllOthers)
        {
            var creator = new FECutInfoMaker(toolShapesList, cutShapesList, document, cutWithAllOthers);
            return creator.MakeCutInfo();
        }

        private FECutInfoMaker(ShapePartnerList toolShapesList, ShapePartnerList cutShapesList, FEDocument document, bool cutWithAllOthers)
        {
            this.document = document;
            this.toolShapesList = toolShapesList;
            this.cutShapesList = cutShapesList;
            this.cutWithAllOthers = cutWithAllOthers;
        }

        public FECutInfo MakeCutInfo()
        {
            // Make a set of tools
            var cutInfo = FECutInfo.New();
            AddCutShapes(cutInfo);
            // When cutWithAllOthers is true, toolShapesList is not read at all; tools are searched
            // in the whole document for each cut shape instead.
            if (cutWithAllOthers)
            {
                AddToolsFromDocument(cutInfo);
            }
            else
            {
                AddToolsSelected(cutInfo);
            }
            return cutInfo;
        }


        private void AddCutShapes(FECutInfo cutInfo)
        {
            foreach (var cutShape in cutShapesList.Shapes)
            {
                // The -1 is overwritten by LookupItemByShape; a shape that belongs to no document
                // item returns null and is skipped without error.
                var partIndex = -1;
                var item = LookupItemByShape(cutShape, out partIndex);
                if (item != null)
                {
                    cutInfo.ShapesToCut.Add(item.ID, partIndex);
                }
            }
        }

        internal void AddToolsFromDocument(FECutInfo cutInfo)
        {
            // Every intersecting part is appended for each cut shape, so a part that crosses two
            // cut shapes is yielded twice; nothing in this loop removes repeats.
            foreach (var cutShape in cutShapesList.Shapes)
            {
                var tools = FindToolsInDocument(cutShape);
                cutInfo.Tools.AddChilds(tools);
            }
        }

        /// <summary>
        /// Gathers the distinct frames referenced by the shapes to cut and then by the tools, in
        /// first-seen order; IDs that resolve to nothing or to a non-FEFrame item are ignored.
        /// </summary>
        public static List<FEFrame> CollectFramesToCut(FEDocument document, FECutInfo cutInfo)
        {
            var lst = new List<FEFrame>();
            foreach (var item in cutInfo.ShapesToCut.Children)
            {
                if (document.GetFirstById(item.ObjectId) is FEFrame frame)
                {
                    if (!lst.Contains(frame))
                        lst.Add(frame);
                }
            }
            foreach (var item in cutInfo.Tools.Children)
            {
                if (document.GetFirstById(item.ObjectId) is FEFrame frame)
                {
                    if (!lst.Contains(frame))
                        lst.Add(frame);
                }
            }
            return lst;
        }

        /// <summary>
        /// Unlike CollectFramesToCut, only ShapesToCut of each info are considered, so frames that
        /// appear only as tools are not returned.
        /// </summary>
        public static List<FEFrame> CollectFrames(FEDocument document, FECutInfos cutInfos)
        {
            var lst = new List<FEFrame>();
            foreach (var cutInfo in cutInfos.Children)
            {
                foreach (var item in cutInfo.ShapesToCut.Children)
                {
                    if (document.GetFirstById(item.ObjectId) is FEFrame frame)
                    {
                        if (!lst.Contains(frame))
                            lst.Add(frame);
                    }
                }
            }

            return lst;
        }

        /// <summary>
        /// A lazy iterator that runs only when AddChilds enumerates it. For frames, partIndex
        /// counts every part of AllParts, tool or not, so it matches the position in that sequence:
        /// a hit on the third part yields index 2. Other items are tested as a whole and get index
        /// 0.
        /// </summary>
        private IEnumerable<FERefInfo> FindToolsInDocument(OCTopoDS_Shape cutShape)
        {
            foreach (FEItem item in document.Children)
            {
                if (item is FEFrame frame)
                {

                    var partIndex = 0;
                    foreach (var part in frame.AllParts())
                    {
                        if (IsTool(cutShape, part))
                        {
                            yield return new FERefInfo(frame.ID, partIndex);
                        }
                        partIndex++;
                    }
                }
                else
                {
                    if (IsTool(cutShape, item))
                    {
                        yield return new FERefInfo(item.ID, 0);
                    }
                }
            }
        }


        private bool IsTool(OCTopoDS_Shape cutShape, FEItem item)
        {
            var partShape = item.Shape;

            //Wenn das Shape ein CutShape ist dann braucht es nicht untersucht werden
            if (cutShapesList.Contains(partShape))
            {
                return false;
            }
            else
            {
                return FECutInfoMaker.Intersect(cutShape, partShape);
            }
        }

        /// <summary>
        /// Looks up if two shapes have section edges.
        /// </summary>
        /// <param name="cutShape"></param>
        /// <param name="partShape"></param>
        /// <returns></returns>
        public static bool Intersect(OCTopoDS_Shape cutShape, OCTopoDS_Shape partShape)
        {
            // Section computes the edges where the two shapes meet; the result is true only when
            // the operation succeeds and produces at least one edge, and a failed operation counts
            // as no intersection.
            bool hasSection = false;
            
            var sectionPart = new OCBRepAlgoAPI_Section(cutShape, partShape );
            if (sectionPart.IsDone())
            {
                if (sectionPart.SectionEdges().Extent() > 0)
                {
                    hasSection = true;
                }
            }

            return hasSection;
        }

        /// <summary>
        /// Frames are matched against the shapes of their parts, so the returned partIndex is the
        /// position in AllParts; other items compare their single shape with IsPartner and get
        /// index 0. When nothing matches, null is returned and partIndex stays -1.
        /// </summary>
        private FEItem LookupItemByShape(OCTopoDS_Shape solid, out int partIndex)
        {
            partIndex = -1;
            foreach (FEItem item in document.Children)
            {
                if (item is FEFrame frame)
                {
                    var shapeList = GetParters(frame.AllParts());
                    if (shapeList.Contains(solid))
                    {
                        partIndex = shapeList.IndexOf(solid);
                        return frame;
                    }
                }
                else
                {
                    if (item.Shape.IsPartner(solid))
                    {
                        partIndex = 0;
                        return item;
                    }
                }
            }
            return null;
        }

        private static ShapePartnerList GetParters(IEnumerable<FETubePart> parts)
        {
            // Shapes are added in AllParts order, which lets IndexOf at the caller give the part
            // index.
            var lst = new ShapePartnerList();
            foreach (var part in parts)
            {
                lst.Add(part.Shape);
            }
            return lst;
        }

        /// <summary>
        /// Mirrors AddCutShapes for the selected tool shapes; tool shapes that belong to no
        /// document item are dropped.
        /// </summary>
        private void AddToolsSelected(FECutInfo cutInfo)
        {
            foreach (var toolShape in toolShapesList.Shapes)
            {
                var partIndex = -1;
                var item = LookupItemByShape(toolShape, out partIndex);
                if (item != null)
                {
                    cutInfo.Tools.Add(item.ID, partIndex);
                }
            }
        }
    }
}
