/*
 * Models a measured distance between two points, with an up direction, an optional measuring
 * direction, label text, flyout offset, rotation angle and color, and builds an
 * OCAIS_LengthDimension to display it. Constructors and Change write the fields directly, while
 * each property setter calls RaiseChanged with an EventType name, and only when the new value
 * differs. CreateAISShape rotates Up about the measured line by Angle and passes the result to the
 * static CreateDimension. That method projects the last point into the plane of up and direction,
 * then sets label, style and flyout. StoreToArchive and LoadFromArchive use the same keys, with a
 * hasDir flag guarding the optional direction.
 */
using System;
using BELTETRA.OCDotNet;
using WindMill.Archive;
using GALRERIO.Cad.CCUtils;
using GALRERIO.Cad.Utils;
using System.Drawing;

namespace GALRERIO.Cad.CoreLib
{
	/// <summary>
	/// Description of DimensionItem.
	/// </summary>
	public class DimensionItem:ModelItem
	{
		/// <summary>
		/// Change names passed to RaiseChanged, one per notifying property; Direction has no setter
		/// and so no entry.
		/// </summary>
		public static class EventType
		{
			public const string FirstPoint = "FirstPoint";
			public const string LastPoint = "LastPoint";
			public const string Up = "Up";
			public const string Color = "Color";
			public const string Text = "Text";
			public const string Angle = "Angle";
			public const string Offset = "Offset";
		}

		private OCgp_Pnt _p1;
		private OCgp_Pnt _p2;
		private Color _color = Color.Black;
		private OCgp_Dir _up;
		/// <summary>
		/// May be null after the up-only constructors or after loading without hasDir; the
		/// Direction getter then derives it from the points.
		/// </summary>
		private OCgp_Dir _dir;
		private string _text;
		private double _offset;
		/// <summary>
		/// Held in degrees; CreateAISShape converts it to radians.
		/// </summary>
		private double _angle;
		
		public object Tag {get;set;}
		
		/// <summary>
		/// Leaves points, directions and text null, so they must be loaded or set before Length,
		/// ToString or CreateAISShape are used. Setting Color through the property moves it off its
		/// Black default, so a Color notification is raised during construction.
		/// </summary>
		internal DimensionItem()
		{
			Color = Color.Gray;
		}
		
		/// <summary>
		/// Same as the full overload with a zero flyout offset.
		/// </summary>
		public static OCAIS_LengthDimension CreateDimension(OCgp_Pnt p1,OCgp_Pnt p2,OCgp_Dir up,OCgp_Dir dir,string text)
		{
			return CreateDimension(p1,p2,0.0,text,up,dir);
		}
		
		/// <summary>
		/// Zero offset and no explicit direction, so the full overload derives one from the points.
		/// </summary>
		public static OCAIS_LengthDimension CreateDimension(OCgp_Pnt p1,OCgp_Pnt p2,OCgp_Dir up,string text)
		{
			return CreateDimension(p1,p2,0.0,text,up);
		}
		
		/// <summary>
		/// Unlike the full constructor, a null dir is stored as null here and only derived later by
		/// the Direction getter.
		/// </summary>
		public DimensionItem(OCgp_Pnt p1,OCgp_Pnt p2,OCgp_Dir up,OCgp_Dir dir)
		{
			Color = Color.Gray;
			_angle = 0;
			_up = up;
			_text = "";
			_offset = 0;
			_p1 = p1;
			_p2 = p2;
			_dir = dir;
		}
		
		public DimensionItem(OCgp_Pnt p1,OCgp_Pnt p2,OCgp_Dir up):this(p1,p2,up,null)
		{
			
		}
		
		/// <summary>
		/// Up becomes OCUtils.GetNormal(p1, p2), text is empty, and the chained constructor derives
		/// the direction from the points.
		/// </summary>
		public DimensionItem(OCgp_Pnt p1,OCgp_Pnt p2,double offset)
			:this(p1,p2,offset,"",OCUtils.GetNormal(p1,p2))
		{
			
		}
		
