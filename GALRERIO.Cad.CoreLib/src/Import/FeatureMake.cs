/*
 * Turns classified feature candidates into domain objects: flat plates, bent plates, composite
 * bent tubes, straight tubes, and plain geometry for unknown solids. Each builder copies the name
 * and import-file fields from the candidate. It also reads detection results already stored on the
 * candidate, so a candidate must carry the matching result before it is passed in. Tube building
 * first keeps only candidates with a determined profile and fills in a fallback material
 * description where none is set. It then builds a profile from that description plus the detected
 * wires.
 */
using System.Collections.Generic;

using BELTETRA.OCDotNet;
using GALRERIO.Cad.CCUtils;
using GALRERIO.Cad.CoreLib.Plates;
using GALRERIO.Cad.CoreLib.KFactor;


namespace GALRERIO.Cad.CoreLib.Import
{
	public static class FeatureMake
	{
		public static List<Plate> MakePlates(FeatureCandidates candidates)
		{
			List<Plate> plateItems = new List<Plate>();
			// Candidates that are neither flat nor bent plates are skipped, so the list can be
			// shorter than the input.
			foreach (FeatureCandidate s in candidates)
			{
				if (s.IsFlatPlate)
				{
					FlatPlate p = MakeFlatPLate(s);
					plateItems.Add(p);
				}
				else if (s.IsBendedPlate)
				{
					BendedPlate p = MakeBendedPlate(s);
					plateItems.Add(p);
				}
			}
			return plateItems;
		}

		public static FlatPlate MakeFlatPLate(FeatureCandidate c)
        {
			// Shell detection runs again here with its second argument true and replaces the
			// candidate's stored detection before holes and shells are read from it.
			c.ShellDetection = ShellsDetect.Detect(c.Solid, true);
			var flatplate = new FlatPlate(c.Solid);
			flatplate.PlateDimension = Plate.GetPlateDimension(c.FlatPlateDetectionResult.OuterFace);
			flatplate.OrginalThickness = c.FlatPlateDetectionResult.Thickness;
			flatplate.ShellDetection = c.ShellDetection;
			flatplate.Holes = PlateHoles.CreateFromShells(c.ShellDetection, flatplate);
			flatplate.Shape = c.Solid;
			flatplate.OrginalShape = c.Solid;
			flatplate.Name = c.Name;
			flatplate.ImportFileName = c.ImportFileName;
			flatplate.FullPathImportFileName = c.FullPathImportFileName;
			flatplate.OuterShell = c.ShellDetection.ShellFeature.OuterShell.Shell;
			flatplate.InnerShell = c.ShellDetection.ShellFeature.InnerShell.Shell;
			flatplate.OuterPlanerFace = c.FlatPlateDetectionResult.OuterFace;
			flatplate.InnerPlanerFace = c.FlatPlateDetectionResult.InnerFace;
			if (c.PartnerShapes.Count > 0)
				flatplate.PartnerShapes.AddRange(c.PartnerShapes);
			flatplate.SetCompoundsFromHoles();
			flatplate.DetectUpperSide();
			return flatplate;
		}


		public static BendedPlate MakeBendedPlate(FeatureCandidate c)
        {
			var bendedplate =  new BendedPlate();
			var algo = c.BendedPlateDetectionResult.Algo;
			bendedplate.OrginalThickness = c.BendedPlateDetectionResult.Thicknes;
			// Shape comes from the candidate's existing shell detection while OrginalShape keeps
			// the solid; unlike the flat case, detection is not run again.
			bendedplate.Shape = c.ShellDetection.Shape;
			bendedplate.OrginalShape = c.Solid;
			bendedplate.Name = c.Name;
			bendedplate.ImportFileName = c.ImportFileName;
			bendedplate.FullPathImportFileName = c.FullPathImportFileName;
			bendedplate.OuterShell = c.ShellDetection.ShellFeature.OuterShell.Shell;
			bendedplate.InnerShell = c.ShellDetection.ShellFeature.InnerShell.Shell;
			bendedplate.OuterPlanerFace = algo.OuterShell.PlanerFace;
			bendedplate.InnerPlanerFace = algo.InnerShell.PlanerFace;
			bendedplate.Holes = PlateHoles.CreateFromShells(c.ShellDetection, bendedplate);
			bendedplate.ShellDetection = c.ShellDetection;
			if (algo.OuterShell.HasCuttingEdges)
				bendedplate.GetTopSide().OpenCuttings = OCIt.ToCompound(algo.OuterShell.CuttingEdges);
			bendedplate.UnfoldResult = UnfoldBendedPlateResult.FromAlgo(c.BendedPlateDetectionResult.Algo, UnbendResultType.OK);
			bendedplate.KTable = algo.KTable;
			// The dimension is taken from the top planar face, not from a detection face as in the
			// flat case.
			bendedplate.PlateDimension = Plate.GetPlateDimensionFromInfo(new FaceInfo(bendedplate.TopPlanerFace()));
			if (c.PartnerShapes.Count > 0)
				bendedplate.PartnerShapes.AddRange(c.PartnerShapes);
			// The mapping is invalidated first and then ensured from the same algorithm object
			// that the unfold result was built from.
			bendedplate.InvalidateWireMapping();
			bendedplate.EnsureWiremappings(c.BendedPlateDetectionResult.Algo);
			return bendedplate;
		}

