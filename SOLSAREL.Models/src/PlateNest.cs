/*
 * Nests copies of plate parts onto one bin face with SharpNest and turns each best result into
 * PlateCamNesting objects. StartNesting builds one polygon per requested copy, starts the nester
 * with the bin outline and settings, then calls LaunchWorker again and again until the timeout
 * passes or Abort sets the flag. Each time the nester reports a better result, BestNestCallback
 * rebuilds Nestings and raises OnBestNesting. Progress reports are passed on through Progress.
 * polygons and allNestItems are filled in step, so a placement's polygon index leads back to its
 * source item.
 */
using BELTETRA.OCDotNet;
using GALRERIO.Cad.CCUtils;
using GALRERIO.Cad.CoreLib.Plates;
using SharpNest;
using System;
using System.Collections.Generic;
using System.Linq;

namespace SOLSAREL.Models
{
    public class PlateNest
    {
        private SvgNest nester;
        private DateTime startTime;
        List<PlateCamItem> itemsToNest;
        NestOptions settings;
        private OCTopoDS_Face binFace;
        List<Polygon> polygons;
        /// <summary>
        /// Entry i is the item that polygon i was built from, with one entry per copy.
        /// </summary>
        List<PlateCamItem> allNestItems;
        List<PlateCamNesting> nestings;
        private NestResult bestNestResult;

        public event Action<NestProgress> Progress;

        /// <summary>
        /// Null until the first best result arrives.
        /// </summary>
        public IEnumerable< PlateCamNesting> Nestings { get => nestings; }

        public event Action<IEnumerable<PlateCamNesting>> OnBestNesting;
        private bool abortionFlag;

        public bool IsAborted => abortionFlag;

        public PlateNest(OCTopoDS_Face binFace, IEnumerable<PlateCamItem> itemsToNest, NestOptions settings)
        {
            this.settings = settings;
            this.binFace = binFace;
            polygons = new List<Polygon>();
            allNestItems = new List<PlateCamItem>();
            this.itemsToNest = itemsToNest.ToList();
        }

        /// <summary>
        /// Blocks until the timeout passes or the abort flag is set. The time is only checked
        /// between LaunchWorker calls, so one long call can run past TimeOutInSeconds. A timeout of
        /// zero or less means no worker is launched.
        /// </summary>
        public void StartNesting()
        {
            MakeNestItems();
            // MakeNestItems has to run first because Init takes the finished polygon list.
            nester = MakeNester();
            startTime = DateTime.Now;
            nester.BestNestCallback += BestNestCallback;
            nester.Progress += Nester_Progress;
            TimeSpan ts = DateTime.Now - startTime;
            while (ts.TotalSeconds < settings.TimeOutInSeconds && !abortionFlag)
            {
                nester.LaunchWorker();
                ts = DateTime.Now - startTime;
            }
            // Handlers are detached so later nester events no longer reach this object.
            nester.BestNestCallback -= BestNestCallback;
            nester.Progress -= Nester_Progress;
        }

        private void Nester_Progress(NestProgress progress)
        {
            if (Progress != null) Progress.Invoke(progress);
        }

        /// <summary>
        /// create SharpNest.Polygon list for items to nest.
        /// </summary>
        private void MakeNestItems()
        {
            // index counts every polygon, while id counts source items. Two items wanting 3 and 2
            // copies give indexes 0 to 4 with ids 0,0,0,1,1.
            int index = 0;
            int id = 0;
            bool useHoles = settings.UseHoles == BoolYesNo.Yes;
            foreach (PlateCamItem plate in itemsToNest)
            {
                int numToNest = plate.DesiredNumber;
                // When the override is on, every item uses DesiredNumberForAll. A count of zero or
                // less adds no polygon for that item.
                if (settings.OverrideDesiredNumberForAll == BoolYesNo.Yes) numToNest = settings.DesiredNumberForAll;
                int n = numToNest;
                for (int i = 0; i < n; i++)
                {
                    Polygon p = MakePolygonFromPlate(plate, useHoles);
                    p.id = id;
                    p.index = index;
                    ++index;
                    polygons.Add(p);
                    allNestItems.Add(plate);
                }
                ++id;
            }
        }