		public DimensionItem(OCgp_Pnt p1,OCgp_Pnt p2,double offset,string text,OCgp_Dir up,OCgp_Dir dir)
		{
			Color = Color.Gray;
			_up = up;
			_text = text;
			_offset = offset;
			_p1 = p1;
			_p2 = p2;
			_dir = dir;
			if (_dir == null)
			{
				_dir = OCUtils.GetDir(p1,p2);
			}
		}
		
		public DimensionItem(OCgp_Pnt p1,OCgp_Pnt p2,double offset,string text,OCgp_Dir up)
			:this(p1,p2,offset,text,up,null)
		{
			
		}
		
		/// <summary>
		/// Replaces geometry, text and offset without raising any change notification; color and
		/// angle keep their values.
		/// </summary>
		public void Change(OCgp_Pnt p1,OCgp_Pnt p2,double offset,string text,OCgp_Dir up,OCgp_Dir dir)
		{
			_up = up;
			_text = text;
			_offset = offset;
			_p1 = p1;
			_p2 = p2;
			_dir = dir;
			if (_dir == null)
			{
				_dir = OCUtils.GetDir(p1,p2);
			}
		}
		#region StoreLoad
		/// <summary>
		/// Fields are set directly, so no notifications are raised; when hasDir is false, _dir
		/// stays null and Direction recomputes it from the points.
		/// </summary>
		public void LoadFromArchive(DataDictionary dd)
		{
			_p1 = new OCgp_Pnt(OCSerialize.GetPointFromDataDicTionary(dd, "_p1"));
			_p2 = new OCgp_Pnt(OCSerialize.GetPointFromDataDicTionary(dd, "_p2"));
			_up = new OCgp_Dir(OCSerialize.GetPointFromDataDicTionary(dd, "_up"));
			_dir = null;
			if (dd.GetBoolean("hasDir"))
			{
				_dir = new OCgp_Dir(OCSerialize.GetPointFromDataDicTionary(dd, "_dir"));
			}
			_offset = dd.GetDouble("_offset");
			_text = dd.GetString("_text");
			_angle = dd.GetDouble("_angle");
			_color = (Color)dd.GetValue("_color");
		}
		
		/// <summary>
		/// _p1, _p2 and _up must be non-null because XYZ() is called on each; only the direction is
		/// optional.
		/// </summary>
		public void StoreToArchive(DataDictionary dd)
		{
			OCSerialize.AddPointToDataDicTionary(dd, "_p1", _p1.XYZ());
			OCSerialize.AddPointToDataDicTionary(dd, "_p2", _p2.XYZ());
			OCSerialize.AddPointToDataDicTionary(dd, "_up", _up.XYZ());
			bool hd = (_dir != null);
			dd.AddValue("hasDir", hd);
			if (hd)
			{
				OCSerialize.AddPointToDataDicTionary(dd, "_dir", _dir.XYZ());
			}
			dd.AddValue("_offset", _offset);
			dd.AddValue("_text", _text);
			dd.AddValue("_angle", _angle);
			dd.AddValue("_color", _color);
		}
		#endregion
		
		/// <summary>
		/// Flyout 100 and empty text, so the label shows the formatted measured length.
		/// </summary>
		public static OCAIS_LengthDimension CreateDimension(OCgp_Pnt p1,OCgp_Pnt p2,OCgp_Dir up)
		{
			return CreateDimension(p1,p2,100,"",up);
		}
		
		public static OCAIS_LengthDimension CreateDimension(OCgp_Pnt p1,OCgp_Pnt p2,double offset,string text,OCgp_Dir up)
		{
			return CreateDimension(p1,p2,offset,text,up,null);
		}
		