		public static List<CompositeBendedTube> MakeBendedTubes(FeatureCandidates tSCandidates)
		{
			List<CompositeBendedTube> plates = new List<CompositeBendedTube>();
			foreach (FeatureCandidate tsc in tSCandidates)
			{
				if (tsc.IsBendedTube)
				{
					var bt = MakeBendedTube(tsc);
					plates.Add(bt);


				}
			}
			return plates;
		}

		public static CompositeBendedTube MakeBendedTube(OCTopoDS_Shape shape)
        {
			// The shape is cast to a solid and wrapped in a new candidate whose second constructor
			// argument is true; the tube result is then read from that candidate.
			var fc = new FeatureCandidate(TopoCast.AsSolid(shape), true);
			return MakeBendedTube(fc);
        }


		public static CompositeBendedTube MakeBendedTube(FeatureCandidate c)
        {
			var i = c.BendedTubeDetectionResult;
			CompositeBendedTube bt = new CompositeBendedTube();
			// Only Parts and the 2D profile are copied to the tube; the material description built
			// with the profile is not kept.
			var profile = CreateMaterialProfileFromInformation(i.ProfileInformation);
			
			bt.Parts = i.Parts;
			bt.Profile = profile.Profile;

			return bt;
		}

		private static List<Tube> MakeTubes(List<FeatureCandidate> items)
		{
			var t = new List<Tube>();
			foreach (var c in items)
			{
				var tube = MakeTube(c);
				// Candidates whose profile cannot be built are dropped, so the rest of the list is
				// still built.
				if (tube == null)
					continue;
				t.Add(tube);
			}
			return t;
		}

		public static Tube MakeTube(FeatureCandidate s)
		{
			// A candidate with a material description gets a profile from its detected wires;
			// without one, the profile comes from the detected dimensions alone.
			var profile = s.MaterialDescription != null ? MakeMaterialProfile(s, s.MaterialDescription) : MakeProfile(s);

			if (profile == null)
				return null;
			return MakeTube(s, profile);
		}

		public static List<Tube> MakeTubes(FeatureCandidates c)
		{
			var valids = GetValidTubeCandidates(c);
			return MakeTubes(valids);
		}


		public static Tube MakeTubeWithDefaultMaterial(FeatureCandidate c)
		{
			var profile = MakeProfile(c);
			// The as-cast yields null if MakeTube returns a tube that is not a StraightTube.
			return MakeTube(c, profile) as StraightTube;
		}

		private static Tube MakeTube(FeatureCandidate s, MaterialProfile2D profile)
		{
			var up = s.TubeProfile.UpVector;
			return MakeTube(s, profile, up);
		}

		public static MaterialProfile2D CreateMaterialProfileFromInformation(DetectedProfileInfo p)
		{
			MaterialProfile2D m = null;
			
			if (p.IsCircular)
			{
				m = MaterialDescription.CreateCircularProfile(p.Diameter, p.Wallthickness, p.ToString());
			}
			else
			{
				m = MaterialDescription.CreateRectangularProfile(p.Width, p.Height, 
					p.Wallthickness, p.CornerRadius, p.ToString());
			}
			// Profiles built from detected information are marked available, unlike the fallback
			// from GetDummyMaterial.
			m.MaterialDescription.Available = true;
			return m;
		}

		public static MaterialProfile2D MakeProfile(FeatureCandidate s)
		{	
			return CreateMaterialProfileFromInformation(s.TubeProfile);
		}

