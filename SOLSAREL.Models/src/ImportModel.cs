/*
 * Builds and holds a model of imported parts: tubes, plates, bent tubes, raw geometry and shapes
 * that nothing recognised, each kept as a child item. A STEP file goes one of two ways. With
 * feature detection, ProjectFromStepFile turns it into a Project whose tubes, plates, geometry and
 * bent tubes become typed items. Without detection, each solid, face, wire and edge is wrapped as
 * an UnknownShape, and ApplyFeatures can later swap those for detected items. NC1 files go through
 * the DSTV shape factory instead. BendMarkerMaker draws bend markers in the flat layout of a tube,
 * and ImportModelFromFEDocument turns the items of an FE document into a new ImportModel.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using BELTETRA.OCDotNet;
using Solsarel.Tech.Plasma;
using SOLSAREL;
using SOLSAREL.AppFrameWork;
using GALRERIO.Cad.CCUtils;
using GALRERIO.Cad.CoreLib;
using GALRERIO.Cad.CoreLib.Algorithms;
using GALRERIO.Cad.CoreLib.Plates;
using GALRERIO.Cad.Translator;
using GALRERIO.Cad.DxfLib;
using log4net;

namespace SOLSAREL.Models
{
    /// <summary>
    /// Represents an imported Step input file. 
    /// </summary>
    public class ImportModel : JD2ModelSameChildType<ImportItem>
    {
        /// <summary>
        /// One logger shared by all instances; TryMakeProjectFromStepfile uses it to record import
        /// failures.
        /// </summary>
        static ILog Log = LogManager.GetLogger(typeof(ImportModel));

#pragma warning disable 612, 618
        /// <summary>
        /// Documents kept only so they can be saved and loaded through StoreToArchive and
        /// LoadFromArchive.
        /// </summary>
        public FEDocument ActiveDocument { get; set; }
        public FEDocument EditorDocument { get; set; }
#pragma warning restore 612, 618

        public ImportModel()
        {
            Name = "Import";
        }

        /// <summary>
        /// Builds a tube from a DSTV NC1 file. If the factory returns null, the model is left as it
        /// was, its Name included.
        /// </summary>
        public void ImportNc1File(string nc1file)
        {
            var tubeFactory = new GALRERIO.Cad.CoreLib.DSTV.DSTVShapeFactory();
            var tube = tubeFactory.Create(nc1file);
            if (tube != null)
            {
                string topname = Path.GetFileNameWithoutExtension(nc1file);
                string fnt = Path.GetFileName(nc1file);
                // Count + 1 is read before the tube is added. For example, file beam.nc1 with 2
                // existing children gives "Channel_beam3".
                string sname = "Channel_" + topname + (Count + 1).ToString();
                Tube shapetube = tube as Tube;
                TubeItem tubeItem = AddTube(shapetube, sname);
                // Each marker wire of the tube is also wrapped as an FEMarkerWire on the straight
                // part, so markers from the file show on the item.
                foreach (var wire in tubeItem.Tube.Markers)
                {
                    tubeItem.StraightPart.MarkerWires.AddChild(new FEMarkerWire(wire));
                }
                tubeItem.FileName = fnt;
                Name = @"Import: " + Path.GetFileName(nc1file);
            }
        }

        /// <summary>
        /// Picks between the detecting and non-detecting STEP import. Both also set Name from the
        /// file name.
        /// </summary>
        public ImportModel(string stepFilename, bool detectFeatures) : this()
        {
            if (detectFeatures)
            {
                ImportStepfileDetectFeatures(stepFilename);
            }
            else
            {
                ImportStepfileNofeatureDetection(stepFilename);
            }
        }

        public void ImportStepfileDetectFeatures(string stepFile)
        {
            // A null project means the STEP conversion threw and was logged. Name is still set,
            // but no items are added.
            Project project = TryMakeProjectFromStepfile(stepFile);
            Name = @"Import: " + Path.GetFileName(stepFile);
            if (project != null)
            {
                AddItemsFromProject(project);
            }
        }

        /// <summary>
        /// Reads the STEP file as one shape and adds an UnknownShape for each solid, face, wire and
        /// edge that the filtered enumerations return, in that order. For example, with no children
        /// yet and file part.stp, the first solid is named "part1" and the next item "part2".
        /// </summary>
        public void ImportStepfileNofeatureDetection(string stepFile)
        {
            OCTopoDS_Shape shape = OCSerialize.SingleShapeFromStepFile(stepFile);
            string topName = Path.GetFileNameWithoutExtension(stepFile);
            string fileName = Path.GetFileName(stepFile);
            foreach (var occsolid in shape.Solids())
            {
                UnknownShape sh = new UnknownShape(occsolid)
                {
                    Name = string.Format("{0}{1}", topName, Count + 1)
                };
                sh.FileName = fileName;
                AddChild(sh);
            }
            foreach (var occface in shape.Faces(OCTopAbs_ShapeEnum.TopAbs_SHELL))
            {
                UnknownShape sh = new UnknownShape(occface)
                {
                    Name = string.Format("{0}{1}", topName, Count + 1)
                };
                sh.FileName = fileName;
                AddChild(sh);
            }
            foreach (var occwire in shape.Wires(OCTopAbs_ShapeEnum.TopAbs_FACE))
            {
                UnknownShape sh = new UnknownShape(occwire)
                {
                    Name = string.Format("{0}{1}", topName, Count + 1)
                };
                sh.FileName = fileName;
                AddChild(sh);
            }
            foreach (var occedge in shape.Edges(OCTopAbs_ShapeEnum.TopAbs_WIRE))
            {
                UnknownShape sh = new UnknownShape(occedge)
                {
                    Name = string.Format("{0}{1}", topName, Count + 1)
                };
                sh.FileName = fileName;
                AddChild(sh);
            }
            Name = @"Import: " + Path.GetFileName(stepFile);
        }

        /// <summary>
        /// Returns the first child whose shape has a face that is a partner of the given face.
        /// Children with no shape are skipped. Returns null if nothing matches.
        /// </summary>
        public ImportItem LookupByFace(OCTopoDS_Face face)
        {
            foreach (var item in Children)
            {
                var shape = item.GetShape();
                if (shape != null)
                {
                    foreach (var fc in shape.Faces(OCTopAbs_ShapeEnum.TopAbs_SHAPE))
                        if (fc.IsPartner(face))
                            return item;
                }
            }
            return null;
        }

        public void SetTranparencyAll(double transparency)
        {
            foreach (var item in Children)
            {
                item.Transparency = transparency;
            }
        }

        /// <summary>
        /// Runs the detecting import once per file, so all files add to the same children. Name
        /// ends up showing the last file.
        /// </summary>
        public void ImportStepfiles(IEnumerable<string> stepfiles)
        {
            foreach (string stepfile in stepfiles)
            {
                this.ImportStepfileDetectFeatures(stepfile);
            }
        }

        /// <summary>
        /// Adds the project's items in a fixed order: tubes (each followed by its partner tubes),
        /// then plates, geometry and bent tubes. Each name uses the kind, the file's base name and
        /// Count + 1, read just before adding.
        /// </summary>
        public void AddItemsFromProject(Project project)
        {
            string topName = Path.GetFileNameWithoutExtension(project.FileName);
            string fileName = Path.GetFileName(project.FileName);
            foreach (var tube in project.Tubes)
            {
                string name = "Tube_" + topName + (Count + 1).ToString();
                var importTube = AddTube(tube, name);
                importTube.FileName = fileName;

                // Partner tubes are collected and added right after their owner and take the
                // owner's name. Items can therefore share a name.
                if (tube.HasPartnerShapes())
                {
                    List<Tube> tubes = new List<Tube>();
                    ExtractPartnerTubes.CollectPartnerTubes(tube, tubes);
                    foreach (var pt in tubes)
                    {
                        var importPt = AddTube(pt, name);
                        importPt.FileName = fileName;
                    }
                }
            }

            foreach (var plate in project.Plates)
            {
                string name = "Plate_" + topName + (Count + 1).ToString();
                var importTube = AddPlate(plate, name);
                importTube.FileName = fileName;
            }

            foreach (var geo in project.GeometryDataCollection)
            {
                string name = "Geo_" + topName + (Count + 1).ToString();
                var importGeo = AddGeometry(geo, name);
                importGeo.FileName = fileName;
            }

            foreach (var btube in project.BendedTubes)
            {
                // AddBendedTube returns null when the bent tube or its CAM info cannot be built.
                // Nothing is added then, so the file name is only set on a real item.
                string name = "BendedTube_" + topName + (Count + 1).ToString();
                var importBtube = AddBendedTube(btube, name);
                if (importBtube != null)
                    importBtube.FileName = fileName;
            }
        }

        public bool AllItemsDetected()
        {
            return Children.Any(i =>
            {
                return !(i is UnknownShape);
            });
        }

        /// <summary>
        /// Straight tubes, whose BendedTube is null, never make this false. Returns true on a model
        /// with no tubes.
        /// </summary>
        public bool AllbendsHaveDie()
        {
            foreach (var tube in ItemsOfType<TubeItem>())
            {
                if (tube.BendedTube != null && !tube.BendedTube.AllbendsHaveDie())
                    return false;
            }
            return true;
        }

        UnknownShape AddGeometry(GeometryData geo, string name)
        {
            UnknownShape sh = new UnknownShape(geo.Shape)
            {
                Name = name
            };
            AddChild(sh);
            return sh;
        }

        PlateItem AddPlate(Plate plate, string name)
        {
            var t = MakePlateItem(plate, name);
            AddChild(t);
            return t;
        }

        public static PlateItem MakePlateItem(Plate plate, string name)
        {
            var t = new PlateItem(plate);

            return t;
        }

        /// <summary>
        /// ModelConvert builds the item from the tube and name, and this method adds it as a child.
        /// Callers set FileName on the returned item.
        /// </summary>
        public TubeItem AddTube(Tube tube, string name)
        {
            var t = ModelConvert.MakeTubeItem(tube, name);
            AddChild(t);
            return t;
        }

        TubeItem AddBendedTube(CompositeBendedTube bt, string name)
        {
            var t = MakeBentTubeItem(bt, name);
            if (t != null)
                AddChild(t);
            return t;
        }

        public static TubeItem MakeBentTubeItem(CompositeBendedTube bt, string name)
        {
            // Returns null when the bent tube or its CAM info cannot be built. AddBendedTube then
            // adds nothing.
            var jd2BendedTube = FEBendedTubeMaker.Make(bt.Profile, bt.Parts);
            if (jd2BendedTube == null)
                return null;
            jd2BendedTube.Name = name;
            var camTubeInfo = ModelConvert.MakeCamInfoFromBentTube(jd2BendedTube);
            if (camTubeInfo == null)
                return null;

            var t = new TubeItem(camTubeInfo.Tube, jd2BendedTube);
            // The item is still returned when a bend has no die. The problem is reported through
            // ErrorMessage, so the tube stays in the model.
            if (!jd2BendedTube.AllbendsHaveDie())
                t.ErrorMessage = TR.Translate("No die attached to bend tube");

            return t;
        }

        /// <summary>
        /// Catches any exception from the conversion, logs it, and returns null, so a broken file
        /// ends in an empty import instead of an exception.
        /// </summary>
        public static Project TryMakeProjectFromStepfile(string stepFilename)
        {
            try
            {
                return ProjectFromStepFile.MakeProject(stepFilename);
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex);
            }
            return null;
        }

        /// <summary>
        /// Swaps each detected item in for its UnknownShape, inside one BeginUpdate/EndUpdate
        /// bracket. Pairs whose unknown shape is no longer a child are skipped, so running the same
        /// features again adds nothing twice.
        /// </summary>
        public void ApplyFeatures(IEnumerable<DetectionPair> features)
        {
            BeginUpdate();
            foreach (var fet in features)
            {
                if (Contains(fet.UnknownShape))
                {
                    RemoveChild(fet.UnknownShape);
                    AddChild(fet.DetectedItem);
                }
            }
            EndUpdate();
        }

        /// <summary>
        /// Writes to the temp folder, named after the given name. If writing throws, the partial
        /// file is deleted and null is returned instead of a path.
        /// </summary>
        string WriteDxf(FlattMakerResult winding, string name)
        {
            string dxfFile = Path.Combine(Path.GetTempPath(), name + ".dxf");
            try
            {
                WriteDxfFile(winding, dxfFile);
                return dxfFile;
            }
            catch (Exception)
            {
                File.Delete(dxfFile);
            }

            return null;
        }

        static void WriteDxfFile(FlattMakerResult winding, string dxfFile)
        {
            // Each flat hole's 2D winding wire is written to layer "0" as centre-line edges.
            var writer = new DwgDxfWriter(true, 0.05 , 0.1);
            foreach (var flatHole in winding.FlatHoles)
            {
                var edges = flatHole.WindingWireResult.Wire2D.EdgesOfWire();
                writer.AddEdges(edges, "0", (Color?)null, DwgDxfLineType.Center, -1);
            }
            writer.Write(dxfFile);
        }
        public IEnumerable<FrameItem> FrameItems
        {
            get
            {
                return ItemsOfType<FrameItem>();
            }
        }

        public IEnumerable<TubeItem> TubeItems
        {
            get
            {
                return this.ItemsOfType<TubeItem>();
            }
        }

        public IEnumerable<PlateItem> Plates
        {
            get
            {
                return this.ItemsOfType<PlateItem>();
            }
        }

        /// <summary>
        /// Straight and bent tubes are told apart only by whether BendedTube is null.
        /// </summary>
        public int NrOfStraightTubes()
        {
            return TubeItems.Where(t => t.BendedTube == null).Count();
        }

        public IEnumerable<TubeItem> StraightTubes()
        {
            return TubeItems.Where(t => t.BendedTube == null);
        }

        public IEnumerable<TubeItem> BentTubes()
        {
            return TubeItems.Where(t => t.BendedTube != null);
        }

        public int NrOfBendedTubes()
        {
            return TubeItems.Where(t => t.BendedTube != null).Count();
        }

        public int NrOfPlates()
        {
            return Plates.Count();
        }

        /// <summary>
        /// A null document gets no subfolder, and LoadFromArchive then reads it back as null. The
        /// subfolder names must match those used when loading.
        /// </summary>
        public override void StoreToArchive(WindMill.Archive.IFolder folder, ISerializeContext context)
        {
            base.StoreToArchive(folder, context);
#pragma warning disable 612, 618
            folder.StoreToSubfolder(ActiveDocument, context, "ActiveDocument");
            folder.StoreToSubfolder(EditorDocument, context, "EditorDocument");
#pragma warning restore 612, 618
        }

        public override void LoadFromArchive(WindMill.Archive.IFolder folder, ISerializeContext context)
        {
            base.LoadFromArchive(folder, context);
#pragma warning disable 612, 618
            ActiveDocument = folder.LoadFromSubfolder<FEDocument>(context, "ActiveDocument");
            EditorDocument = folder.LoadFromSubfolder<FEDocument>(context, "EditorDocument");
#pragma warning restore 612, 618
        }
    }



    #region Markers

    /// <summary>
    /// Holds the marker wires that MakeTubeMarkers returns for one bend.
    /// </summary>
    public class TubeMarkers
    {
        public List<OCTopoDS_Wire> Wires { get; } = new List<OCTopoDS_Wire>();
    }

    public class BendMarkerMaker
    {
        /// <summary>
        /// Joins the marker wires of every bend part, in the order the parts appear. Straight parts
        /// add nothing.
        /// </summary>
        public List<OCTopoDS_Wire> MakeMarkers(FEBendedTube bendedTube, TubeData tube)
        {
            List<OCTopoDS_Wire> wires = new List<OCTopoDS_Wire>();
            foreach (var part in bendedTube.Parts)
            {
                if (part.IsBend)
                {
                    var wires2 = MakeTubeMarkers(tube, part.AsBend).Wires;
                    wires.AddRange(wires2);
                }
            }
            return wires;
        }

        /// <summary>
        /// Draws bend markers in the flat layout of the tube. X runs along the tube and Y runs
        /// around it, with one turn equal to tube.Period. First it draws brackets, then a "#order
        /// angle°" label. Next it moves everything to BendDistance, shifts it around the tube by
        /// the tilt, and flips it for end bends.
        /// </summary>
        public TubeMarkers MakeTubeMarkers(TubeData tube, FETubeBendPart part)
        {
            double zOffset = tube.Period;
            var bendPars = part.BendParameters;
            var wires = new List<OCTopoDS_Wire>();
            // The bracket arm is 1/50 of the tube length. A length of 1000 gives dy = -20, so x1
            // is -20 for start bends and +20 for end bends.
            var dy = -tube.Length / 50d;
            double x0 = 0d;
            double x1 = dy;
            if (bendPars.BendLocation == BendLocation.End)
            {
                x1 = -dy;
            }

            var z1 = 0.5 * zOffset;
            var z0 = 0d;
            var tr = new OCgp_Trsf();

            {
                // These edges draw a bracket: an upright at x0 from half a period down to 0, plus
                // arms at 0 and at half a period out to x1.
                var p00 = OC.Pnt(x0, z1, 0d);
                var p01 = OC.Pnt(x0, z0, 0d);
                var p02 = OC.Pnt(x1, z0, 0d);
                var p03 = OC.Pnt(x1, z1, 0d);
                wires.Add(p00.MakeEdgeTo(p01).WireFromEdge());
                wires.Add(p01.MakeEdgeTo(p02).WireFromEdge());
                wires.Add(p00.MakeEdgeTo(p03).WireFromEdge());
            }
            // A lead-in gets a second bracket between the lead-in distance and 0. For end bends it
            // is drawn on the other side.
            double leadin = part.GetLeadIn();
            if(!leadin.IsZero())
            {
                if (bendPars.BendLocation == BendLocation.End)
                {
                    leadin = -leadin;
                }
                var p00 = OC.Pnt(leadin, z1, 0d);
                var p01 = OC.Pnt(leadin, z0, 0d);
                var p02 = OC.Pnt(0, z0, 0d);
                var p03 = OC.Pnt(0, z1, 0d);
                wires.Add(p00.MakeEdgeTo(p01).WireFromEdge());
                wires.Add(p01.MakeEdgeTo(p02).WireFromEdge());
                wires.Add(p00.MakeEdgeTo(p03).WireFromEdge());
            }



            var factor = 100f;
            // The text width scales with the period. A period of 100 gives 100 / 10 / 100 = 0.1.
            var textWidth = (float)(zOffset / 10d) / factor;
            var degrees = part.GetAngle().ToDegrees();
            var font = MarkerFont.GetFont(factor);
            // BendOrder starts at zero and the angle is rounded to whole degrees. BendOrder 0 with
            // 90.4° reads "#1 90°".
            string ss = string.Format("#{0} {1}", (bendPars.BendOrder+1).ToString(), Math.Round(degrees) + "\u00b0");
            var texts = ShapeFromText.MakeWires(ss, font, false, true, factor, textWidth).ToCompound();
            OCgp_Pnt p0 = null;
            OCgp_Pnt p1 = null;
            ShapeBoundingBox.GetBoundingBox(texts, out p0, out p1, false);
            var xWide = p1.X() - p0.X();
            var yWide = p1.Y() - p0.Y();
            var ybottom = zOffset * 0.08;
            // Moves the text left by half its width plus the lead-in and places it near the bottom
            // of the band.
            var txts = texts.Translated(OC.Vec(-0.5 * xWide + leadin, ybottom - 1.5 * yWide, 0d));
            List<OCTopoDS_Wire> txtLines = txts.Wires().ToList();

            // The box is measured again after the move, so xCenter is the text's real centre and
            // can serve as the mirror axis.
            ShapeBoundingBox.GetBoundingBox(txts, out p0, out p1, false);
            xWide = p1.X() - p0.X();
            yWide = p1.Y() - p0.Y();
            var xCenter = p0.X() + 0.5 * xWide;
            double tiltAngle, tiltOffset;
            // An end bend's label is turned half a turn about a Y-parallel axis through its
            // centre, which mirrors it along the tube.
            if(bendPars.BendLocation == BendLocation.End)
            {
                tr = new OCgp_Trsf();
                var rotAx = new OCgp_Ax1(new OCgp_Pnt(xCenter, 0d, 0d), OCgp.DY());
                tr.SetRotation(rotAx, Math.PI);
                txtLines = Transform(txtLines, tr);
            }
            wires.AddRange(txtLines);

            tr = new OCgp_Trsf();
            tr.SetTranslation(OC.Vec(bendPars.BendDistance, 0d, 0d));
            // Only now are all brackets and text moved together to the bend's distance along the
            // tube.
            wires = Transform(wires, tr);

            // The tilt angle becomes a shift around the tube, as a share of the period. TiltAngle
            // 0 on a start bend gives -π/2, which is -0.25 period. With period 100 that is -25,
            // brought into range as 75. Negative shifts are pushed up one period at a time.
            tiltAngle = bendPars.TiltAngle - 0.5 * Math.PI;
            if (bendPars.BendLocation == BendLocation.End)
            {
                tiltAngle -= Math.PI;
            }
            tiltOffset = tiltAngle / (2 * Math.PI) * zOffset;
            if (!tiltOffset.IsZero())
            {
                while (tiltOffset < 0)
                    tiltOffset += zOffset;
            }

            // This reuses the transform from the move along the tube. SetTranslation replaces that
            // move with the tilt shift.
            tr.SetTranslation(OC.Vec(0d, tiltOffset, 0d));

            wires = Transform(wires, tr);
            // End bends are then turned half a turn about an X-parallel axis at the tilt height,
            // which flips the markers around that line.
            if (bendPars.BendLocation == BendLocation.End)
            {
                tr = new OCgp_Trsf();
                var rotAx = new OCgp_Ax1(new OCgp_Pnt(0d, tiltOffset, 0), OCgp.DX());
                tr.SetRotation(rotAx, Math.PI);
                wires = Transform(wires, tr);
            }

            TubeMarkers mrkrs = new TubeMarkers();
            mrkrs.Wires.AddRange(wires);
            return mrkrs;
        }

        /// <summary>
        /// Puts the wires in a compound, transforms it as one shape, and takes the wires back out.
        /// </summary>
        List<OCTopoDS_Wire> Transform(List<OCTopoDS_Wire> wires, OCgp_Trsf tr)
        {
            return wires.ToCompound().Transformed(tr).Wires().ToList();
        }
    }

    #endregion

    /// <summary>
    /// Each ToImportModel call makes its own importer and its own fresh model, so no results are
    /// shared between calls.
    /// </summary>
    public class ImportModelFromFEDocument
    {
        ImportModel model = new ImportModel();

        public static ImportModel ToImportModel(JD2Model document)
        {
            ImportModelFromFEDocument importer = new ImportModelFromFEDocument();
            importer.model.Name = document.Name;
            importer.ImportFETubes(document);
            return importer.model;
        }

        /// <summary>
        /// Adds only non-null items. The return value tells whether a conversion worked.
        /// </summary>
        bool AddIfNotNull(ImportItem item)
        {
            if (item != null)
            {
                model.AddChild(item);
                return true;
            }
            return false;
        }

        private void ImportFETubes(JD2Model document)
        {

            // Helper items are skipped. For other items, frame is tested first, then tube, then
            // plate, and the first matching type decides the conversion.
            foreach (var feItem in document.ItemsOfType<FEItem>())
            {
                if (feItem.IsHelperItem)
                {
                    continue;
                }
                bool wasDetected = false;
                FEFrame frame = feItem as FEFrame;
                if (frame != null)
                {
                    wasDetected = AddIfNotNull(ModelConvert.MakeFrameItem(frame));
                }
                else
                {
                    FETubeBase tube = feItem as FETubeBase;
                    if (tube != null)
                    {
                       wasDetected = AddIfNotNull(ModelConvert.MakeTubeItem(tube)) ;
                    }
                    else
                    {
                        FEPlate plate = feItem as FEPlate;
                        if (plate != null)
                        {
                           wasDetected = AddIfNotNull(ModelConvert.MakePlateItem(plate));
                        }
                    }
                }
                // An item that matches no type, or whose conversion returned null, is kept as an
                // UnknownShape built from its shape.
                if (!wasDetected)
                {
                    AddIfNotNull(new UnknownShape(feItem.Shape));
                }
            }
        }


    }
}