		/// <summary>
		/// Returns null when p1 and p2 coincide, when up is parallel to the chosen direction, or
		/// when p2 projected into the measuring plane lands on p1. Without a direction, p1 to p2 is
		/// used, replaced by a normal of up if that runs along up.
		/// </summary>
		public static OCAIS_LengthDimension CreateDimension(OCgp_Pnt p1,OCgp_Pnt p2,double offset,string text,OCgp_Dir up,OCgp_Dir direction)
		{
			OCAIS_LengthDimension result = null;
			if (!OCUtils.EqualPoint(p1, p2))
			{
				OCgp_Dir dir = direction;
				if (dir == null)
				{
					dir = OCUtils.GetDir(p1,p2);
					if(OCUtils.IsParallel(up,dir))
					{
						dir = OCUtils.GetNormal(up);
					}
				}
				if (!OCUtils.IsParallel(up,dir))
				{
					// The cross product is perpendicular to both dir and up, so projecting p2
					// drops its offset along it. Example: p1 at origin, p2 (100,30,0), dir X, up Z
					// gives normal -Y, plane y=0, projected p2 (100,0,0), length 100.
					OCgp_Dir normal = dir.Crossed(up);
					OCgp_Pln pln = new OCgp_Pln(p1,normal);
					p2 = OCUtils.ProjectPointOnPlane(p2,pln);
					if (!OCUtils.EqualPoint(p1, p2))
					{
                        double len = p1.Distance(p2);
                        string txt = text;
                        if(string.IsNullOrEmpty(txt)){
							// Fixed-point format of the current culture, e.g. 100 gives "100.00"
							// where that culture uses two decimals.
							txt = string.Format("{0:F}", len);
						}
						OCgp_Dir e3 = up;
						if (OCUtils.IsParallel(up, OCUtils.GetDir(p1,p2)))
						{
							e3 = dir;
						}
						// A third point 10 units from p1 fixes the plane the dimension is drawn in;
						// dir replaces up when p1-p2 runs along up, so the three points are not collinear.
						OCgp_Pnt newpos = OCUtils.MovePoint(p1,e3,10);
						OCGC_MakePlane aMakePlane = new OCGC_MakePlane(p1, p2, newpos);
						result = new OCAIS_LengthDimension(OCUtils.MakeEdge(p1,p2), aMakePlane.Value().Pln());
						OCPrs3d_DimensionAspect aspect = new OCPrs3d_DimensionAspect();
						aspect.MakeArrows3d(false);
						aspect.MakeText3d(false);
						aspect.TextAspect().SetHeight(20);
						aspect.MakeTextShaded(true);
						aspect.SetCommonColor(OCColors.GetOCCColor(Color.Black));
						aspect.MakeUnitsDisplayed(false);
						result.DimensionAspect().MakeUnitsDisplayed(false);
                        // The label reaches the display as the aspect's value string format.
                        aspect.SetValueStringFormat(new OCTCollection_AsciiString(txt));
						result.SetDisplaySpecialSymbol(OCAIS_DisplaySpecialSymbol.AIS_DSS_No);
						result.SetDisplayUnits(new OCTCollection_AsciiString("text"));
						// Length rounded to one decimal, e.g. 100.04 becomes 100.0.
						result.SetCustomValue(Math.Round(p1.Distance(p2),1));
						aspect.ArrowAspect().SetLength(10);
						result.SetDimensionAspect(aspect);
						// The offset becomes the flyout, the distance of the dimension line from
						// the measured edge.
						result.SetFlyout(offset);
					}
				}
			}
			return result;
		}
		