		public static MaterialProfile2D MakeMaterialProfile(FeatureCandidate s, MaterialDescription d)
		{
			// The description's geometry is set from the detected profile first. The inner and
			// outer wires are then moved from their own Ax3 frames into one frame at the origin,
			// with Z as the main direction and Y as the X direction, so the 2D profile lies in
			// that frame.
			DetectedProfileInfo.SetGeometryOfMatDescription(s.TubeProfile, d);
			var outerWire = s.TubeDetectionResult.LocationResult.FaceResult.IntersectingFacesResult.Outer.Sorter.Wire;
			var innerWire = s.TubeDetectionResult.LocationResult.FaceResult.IntersectingFacesResult.Inner.Sorter.Wire;


			OCgp_Ax3 innerA3 = null;
			OCgp_Ax3 outerA3 = null;
			OCgp_Trsf tr = null;
			OCgp_Ax3 destA3 = new OCgp_Ax3(OCgp.Origin(), OCgp.DZ(), OCgp.DY());

			innerA3 = s.TubeDetectionResult.LocationResult.FaceResult.IntersectingFacesResult.Inner.Ax3;
			tr = new OCgp_Trsf();
			tr.SetDisplacement(innerA3, destA3);
			var d2_1 = OCUtils.FixWireOrder(OCTopoDS.Wire(OCUtils.TransformShape(innerWire, tr)));


			outerA3 = s.TubeDetectionResult.LocationResult.FaceResult.IntersectingFacesResult.Outer.Ax3;
			tr = new OCgp_Trsf();
			tr.SetDisplacement(outerA3, destA3);
			var d2_2 = OCTopoDS.Wire(OCUtils.TransformShape(outerWire, tr));
			d2_2 = OCUtils.FixWireOrder(d2_2);

			var p = new Profile2D();
			var outer = new Contour2D(d2_2);
			var inner = new Contour2D(d2_1);
			p.AddOuterContour(outer);
			// The inner contour is added against the outer contour passed with it, so the profile
			// ends up with one outer and one inner contour.
			p.AddInnerContour(outer, inner);

			var m = new MaterialProfile2D(p, d);
			return m;
		}

		private static Tube MakeTube(FeatureCandidate s, MaterialProfile2D profile, OCgp_Dir rup)
		{
			Tube t = null;
			// The first two detection points give the ends of the tube.
			var p0 = s.TubeDetectionResult.Points[0];
			var p1 = s.TubeDetectionResult.Points[1];
			t = new FixedStraightTube(s.Solid, rup,
				profile.Profile, profile.MaterialDescription, p0, p1, false);

			t.Name = s.Name;
			t.ImportFileName = s.ImportFileName;
			t.FullPathImportFileName = s.FullPathImportFileName;
			if (s.PartnerShapes.Count > 0)
				t.PartnerShapes.AddRange(s.PartnerShapes);
			return t;

		}

		public static List<GeometryData> MakeGeometries(FeatureCandidates c)
		{
			var list = new List<GeometryData>();

			foreach (FeatureCandidate s in c)
            {
				if (s.IsUnknown)
				{
					list.Add(MakeGeometry(s));
				}
            }
			return list;

		}

		/// <summary>
		/// Only the solid, the name and the import-file fields are copied; partner shapes are not.
		/// </summary>
		public static GeometryData MakeGeometry(FeatureCandidate s)
		{
			GeometryData g = new GeometryData(s.Solid, s.Name);

			g.ImportFileName = s.ImportFileName;
			g.FullPathImportFileName = s.FullPathImportFileName;
			return g;

		}


		private static List<FeatureCandidate> GetValidTubeCandidates(FeatureCandidates c)
		{
			List<FeatureCandidate> r = new List<FeatureCandidate>();
			foreach (FeatureCandidate s in c)
			{
				// A tube candidate is accepted only if its profile is determined. A missing
				// material description is filled in here, which changes the candidate itself.
				if (s.IsTube && s.TubeProfile.IsDetermined)
				{
					if (s.MaterialDescription == null)
					{
						s.MaterialDescription = GetDummyMaterial(s).MaterialDescription;
					}
					r.Add(s);
				}
			}
			return r;
		}

		private static MaterialProfile2D GetDummyMaterial(FeatureCandidate c)
		{
			// The fallback description is marked unavailable. Its profile is then built by
			// MakeMaterialProfile, which also needs the candidate's detected wires.
			MaterialDescription d = new MaterialDescription();
			DetectedProfileInfo.SetGeometryOfMatDescription(c.TubeDetectionResult.ProfileInformation, d);
			d.Available = false;
			d.ProfileInfo = c.TubeDetectionResult.ProfileInformation.GetMaterialDimension();
			return MakeMaterialProfile(c, d);
		}

		public static List<Tube> MakeValidTubes(FeatureCandidates c)
		{
			var valids = GetValidTubeCandidates(c);
			return MakeTubes(valids);
		}
	}
}
