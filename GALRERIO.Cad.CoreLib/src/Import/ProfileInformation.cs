/*
 * Holds a detected tube profile: whether it was determined, a shape flag (circular, rectangular or
 * square), its dimensions, its inner and outer wires and an up vector. GetMaterialDimension and
 * SetGeometryOfMatDescription copy the dimensions for the matching shape into a ProfileInfo or a
 * MaterialDescription. For serialization, everything is packed into one DataDictionary stored
 * under the key "ProfileInformation", and that dictionary is unpacked again when the object is
 * rebuilt. IsSame compares two profiles field by field within a tolerance, and ToString gives a
 * short size label. ProfileInformation adds only a deserialization constructor that passes
 * straight to the base.
 */
using BELTETRA.OCDotNet;
using GALRERIO.Cad.CCUtils;
using System;
using System.Runtime.Serialization;
using WindMill.Archive;

namespace GALRERIO.Cad.CoreLib.Import
{
	[Serializable]
	public class ProfileInformation : DetectedProfileInfo, ISerializable
	{
		public ProfileInformation(SerializationInfo info, StreamingContext context) : base(info,context)
		{
		}

	}

	[Serializable]
	public class DetectedProfileInfo : ISerializable
	{
		/// <summary>
		/// The shape flags are tested in the order circular, rectangular, square in every method
		/// here, so if more than one flag is set, the first in that order decides.
		/// </summary>
		public bool IsDetermined;
		public bool IsCircular;
		public bool IsRectangular;
		public bool IsSquare;
		private OCTopoDS_Wire _innerWire;
		private OCTopoDS_Wire _outerWire;

		/// <summary>
		/// Dimensions start as NaN, so any field not set for the detected shape stays NaN; for
		/// example, a circular profile keeps Width, Height and both radii at NaN.
		/// </summary>
		public double Diameter = double.NaN;
		public double Width = double.NaN;
		public double Height = double.NaN;
		public double Wallthickness = double.NaN;
		public double CornerRadius = double.NaN;
		public double InnerCornerRadius = double.NaN;

		public OCgp_Dir UpVector;
		public DetectedProfileInfo()
		{
		}

		/// <summary>
		/// Only the fields that belong to the matching shape are copied; circular copies no radii.
		/// With no shape flag set, the ProfileInfo comes back as freshly constructed, with no type
		/// or size assigned.
		/// </summary>
		public ProfileInfo GetMaterialDimension()
		{
			ProfileInfo p = new ProfileInfo();
			if (this.IsCircular)
			{
				p.ProfileType = ProfileType.Round;
				p.Thickness = this.Wallthickness;
				p.Diameter = this.Diameter;
			}
			else if (this.IsRectangular)
			{
				p.ProfileType = ProfileType.Rectangular;
				p.SizeX = this.Width;
				p.SizeY = this.Height;
				p.Thickness = this.Wallthickness;
				p.Radius = this.CornerRadius;
				p.InnerRadius = this.InnerCornerRadius;
			}
			else if (this.IsSquare)
			{
				p.ProfileType = ProfileType.Square;
				p.SizeX = this.Width;
				p.SizeY = this.Height;
				p.Thickness = this.Wallthickness;
				p.Radius = this.CornerRadius;
				p.InnerRadius = this.InnerCornerRadius;
			}
			return p;
		}

		/// <summary>
		/// Changes d in place and leaves d untouched when no shape flag is set. d.ProfileInfo must
		/// already exist, because its ProfileType is assigned.
		/// </summary>
		public static void SetGeometryOfMatDescription(DetectedProfileInfo p, MaterialDescription d)
		{
			if (p.IsCircular)
			{
				// Kind values differ per profile shape: 11 round, 31 rectangular, 21 square.
				d.Kind = 11;
				d.ProfileInfo.ProfileType = ProfileType.Round;
				d.Diameter = p.Diameter;
				d.Thickness = p.Wallthickness;
			}
			else if (p.IsRectangular)
			{
				d.Kind = 31;
				d.ProfileInfo.ProfileType = ProfileType.Rectangular;
				d.SizeX = p.Width;
				d.SizeY = p.Height;
				d.Thickness = p.Wallthickness;
				d.Radius = p.CornerRadius;
				d.InnerRadius = p.InnerCornerRadius;
			}
			else if (p.IsSquare)
			{
				d.Kind = 21;
				d.ProfileInfo.ProfileType = ProfileType.Square;
				d.SizeX = p.Width;
				d.SizeY = p.Height;
				d.Thickness = p.Wallthickness;
				d.Radius = p.CornerRadius;
				d.InnerRadius = p.InnerCornerRadius;
			}
		}

		/// <summary>
		/// Reads back the dictionary that GetObjectData wrote under the same key, then lets
		/// LoadFromDataDictionary fill every field.
		/// </summary>
		public DetectedProfileInfo(SerializationInfo info, StreamingContext context)
		{
			DataDictionary dd = info.GetValue("ProfileInformation", typeof(DataDictionary)) as DataDictionary;
			this.LoadFromDataDictionary(dd);
		}

		public void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			DataDictionary dd = this.StoreToDataDictionary();
			info.AddValue("ProfileInformation", dd);
		}