		/// <summary>
		/// Builds a display object from an item, passing its offset and Direction on; Direction is
		/// null only while no direction is stored and the points coincide.
		/// </summary>
		public static OCAIS_LengthDimension CreateAISShape(DimensionItem dimension)
		{
			OCgp_Dir dir = dimension.Up;
			if (dimension.Direction != null)
			{
				// Example: Angle 90 gives π/2, turning Up a quarter turn about the axis through
				// FirstPoint along Direction.
				double rad = dimension.Angle*Math.PI/180; 
				OCgp_Ax1 ax1 = new OCgp_Ax1(dimension.FirstPoint,dimension.Direction);
				dir = dimension.Up.Rotated(ax1,rad);
			}
			// CreateDimension may return null, which is passed on to the caller.
			OCAIS_LengthDimension ais = CreateDimension(dimension.FirstPoint,dimension.LastPoint,dimension._offset,dimension.Text,dir,dimension.Direction);
			if (ais == null)
			{
				return null;
			}
			ais.SetSelectionMode(0);
			Color c;
			c = dimension.Color;
			// Selection overrides the item's own color at the moment the shape is built.
			if (dimension.Selected)
			{
				c = Color.LimeGreen;
			}
			ais.DimensionAspect().SetCommonColor(OCColors.GetOCCColor(c));
			return ais;
		}
		
		/// <summary>
		/// Straight distance between the stored points, not the projected one shown, so p2
		/// (100,30,0) from origin gives about 104.40 here against a shown 100.
		/// </summary>
		public double Length{
			get{
				return _p1.Distance(_p2);
			}
		}
		
		public OCgp_Pnt FirstPoint{
			get{
				return _p1;
			}
			// A stored or cached direction is not recomputed when a point changes.
			set{
				if (value != _p1)
				{
					_p1 = value;
					RaiseChanged(EventType.FirstPoint);
				}
			}
		}
		
		public OCgp_Pnt LastPoint{
			get{
				return _p2;
			}
			set{
				if (value != _p2)
				{
					_p2 = value;
					RaiseChanged(EventType.LastPoint);
				}
			}
		}
		
		public OCgp_Dir Up{
			get{
				return _up;
			}
			set{
				if (value!= _up)
				{
					_up = value;
					RaiseChanged(EventType.Up);
				}
			}
		}
		
		/// <summary>
		/// Caches the derived direction, so it keeps the orientation of the points at first access.
		/// </summary>
		public OCgp_Dir Direction{
			get{
				if ((_dir == null) && !OCUtils.EqualPoint(_p1, _p2))
				{
					_dir = OCUtils.GetDir(_p1,_p2);
				}
				return _dir;
			}
		}
		
		[GALRERIOCadBrouwsable]
		[GALRERIOCadCategory("Dimension parameters")]
		[GALRERIOCadDisplayName("Color")]
		public Color Color{
			get{
				return _color;
			}
			set{
				if (_color != value)
				{
					_color = value;
					RaiseChanged(EventType.Color);
				}
			}
		}
		
		[GALRERIOCadBrouwsable]
		[GALRERIOCadCategory("Dimension parameters")]
		[GALRERIOCadDisplayName("Text")]
		public string Text{
			get{
				return _text;
			}
			set{
				if (value != _text)
				{
					_text = value;
					RaiseChanged(EventType.Text);
				}
			}
		}
		
		[GALRERIOCadBrouwsable]
		[GALRERIOCadCategory("Dimension parameters")]
		[GALRERIOCadDisplayName("Angle")]
		public double Angle{
			get{
				return _angle;
			}
			set{
				if (Angle != value)
				{
					_angle = value;
					RaiseChanged(EventType.Angle);
				}
			}
		}
		
		[GALRERIOCadBrouwsable]
		[GALRERIOCadCategory("Dimension parameters")]
		[GALRERIOCadDisplayName("Offset")]
		public double Offset{
			get{
				return _offset;
			}
			set{
				if (Offset != value)
				{
					_offset = value;
					RaiseChanged(EventType.Offset);
				}
			}
		}
		#region overriden Object
		public override string ToString()
		{
			return string.Format("{0} {1} : {2} - {3}",Text,Length,OCUtils.PointToStr(_p1),OCUtils.PointToStr(_p2));
		}
		#endregion ToString
		/// <summary>
		/// The name is ToString, so it changes whenever text or points change.
		/// </summary>
		public override string Name
		{
			get
			{
				return ToString();
			}
		}
	}
}
