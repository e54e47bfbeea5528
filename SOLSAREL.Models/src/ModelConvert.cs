/*
 * Turns imported FE geometry (bent tubes, straight tube parts, frames, plates and faces) into
 * model items (TubeItem, PlateItem, FrameItem) and CAM items (TubeCamItem, PlateCamItem). Straight
 * parts are turned into a FixedStraightTube. Bent tubes are first unbent by UnbendTubeAlgo into a
 * StraightTubeInfo. Both paths meet in a CamItemCreateInfo, and MakeCamItemFromInfo moves its
 * tube, shape and markers into TubeCamNestTube.Axis before TubeCamItemMaker builds the CAM item.
 * Conversion failures mostly come back as null, or as an empty or shorter list. Several methods
 * catch exceptions for this, and the list builders skip null results. The SortBy helpers group
 * finished items by profile or plate thickness.
 */
namespace SOLSAREL.Models
{
    using BELTETRA.OCDotNet;
    using GALRERIO.Cad.CCUtils;
    using GALRERIO.Cad.CoreLib;
    using GALRERIO.Cad.CoreLib.Import;
    using GALRERIO.Cad.CoreLib.Plates;
    using GALRERIO.Cad.Translator;
    using SOLSAREL.AppFrameWork;
    using log4net;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    public static class ModelConvert
    {
        static ILog Log = LogManager.GetLogger(typeof(ModelConvert));

        /// <summary>
        /// GetHashCode returns 0 for every key, so all profiles land in one hash bucket and each
        /// lookup compares against every existing key with SameProfile. Grouping stays correct for
        /// whatever SameProfile treats as equal, at a cost that grows with the number of distinct
        /// profiles.
        /// </summary>
        class ProfileCompare : IEqualityComparer<ProfileInfo>
        {
            public bool Equals(ProfileInfo x, ProfileInfo y)
            {
                return ProfileInfo.SameProfile(x, y);
            }

            public int GetHashCode(ProfileInfo obj)
            {
                return 0;
            }
        }

        /// <summary>
        /// Returns null for any other FETubeBase type.
        /// </summary>
        public static TubeItem MakeTubeItem(FETubeBase item)
        {
            if (item is FEBendedTube tube)
                return MakeFromBentTube(tube);
            if (item is FETubeStraightPart part)
                return MakeTubeItemFromStraightPart(part);
            return null;
        }

        /// <summary>
        /// Builds the straight tube first; the CAM info pairs it with the part's own shape and all
        /// of its marker wires, combined into one compound.
        /// </summary>
        public static CamItemCreateInfo MakeCamInfoFromStaightPart(FETubeStraightPart part)
        {
            var tube = MakeTubeFromStraightPart(part);
            if (tube == null)
                return null;

            TubeData tubeData = tube.GetTubeData();
            StraightTubeInfo straightInfo = new StraightTubeInfo(part, tubeData, part.Shape, part.MarkerWires.AllWires().ToCompound());
            CamItemCreateInfo info = new CamItemCreateInfo(tube, straightInfo);
            return info;
        }

        internal static PlateItem MakePlateItem_(FEPlate fePlate)
        {
            // A bare face is thickened into a prism from -0.1 to 0.1 along the normal at its UV
            // midpoint, so that FeatureCandidates has a solid to recognise as a plate.
            OCTopoDS_Shape faceShape = fePlate.Shape;
            if (fePlate.Shape.IsFace())
            {
                OCTopoDS_Face face = fePlate.Shape.AsFace();
                OCgp_Ax1 normAxis = face.GetAxisAtUVMid();
                faceShape = OCUtils.MakePrism(face, normAxis.Direction(), -0.1, 0.1);
            }
            FeatureCandidates candidates = FeatureCandidates.Make(faceShape);
            if (!candidates.ContainsPlates())
                return null;

            // Only the first recognised plate is used; any others are dropped.
            Plate plate = candidates.CollectPlates().FirstOrDefault();
            if (plate == null)
                return null;

            PlateItem item = new PlateItem(plate);
            return item;
        }

        internal static PlateItem MakePlateItem(FEPlate fePlate)
        {
            try
            {
                // Any exception during recognition turns into a null result, without logging.
                return MakePlateItem_(fePlate);
            }
            catch (Exception)
            {
                return null;
            }

        }

        public static TubeItem MakeTubeItemFromStraightPart(FETubeStraightPart part)
        {
            var tube = MakeTubeFromStraightPart(part);
            if (tube == null)
            {
                return null;
            }

            // The TubeItem keeps a clone of the part rather than the argument itself, and takes
            // the part's name.
            TubeItem item = new TubeItem(tube, part.Clone() as FETubeStraightPart) { Name = part.Name };
            return item;
        }

        public static GALRERIO.Cad.CoreLib.Tube MakeTubeFromStraightPart(FETubeStraightPart part)
        {
            try
            {
                OCTopoDS_Shape shape = part.Shape;
                Profile2D profile = part.Profile;
                OCgp_Pnt P1 = part.P1;
                OCgp_Pnt P2 = part.P2;
                OCgp_Dir up = part.UpDir;


                TubeData tubeData = new TubeData(P1, P2, up, part.Lenght(), profile);
                TubeExtreme extreme = new TubeExtreme(tubeData, shape);
                // When TubeExtreme reports an extreme for the part's shape, its tube data replaces
                // the data built from P1 and P2, and both the end points and the up vector come
                // from it.
                if (extreme.HasExtreme)
                {
                    tubeData = extreme.ExtremTubeData;
                }

                MaterialDescription materialDescription = MaterialDescription.FromProfileInfo(profile.ProfileInfo);

                bool hasUniformProfile = part.HasUniformProfile;

                FixedStraightTube tube = new FixedStraightTube(shape, tubeData.UpVector, profile, materialDescription, tubeData.P1, tubeData.P2, hasUniformProfile);
                // The uniform-profile flag is passed to the constructor and then also set
                // explicitly on the tube.
                tube.HasUniformProfile = part.HasUniformProfile;
                tube.Name = part.Name;
                return tube;
            }
            catch
            {
                // Any failure returns null without logging, unlike MakeTubeFromShape.
                return null;
            }
        }

        public static TubeCamItem ToTubeCamItem(TubeItem item)
        {
            SegmentationParameters segmentationParameters = CalclationParameters.Default.MakeSegmentParam();
            // Uses the default calculation parameters.
            return ToTubeCamItem(item, segmentationParameters);
        }

        public static PostInfo MakePostInfo(Dictionary<string, object> parameters, CamNesting nesting, CamModelBase model)
        {
            try
            {
                // A failure to build the trajectory gives a null PostInfo, not an exception.
                return new PostInfo(parameters, CamTrajectMaker.Make(nesting, model));
            }
            catch (Exception)
            {
                return null;
            }
        }

        public static CamAnimationModel MakeAnimationModel(CamNesting nesting, CamModelBase model)
        {
            return new CamAnimationModel(nesting, model.Material);
        }

        public static GALRERIO.Cad.CoreLib.Tube MakeTubeFromShape(OCTopoDS_Shape shape)
        {
            if (shape == null)
                return null;
            try
            {
                FeatureCandidates candidates = FeatureCandidates.Make(shape);
                // Converts only when the shape holds exactly one feature candidate and that
                // candidate is a tube; shapes with several bodies give null.
                if (candidates.Count == 1 && candidates[0].IsTube)
                {
                    var tubes = FeatureMake.MakeTubes(candidates);
                    if (tubes.Count == 1)
                    {
                        Tube tube = tubes[0];
                        // Hole data is made sure of before the tube is returned.
                        tube.EnsureTubeHoles();
                        return tube;
                    }
                }
            }
            catch (Exception ex)
            {
                // Errors are logged and the method falls through to return null.
                Log.Error(ex, ex);
            }
            return null;
        }

        public static List<TubeCamItem> ConvertToTubecamItems(IEnumerable<JD2Node> jd2Items, string baseName)
        {
            var results = new List<TubeCamItem>();
            foreach(JD2Node jd2Node in jd2Items)
            {
                var l = ConvertToTubecamItems(jd2Node);
                if(l != null)
                {
                    foreach(TubeCamItem camItem in l)
                    {
                        // Names are numbered across all inputs from 1: with baseName "T", a frame
                        // with two convertible parts followed by one straight part gives T1, T2
                        // and T3. Nodes that fail to convert use up no number.
                        camItem.Name = baseName + (results.Count + 1).ToString();
                        results.Add(camItem);
                    }
                }
            }
            return results;
        }
        /// <summary>
        /// Frames are handled recursively through their parts, and parts that fail are dropped.
        /// Null is returned instead of an empty list when nothing converts or the node type is not
        /// handled.
        /// </summary>
        public static List<TubeCamItem> ConvertToTubecamItems(JD2Node item)
        {
            if (item is FEBendedTube tube)
            {
                var camItem = MakeCamItemFromBentTube(tube);
                if (camItem != null)
                    return new List<TubeCamItem> { camItem };
            }
            else if (item is FETubeStraightPart straight)
            {
                var camItem = MakeCamItemFromStraightPart(straight);
                if (camItem != null)
                    return new List<TubeCamItem> { camItem };
            }
            else if (item is FEFrame frame)
            {
                List<TubeCamItem> items = new List<TubeCamItem>();
                foreach (FETubeBase framePart in frame.Parts)
                {
                    var partItems = ConvertToTubecamItems(framePart);
                    if (partItems != null)
                        items.AddRange(partItems);
                }
                if (items.Count > 0)
                    return items;
            }
            return null;
        }


        public static TubeCamItem MakeCamItemFromStraightPart(FETubeStraightPart part)
        {
            var info = MakeCamInfoFromStaightPart(part);
            if (info == null)
                return null;

            // Passing null makes MakeCamItemFromInfo use the default segmentation parameters.
            return MakeCamItemFromInfo(info, null);
        }

        public static TubeCamItem MakeCamItemFromBentTube(FEBendedTube bentTube)
        {
            CamItemCreateInfo info = MakeCamInfoFromBentTube(bentTube);
            // Works on the caller's tube itself: MakeStraightInfoFromBentTube calls Calculate on
            // it and may call CalculateBendDistance. MakeFromBentTube, by contrast, clones first.
            // A null info comes back as a null item.
            return MakeCamItemFromInfo(info, null);
        }

        public static FrameItem MakeFrameItem(FEFrame orginal)
        {
            // The FrameItem owns a deep clone, not the imported frame.
            FEFrame clone = orginal.DeepClone();
            FrameItem item = new FrameItem(clone);
            return item;
        }

        public static TubeItem MakeFromBentTube(FEBendedTube orginal)
        {
            // Calculate, and the later CalculateBendDistance, run on this clone and not on the
            // argument.
            FEBendedTube bentTube = orginal.Clone() as FEBendedTube;
            bentTube.Calculate();
            CamItemCreateInfo info = MakeCamInfoFromBentTube(bentTube);
            if (info == null)
                return null;
            TubeItem item = new TubeItem(info.Tube, bentTube);
            // The item is still returned when a bend lacks a die; the problem is only recorded in
            // ErrorMessage.
            if (!bentTube.AllbendsHaveDie())
                item.ErrorMessage = TR.Translate("No die for bend tube");
            return item;
        }

        public static TubeData MakeTubeDataFromBendedTube(FEBendedTube bendedTube, bool toLocal)
        {
            StraightTubeInfo straightInfo = MakeStraightInfoFromBentTube(bendedTube);
            if (straightInfo == null)
                return null;
            TubeData tubeData = straightInfo.TubeData;
            if (toLocal)
            {
                // The same axis mapping that MakeCamItemFromInfo uses, so local tube data matches
                // the CAM item's frame.
                OCgp_Trsf anim = OCUtils.GetTransformation(tubeData.Axis2, TubeCamNestTube.Axis);
                tubeData = tubeData.Transformed(anim);
            }
            return tubeData;
        }

        public static StraightTubeInfo MakeStraightInfoFromBentTube(FEBendedTube bentTube)
        {
            bentTube.Calculate();
            UnbendTubeResult unbendTubeResult = UnbendTubeAlgo.Perform(bentTube);
            // Unbending that gives no result or no unbent shape ends the conversion with null.
            if (unbendTubeResult == null || unbendTubeResult.UnbendedShape == null)
            {
                return null;
            }

            Profile2D profile = bentTube.Profile;
            double lenght = bentTube.TotalStraightLenght();

            // The first part is cast both ways; only the cast that matches its real type is
            // non-null.
            FETubeStraightPart inStraight = bentTube.Parts.First() as FETubeStraightPart;
            FEConnectionPart endToEnd = bentTube.Parts.First() as FEConnectionPart;

            OCgp_Pnt P1 = null;
            OCgp_Pnt P2 = null;
            OCgp_Dir up = null;
            if (inStraight != null)
            {
                P1 = inStraight.P1;
                // The straight axis runs the whole unbent length along the first straight part's
                // direction: with a total straight length of 1200, P2 lies 1200 from P1 along that
                // direction.
                P2 = P1.Translated(inStraight.GetDir().ToVec(lenght));
                up = inStraight.UpDir;
            }
            else if (endToEnd != null)
            {
                P1 = endToEnd.P1;
                // For a tube that starts with a connection part, the Y direction of its centre
                // axis serves as the tube direction.
                var dir = endToEnd.AxisOnCenter.YDirection();
                P2 = P1.Translated(dir.ToVec(lenght));
                up = endToEnd.UpDir;
            }

            OCgp_Dir dd = OCUtils.GetDir(P1, P2);
            TubeData tubeData = new TubeData(P1, P2, up, lenght, profile);
            TubeExtreme extreme = new TubeExtreme(tubeData, unbendTubeResult.UnbendedShape);
            if (extreme.HasExtreme)
            {
                tubeData = extreme.ExtremTubeData;
                // When the unbent shape reaches past the nominal ends, the tube data is replaced
                // and the bend distances are recomputed with the negated extreme offset.
                bentTube.CalculateBendDistance(-extreme.ExtremeOffset);
            }

            StraightTubeInfo straightInfo = new StraightTubeInfo(bentTube, tubeData, unbendTubeResult.UnbendedShape, unbendTubeResult.WireMarkers);
            return straightInfo;
        }

        public static CamItemCreateInfo MakeCamInfoFromBentTube(FEBendedTube bendedTube)
        {
            StraightTubeInfo straightInfo = MakeStraightInfoFromBentTube(bendedTube);
            // Covers both a null info and info without tube data.
            if (straightInfo?.TubeData == null)
            {
                return null;
            }

            TubeData tubeData = straightInfo.TubeData;

            MaterialDescription materialDescription = MaterialDescription.FromProfileInfo(tubeData.Profile.ProfileInfo);

            // The end points are the tube data's points at parameters 0 and 1, and the unbent tube
            // is always marked as having a uniform profile.
            FixedStraightTube tube = new FixedStraightTube(straightInfo.Shape
                , tubeData.UpVector, tubeData.Profile, materialDescription
                , tubeData.Point(0), tubeData.Point(1), true
                );
            if (tube != null)
            {
                tube.Name = bendedTube.Name;
                tube.EnsureTubeHoles();
                // A tube whose holes cannot be set up gives no create info.
                if (tube.TubeHoles == null)
                    return null;
            }
            CamItemCreateInfo info = new CamItemCreateInfo(tube, straightInfo);
            return info;
        }

        public static Dictionary<ProfileInfo, List<TubeCamItem>> SortByProfile(IEnumerable<TubeCamItem> models)
        {
            Dictionary<ProfileInfo, List<TubeCamItem>> dict =
                new Dictionary<ProfileInfo, List<TubeCamItem>>(new ProfileCompare());
            foreach (TubeCamItem item in models)
            {
                if (!dict.ContainsKey(item.ProfileInfo))
                    dict.Add(item.ProfileInfo, new List<TubeCamItem>());
                dict[item.ProfileInfo].Add(item);
            }
            return dict;
        }


        public static TubeCamItem MakeCamItemFromInfo(CamItemCreateInfo info, SegmentationParameters segmentationParameters = null)
        {
            if (info == null)
                return null;

            if (segmentationParameters == null)
                segmentationParameters = CalclationParameters.Default.MakeSegmentParam();

            StraightTubeInfo straightInfo = info.UnbentTubeInfo;
            TubeData tubeData = straightInfo.TubeData;
            Tube orginalTube = info.Tube;
            // The length is taken from the tube before it is rebuilt in the local frame.
            double virtualTubeLength = orginalTube.Length;

            bool hasUniformProfile = orginalTube.HasUniformProfile;

            FETubeBase inPart = straightInfo.Orginal;
            FEBendedTube orginalBentTube = straightInfo.OrginalBentTube;
            FETubeStraightPart orgiginalPart = straightInfo.OrginalPart;


            // The shape, the tube data and the marker wires are all moved with this one transform,
            // so they stay aligned with each other in the nest tube's frame.
            OCgp_Trsf toLCS = OCUtils.GetTransformation(tubeData.Axis2, TubeCamNestTube.Axis);

            OCTopoDS_Shape transformedShape = orginalTube.Shape.Transformed(toLCS);
            orginalTube = MakeTube(tubeData.Transformed(toLCS), transformedShape, hasUniformProfile);

            OCTopoDS_Shape markers = info.UnbentTubeInfo.WiresMarkers;
            markers = markers.Transformed(toLCS);

            // The CAM item gets a deep clone of the FE part, so later changes to it do not reach
            // the imported part.
            FETubeBase anim = inPart.DeepClone();

            TubeCamItem item = TubeCamItemMaker.Make(new TubeCamMakerInfo(orginalTube, anim, segmentationParameters, virtualTubeLength, markers));
            if (item != null)
            {
                // ID and name are copied from the FE part and overwrite whatever the maker set.
                item.ID = straightInfo.Orginal.ID;
                item.Name = straightInfo.Orginal.Name;
            }

            return item;
        }

        public static Tube MakeTube(TubeData tubedata, OCTopoDS_Shape shape, bool hasUniformProfile)
        {
            // The material comes from the profile info; the uniform-profile flag is passed in and
            // also set afterwards.
            MaterialDescription materialDescription = MaterialDescription.FromProfileInfo(tubedata.ProfileInfo);
            FixedStraightTube tube = new FixedStraightTube(shape, tubedata.UpVector, tubedata.Profile, materialDescription
                , tubedata.P1, tubedata.P2
                , hasUniformProfile
                );
            tube.HasUniformProfile = hasUniformProfile;

            return tube;
        }

        public static TubeCamItem ToTubeCamItem(TubeItem item, SegmentationParameters segmentationParameters)
        {
            // A bent tube takes priority; the straight part is used only when BendedTube is null.
            if (item.BendedTube != null)
                return MakeCamItemFromBentTube(item.BendedTube);

            if (item.StraightPart != null)
                return MakeCamItemFromStraightPart(item.StraightPart);

            return null;
        }

        /// <summary>
        /// Always returns a list, empty when nothing converts; a frame contributes one entry for
        /// each sub item that converts.
        /// </summary>
        public static List<TubeCamItem> MakeTubeCamItemFromImportItem(ImportItem item)
        {
            List<TubeCamItem> list = new List<TubeCamItem>();
            if (item is TubeItem tubeItem)
            {
                var camItem = ToTubeCamItem(tubeItem);
                if (camItem != null)
                    list.Add(camItem);
            }
            else if (item is FrameItem frameItem)
            {
                var geo = frameItem.Frame;
                foreach (TubeItem subItem in frameItem.SubItems)
                {
                    var camItem = ToTubeCamItem(subItem);
                    if (camItem != null)
                        list.Add(camItem);
                }
            }
            return list;
        }

        public static List<TubeCamItem> MakeTubeCamItems(IEnumerable<ImportItem> items)
        {
            List<TubeCamItem> list = new List<TubeCamItem>();
            foreach (ImportItem importItem in items)
            {
                list.AddRange(MakeTubeCamItemFromImportItem(importItem));
            }
            return list;
        }


        /// <summary>
        /// Items that cannot become a plate are skipped.
        /// </summary>
        public static List<PlateCamItem> MakePlateCamItems(IEnumerable<ImportItem> items)
        {
            List<PlateCamItem> list = new List<PlateCamItem>();
            foreach (ImportItem importItem in items)
            {
                var camItem = TryMakePlateCamItem(importItem);
                if (camItem != null)
                    list.Add(camItem);
            }
            return list;
        }

        static PlateCamItem TryMakePlateCamItem(ImportItem item)
        {
            OCTopoDS_Shape shape = item.Shape;
            // Falls back to GetShape when the stored shape is null.
            if (shape == null)
                shape = item.GetShape();
            // The face check comes before the PlateItem check, so a PlateItem whose shape is a
            // face takes this path and gets thickness 0.0.
            if (shape != null && shape.IsFace())
            {
                OCTopoDS_Face face = shape.AsFace();
                var dim = Plate.GetPlateDimension(face);
                OCgp_Trsf toOrigin = new OCgp_Trsf();
                // Moves the face so that its dimension corner lies at the origin of the default
                // frame.
                toOrigin.SetDisplacement(dim.Corner, new OCgp_Ax3());
                var shape2 = face.Transformed(toOrigin);
                return PlateMaker.MakePlate("Plate", shape2.Wires(), 0.0);
            }
            else if (item is PlateItem plateItem)
                return ToPlateCamItem(plateItem);
            return null;
        }

        static PlateCamItem ToPlateCamItem(PlateItem plateItem)
        {
            if (plateItem == null || plateItem.Plate == null)
                return null;
            var plate = plateItem.Plate;
            // Prefers the plate's top planar face and falls back to the plate shape when that is
            // itself a face; otherwise there is no plate.
            var shape = plate.TopPlanerFace();
            if (shape == null && plate.Shape.IsFace())
                shape = plate.Shape.AsFace();
            if (shape == null)
                return null;

            OCgp_Trsf toXY = plate.PlateCoorToXY();
            // The outline is moved into the XY plane, and the thickness comes from the plate.
            shape = shape.Transformed(toXY);
            double thickness = plate.Thickness;
            return PlateMaker.MakePlate("Plate", shape.Wires(), thickness);
        }


        public static TubeItem MakeTubeItem(Tube tube, string name)
        {
            // Holes and name are set on the tube before the straight FE tube is derived from it.
            tube.EnsureTubeHoles();
            tube.Name = name;
            TubeItem item = new TubeItem(tube, FEConvert.ToStraightTube(tube)) { Name = name };
            return item;
        }

        public static Dictionary<double, List<PlateCamItem>> SortPlatesByThickness(List<PlateCamItem> plates)
        {
            // Keys are exact double values, so thicknesses of 2.0 and 2.0000001 end up in separate
            // groups.
            Dictionary<double, List<PlateCamItem>> dd = new Dictionary<double, List<PlateCamItem>>();
            foreach (PlateCamItem item in plates)
            {
                if (!dd.ContainsKey(item.Thickness))
                    dd.Add(item.Thickness, new List<PlateCamItem>());
                dd[item.Thickness].Add(item);
            }
            return dd;
        }
    }
}
