/*
 * Models a sheet part as a shape item with two shell sides, outer and inner, each kept in
 * PlateSides with its shell, planar face, open wire compounds, as-built face and wire map.
 * ShellIndex picks which side counts as the top. Flip swaps it and rebuilds the data derived from
 * it. The material, when set, decides the thickness, the cutting gas, silk technology and grinding
 * defaults, and several getters force their stored values to agree with it.
 * GetClosedPlanerWiresByType sorts the top-face wires, plus relocated blind-hole wires from the
 * bottom face, into cutting, engraved and ignored lists, using wire mappings and the hole
 * attributes. Those lists feed the as-built faces, the compounds and DXF export. Persistence goes
 * through ToDataDictionary/FromDataDictionary, with the shapes stored by index in a ShapeSet, and
 * Copy round-trips through both.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Text;
using GALRERIO.Cad.CCUtils;
using GALRERIO.Cad.Translator;
using GALRERIO.Cad.Utils;
using WindMill.Archive;
using BELTETRA.OCDotNet;

namespace GALRERIO.Cad.CoreLib.Plates
{
	/// <summary>
	/// Plate holds lazily filled caches: shape info, mass properties, plate dimension, as-built
	/// faces and wire maps. Setters that change geometry or material clear some of these caches
	/// through InvalidateCache or InvalidateItemCheckResult, so code that adds state feeding those
	/// caches must clear them the same way.
	/// </summary>
	[TypeConverter(typeof(PlateTypeConverter))]
	public class Plate : ShapeItem
	{
		#region Plate properties definitions

		/// <summary>
		/// Marker radii for cutting start points, one named for DXF output and one for the
		/// visualizer.
		/// </summary>
		public const double StartPointRadiusDxf = 0.2;
		public const double StartPointRadiusVisualizer = 1d;
		protected const string CATEGORY_PLATE_PROPS = "1) Plate properties";
		/// <summary>
		/// Property grid order values. Numbers repeat because each one orders only within its own
		/// category: Width 3 sits in "2) Info", while CuttingGas 3 sits in the plate properties
		/// category.
		/// </summary>
		private const int PropertyOrder_Weight = 5;
		private const int PropertyOrder_Width = 3;
		private const int PropertyOrder_Height = 4;
		protected const int PropertyOrder_PlateMaterial = 1;
		protected const int PropertyOrder_MatCertificate = 6;
		protected const int PropertyOrder_Platethickness = 2;
		protected const int PropertyOrder_CuttingGas = 3;
		protected const int PropertyOrder_GrindingDirection = 4;
		protected const int PropertyOrder_SilkTechnology = 5;
		protected const int PropertyOrder_ShowGravingOpen = 3;
		protected const int PropertyOrder_ShowDimensions = 4;
		protected const int PropertyOrder_ShowBendingIgnored = 5;
		protected const int PropertyOrder_ShowStartPoints = 6;
		#endregion
		/// <summary>
		/// Volume properties of Shape, computed on first use by ShapeProperties and cleared by
		/// InvalidateCache. Weight reads its mass.
		/// </summary>
		protected OCGProp_GProps _shapeProperties;
		/// <summary>
		/// Built from Shape on first read of ShapeInfo and cleared by InvalidateCache.
		/// </summary>
		protected ShapeInfo _shapeInfo;
        /// <summary>
        /// OuterShell, InnerShell and the two planar-face properties are views onto the two-element
        /// PlateSides array. ShellSide.Outer and ShellSide.Inner must therefore cast to 0 and 1,
        /// which CalculateAsBuildShapes and the other index-based loops also rely on.
        /// </summary>
        public OCTopoDS_Shape OuterShell { get { return this.PlateSides[(int)ShellSide.Outer].Shell; } set { this.PlateSides[(int)ShellSide.Outer].Shell = value; } }
        public OCTopoDS_Shape InnerShell { get { return this.PlateSides[(int)ShellSide.Inner].Shell; } set { this.PlateSides[(int)ShellSide.Inner].Shell = value; } }
        public OCTopoDS_Face OuterPlanerFace { get { return this.PlateSides[(int)ShellSide.Outer].PlanerFace; } set { this.PlateSides[(int)ShellSide.Outer].PlanerFace = value; } }
        public OCTopoDS_Face InnerPlanerFace { get { return this.PlateSides[(int)ShellSide.Inner].PlanerFace; } set { this.PlateSides[(int)ShellSide.Inner].PlanerFace = value; } }

		/// <summary>
		/// Raw flag. The SilkTechnology getter resets it to false whenever the current material
		/// does not allow silk.
		/// </summary>
		protected bool _silkTechnology;
		protected GrindingDirectionType _grindingDirection = GrindingDirectionType.DontCare;
		protected PlateMaterial _plateMaterial;
		protected bool _materialCertificate;
		/// <summary>
		/// Read from stored data, and forced to true in FromDataDictionary when the geometric
		/// thickness is zero.
		/// </summary>
		public bool AllowThicknessChange;
        /// <summary>
        /// Result of shell detection on Shape. FromDataDictionary restores it or detects it again,
        /// and EnsureHoles fills it when null. The fallback shells and planar faces come from it.
        /// </summary>
        public ShellsDetection ShellDetection;
        /// <summary>
        /// Stays null until EnsureHoles succeeds. Wire classification, open-wire building and
        /// mapping all check for it or depend on it.
        /// </summary>
        public PlateHoles Holes;
		/// <summary>
		/// Created empty on first read of StartPoints, so readers never get null.
		/// </summary>
		private List<OCgp_Pnt> _startPoints;
		private bool _showDimensions;
		/// <summary>
		/// Property grid wrappers, each created once on first access and bound to this plate.
		/// </summary>
		private PlateEditThick _thickEdit;
		private PlateEditGrinding _grindingDirectionEditor;
		private PlateEditCutting _plateEditCutting;
		private PlateEditMat _edit;
        /// <summary>
        /// MinValue means unchanged since creation or loading. The Shape setter sets it to the
        /// current time, and FromDataDictionary resets it last.
        /// </summary>
        protected DateTime _modifiedTime = DateTime.MinValue;
		/// <summary>
		/// Exactly two sides. ShellIndex chooses the top one, and GetOtherSide gives the bottom.
		/// </summary>
		public PlateSide[] PlateSides = new PlateSide[] { new PlateSide(), new PlateSide() };

		#region nested types

		/// <summary>
		/// Names passed to RaiseChanged so listeners can tell which aspect of the plate changed.
		/// </summary>
		public static class EventType
		{
            public static string StartPoints = "StartPoints";
            public static string ShowFoldedPlate = "ShowFoldedPlate";
			public static string ShowDimensions = "ShowDimensions";
			public static string PlateAmount = "PlateAmount";
			public static string SilkTechnology = "SilkTechnology";
			public static string GrindingDirection = "GrindingDirection";
			public static string PlateMaterial = "PlateMaterial";
			public static string Thickness = "Thickness";
			public static string GeometricalThickness = "GeometricalThickness";
		}

		/// <summary>
		/// Property grid wrapper whose text shows the effective thickness, rounded to two decimals.
		/// A thickness of 3.14159 shows as "t=3.14 [mm]".
		/// </summary>
		[TypeConverter(typeof(ReferenceConverter))]
		public class PlateEditThick : PlateEditBase
		{
			public PlateEditThick(Plate p) : base(p)
			{
			}

			public override string ToString()
			{
				return string.Format("t={0} [mm]", Math.Round(Plate.Thickness, 2));
			}		
		}

		/// <summary>
		/// Shows the cutting gas. A CutTechnologie of "N" or "n" gives the "Nitrogen" text through
		/// TR.Translate, and any other value gives "Oxygen".
		/// </summary>
		[TypeConverter(typeof(ReferenceConverter))]
		public class PlateEditCutting : PlateEditBase
		{
			public PlateEditCutting(Plate p) : base(p)
			{
			}

			public override string ToString()
			{
				if (Plate.CutTechnologie.ToUpper() == "N")
					return TR.Translate("Nitrogen");
				return TR.Translate("Oxygen");
			}
		}


		/// <summary>
		/// Maps "x" or "y", in either case, to the matching direction text. GrindingDirection
		/// returns "" for DontCare, which falls through to the "Dont care" text.
		/// </summary>
		[TypeConverter(typeof(ReferenceConverter))]
		public class PlateEditGrinding : PlateEditBase
		{
			public PlateEditGrinding(Plate p) : base(p)
			{
			}

			public override string ToString()
			{
				string res = TR.Translate("Dont care");
				if (Plate.GrindingDirection.ToLower() == "x")
					res = TR.Translate("X direction");
				else if (Plate.GrindingDirection.ToLower() == "y")
					res = TR.Translate("Y direction");
				return res;
			}
		}

		/// <summary>
		/// Displays the material description in the current language, or "" without a material.
		/// </summary>
		[TypeConverter(typeof(ReferenceConverter))]
		public class PlateEditMat : PlateEditBase
		{
			public PlateEditMat(Plate p) : base(p)
			{
			}

			public override string ToString()
			{
				return Plate.PlateMaterialName;
			}
		}

		/// <summary>
		/// Base for the grid wrappers. It keeps a reference to the plate, so each wrapper shows
		/// live values rather than a snapshot.
		/// </summary>
		[TypeConverter(typeof(ReferenceConverter))]
		public class PlateEditBase
		{
			public Plate Plate;

			public PlateEditBase(Plate p)
			{
				Plate = p;
			}

			/// <summary>
			/// Equality compares display text only, so wrappers of two different plates with the
			/// same material or thickness text compare equal.
			/// </summary>
			public override bool Equals(object obj)
			{
				return obj != null && obj.ToString() == ToString();
			}

			public override int GetHashCode()
			{
				return base.GetHashCode();
			}
		}

		public enum CutTechnologieEnum
		{
			Oxygen = 0,
			Nitro = 1
		};

		#endregion nested types

		/// <summary>
		/// A plate without an owner. PlateCollection then returns null and ShortName returns "P".
		/// </summary>
		public Plate() : this(null as PlateCollection)
		{
		}

		/// <summary>
		/// The compound dictionary must exist before GetCompound, SetCompound or the translate and
		/// serialize steps run. The name comes from BasePlateName passed through TR.Translate.
		/// </summary>
		public Plate(PlateCollection owner) : base(owner)
		{
			CompoundDictionary = new Dictionary<CompoundType, OCTopoDS_Compound>();
			Name = TR.Translate(BasePlateName);
		}

		/// <summary>
		/// The single-string constructor is the one CreatePlate looks up by reflection. Every
		/// subclass that is copied or loaded through CreatePlate needs one.
		/// </summary>
		public Plate(string id) : this()
		{
			Id = id;
		}

		public DateTime ModifiedTime
		{
			get { return _modifiedTime; }
		}

        /// <summary>
        /// Called from the Shape setter, so ModifiedTime tracks geometry replacement only.
        /// </summary>
        protected void SetModified()
        {
            _modifiedTime = DateTime.Now;
        }

		/// <summary>
		/// Joins the result of SanitizedName(26) and ProductionName with an underscore and adds
		/// ".DXF". If they are "Bracket" and "A1", the result is "Bracket_A1.DXF".
		/// </summary>
		public override string ProductID
		{
			get { return string.Format("{0}_{1}.DXF", SanitizedName(26), ProductionName); }
		}

        /// <summary>
        /// Default cutting gas code. ForceSetCutTechnology replaces it when the material does not
        /// allow a choice.
        /// </summary>
        string _cutTechnologie = "O";

		/// <summary>
		/// Copies each plate in order through Copy. Each copy is created with a fresh Guid, which
		/// is then replaced by the stored Id when its data is loaded.
		/// </summary>
		public static List<Plate> Clone(IEnumerable<Plate> plates)
		{
			List<Plate> res = new List<Plate>();
			foreach (Plate p in plates)
				res.Add(p.Copy() as Plate);
			return res;
		}

		#region Transformatie Zaken

		/// <summary>
		/// Displacement from the plate's Corner frame onto the default frame, so plate-local
		/// geometry lands on the XY plane with the corner at the origin. It reads PlateDimension,
		/// so that must be available.
		/// </summary>
		public OCgp_Trsf PlateCoorToXY()
		{
			OCgp_Trsf t = new OCgp_Trsf();
			t.SetDisplacement(PlateDimension.Corner, new OCgp_Ax3());
			return t;
		}

		/// <summary>
		/// The reverse displacement of PlateCoorToXY, from the default frame back onto the plate's
		/// Corner frame.
		/// </summary>
		public OCgp_Trsf XYCoorToPlate()
		{
			OCgp_Trsf t = new OCgp_Trsf();
			t.SetDisplacement(new OCgp_Ax3(), PlateDimension.Corner);
			return t;
		}


		/// <summary>
		/// Replaces all three open compounds of one side. Null values are stored as given, and
		/// later readers check for null.
		/// </summary>
		public void SetOpenWires(int side, OCTopoDS_Compound openCuttings, OCTopoDS_Compound openIgnored,
									  OCTopoDS_Compound openEngraved)
		{
			this.PlateSides[side].OpenCuttings = openCuttings;
			this.PlateSides[side].OpenIgnored = openIgnored;
			this.PlateSides[side].OpenEngraved = openEngraved;
		}

		/// <summary>
		/// Converts each list with ToCompound before storing, so every compound on that side is
		/// rebuilt from the given wires.
		/// </summary>
		public void SetOpenWires(int side, List<OCTopoDS_Wire> openCuttings, List<OCTopoDS_Wire> openIgnored,
									  List<OCTopoDS_Wire> openEngraved)
		{
			this.PlateSides[side].OpenCuttings= openCuttings.ToCompound();
			this.PlateSides[side].OpenIgnored= openIgnored.ToCompound();
			this.PlateSides[side].OpenEngraved= openEngraved.ToCompound();
        }

		static void Swap<T>(ref T v1, ref T v2)
		{
			T temp = v1;
			v1 = v2;
			v2 = temp;
		}

		/// <summary>
		/// Exchanges the open cutting, engraved and ignored compounds between the outer and inner
		/// sides.
		/// </summary>
		protected void ReverseOpenWires()
		{
			Swap(ref this.PlateSides[(int)ShellSide.Outer].OpenCuttings, ref this.PlateSides[(int)ShellSide.Inner].OpenCuttings);
			Swap(ref this.PlateSides[(int)ShellSide.Outer].OpenEngraved, ref this.PlateSides[(int)ShellSide.Inner].OpenEngraved);
			Swap(ref this.PlateSides[(int)ShellSide.Outer].OpenIgnored, ref this.PlateSides[(int)ShellSide.Inner].OpenIgnored);
		}


		/// <summary>
		/// Moves the open compounds of one side by v and stores the results on the other side. A
		/// null compound on the source side leaves the target's value in place. FromDataDictionary
		/// uses this with v equal to the thickness along the reversed corner normal.
		/// </summary>
		public void CopyOpenWires(int sideFrom, OCgp_Vec v)
		{
            int sideTo = GetOtherSide(sideFrom);
            if (this.PlateSides[sideFrom].OpenCuttings != null)
			{
                this.PlateSides[sideTo].OpenCuttings = this.PlateSides[sideFrom].OpenCuttings.Translated(v);
			}
			if (this.PlateSides[sideFrom].OpenEngraved!=null)
			{
                this.PlateSides[sideTo].OpenEngraved = this.PlateSides[sideFrom].OpenEngraved.Translated(v);
			}
			if (this.PlateSides[sideFrom].OpenIgnored!=null)
			{
                this.PlateSides[sideTo].OpenIgnored = this.PlateSides[sideFrom].OpenIgnored.Translated(v);
            }
        }


		#endregion



		#region Copy

		/// <summary>
		/// Deep copy through the plate's own persistence. The plate and its shapes are written to a
		/// DataDictionary and a ShapeSet byte array.
		/// </summary>
		public override ShapeItem Copy()
		{
			DataDictionary dd = new DataDictionary();
			ShapeSet shapeSet = new ShapeSet();
			ToDataDictionary(dd, shapeSet);
			dd.AddValue("ShapeSet", shapeSet.ToByteArray());

			// sometimes we have circular references
			System.IO.MemoryStream ms = new System.IO.MemoryStream();
			System.Runtime.Serialization.Formatters.Binary.BinaryFormatter bf = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
			// The BinaryFormatter round trip through memory gives a DataDictionary graph that
			// shares no object references with the original. Position must be reset to 0 before
			// reading.
			bf.Serialize(ms, dd);
			ms.Position = 0;
			dd = bf.Deserialize(ms) as DataDictionary;

			// Creates an instance of the same runtime type. FromDataDictionary then overwrites its
			// Id with the stored one and rebuilds geometry from the shape bytes.
			Plate plate = CreatePlate(GetType().ToString(), Guid.NewGuid().ToString());
			shapeSet = ShapeSet.FromByteArray(dd.GetValue("ShapeSet") as byte[]);
			plate.FromDataDictionary(dd, shapeSet);

			return plate;
		}

		#endregion Copy
		/// <summary>
		/// Resolves the type from its name. Type.GetType without an assembly-qualified name only
		/// searches the calling assembly and the core library, and an unresolved name gives null.
		/// The type must also have a public constructor taking one string, or GetConstructor
		/// returns null.
		/// </summary>
		public static Plate CreatePlate(string typeName, string plateId)
		{
			Type t = Type.GetType(typeName);
			if (t == null)
			{
				return null;
			}
			else
			{
				return t.GetConstructor(new Type[] {typeof (string)}).Invoke(new object[] {plateId}) as Plate;
			}
		}

		public Dictionary<CompoundType, OCTopoDS_Compound> CompoundDictionary { get; set; }

		/// <summary>
		/// Returns null both for a missing key and for a key stored with null, so ContainsCompound
		/// treats the two the same.
		/// </summary>
		public OCTopoDS_Compound GetCompound(CompoundType compoundType)
		{
			if (CompoundDictionary.ContainsKey(compoundType))
				return CompoundDictionary[compoundType];
			return null;
		}

		/// <summary>
		/// Adds the entry or overwrites it. Passing null keeps the key but makes ContainsCompound
		/// false.
		/// </summary>
		public void SetCompound(CompoundType compoundType, OCTopoDS_Compound compound)
		{
			CompoundDictionary[compoundType] = compound;
		}

        /// <summary>
        /// compounds in XY
        /// </summary>
		public IEnumerable<OCTopoDS_Edge> GetEdgesXY(CompoundType compoundType)
		{
            // Gives null, not an empty sequence, when no compound of that type is present.
            var c = GetCompoundXY(compoundType);
			return c == null ? null : c.Edges();
		}

        /// <summary>
        /// Compound in XY
        /// </summary>
        public OCTopoDS_Compound GetCompoundXY(CompoundType compoundType)
        {
            OCTopoDS_Compound res = null;
            var c = GetCompound(compoundType);
            if (c != null)
            {
                res= TransformToXYIfNotNull(c);
            }
            return res;
        }

		public bool ContainsCompound(CompoundType compoundType)
		{
			return GetCompound(compoundType) != null;
		}

		/// <summary>
		/// Applies PlateCoorToXY to the shape and casts the result back to a compound.
		/// </summary>
		private OCTopoDS_Compound TransformToXYIfNotNull(OCTopoDS_Compound c)
		{
            if(c!=null)
            {
                return OCTopoDS.Compound(OCUtils.TransformShape(c,PlateCoorToXY()));
            }
            return null;
        }

        /// <summary>
        /// Uses the inverse of PlateCoorToXY, taking XY geometry back into plate coordinates.
        /// </summary>
        private OCTopoDS_Compound TransformFromXYIfNotNull(OCTopoDS_Compound c)
        {
            if (c != null)
            {
                return OCTopoDS.Compound(OCUtils.TransformShape(c, PlateCoorToXY().Inverted()));
            }
            return null;
        }

		public List<OCgp_Pnt> StartPoints
		{
			// Lazily creates the list without raising an event. Callers may add to the returned
			// list in place, and no change event follows.
			get
			{
				if (_startPoints == null)
					_startPoints = new List<OCgp_Pnt>();
				return _startPoints;
			}
			// Stores the given reference and raises the StartPoints event even when the same list
			// is assigned again. A null value is replaced by a new empty list on the next read.
			set
			{
				this._startPoints = value;
					RaiseChanged(Plate.EventType.StartPoints);
			}
		}

        /// <summary>
        /// Builds a new list of transformed points on each call, so editing the result does not
        /// touch StartPoints.
        /// </summary>
        public List<OCgp_Pnt> StartPointsXY
        {
            get 
            {
                return StartPoints.Select(startPoint => startPoint.Transformed(PlateCoorToXY())).ToList();
            }
        }


		/// <summary>
		/// Delegates validation to PlateCheck. Setters in this class call InvalidateItemCheckResult
		/// so that this check runs again.
		/// </summary>
		protected override ItemCheckResult GetItemCheckResult()
		{
			return PlateCheck.CheckPlate(this);
		}

		#region Properties voor de Property view in het model

		[GALRERIOCadBrouwsable]
		[GALRERIOCadCadVisualAspect]
		[GALRERIOCadCategory("2) Info")]
		[GALRERIOCadDisplayName("Height")]
		[PropertyOrder(PropertyOrder_Height)]
		public double HeightProp
		{
			// Rounded to one decimal for display, so 123.456 shows as 123.5.
			get
			{
				return Math.Round(this.Height, 1);
			}
		}

		[GALRERIOCadBrouwsable]
		[GALRERIOCadCadVisualAspect]
		[GALRERIOCadCategory("2) Info")]
		[GALRERIOCadDisplayName("Weight [kg]")]
		[PropertyOrder(PropertyOrder_Weight)]
        public virtual double Weight
		{
			// Multiplies the volume mass by 1e-6 and by the material density, rounded to four
			// decimals. A mass of 2,000,000 with density 7.85 gives 15.7. Without a material, or
			// when any step throws (for example ShapeProperties is null because there is no
			// shape), the result is 0.
			get
			{
				try
				{
					if (PlateMaterial != null)
						return Math.Round(this.ShapeProperties.Mass() * Math.Pow(10, -6) * PlateMaterial.Density, 4);
				}
				catch
				{
				}
				return 0;
			}
		}

		public PlateCollection PlateCollection
		{
			get
			{
				// Null when the owner is missing or is not a PlateCollection.
				return this.Owner as PlateCollection;
			}
		}

		public override string ShortName
		{
			get 
			{
				// One-based position in the owning collection. The third plate gives "P3".
				if(this.PlateCollection!=null)
					return "P" + (this.PlateCollection.IndexOf(this)+1).ToString();
				return "P";
			}
		}

		[GALRERIOCadBrouwsable]
		[GALRERIOCadCadVisualAspect]
		[GALRERIOCadCategory("2) Info")]
		[GALRERIOCadDisplayName("Width")]
		[PropertyOrder(PropertyOrder_Width)]
		public double WidthProp
		{
			get
			{
				return Math.Round(this.Width, 1);
			}
		}

		public double Width
		{
			get
			{
				// 0 when no plate dimension can be made, which happens when there is no top planar
				// face.
				if (PlateDimension!=null)
				{
					return PlateDimension.Width;
				}
				return 0;
			}
		}

        /// <summary>
        /// Puts the side with more blind holes on top. With 3 blind holes on the outer side, 1 on
        /// the inner side, and ShellIndex at Inner, Flip runs. Equal counts, or a plate without
        /// holes, leave the plate as it is.
        /// </summary>
        public void DetectUpperSide()
        {
            if (Holes == null)
                return;
            int blindHolesOnInner = Holes.GetBlindHolesOnInner();
            int blindHolesOnOuter = Holes.GetBlindHolesOnOuter();
            if (blindHolesOnOuter > blindHolesOnInner && this.ShellIndex == (int)ShellSide.Inner)
            {
                Flip();
            }
            else if(blindHolesOnOuter < blindHolesOnInner && this.ShellIndex == (int)ShellSide.Outer)
            {
                Flip();
            }
        }

		public double Height
		{
			get
			{
				if (PlateDimension != null)
				{
					return PlateDimension.Height;
				}
				return 0;
			}
		}

        public bool ShowDimensions
		{
			get { return _showDimensions; }
			// Raises ShowDimensions only when the value actually changes.
			set
			{
				if (_showDimensions != value)
				{
					_showDimensions = value;
					RaiseChanged(Plate.EventType.ShowDimensions);
				}
			}
		}

		[GALRERIOCadDisplayName("Plate thicknes")]
		[GALRERIOCadCadVisualAspect()]
		[GALRERIOCadBrouwsable]
		[GALRERIOCadCategory(CATEGORY_PLATE_PROPS)]
		[PropertyOrder(PropertyOrder_Platethickness)]
		[TypeConverter(typeof(ReferenceConverter))]
		public PlateEditThick EditPlateThickness
		{
			get
			{
				if (_thickEdit == null)
					_thickEdit = new PlateEditThick(this);
				return _thickEdit;
			}
			set
			{
			}
		}

		[GALRERIOCadDisplayName("Grinding direction")]
		[GALRERIOCadCadVisualAspect()]
		[GALRERIOCadBrouwsable]
		[ReadOnly(false)]
		[GALRERIOCadCategory(CATEGORY_PLATE_PROPS)]
		[PropertyOrder(PropertyOrder_GrindingDirection)]
		[TypeConverter(typeof(ReferenceConverter))]
		public PlateEditGrinding GrindingDirectionEditor
		{
			get
			{
				if (_grindingDirectionEditor == null)
					_grindingDirectionEditor = new PlateEditGrinding(this);
				return _grindingDirectionEditor;
			}
			set { }
		}

		[GALRERIOCadDisplayName("Cutting gas")]
		[GALRERIOCadCadVisualAspect()]
		[GALRERIOCadBrouwsable]
		[ReadOnly(false)]
		[GALRERIOCadCategory(CATEGORY_PLATE_PROPS)]
		[PropertyOrder(PropertyOrder_CuttingGas)]
		[TypeConverter(typeof(ReferenceConverter))]
		public PlateEditCutting CutTechnologieType
		{
			get
			{
				if (_plateEditCutting == null)
					_plateEditCutting = new PlateEditCutting(this);
				return _plateEditCutting;
			}
			set { ; }
		}

		[GALRERIOCadDisplayName("Plate material")]
		[GALRERIOCadCadVisualAspect()]
		[GALRERIOCadBrouwsable]
		[GALRERIOCadCategory(CATEGORY_PLATE_PROPS)]
		[PropertyOrder(PropertyOrder_PlateMaterial)]
		[TypeConverter(typeof(ReferenceConverter))]
		public PlateEditMat EditMaterial
		{
			get
			{
				if (_edit == null)
					_edit = new PlateEditMat(this);
				return _edit;
			}
			set
			{
			}
		}

		/// <summary>
		/// Same text as PlateMaterialName, so a plate without a material shows as an empty string.
		/// </summary>
		public override string ToString()
		{
			return PlateMaterialName;
		}

		public string PlateMaterialName
		{
			get
			{
				if (PlateMaterial == null)
					return "";
				return PlateMaterial.GetTranslatedDescription(TR.CurrentLanguage);
			}
		}
		/// <summary>
		/// Material description plus thickness, with up to two decimals. A thickness of 2.5 gives
		/// "Name - 2.5 mm", and 1.234 gives "Name - 1.23 mm". Without a material the text is
		/// TR.Translate("No material").
		/// </summary>
		public string FullPlateMaterialName
		{
			get
			{
				if (PlateMaterial == null)
					return TR.Translate("No material");
				return String.Format("{0} - {1:0.##} mm", PlateMaterialName, Thickness);
			}
		}


		public ShapeInfo ShapeInfo
		{
			// Stays null while Shape is null, and is computed again after InvalidateCache.
			get
			{
				if (_shapeInfo == null)
				{
					if (Shape != null)
						_shapeInfo = new ShapeInfo(Shape);
				}
				return _shapeInfo;
			}
		}

		#endregion

		#region Properties

		[GALRERIOCadDisplayName("Material certificate")]
		[GALRERIOCadCadVisualAspect]
		[GALRERIOCadBrouwsable]
		[GALRERIOCadCategory(CATEGORY_PLATE_PROPS)]
		[ReadOnly(false)]
		[PropertyOrder(PropertyOrder_MatCertificate)]
		public bool MaterialCertificate
		{
			get
			{
				return _materialCertificate;
			}
			set
			{
				if (value != _materialCertificate)
				{
					_materialCertificate = value;
				}
			}
		}

		[GALRERIOCadDisplayName("Silk technology")]
		[GALRERIOCadCadVisualAspect]
		[GALRERIOCadBrouwsable]
		[GALRERIOCadCategory(CATEGORY_PLATE_PROPS)]
		[ReadOnly(false)]
		[PropertyOrder(PropertyOrder_SilkTechnology)]
		public bool SilkTechnology
		{
			// The getter can change state. If the current material does not allow silk, the stored
			// flag is cleared before it is returned.
			get
			{
				ForceSilkTechnology(this);
				return _silkTechnology;
			}
			// After forcing, the flag may already be back to false, but the check is still
			// invalidated and the event still raised. Setting true on a material that does not
			// allow silk reads back as false.
			set
			{
				if (_silkTechnology != value)
				{
					_silkTechnology = value;
					ForceSilkTechnology(this);
					InvalidateItemCheckResult();
					RaiseChanged(Plate.EventType.SilkTechnology);
				}
			}
		}

		/// <summary>
		/// False without a material. Otherwise the material decides through AllowSilkTechnologie.
		/// </summary>
		public bool CanChangeSilk(Plate p)
		{
			if (PlateMaterial == null)
				return false;
			return PlateMaterial.AllowSilkTechnologie();
		}

		private void ForceSilkTechnology(Plate p)
		{
			if (!CanChangeSilk(p))
				_silkTechnology = false;
		}


		/// <summary>
		/// The stored code only survives when the material allows a change. Otherwise reads and
		/// writes return the material's CutTechnologie, or "O" without a material. Setting "N" on
		/// such a material whose code is "O" reads back "O".
		/// </summary>
		public string CutTechnologie
		{
			get
			{
				ForceSetCutTechnology();
				return _cutTechnologie;
			}
			set
			{
				_cutTechnologie = value;
				ForceSetCutTechnology();
			}
		}

		void ForceSetCutTechnology()
		{
			if (!CanChangeCutTechnologie())
			{
				if (PlateMaterial != null)
					_cutTechnologie = this.PlateMaterial.CutTechnologie;
				else
					_cutTechnologie = "O";
			}
		}

		public bool HasGrindingDirection()
		{
			if (PlateMaterial == null)
				return false;
			return PlateMaterial.HasGrindingDirection;
		}

		public bool CanChangeCutTechnologie()
		{
			if (PlateMaterial == null)
				return false;
			return PlateMaterial.AllowChangeTechnology;
		}

		/// <summary>
		/// DontCare reads as "". The setter accepts "x" or "y" in any case, and empty or unknown
		/// text becomes DontCare.
		/// </summary>
		public string GrindingDirection
		{
			get
			{
				if (_grindingDirection == GrindingDirectionType.DontCare)
					return "";
				return _grindingDirection.ToString();
			}
			set
			{
				if (string.IsNullOrEmpty(value))
				{
					GrindingDirectionType = GrindingDirectionType.DontCare;
				}
				else if (value.ToLower() == "x")
				{
					GrindingDirectionType = GrindingDirectionType.X;
				}
				else if (value.ToLower() == "y")
				{
					GrindingDirectionType = GrindingDirectionType.Y;
				}
				else
				{
					GrindingDirectionType = GrindingDirectionType.DontCare;
				}
			}
		}

		public GrindingDirectionType GrindingDirectionType
		{
			get { return _grindingDirection; }
			// Always invalidates the check result and raises GrindingDirection, even if the value
			// is the same.
			set
			{
				_grindingDirection = value;
				InvalidateItemCheckResult();
				RaiseChanged(Plate.EventType.GrindingDirection);
			}
		}

		public PlateMaterial PlateMaterial
		{
			get { return _plateMaterial; }
			set
			{
				// Reference comparison: assigning the same material object does nothing. The steps
				// run in order. The grinding direction is adjusted, which raises its own event
				// first. The caches are then cleared, because Thickness and Weight depend on the
				// material. Finally OnMaterialChanged raises PlateMaterial.
				if (value != _plateMaterial && AllowMaterial(value))
				{
					_plateMaterial = value;
                    GrindingDirection = SetPlateGrinding(_plateMaterial, GrindingDirection);
					InvalidateCache();
					OnMaterialChanged();
				}
			}
		}

		/// <summary>
		/// Accepts every material, including null, so the PlateMaterial setter only checks for a
		/// change of reference.
		/// </summary>
		protected bool AllowMaterial(PlateMaterial mat)
		{
			return true;
		}

		/// <summary>
		/// Subclasses can override this to react to a material change. The base raises
		/// PlateMaterial.
		/// </summary>
		protected virtual void OnMaterialChanged()
		{
			RaiseChanged(Plate.EventType.PlateMaterial);
		}

		/// <summary>
		/// A null material clears the direction. A material with GrindingDirection "1" turns an
		/// empty direction into "X" and keeps an existing one. Current "" gives "X", and current
		/// "Y" stays "Y". Any other material code keeps the current value.
		/// </summary>
		private string SetPlateGrinding(PlateMaterial pm, string orggrindingdirection)
		{
			if (pm == null)
				return "";
			string res = "";
			if (pm.GrindingDirection == "1" && string.IsNullOrEmpty(orggrindingdirection))
				res = "X";
			else
				res = orggrindingdirection;
			if (pm.GrindingDirection == "0")
				res = orggrindingdirection;
			return res;
        }

		protected bool HasThickness
		{
			get { return !(this.Thickness.IsZero()); }
		}

		/// <summary>
		/// Clears shape info, mass properties and the check result. The plate dimension, as-built
		/// faces and wire maps are not cleared here.
		/// </summary>
		public virtual void InvalidateCache()
		{
			_shapeInfo = null;
			_shapeProperties = null;
			InvalidateItemCheckResult();
		}

		public OCGProp_GProps ShapeProperties
		{
			get
			{
				if (_shapeProperties == null)
				{
					if (_shape != null)
					{
						OCGProp_GProps props = new OCGProp_GProps();
						// Volume properties of the stored shape with tolerance 0.0001. The last
						// argument is passed as true. Stays null while there is no shape.
						OCBRepGProp.VolumeProperties(_shape, props, 0.0001, true);
						_shapeProperties = props;
					}
				}
				return _shapeProperties;
			}
		}

		/// <summary>
		/// The material's thickness takes priority. The geometric OrginalThickness is used only
		/// when no material is set.
		/// </summary>
		public double Thickness
		{
			get
			{
				if (PlateMaterial != null)
					return PlateMaterial.Thickness;
				return OrginalThickness;
			}
		}

		protected void TranslateStartPoints(OCgp_Vec d)
		{
			if (StartPoints != null)
			{
				// Takes a snapshot first, because the live list is cleared and refilled in place
				// with the moved points.
				var startPointsop = new List<OCgp_Pnt>(StartPoints);
				StartPoints.Clear();
				foreach (OCgp_Pnt point in startPointsop)
				{
					StartPoints.Add(point.Translated(d));
				}
			}
		}

		protected void TranslateCompounds(OCgp_Vec d)
		{
			// Iterates over a copy of the dictionary so that entries can be replaced while
			// looping. Null compounds are left as they are.
			foreach (var compund in new Dictionary<CompoundType, OCTopoDS_Compound>(CompoundDictionary))
			{
				if (compund.Value != null)
					CompoundDictionary[compund.Key] = compund.Value.Translated(d);
			}
		}

		public double RoundedThickness
		{
			get
			{
				// One-decimal form of the effective thickness, so 2.96 becomes 3.
				return Math.Round(this.Thickness, 1);
			}
		}

		/// <summary>
		/// Thickness measured from geometry. It raises GeometricalThickness and invalidates the
		/// check only when the value changes.
		/// </summary>
		public virtual double OrginalThickness
		{
			get { return _orginalThickness; }
			set
			{
				if(_orginalThickness != value)
				{
					_orginalThickness = value;
					InvalidateItemCheckResult();
					RaiseChanged(Plate.EventType.GeometricalThickness);
				}
			}
		}

		public override OCTopoDS_Shape Shape
		{
			get { return _shape; }
			// Every assignment clears the caches, stamps ModifiedTime and raises the Shape event.
			// ShellDetection, Holes, shells and faces are not rebuilt here.
			set
			{
				_shape = value;
				InvalidateCache();
				SetModified();
				RaiseChanged(ShapeItem.EventType.Shape);
			}
		}

		protected OCTopoDS_Shape _orginalShape;

		public OCTopoDS_Shape OrginalShape
		{
			get { return _orginalShape; }
			set { _orginalShape = value; }
		}

		protected double _orginalThickness;

		#endregion

		#region Serialize, DeSerialize


		/// <summary>
		/// Shapes are stored as indexes returned by shapeSet.Add, so the same ShapeSet must be
		/// saved alongside dd. "Thickness" holds the effective thickness, including the material's,
		/// while "OrginalThickness" holds the geometric one.
		/// </summary>
		public virtual void ToDataDictionary(DataDictionary dd, ShapeSet shapeSet)
		{
            StorePartners(dd, shapeSet);// set in shapeitem

			dd.AddValue("ShapeIndex", shapeSet.Add(Shape));
			dd.AddValue("OrginalShapeIndex", shapeSet.Add(OrginalShape));
			dd.AddValue("Thickness", Thickness);
			dd.AddValue("OrginalThickness", OrginalThickness);
			dd.AddValue("AllowThicknessChange", AllowThicknessChange);
			if (PlateMaterial != null)
				dd.AddValue("MaterialID", PlateMaterial.Id);

			dd.AddValue("SilkTechnology", _silkTechnology);
			dd.AddValue("GrindingDirectionType", _grindingDirection.ToString());
            dd.AddValue("Visible", Visible);
			dd.AddValue("ShowDimensions", _showDimensions);
			dd.AddValue("IsTransparent", IsTransparent);
			dd.AddValue("Name", Name);
			dd.AddValue("ProductionName", ProductionName);
			dd.AddValue("ImportFileName", ImportFileName);
			dd.AddValue("ImportArguments", ImportArguments);
			dd.AddValue("Id", Id);
            dd.AddValue("GroupId",GroupId);
			dd.AddValue("CutTechnologie", CutTechnologie);
			dd.AddValue("MaterialCertificate", MaterialCertificate);

			dd.AddValue("IgnoredListCompoundIndex", shapeSet.Add(GetCompound(CompoundType.Ignored)));
			dd.AddValue("EngravingLinesCompoundIndex", shapeSet.Add(GetCompound(CompoundType.EngravingLines)));
			dd.AddValue("OpenCuttingsCompoundIndex", shapeSet.Add(GetCompound(CompoundType.OpenCuttings)));

			// Marker telling FromDataDictionary that per-side open wires follow. Without it,
			// loading falls back to the three single compounds.
			dd.AddValue("HasOpenCuttins", true);
			dd.AddValue("OpenCuttings1", shapeSet.Add(this.PlateSides[(int)ShellSide.Outer].OpenCuttings));
			dd.AddValue("OpenIgnored1", shapeSet.Add(this.PlateSides[(int)ShellSide.Outer].OpenIgnored));
			dd.AddValue("OpenEngraved1", shapeSet.Add(this.PlateSides[(int)ShellSide.Outer].OpenEngraved));

			dd.AddValue("OpenCuttings2", shapeSet.Add(this.PlateSides[(int)ShellSide.Inner].OpenCuttings));
			dd.AddValue("OpenIgnored2", shapeSet.Add(this.PlateSides[(int)ShellSide.Inner].OpenIgnored));
			dd.AddValue("OpenEngraved2", shapeSet.Add(this.PlateSides[(int)ShellSide.Inner].OpenEngraved));

			if (_plateDimension!=null)
			{
				dd.AddValue("PlateDimension", true);
				dd.AddValue("PlateDimension.Width", PlateDimension.Width);
				dd.AddValue("PlateDimension.Height", PlateDimension.Height);
                // Corner frame written under its own key prefix. FromDataDictionary reads it back
                // with the matching getter.
                OCSerialize.AddAx3ToDataDicTionary(dd, "PlateDimension.Corner", PlateDimension.Corner);
			}

            OCSerialize.AddPointsToDataDicTionary(dd, "CuttingStartPoints.v2", this.StartPoints);
			dd.AddValue("ShellIndex", ShellIndex);
			
            // Shells and planar faces are written only when present. On load, the missing ones are
            // rebuilt from ShellDetection.
            if (this.OuterShell != null)
				dd.AddValue("Shell1.Index", shapeSet.Add(this.OuterShell));
			if (this.InnerShell != null)
				dd.AddValue("Shell2.Index", shapeSet.Add(this.InnerShell));
			if (OuterPlanerFace != null)
				dd.AddValue("PlanerFace1.Index", shapeSet.Add(OuterPlanerFace));
			if (InnerPlanerFace != null)
				dd.AddValue("PlanerFace2.Index", shapeSet.Add(InnerPlanerFace));
			if (this.ShellDetection != null)
				dd.AddValue("ShellDetection", ShellDetection.ToDataDictionary(shapeSet));
			if (this.Holes != null)
                dd.AddValue("Holes", this.Holes.ToDataDictionary(shapeSet));
			// GetWireMappings builds maps from holes if none are cached, so saving can compute
			// mappings as a side effect.
			dd.AddValue("WireMappings.Outer", GetWireMappings((int)ShellSide.Outer).ToDataDictonary(shapeSet));
			dd.AddValue("WireMappings.Inner", GetWireMappings((int)ShellSide.Inner).ToDataDictonary(shapeSet));
		}

        /// <summary>
        /// Restores state in a fixed order, because later steps read earlier results. Material is
        /// loaded before CutTechnologie so its forcing applies. ShellIndex and the planar faces are
        /// set before PlateDimension falls back to the top face. PlateDimension and material must
        /// exist before legacy open wires are copied. Holes are loaded before wire maps.
        /// </summary>
        public virtual void FromDataDictionary(DataDictionary dd,ShapeSet shapeSet)
		{	
			if (shapeSet == null)
			{
                //geen shape set dan uit datadictionary halen
				ShapeSet.Face(OCSerialize.GetShapeFromDataDicTionary(dd, "PlanerFace"));
			}
         else if (shapeSet!=null&&dd.Contains("PlanerFaceIndex"))
         {
             ShapeSet.Face(shapeSet[dd.GetInt32("PlanerFaceIndex")]);
         }
				

			// Without a shape set, Shape and OrginalShape are read straight from serialized
			// entries. A missing original falls back to Shape.
			if (shapeSet == null)
			{
                //geen shape set dan uit datadictionary halen
                _shape = OCSerialize.GetShapeFromDataDicTionary(dd, "Shape");
                if (dd.Contains("OrginalShape"))
                {
                    _orginalShape = OCSerialize.GetShapeFromDataDicTionary(dd, "OrginalShape");
                }
                else
                {
                    _orginalShape = Shape;
                }

			}

            // Ids, owner and partner links are restored before the shapes are taken from the
            // ShapeSet.
            LoadPartners(dd, shapeSet);// ids, owner etc.
			
            _shape = shapeSet[dd.GetInt32("ShapeIndex")];
			if (dd.Contains("OrginalShapeIndex"))
			{
				_orginalShape = shapeSet[dd.GetInt32("OrginalShapeIndex")];
			}
			else
			{
				_orginalShape = Shape;
			}
			if (dd.Contains("IgnoredListCompoundIndex"))
			{
				SetCompound(CompoundType.Ignored, ShapeSet.Compound(shapeSet[dd.GetInt32("IgnoredListCompoundIndex")]));
			}
			if (dd.Contains("EngravingLinesCompoundIndex"))
			{
				SetCompound(CompoundType.EngravingLines, ShapeSet.Compound(shapeSet[dd.GetInt32("EngravingLinesCompoundIndex")]));
			}
			if (dd.Contains("OpenCuttingsCompoundIndex"))
			{
				SetCompound(CompoundType.OpenCuttings, ShapeSet.Compound(shapeSet[dd.GetInt32("OpenCuttingsCompoundIndex")]));
			}

            // Newer data stores open wires per side. Older data only has the three compounds,
            // which are placed on side 0 and copied to the other side further down.
            if (dd.Contains("HasOpenCuttins"))
            {
                this.PlateSides[(int)ShellSide.Outer].OpenCuttings = ShapeSet.Compound(shapeSet[dd.GetInt32("OpenCuttings1")]);
                this.PlateSides[(int)ShellSide.Outer].OpenIgnored = ShapeSet.Compound(shapeSet[dd.GetInt32("OpenIgnored1")]);
                this.PlateSides[(int)ShellSide.Outer].OpenEngraved = ShapeSet.Compound(shapeSet[dd.GetInt32("OpenEngraved1")]);

                this.PlateSides[(int)ShellSide.Inner].OpenCuttings = ShapeSet.Compound(shapeSet[dd.GetInt32("OpenCuttings2")]);
                this.PlateSides[(int)ShellSide.Inner].OpenIgnored = ShapeSet.Compound(shapeSet[dd.GetInt32("OpenIgnored2")]);
                this.PlateSides[(int)ShellSide.Inner].OpenEngraved = ShapeSet.Compound(shapeSet[dd.GetInt32("OpenEngraved2")]);
            }
            else
            {
                SetOpenWires(0, GetCompound(CompoundType.OpenCuttings), GetCompound(CompoundType.Ignored), GetCompound(CompoundType.EngravingLines));
            }

			// "Thickness" is read first and then replaced by "OrginalThickness" unless that is
			// NaN. Stored 3 and 2.9 give 2.9, while 3 and NaN give 3.
			if (dd.Contains("Thickness"))
			{
				_orginalThickness = dd.GetDouble("Thickness");
			}
			if (dd.Contains("AllowThicknessChange"))
			{
				AllowThicknessChange = dd.GetBoolean("AllowThicknessChange");
			}

			if (dd.Contains("OrginalThickness"))
			{
				double orginalThickness = dd.GetDouble("OrginalThickness");
				if (!double.IsNaN(orginalThickness))
					_orginalThickness = orginalThickness;
			}
			// A plate with no geometric thickness always allows a thickness change, whatever was
			// stored.
			if (_orginalThickness.IsZero())
				AllowThicknessChange = true;

			if (dd.Contains("MaterialID"))
			{
				string materialID = dd.GetString("MaterialID");
				PlateMaterial matFromID = null;
				if (matFromID == null)
				{
					// The material is rebuilt from its stored id, passing true as the second
					// argument. The field is set directly, so no material events or grinding
					// adjustment run.
					matFromID = new PlateMaterial(materialID, true);
				}
				_plateMaterial = matFromID;
			}
			if (dd.Contains("SilkTechnology"))
			{
				_silkTechnology = dd.GetBoolean("SilkTechnology");
			}
			if (dd.Contains("GrindingDirectionType"))
			{
				string grindingDirectionType = dd.GetString("GrindingDirectionType");
				// Enum.Parse throws on a name that GrindingDirectionType does not define.
				_grindingDirection = (GrindingDirectionType)Enum.Parse(typeof(GrindingDirectionType), grindingDirectionType);
			}
			if (dd.Contains("Visible"))
			{
				this.Visible = dd.GetBoolean("Visible");
			}
			if (dd.Contains("ShowDimensions"))
			{
                // Goes through the property, so ShowDimensions is raised if the stored value
                // differs from the current one.
                this.ShowDimensions = dd.GetBoolean("ShowDimensions");
			}		
			if (dd.Contains("IsTransparent"))
			{
				this.IsTransparent = dd.GetBoolean("IsTransparent");
			}
			if (dd.Contains("Name"))
			{
				this.Name = dd.GetString("Name");
			}
			if (dd.Contains("ProductionName"))
			{
				this.ProductionName = dd.GetString("ProductionName");
            }
			if (dd.Contains("GroupId"))
			{
				this.GroupId = dd.GetString("GroupId");
			}
			if (dd.Contains("ImportFileName"))
			{
				this.ImportFileName = dd.GetString("ImportFileName");
			}
			if (dd.Contains("ImportArguments"))
			{
				this.ImportArguments = dd.GetValue<Dictionary<string, string>>("ImportArguments");
			}
			if (dd.Contains("Id"))
			{
				this.Id = dd.GetString("Id");
			}
			if (dd.Contains("CutTechnologie"))
			{
				// Assigned through the property after the material is set, so a material that
				// forbids a change replaces the stored code.
				this.CutTechnologie = dd.GetString("CutTechnologie");
			}
			if (dd.Contains("MaterialCertificate"))
			{
				MaterialCertificate = dd.GetBoolean("MaterialCertificate");
			}					
			if (dd.Contains("PlateDimension"))
			{
				_plateDimension = new PlateDimension();
				_plateDimension.Width = dd.GetDouble("PlateDimension.Width");
				_plateDimension.Height = dd.GetDouble("PlateDimension.Height");
                _plateDimension.Corner = OCSerialize.GetAx3FromDataDicTionary(dd, "PlateDimension.Corner");
			}

			// The setter raises the StartPoints event during loading.
			if(dd.Contains("CuttingStartPoints.v2"))
				StartPoints = OCSerialize.GetPointsFromDataDicTionary(dd, "CuttingStartPoints.v2");

			// Uses saved detection data when present. Otherwise detection runs again on the loaded
			// Shape, with the second argument false.
			if (dd.Contains("ShellDetection"))
				ShellDetection = ShellsDetection.FromDataDictionary(dd.GetValue<DataDictionary>("ShellDetection"), shapeSet);
			else
				ShellDetection = ShellsDetect.Detect(Shape, false);
			if (dd.Contains("ShellIndex"))
				ShellIndex = dd.GetInt32("ShellIndex");
			if (dd.Contains("Shell1.Index"))
				this.PlateSides[(int)ShellSide.Outer].Shell=  shapeSet[dd.GetInt32("Shell1.Index")];
			if (dd.Contains("Shell2.Index"))
                this.PlateSides[(int)ShellSide.Inner].Shell = shapeSet[dd.GetInt32("Shell2.Index")];
			if (dd.Contains("PlanerFace1.Index"))
                this.PlateSides[(int)ShellSide.Outer].PlanerFace = ShapeSet.Face(shapeSet[dd.GetInt32("PlanerFace1.Index")]);
			if (dd.Contains("PlanerFace2.Index"))
                this.PlateSides[(int)ShellSide.Inner].PlanerFace = ShapeSet.Face(shapeSet[dd.GetInt32("PlanerFace2.Index")]);
			
            // Shells missing from the data come from detection. This needs ShellDetection and its
            // ShellFeature to be available.
            if (OuterShell == null)
			{
				OuterShell = ShellDetection.ShellFeature.OuterShell.Shell;
				InnerShell = ShellDetection.ShellFeature.InnerShell.Shell;
			}
			if (OuterPlanerFace == null)
			{
				// The first face of each shell is taken as that side's planar face.
				OuterPlanerFace = ShellDetection.ShellFeature.OuterShell.Shell.Faces().First();
			}

            if (InnerPlanerFace == null)
            {
                InnerPlanerFace = ShellDetection.ShellFeature.InnerShell.Shell.Faces().First();
            }
            // When both sides resolve to the same face, the inner face is made by moving the outer
            // face by Thickness against its mid-axis direction and reversing it. With thickness 3
            // and the outer face at z=0 facing +Z, the inner face lies at z=-3 facing -Z.
            if (OuterPlanerFace.IsEqual(InnerPlanerFace))
            {
                OCgp_Dir dir = OuterPlanerFace.GetAxis3Mid().Direction().Reversed();
                OCgp_Trsf tr = new OCgp_Trsf();
                tr.SetTranslation(TopoExtensions.ToVec(dir, Thickness));
                InnerPlanerFace = TopoCast.AsFace(TopoExtensions.Transformed(OuterPlanerFace, tr, false));
                InnerPlanerFace.Reverse();
            }
			// Falls back to the bounding rectangle of the current top face. This is why ShellIndex
			// and the faces are restored first.
			if(_plateDimension==null)
			{
				FaceInfo fi = new FaceInfo(TopPlanerFace());
				_plateDimension = GetPlateDimensionFromInfo(fi);
			}
            // For legacy data only, the side-0 open wires are moved by Thickness against the
            // corner normal to form the other side. This step is skipped when no material is set.
            if (!dd.Contains("HasOpenCuttins") && PlateMaterial != null)
            {
                OCgp_Vec v = TopoExtensions.Multiply(PlateDimension.Corner.Direction().Reversed(), Thickness);
                CopyOpenWires((int)ShellSide.Outer, v);
            }
            // Holes are restored from data, or created from shell detection. A FlatPlate then
            // derives the hole attributes from the loaded compounds.
            if(dd.Contains("Holes"))
            {
                var holesdd = dd.GetValue<DataDictionary>("Holes");
                this.Holes = PlateHoles.FromDataDictionary(holesdd, shapeSet, this);
            }
            else
            {
                this.EnsureHoles();

                if (this is FlatPlate)
                {
                    ((this as FlatPlate)).SetHolesAttributesFromCompounds();
                }
            }

            //wiremappings met datadictionaries
            if (dd.Contains("WireMappings.Outer"))
            {
                // A side without a stored map gets one built from holes on the first
                // GetWireMappings call.
                this.PlateSides[(int)ShellSide.Outer].WireMap = WireMappings.FromDataDictonary(dd.GetValue<DataDictionary>("WireMappings.Outer"), shapeSet);
            }
            if (dd.Contains("WireMappings.Inner"))
            {
                this.PlateSides[(int)ShellSide.Inner].WireMap = WireMappings.FromDataDictonary(dd.GetValue<DataDictionary>("WireMappings.Inner"), shapeSet);
            }
			// Set last so that a freshly loaded plate reads as unmodified.
			_modifiedTime = DateTime.MinValue;
		}

		#endregion

        /// <summary>
        /// Detects shells if needed, then creates Holes only when detection reports success.
        /// Otherwise Holes stays null, and callers such as CalcFlatAsBuildShape return early.
        /// </summary>
        protected void EnsureHoles()
        {
           

            if (this.ShellDetection == null)
            {
                 ShellDetection =ShellsDetect.Detect(this.Shape,this.IsFlatPlate());
            }

            if (Holes == null&&ShellDetection!=null&&ShellDetection.IsDetected)
            {
                Holes = PlateHoles.CreateFromShells(ShellDetection,this);
            }
        }

        private bool IsFlatPlate()
        {
            return this is FlatPlate;
        }


		/// <summary>
		/// Bounding rectangle of a face, measured in the face's own mid-axis frame.
		/// </summary>
		public static PlateDimension GetPlateDimension(OCTopoDS_Face face)
		{
			FaceInfo fi = new FaceInfo(face);
			return GetPlateDimensionFromInfo(fi);
		}

		public static PlateDimension GetPlateDimensionFromInfo(FaceInfo i)
		{
			OCgp_Ax3 ax = i.Face.GetAxis3Mid();
			return GetPlateDimensionFromInfo(i, ax);
		}

		/// <summary>
		/// The face is moved so its frame ax lands on ax2, which has the same origin but the global
		/// Z and X axes. The bounding points are taken there. A frame at the min point is then
		/// mapped back with trrev to become the corner on the original face. For a face 100 wide in
		/// X and 50 in Y once aligned, the result is Width 100 and Height 50, with Corner at the
		/// min corner.
		/// </summary>
		public static PlateDimension GetPlateDimensionFromInfo(FaceInfo i, OCgp_Ax3 ax)
		{	
			OCgp_Ax3 axOrigin = new OCgp_Ax3();
			OCgp_Ax3 ax2 = new OCgp_Ax3(ax.Location(), OCgp.DZ(), OCgp.DX());
			OCgp_Trsf tr = new OCgp_Trsf();
			tr.SetDisplacement(ax, ax2);
			OCgp_Trsf trrev = new OCgp_Trsf();
			trrev.SetDisplacement(ax2, ax);
			i = i.TransFormed(tr);
			OCgp_Pnt min, max;
			i.GetBoundingPoints(out min, out max);
			OCgp_Ax3 axres = new OCgp_Ax3(ax2.Ax2());
			axres.SetLocation(min);
			axres = axres.Transformed(trrev);
			tr = new OCgp_Trsf();
			tr.SetDisplacement(axres, axOrigin);
			trrev = new OCgp_Trsf();
			trrev.SetDisplacement(axOrigin, axres);


			// Mapping the origin and global Z and X through trrev gives the corner frame as a
			// point and two directions. That frame matches axres.
			OCgp_Pnt location = new OCgp_Pnt(0,0,0);
			location = location.Transformed(trrev);
			OCgp_Dir Zdir = OCgp.DZ().Transformed(trrev);
			OCgp_Dir Xdir = OCgp.DX().Transformed(trrev);

			PlateDimension res = new PlateDimension();
			res.Corner = new OCgp_Ax3(location, Zdir, Xdir);
			res.Width = max.X() - min.X();
			res.Height = max.Y() - min.Y();
			return res;
		}


        protected PlateDimension _plateDimension;

		/// <summary>
		/// Computed from the top planar face on first read and cached. It stays null while there is
		/// no top face. Flip and FromDataDictionary set it explicitly.
		/// </summary>
		public virtual PlateDimension PlateDimension
		{
			get 
			{
				OCTopoDS_Face topPlaner = TopPlanerFace();
				if (_plateDimension == null && topPlaner != null)
				{
					_plateDimension = GetPlateDimension(topPlaner);
				}
				return _plateDimension; 
			}
			// Only the check result is invalidated. Width, Height and PlateCoorToXY read the new
			// value directly.
			set
			{
				_plateDimension = value;
				InvalidateItemCheckResult();
			}
		}

		private int _shellIndex;

		public OCTopoDS_Face TopPlanerFace()
		{
			return GetTopPlanerFace(ShellIndex);
		}

		public OCTopoDS_Face BottomPlanerFace()
		{
			return GetBottomPlanerFace(ShellIndex);
		}

        /// <summary>
        /// Returns the index or -1 if the plate is not part of a collection, do not use as owner ref,
        /// when ownership changes, the reference to collection list must change
        /// </summary>
        /// <returns></returns>
		public int GetIndex()
		{
			if (PlateCollection == null || PlateCollection.Contains(this) == false)
			{
				return -1;
			}
			return PlateCollection.IndexOf(this);
		}

		/// <summary>
		/// A single-face shape cannot be flipped and is left as it is. The move vector is taken
		/// from the old corner before the side swap. The dimension is then recomputed from the new
		/// top face, the as-built faces and compounds are rebuilt, the preview is dropped, and the
		/// start points are cleared. With thickness 4, compounds move 4 units against the old
		/// corner's Z direction.
		/// </summary>
		public void Flip()
		{
			if (IsPlanerShape())
				return;
			OCgp_Vec v = TopoExtensions.Multiply(new OCgp_Ax3(this.PlateDimension.Corner).Direction().Reversed(), Thickness);
			TranslateCompounds(v);
			TranslateStartPoints(v);
			SwapShellIndex();
			this.PlateDimension = GetPlateDimension(TopPlanerFace());
			CalculateAsBuildShapes();
			SetCompoundsFromHoles();
			InvalidateItemCheckResult();
			this.PreviewImage = null;
			if (StartPoints != null)
			{
				StartPoints.Clear();
			}

			RaiseChanged(ShapeItem.EventType.Shape);
		}

		/// <summary>
		/// Any value other than Outer becomes Outer, so an out-of-range index also ends up as
		/// Outer.
		/// </summary>
		private void SwapShellIndex()
		{
			int index = ShellIndex;
			ShellIndex = index == (int)ShellSide.Outer ? (int)ShellSide.Inner : (int)ShellSide.Outer;

		}
        /// <summary>
        /// Requires Shape to be set. A shape with exactly one face counts as planar.
        /// </summary>
        public bool IsPlanerShape()
        {
            return Shape.Faces().Count() == 1;
        }


		public bool HasMaterial
		{
			get { return PlateMaterial != null; }
		}

		// on import of model this can be called by the frame programm
		public override void HandleImportArguments()
		{
			base.HandleImportArguments();
		}

		public bool IsOuter
		{
			get {return _shellIndex == (int) ShellSide.Outer;}
		}

		/// <summary>
		/// Changing the top side only invalidates the check. PlateDimension, compounds and as-built
		/// faces stay as they are unless the caller rebuilds them, as Flip does.
		/// </summary>
		public int ShellIndex
		{
			get { return _shellIndex; }
			set
			{
				_shellIndex = value;
				InvalidateItemCheckResult();
			}
		}

		public OCTopoDS_Shape TopShell()
		{
			return GetTopShell(ShellIndex);
		}

		/// <summary>
		/// Any index other than Outer gives the inner shell.
		/// </summary>
		public OCTopoDS_Shape GetTopShell(int index)
		{
			if (index == (int)ShellSide.Outer)
				return OuterShell;
			return InnerShell;
		}
        /// <summary>
        /// Rebuilds the as-built face for both sides, indexes 0 and 1.
        /// </summary>
        public void CalculateAsBuildShapes()
		{
            this.CalcFlatAsBuildShape(0);
            this.CalcFlatAsBuildShape(1);
		}
        public void InvalidateAsBuildShapes()
        {
            this.PlateSides[0].AsBuildFace = null;
            this.PlateSides[1].AsBuildFace = null;
        }

        /// <summary>
        /// Built on demand. It can still be null when no holes can be made, because
        /// CalcFlatAsBuildShape then returns without setting it.
        /// </summary>
        public OCTopoDS_Face GetAsBuildPlanerFace(int index)
        {
            if (this.PlateSides[index].AsBuildFace == null)
            {
                //wordt hier gezet.
                this.CalcFlatAsBuildShape(index);
            }
            return this.PlateSides[index].AsBuildFace;
        }

        public OCTopoDS_Face AsBuildPlanerFace()
        {
            return this.GetAsBuildPlanerFace(this.ShellIndex);
        }
		
		
		/// <summary>
		/// The as-built face is made from cutting wires only, so engraved and ignored wires do not
		/// shape it. This includes pierced holes replaced by small circles and relocated blind-hole
		/// wires.
		/// </summary>
		public void CalcFlatAsBuildShape(int side)
		{
            this.EnsureHoles();
            if (this.Holes == null)
                return;
			List<OCTopoDS_Wire> cuttingWires;
			List<OCTopoDS_Wire> engravedWires;
			List<OCTopoDS_Wire> ignoredWires;
			GetClosedPlanerWiresByType(side, out cuttingWires, out engravedWires, out ignoredWires);

            PlateSides[side].AsBuildFace = PlateHoles.FaceFromPlanerWires(cuttingWires);

		}

		private List<OCTopoDS_Edge> TransformEdges(IEnumerable<OCTopoDS_Edge> edges, OCgp_Trsf tr)
		{
			var trEdges = new List<OCTopoDS_Edge>();
			edges.ToList().ForEach(e =>
			{
				trEdges.Add(e.Transformed(tr));
			});
			return trEdges;
		}

        /// <summary>
        /// Edges are collected in plate coordinates and then moved onto XY with PlateCoorToXY.
        /// Start points are taken already in XY.
        /// </summary>
        public DxfExportItems GetDxfExportItems()
        {
            DxfExportItems dxfedges = new DxfExportItems();
            
            dxfedges.OpenCuttings = new List<OCTopoDS_Edge>();
            dxfedges.ClosedCuttings = new List<OCTopoDS_Edge>();
            dxfedges.Engraved = new List<OCTopoDS_Edge>();
            dxfedges.Ignored = new List<OCTopoDS_Edge>();
            dxfedges.StartPoints = this.StartPointsXY;

            this.CollectDxfEdges(dxfedges);
            var tr = PlateCoorToXY();
            dxfedges.OpenCuttings = TransformEdges(dxfedges.OpenCuttings, tr);
            dxfedges.ClosedCuttings = TransformEdges(dxfedges.ClosedCuttings, tr);
            dxfedges.Engraved = TransformEdges(dxfedges.Engraved, tr);
            dxfedges.Ignored = TransformEdges(dxfedges.Ignored, tr);
            return dxfedges;
        }

		/// <summary>
		/// Combines the closed wires of the current top side with that side's open compounds. Open
		/// engraved and open ignored edges go into the same lists as the closed ones. Only open
		/// cuttings get their own list.
		/// </summary>
		protected virtual void CollectDxfEdges(DxfExportItems dxfEdges)
		{
			List<OCTopoDS_Wire> clsedcuttingsWires, engravedwires, igngoredwires;
			GetClosedPlanerWiresByType(ShellIndex, out clsedcuttingsWires, out engravedwires, out igngoredwires);
			var clsedcuttings = clsedcuttingsWires.GetEdgesOfWires();
			var engraved = engravedwires.GetEdgesOfWires();
			var ignored = igngoredwires.GetEdgesOfWires();
			dxfEdges.ClosedCuttings.AddRange(clsedcuttings);
			dxfEdges.Engraved.AddRange(engraved);
			dxfEdges.Ignored.AddRange(ignored);

			PlateSide t = GetTopSide();
			if (t.OpenCuttings != null)
			{
				dxfEdges.OpenCuttings.AddRange(t.OpenCuttings.Edges());
			}
			if (t.OpenEngraved != null)
			{
				dxfEdges.Engraved.AddRange(t.OpenEngraved.Edges());
			}
			if (t.OpenIgnored != null)
			{
				dxfEdges.Ignored.AddRange(t.OpenIgnored.Edges());
			}
		}

        /// <summary>
        /// Rebuilds the engraving and ignored compounds from the classified wires of the top side,
        /// flattened to plain edges. The OpenCuttings compound is not changed here. Open wires are
        /// refreshed afterwards.
        /// </summary>
        public void SetCompoundsFromHoles()
        {
            List<OCTopoDS_Wire> cuttingWires;
            List<OCTopoDS_Wire> engravedWires;
            List<OCTopoDS_Wire> ignoredWires;

            GetClosedPlanerWiresByType(this.ShellIndex, out cuttingWires, out engravedWires, out ignoredWires);
            SetCompound(CompoundType.EngravingLines, ((engravedWires.ToCompound()).Edges().ToCompound()));

            SetCompound(CompoundType.Ignored, ((ignoredWires.ToCompound()).Edges().ToCompound()));
            SetOpenWiresFromOpenHoles();
        }

		public void SetOpenWiresFromOpenHoles()
		{
			// With no open holes, the existing open compounds are kept rather than cleared.
			if (this.Holes == null || this.Holes.OpenHoles().FirstOrDefault() == null)
				return;

			// eerst weer leeg maken
			InvalidateOpenWires(0);
			InvalidateOpenWires(1);

			// Each open hole adds its outer wire to the outer side and its inner wire to the inner
			// side. Engraved, Ignore and Combined select the target compound, and holes with other
			// attributes add nothing.
			foreach (PlateHole plateHole in Holes.OpenHoles())
			{
				if (plateHole.CuttingAttribute == HoleCuttingAttribute.Engraved)
				{
					AddOpenWires(
						PlateSides[(int)ShellSide.Outer].OpenEngraved,
						PlateSides[(int)ShellSide.Inner].OpenEngraved,
						plateHole
						);
				}
				if (plateHole.CuttingAttribute == HoleCuttingAttribute.Ignore)
				{
					AddOpenWires(
						PlateSides[(int)ShellSide.Outer].OpenIgnored,
						PlateSides[(int)ShellSide.Inner].OpenIgnored,
						plateHole
						);
				}
				if (plateHole.CuttingAttribute == HoleCuttingAttribute.Combined)
				{
					AddOpenWires(
						PlateSides[(int)ShellSide.Outer].OpenCuttings,
						PlateSides[(int)ShellSide.Inner].OpenCuttings,
						plateHole
						);
				}
			}
		}
		
        /// <summary>
        /// OCCBuilder.Add writes into the given compounds, since nothing is reassigned. The targets
        /// must be the non-null compounds made by InvalidateOpenWires.
        /// </summary>
        private void AddOpenWires(OCTopoDS_Compound outer, OCTopoDS_Compound inner,PlateHole ph)
        {
            if (ph.OuterWire != null)
                OCCBuilder.Add(outer, ph.OuterWire);
            if(ph.InnerWire!=null)
                OCCBuilder.Add(inner, ph.InnerWire);
        }

		/// <summary>
		/// Resets each open compound to a new empty compound rather than null, so AddOpenWires
		/// always has a target.
		/// </summary>
		public void InvalidateOpenWires(int side)
		{
            this.PlateSides[side].OpenEngraved = OCCBuilder.MakeCompound();
            this.PlateSides[side].OpenIgnored = OCCBuilder.MakeCompound();
            this.PlateSides[side].OpenCuttings = OCCBuilder.MakeCompound();
		}

        public void InvalidateWireMapping()
        {
            this.PlateSides[0].WireMap = null;
            this.PlateSides[1].WireMap = null;
        }

		/// <summary>
		/// Cached per side. InvalidateWireMapping clears both, so they are rebuilt from the current
		/// holes on the next call.
		/// </summary>
		public WireMappings GetWireMappings(int side)
		{
            if (this.PlateSides[side].WireMap == null)
            {
                this.PlateSides[side].WireMap = this.MakeMappingFromHoles(side);
			}
            return this.PlateSides[side].WireMap;
		}

		/// <summary>
		/// For every hole with a wire on the given side, this pairs the 3D wire with a wire on that
		/// side's top planar face. Open holes map to themselves, and closed holes are looked up on
		/// the face. Without holes, the mapping is empty.
		/// </summary>
		private WireMappings MakeMappingFromHoles(int side)
		{
			WireMappings r = new WireMappings();
			if (Holes == null)
				return r;
			OCTopoDS_Shape topShell = GetTopShell(side);
			OCTopoDS_Face topPlaner = GetTopPlanerFace(side);

			foreach (PlateHole h in Holes)
			{
				OCTopoDS_Wire wire3D = h.GetWire(side);
				
				if (wire3D != null)
				{
					if (h.IsOpen)
					{
						OCTopoDS_Wire wire2D=wire3D;
						r.Mappings.Add(new WireMapping() { Wire3D = wire3D, Wire2D = wire2D });
					}
					else
					{
						OCTopoDS_Wire wire2D = WireMappings.LookupWire(wire3D, topPlaner);
						r.Mappings.Add(new WireMapping() { Wire3D = wire3D, Wire2D = wire2D });
					}
				}

			}

			return r;
		}

		/// <summary>
		/// Replaces a wire with a circle of radius 0.175 around the wire's centre of mass, in the
		/// plane normal to the direction from OCGP.ZDir(). Pierced holes are cut as this small
		/// circle.
		/// </summary>
		private OCTopoDS_Wire GetPiercingWire(OCTopoDS_Wire wire2d)
		{
			OCGProp_GProps props = new OCGProp_GProps();
			OCBRepGProp.LinearProperties(wire2d, props);
			OCBRepBuilderAPI_MakeEdge makecircle = new OCBRepBuilderAPI_MakeEdge(
				OCUtils.MakeCircle(new OCgp_Ax2(props.CentreOfMass(), OCGP.ZDir()), 0.175));
			OCBRepBuilderAPI_MakeWire makewire = new OCBRepBuilderAPI_MakeWire(makecircle.Edge());
			return makewire.Wire();
		}
        /// <summary>
        /// Classifies the top face's wires through the side's mapping and the hole attributes. A
        /// wire with no 3D match counts as cutting. A wire whose hole is not found is written to
        /// debug shapes and dropped. Bottom-face wires count only for blind holes, and are moved by
        /// Thickness so they lie in the top plane.
        /// </summary>
        protected void GetClosedPlanerWiresByType(int side,out List<OCTopoDS_Wire> cuttingWires, out List<OCTopoDS_Wire> engravedWires, out List<OCTopoDS_Wire> ignoredWires)
        {
            OCTopoDS_Face topPlanerFace = GetTopPlanerFace(side);
            OCTopoDS_Face bottomPlanerFace = GetBottomPlanerFace(side);
            List<OCTopoDS_Wire> allwires = topPlanerFace.Wires().ToList();
            cuttingWires = new List<OCTopoDS_Wire>();
            engravedWires = new List<OCTopoDS_Wire>();
            ignoredWires = new List<OCTopoDS_Wire>();
            List<PlateHole> processedChildren = new List<PlateHole>();
            // loop over top wires, ook gaten en plaats gat inner naar cutting

            WireMappings mapping = GetWireMappings(side);

            //loop over alle draaden in de bovenkant
            foreach (OCTopoDS_Wire topWire2D in allwires)
            {
                // de 3D draad ophalen
                OCTopoDS_Wire topWire3D = mapping.Lookup3DWire(topWire2D);// bij plaat uit dxf, wordt gewoon op basis van aantal wires opgehaald.

                // Top-face wires the mapping does not know are treated as cutting.
                if (topWire3D == null)
                {
                    cuttingWires.Add(topWire2D);
                    continue;
                }
                PlateHole h = Holes.LookupHoleByWire(topWire3D);
                if (h == null)
                {
                    DebugShapes test = new DebugShapes("No hole found");
                    test.AddShape("WrongWire", topWire2D);
                    test.AddShape("wire3D", topWire3D);
                    test.AddShape("topPlaner", topPlanerFace);
                    test.AddShape("bottomPlaner", bottomPlanerFace);
                    test.AddWires("topPlanerWires", allwires);
                }

                if (h != null)
                {
                    processedChildren.Add(h);
                    if (h.CuttingAttribute == HoleCuttingAttribute.Engraved)
                    {
                        engravedWires.Add(topWire2D);
                    }
                    else if (h.CuttingAttribute == HoleCuttingAttribute.Ignore)
                    {
                        ignoredWires.Add(topWire2D);
                    }
                    else if (h.CuttingAttribute == HoleCuttingAttribute.Pierced)
                    {
                        OCTopoDS_Wire piercingwire = GetPiercingWire(topWire2D);
                        cuttingWires.Add(piercingwire);

                    }
                    else
                    {
                        cuttingWires.Add(topWire2D);
                    }
                }

            }
            //--------------------
            //-----now also do the bottom wires
            OCgp_Ax1 bottomFaceMidAxis = bottomPlanerFace.GetAxisAtUVMid();
            // Translation by Thickness against the bottom face's mid-axis direction.
            OCgp_Trsf transform = new OCgp_Trsf();
            transform.SetTranslation(TopoExtensions.ToVec(bottomFaceMidAxis.Direction().Reversed(), Thickness));
            OCTopLoc_Location loc = new OCTopLoc_Location(transform);// met deze locatie zijn de draden van het pindak gelijk aan de vlakdraden bovenaan

            // Bottom wires belong to the other side, so they are resolved through that side's
            // mapping.
            mapping = GetWireMappings(GetOtherSide(side));

            foreach (OCTopoDS_Wire bottomWire2D in bottomPlanerFace.Wires().ToList())
            {
                OCTopoDS_Wire bottomWire3D = mapping.Lookup3DWire(bottomWire2D);
                if (bottomWire3D == null)
                {
                    continue;
                }

                PlateHole h = Holes.LookupHoleByWire(bottomWire3D);
                if (h == null)
                {
                    DebugShapes test = new DebugShapes("No hole found");
                    test.AddShape("WrongWire", bottomWire2D);
                    test.AddShape("wire3D", bottomWire3D);
                    test.AddShape("topPlaner", topPlanerFace);
                    test.AddShape("bottomPlaner", bottomPlanerFace);
                    test.AddWires("topPlanerWires", allwires);
                }
                // Only blind holes contribute from the bottom. Their location is composed with the
                // thickness shift before classification.
                if (h != null && h.IsBlindHole)
                {
                    OCTopLoc_Location loc1 = bottomWire2D.Location();

                    loc1 = loc1.Multiplied(loc);
                    OCTopoDS_Wire transformed = TopoCast.AsWire(bottomWire2D.Located(loc1));

                    if (h.CuttingAttribute == HoleCuttingAttribute.Engraved)
                    {
                        engravedWires.Add(transformed);
                    }
                    else if (h.CuttingAttribute == HoleCuttingAttribute.Ignore)
                    {
                        ignoredWires.Add(transformed);
                    }
                    else if (h.CuttingAttribute == HoleCuttingAttribute.Pierced)
                    {
                        cuttingWires.Add(GetPiercingWire(transformed));
                    }
                    else
                    {
                        cuttingWires.Add(transformed);	// Blind holes must be compensated
                    }
                }

            }
        }

		/// <summary>
		/// Any value other than Outer gives Outer, so GetBottomPlanerFace and GetTopPlanerFace stay
		/// inside the two-element array.
		/// </summary>
		public int GetOtherSide(int side)
		{
			if (side == (int)ShellSide.Outer)
				return (int)ShellSide.Inner;
			return (int)ShellSide.Outer;
		}

		public OCTopoDS_Face GetBottomPlanerFace(int side)
		{
			return this.PlateSides[GetOtherSide(side)].PlanerFace;
		}

		public OCTopoDS_Face GetTopPlanerFace(int side)
		{
            return this.PlateSides[side].PlanerFace;
		}

		/// <summary>
		/// Mostly reads cached fields without building them, so wire maps appear only if already
		/// computed. The XY compounds are transformed fresh and need PlateDimension.
		/// </summary>
		public override DebugShapes CreateDebugShapes(string name = null)
		{
			DebugShapes dsh = new DebugShapes("Plate= " + Name);
			dsh.AddShape("Shape", Shape);
			dsh.AddShape("OrginalShape", OrginalShape);
			dsh.AddShape("TopPlanerFace", TopPlanerFace());
			dsh.AddShape("BottomPlanerFace", BottomPlanerFace());
			dsh.AddShape("GetAsBuildPlanerFace(Outer)", this.PlateSides[(int)ShellSide.Outer].AsBuildFace);
			dsh.AddShape("GetAsBuildPlanerFace(Inner)", this.PlateSides[(int)ShellSide.Inner].AsBuildFace);
            dsh.AddShape("PlateSides[ShellSide.Outer].OpenCuttings", this.PlateSides[(int)ShellSide.Outer].OpenCuttings);
            dsh.AddShape("PlateSides[ShellSide.Outer].OpenEngraved", this.PlateSides[(int)ShellSide.Outer].OpenEngraved);
            dsh.AddShape("PlateSides[ShellSide.Outer].OpenIgnored", this.PlateSides[(int)ShellSide.Outer].OpenIgnored);

            dsh.AddShape("PlateSides[ShellSide.Inner].OpenCuttings", this.PlateSides[(int)ShellSide.Inner].OpenCuttings);
            dsh.AddShape("PlateSides[ShellSide.Inner].OpenEngraved", this.PlateSides[(int)ShellSide.Inner].OpenEngraved);
            dsh.AddShape("PlateSides[ShellSide.Inner].OpenIgnored", this.PlateSides[(int)ShellSide.Inner].OpenIgnored);

			dsh.AddShape("OuterShell", OuterShell);
			dsh.AddShape("InnerShell", InnerShell);
			dsh.AddShape("OuterPlanerFace", OuterPlanerFace);
			dsh.AddShape("InnerPlanerFace", InnerPlanerFace);

			if (this.Holes != null)
			{
				var holesdd = dsh.AddSubShape("Plate holes");
				int i = 0;
				foreach (PlateHole ph in this.Holes)
				{
					DebugShapes holedd = holesdd.AddSubShape(string.Format("Plate hole{0} ({1}) {2}", i, ph.CuttingAttribute.ToString(), ph.PlateHoleType));
					holedd.AddShape("h.InnerWire", ph.InnerWire, Color.Red);
					holedd.AddShape("h.OuterWire", ph.OuterWire, Color.Blue);
					i++;
				}
			}

            if (this.PlateSides[0].WireMap != null)
            dsh.AddSubShape(this.PlateSides[0].WireMap.CreateDebugshapes("GetWireMappings(Outer)"));
            if (this.PlateSides[1].WireMap != null)
                dsh.AddSubShape(this.PlateSides[1].WireMap.CreateDebugshapes("GetWireMappings(Inner)"));

            var dss0 = dsh.AddSubShape("Compounds");
			dss0.AddShape("CompoundType.EngravingLines", GetCompound(CompoundType.EngravingLines));
			dss0.AddShape("CompoundType.Ignored", GetCompound(CompoundType.Ignored));
			dss0.AddShape("CompoundType.OpenCuttings", GetCompound(CompoundType.OpenCuttings));

			var dss1 = dsh.AddSubShape("XY");
			dss1.AddShape("GetCompoundXY.EngravingLines", GetCompoundXY(CompoundType.EngravingLines));
			dss1.AddShape("GetCompoundXY.Ignored", GetCompoundXY(CompoundType.Ignored));
			dss1.AddShape("GetCompoundXY.OpenCuttings", GetCompoundXY(CompoundType.OpenCuttings));

			if(this.ShellDetection!=null)
				dsh.AddSubShape(this.ShellDetection.MakeDebugShapes());

			return dsh;
		}

		public bool HasOuterShell()
		{
			return OuterShell != null;
		}

		public bool HasInnerShell()
		{
			return InnerShell != null;
		}

        public bool HasEngravings()
        {
            if (this.Holes == null)
                return false;
            return this.Holes.HasEngravings();
        }

        /// <summary>
        /// The PlateSide selected by ShellIndex. CollectDxfEdges reads its open compounds.
        /// </summary>
        public PlateSide GetTopSide()
        {
            return this.PlateSides[this.ShellIndex];
        }

        /// <summary>
        /// Read by the owner constructor each time a plate is created, so changing it affects only
        /// plates created afterwards.
        /// </summary>
        public static string BasePlateName = "Plate";
	}


}