        private SvgNest MakeNester()
        {
            bool deflect = true;
            // The bin outline becomes the container polygon for the nester.
            Polygon poly = OCCPoly.MakePolygonFromFace(binFace, deflect);

            SvgNest nester = new SvgNest();
            NestConfig config = new NestConfig();
            config.Spacing = settings.Space;
            config.Rotations = settings.Rotations;
            config.UseHoles = settings.UseHoles == BoolYesNo.Yes;
            config.MutationRate = 80;
            config.PopulationSize = 6;
            config.SearchEdges = true;
            config.ArcTolerance = 0.3;
            config.WeightFactorArea = settings.WeightFactorArea;
            config.WeightFactorHeight = settings.WeightFactorHeight;
            config.WeightFactorWidth = settings.WeightFactorWidth;
            config.WeightFactorX = settings.WeightFactorX;
            config.WeightFactorY = settings.WeightFactorY;
            nester.Init(polygons, poly, config);
            return nester;
        }

        private void BestNestCallback(NestResult nestResult)
        {
            // Replaces Nestings with a new list on every improvement before subscribers are told.
            bestNestResult = nestResult;
            nestings = MakeNestings(bestNestResult);
            if (OnBestNesting != null) OnBestNesting.Invoke(nestings);
        }

        /// <summary>
        /// Builds one PlateCamNesting for each bin used in the result. Each placed copy becomes a
        /// nest ref with a transform in the coordinates of the original bin.
        /// </summary>
        private List<PlateCamNesting> MakeNestings(NestResult nestResult)
        {
            List<BinPlacements> nestingPlacements = nestResult.placements.BinPlacements;

            List<PlateCamNesting> nestings = new List<PlateCamNesting>();
            var binFace = this.binFace;
            double dimX;
            double dimY;
            OCBnd_Box bnd;
            PlateMaker.GetBinSize(binFace, out dimX, out dimY, out bnd);
            OCgp_Pnt min = bnd.CornerMin();

            var bmin = bnd.CornerMin();
            // If the bin's bounding-box minimum corner is not the origin, the local face is moved
            // by minus that corner. A corner of (100, 50) moves it by (-100, -50).
            if (!bmin.EqualPoint(OCgp.Origin()))
            {
                binFace = binFace.Translated(min.ToVec().Reversed(), false);
            }
            int n = 0;
            foreach (var placements in nestingPlacements)  // one binplacements for every used plate
            {
                var rect = nestResult.binBounds;

                List<PlateCamItemNestRef> nestRefs = new List<PlateCamItemNestRef>();
                PlateCamNesting nesting;
                foreach (Position nestPos in placements.Placements)
                {
                    int index = nestPos.index;  // the #-index of the original poligon(NestItem in our case)
                    PlateCamItem item = allNestItems[index];  // get the original item
                    double x = nestPos.x;
                    double y = nestPos.y;
                    // The nester gives rotation in degrees. It is applied about the Z axis through
                    // the origin.
                    double rotation = nestPos.rotation.ToRadians();
                    OCgp_Trsf rot = new OCgp_Trsf();
                    rot.SetRotation(new OCgp_Ax1(new OCgp_Pnt(0, 0, 0), OCgp.DZ()), rotation);
                    // Placement coordinates are relative to nestResult.binBounds, so its corner is
                    // removed and the bin's own corner added back. With x 30, rect.x 10 and min.X
                    // 100, the X translation is 120.
                    double trlnX = x - rect.x + min.X();
                    double trlnY = y - rect.y + min.Y();
                    var trln = new OCgp_Vec(trlnX, trlnY, 0);
                    OCgp_Trsf tt = new OCgp_Trsf();
                    tt.SetTranslation(trln);

                    var trsf = tt.Multiplied(rot);
                    // Copies of one item share that item's ID and differ only in transform.
                    PlateCamItemNestRef nestRef = new PlateCamItemNestRef(item.ID, trsf);
                    nestRefs.Add(nestRef);
                }

                nesting = new PlateCamNesting(binFace, dimX, dimY, nestRefs);
                nesting.Name = "Plate Nest" + (++n);
                // Setting Origin runs ChangeOrigin, which moves the face and every ref by the
                // vector from the new origin to the default one. For a corner of (100, 50) the
                // origin becomes (-100, -50) and the move is (100, 50).
                if (!bmin.EqualPoint(OCgp.Origin()))
                {
                    nesting.Origin = new OCgp_Pnt2d(min.ToVec().Reversed().To2D().XY());
                }
                nestings.Add(nesting);
            }
            return nestings;
        }


        /// <summary>
        /// Only sets the flag; StartNesting notices it after the current LaunchWorker call returns.
        /// </summary>
        public void Abort()
        {
            abortionFlag = true;
        }

        private static Polygon MakePolygonFromPlate(PlateCamItem plate, bool useHoles)
        {
            Polygon p = OCCPoly.MakePolygonFromFace(plate.PlateShape, useHoles);
            return p;
        }
    }
}
