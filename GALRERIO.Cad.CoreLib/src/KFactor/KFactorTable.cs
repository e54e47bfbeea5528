/*
 * Stores a user-editable K-factor table as a DataTable, then finds the K-factor for a given bend.
 * Its thickness, angle and radius columns hold text patterns, and its last column holds the
 * K-factor. LookupKFactor parses each row's pattern cells with BendingValues and returns the first
 * row whose three cells all match. Row changes are forwarded through RaiseChanged as SetDirty and
 * TableChanged events. The table, icon, name and id go through custom serialization, and Clone
 * copies the same set. LookupResults carries the outcome, and KFactorRow carries the values for
 * AddRow.
 */
using System;
using System.Data;
using System.Drawing;
using System.Runtime.Serialization;

namespace GALRERIO.Cad.CoreLib.KFactor
{
    [Serializable]
    public sealed class KFactorTable : ModelItem, ISerializable
    {
        public static class EventType
        {
            public static string SetDirty = "SetDirty";
            public static string TableChanged = "TableChanged";
        }

        /// <summary>
        /// The parameterless constructor sets the layout: three string pattern columns and one
        /// double KFactor column, named by the static field names below.
        /// </summary>
        public DataTable Table;
        private bool _isDirty;
        public string[] Materials { get; set; }

        public KFactorTable(SerializationInfo info, StreamingContext context)
        {
            // The schema number is read but not used to branch; the keys must match those written
            // in GetObjectData.
            info.GetInt32("SCHEMA");
            Table = info.GetValue("Table", typeof (DataTable)) as DataTable;
            TableIcon = info.GetValue("TableIcon", typeof(Image)) as Image;
            TableName = info.GetString("TableName");
            TableID = info.GetString("TableID");
            // This constructor does not run the parameterless one, so the deserialized table's
            // events are hooked here.
            Table.RowChanged += Table_RowChanged;
            Table.RowDeleted += Table_RowDeleted;
        }

        public static string fieldThickness = "Thickness";
        public static string fieldAngle = "Angle";
        public static string fieldRadius = "Radius";
        public static string fieldKFactor = "KFactor";

        /// <summary>
        /// Each new instance gets a fresh GUID. Deserialization and Clone overwrite it, so a clone
        /// keeps the source's id.
        /// </summary>
        private string _tableID = Guid.NewGuid().ToString();

        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // Materials and TableImageFileName are not written, so they are not restored after a
            // round trip.
            int schema = 2;
            info.AddValue("SCHEMA", schema);
            info.AddValue("Table", Table);
            info.AddValue("TableIcon", TableIcon);
            info.AddValue("TableName", TableName);
            info.AddValue("TableID", TableID);
        }

        public KFactorTable()
        {
            Table = new DataTable();
            TableName = "Table name";
            Table.RowChanged += Table_RowChanged;
            Table.RowDeleted += Table_RowDeleted;
            Table.Columns.Add(fieldThickness, typeof(string));
            Table.Columns.Add(fieldAngle, typeof(string));
            Table.Columns.Add(fieldRadius, typeof(string));
            Table.Columns.Add(fieldKFactor, typeof(double));
        }

        private void RaiseSetDirty()
        {
            RaiseChanged(EventType.SetDirty);
        }

        private void Table_RowDeleted(object sender, DataRowChangeEventArgs e)
        {
            RaiseSetDirty();
            RaiseChanged(EventType.TableChanged);
        }


        private void Table_RowChanged(object sender, DataRowChangeEventArgs e)
        {
            RaiseSetDirty();
            RaiseChanged(EventType.TableChanged);
        }

        public void AddRow(KFactorRow mRow)
        {
            DataRow newRow = Table.NewRow();
            newRow[fieldThickness] = mRow.Thickness;
            newRow[fieldAngle] = mRow.Angle;
            newRow[fieldRadius] = mRow.Radius;
            newRow[fieldKFactor] = mRow.KFactor;
            // Adding the row fires RowChanged, which already raises SetDirty and TableChanged; the
            // call below raises SetDirty a second time.
            Table.Rows.Add(newRow);

            RaiseSetDirty();
        }

        public string TableID
        {
            get { return _tableID; }
            set { _tableID = value; }
        }

        /// <summary>
        /// The change handlers in this class do not touch this flag; only the setter changes it.
        /// </summary>
        public bool IsDirty
        {
            get { return _isDirty; }
            set { _isDirty = value; }
        }

        public KFactorTable Clone()
        {
            // Copy the same data that is serialized.
            KFactorTable copy = new KFactorTable();
            // Table.Copy copies schema and rows but not event subscriptions, so the copy's
            // handlers are attached again. The table built by the constructor is discarded.
            copy.Table = Table.Copy();
            copy.Table.RowChanged += copy.Table_RowChanged;
            copy.Table.RowDeleted += copy.Table_RowDeleted;
            // The icon is cloned so the copy does not share the Image instance.
            copy.TableIcon = TableIcon == null ? null : (Image)TableIcon.Clone();
            copy.TableName = TableName;
            copy.TableID = TableID;

            return copy;
        }

        public override string ToString()
        {
            return TableName;
        }

        public Image TableIcon { get; set; }

        public string TableName { get; set; }

        public LookupResults LookupKFactor(string matid, double thickness, double angle, double radius)
        {
            LookupResults result = new LookupResults();
            result.Ret = LookupResults.Returns.Unknown;

            bool found = false;

            // Rows are checked in table order and the first full match wins, so an earlier broad
            // row hides later narrower ones. For example, a row with "1-3", "90" and "1:2" matches
            // thickness 2, angle 90 and radius 2. A blank cell never matches, so a row with any
            // empty pattern is never chosen. The cells are parsed again on every call.
            foreach (DataRow row in this.Table.Rows)
            {
                BendingValues thicknesses = new BendingValues();
                thicknesses.AddValues(row[fieldThickness] as string);
                BendingValues angles = new BendingValues();
                angles.AddValues(row[fieldAngle] as string);
                BendingValues radii = new BendingValues();
                radii.AddValues(row[fieldRadius] as string);

                bool compThic = thicknesses.Compare(thickness);
                bool compAng = angles.Compare(angle);
                bool compRad = radii.Compare(radius);

                if(compThic && compAng && compRad)
                {
                    result.KFactor = System.Convert.ToDouble(row[fieldKFactor]);
                    found = true;
                    break;
                }
            }
                        
            if (found)
            {
                result.Ret = LookupResults.Returns.Ok;
            }
            else
            {
                result.Ret = LookupResults.Returns.NoKFactorFound;
            }
            return result;
        }

        public string TableImageFileName { get; set; }
    }

    public class LookupResults
    {
        public LookupResults()
        {

        }

        /// <summary>
        /// LookupKFactor sets only Ok or NoKFactorFound; Unknown is the starting value.
        /// </summary>
        public enum Returns
        {
            Ok,
            WrongThickness,
            WrongRadius,
            WrongAngle,
            NoKFactorFound,
            OutOfRangeWidthAndHeightWrongThickness,
            OutOfRangeWidthAndHeight,
            OutOfRangeWidth,
            OutOfRangeHeight,
            Unknown
        }

        public double KFactor;
        public Returns Ret;
    }

    /// <summary>
    /// The three strings use the pattern format that BendingValues.AddValues reads.
    /// </summary>
    public sealed class KFactorRow
    {
        public string Thickness;
        public string Angle;
        public string Radius;
        public double KFactor;

        public KFactorRow(string thickness, string angle, string radius, double kfactor)
        {
            Thickness = thickness;
            Angle = angle;
            Radius = radius;
            this.KFactor = kfactor;
        }
    }
}