		/// <summary>
		/// Key names must match those written by StoreToDataDictionary exactly. The flags and
		/// dimensions are read first, then the two wires and the up vector through OCSerialize.
		/// </summary>
		public void LoadFromDataDictionary(DataDictionary dd)
		{
			int version = dd.Version.Major;
			this.IsDetermined = dd.GetBoolean("IsDetermined");
			this.IsCircular = dd.GetBoolean("IsCircular");
			this.IsRectangular = dd.GetBoolean("IsRectangular");
			this.IsSquare = dd.GetBoolean("IsSquare");
			this.Diameter = dd.GetDouble("Diameter");
			this.Width = dd.GetDouble("Width");
			this.Height = dd.GetDouble("Height");
			this.Wallthickness = dd.GetDouble("Wallthickness");
			this.CornerRadius = dd.GetDouble("CornerRadius");
			// Older data lacks InnerCornerRadius, so it is derived from corner radius minus wall
			// thickness and replaced if stored; for example 2 minus 3 gives -1, clamped to 0
			// below.
			this.InnerCornerRadius = CornerRadius - Wallthickness;
			if (dd.Contains("InnerCornerRadius"))
			{
				this.InnerCornerRadius = dd.GetDouble("InnerCornerRadius");
				
			}
			if (this.InnerCornerRadius < 0)
			{
				this.InnerCornerRadius = 0;
			}



			this.InnerWire = OCTopoDS.Wire(OCSerialize.GetShapeFromDataDicTionary(dd, "InnerWire"));
			this.OuterWire = OCTopoDS.Wire(OCSerialize.GetShapeFromDataDicTionary(dd, "OuterWire"));
			this.UpVector = new OCgp_Dir(OCSerialize.GetPointFromDataDicTionary(dd, "UpVector"));
		}

		/// <summary>
		/// Writes every field that LoadFromDataDictionary reads, plus InnerCornerRadius. UpVector
		/// must be set before storing, since its XYZ is read.
		/// </summary>
		public DataDictionary StoreToDataDictionary()
		{
			// Stores version 1; loading reads the version but uses no other branch.
			DataDictionary dd = new DataDictionary(1, 0, 0);
			dd.AddValue("IsDetermined", this.IsDetermined);
			dd.AddValue("IsCircular", this.IsCircular);
			dd.AddValue("IsRectangular", this.IsRectangular);
			dd.AddValue("IsSquare", this.IsSquare);
			dd.AddValue("Diameter", this.Diameter);
			dd.AddValue("Width", this.Width);
			dd.AddValue("Height", this.Height);
			dd.AddValue("Wallthickness", this.Wallthickness);
			dd.AddValue("CornerRadius", this.CornerRadius);
			dd.AddValue("InnerCornerRadius", this.InnerCornerRadius);
			OCSerialize.AddShapeToDataDicTionary(dd, "InnerWire", this.InnerWire);
			OCSerialize.AddShapeToDataDicTionary(dd, "OuterWire", this.OuterWire);
			// The up vector is stored as a point and rebuilt as a direction on load.
			OCSerialize.AddPointToDataDicTionary(dd, "UpVector", this.UpVector.XYZ());
			return dd;
		}

		/// <summary>
		/// Values are rounded to two decimals and formatted with the current culture; for example,
		/// Diameter 48.256 and wall 3.2 give "D48.26x3.2".
		/// </summary>
		public override string ToString()
		{
			if (!this.IsDetermined)
			{
				return "Profile not found";
			}
			if (this.IsCircular)
			{
				return string.Format("D{0}x{1}", Math.Round(this.Diameter, 2), Math.Round(this.Wallthickness, 2));
			}
			// Rectangular and square both print as width x height x wall, rounded to two decimals,
			// for example 40x20x2.
			return string.Format("{0}x{1}x{2}", Math.Round(this.Width, 2), Math.Round(this.Height, 2), Math.Round(this.Wallthickness, 2));
		}

		public OCTopoDS_Wire InnerWire
		{
			get
			{
				return this._innerWire;
			}
			set
			{
				this._innerWire = value;
			}
		}
		public OCTopoDS_Wire OuterWire
		{
			get
			{
				return this._outerWire;
			}
			set
			{
				this._outerWire = value;
			}
		}
		/// <summary>
		/// Each size pair is checked with OCUtils.EqualValue at the given tolerance. IsDetermined
		/// is tested only when both profiles are undetermined; otherwise the shape flags decide
		/// which branch runs.
		/// </summary>
		public bool IsSame(DetectedProfileInfo other, double tolerance)
		{
			// Two undetermined profiles count as the same.
			if (!this.IsDetermined && !other.IsDetermined)
			{
				return true;
			}
			// Two circular profiles compare diameter and wall thickness only.
			if (this.IsCircular && other.IsCircular)
			{
				if (OCUtils.EqualValue(this.Diameter, other.Diameter, tolerance) && OCUtils.EqualValue(this.Wallthickness, other.Wallthickness, tolerance))
				{
					return true;
				}
				return false;
			}
			else if (this.IsRectangular && other.IsRectangular)
			{
				if (OCUtils.EqualValue(this.Width, other.Width, tolerance) && OCUtils.EqualValue(this.Height, other.Height, tolerance) && OCUtils.EqualValue(this.Wallthickness, other.Wallthickness, tolerance))
				{
					return true;
				}
				return false;
			}
			else
			{
				// Square and rectangular never match each other; corner radii are not compared for
				// either.
				if (!this.IsSquare || !other.IsSquare)
				{
					return false;
				}
				if (OCUtils.EqualValue(this.Width, other.Width, tolerance) && OCUtils.EqualValue(this.Height, other.Height, tolerance) && OCUtils.EqualValue(this.Wallthickness, other.Wallthickness, tolerance))
				{
					return true;
				}
				return false;
			}
		}


	}
}
