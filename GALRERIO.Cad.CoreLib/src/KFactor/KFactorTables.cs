/*
 * Keeps one shared collection of k-factor tables, exposed through Instance, which stays null until
 * InitFromFile runs. InitFromFile reads the collection from a binary file, or starts empty when
 * there is no usable file. Custom serialization writes a schema number, the tables as an array and
 * only the default table's ID. On reading, the default is found again by that ID. Reading
 * DefaultTable or FirstTable on an empty collection adds a generated table, so the collection is
 * never left empty once either is read.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.Data;
using GALRERIO.Cad.Logger;

namespace GALRERIO.Cad.CoreLib.KFactor
{
    [Serializable()]
    public class KFactorTables : TypedModelItemCollection<KFactorTable>, ISerializable, IDeserializationCallback
    {
        private KFactorTable[] DeserializedTables = null;
        private string DefaultTableID;

        #region ISerializable Members
        /// <summary>
        /// Only stashes the array and the default ID here; they are applied in OnDeserialization,
        /// which runs after the formatter has rebuilt the whole object graph.
        /// </summary>
        public KFactorTables(SerializationInfo info, StreamingContext context)
        {
            var schema = info.GetInt32("SCHEMA");
            DeserializedTables = info.GetValue("Tables", typeof(KFactorTable[])) as KFactorTable[];
            DefaultTableID = info.GetString("DefaultTable.TableID");
        }

        public void OnDeserialization(object sender)
        {
            _items.AddRange(DeserializedTables);
            // Yields null when no table has the saved ID; EnsureDefaultTable, called right after
            // by InitFromFile, then falls back to the first table.
            _defaultTable = FindTableByID(DefaultTableID);

            DeserializedTables = null;
        }
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            int schema = 2;
            var tables = this.ToArray();
            
            info.AddValue("SCHEMA", schema);
            info.AddValue("Tables", tables);
            // Reading DefaultTable here adds a generated table if the collection is empty, so an
            // empty collection never saves a null ID.
            info.AddValue("DefaultTable.TableID", this.DefaultTable.TableID);
        }

        

        #endregion

        private KFactorTables()
        {

        }

        private int _inUpdate = 0;

        private bool IsInUpdate
        {
            get
            {
                return (_inUpdate > 0);
            }
        }

        private static KFactorTables _instance;
        /// <summary>
        /// A null, empty or nonexistent path gives an empty collection, and EnsureDefaultTable then
        /// fills it with a generated table; otherwise the file is deserialized.
        /// </summary>
        public static void InitFromFile(string fileName)
        {
            if (string.IsNullOrEmpty(fileName) || !File.Exists(fileName))
            {
                _instance = new KFactorTables();
            }
            else
            {
                _instance = ReadTables(fileName);
            }
            _instance.EnsureDefaultTable();
        }


        public static KFactorTables Instance
        {
            get
            {
                return _instance;
            }
        }
        /// <summary>
        /// Falls back to FirstTable, which may add a generated table.
        /// </summary>
        private void EnsureDefaultTable()
        {
            if (_defaultTable == null)
            {
                _defaultTable = this.FirstTable;
            }
        }




        protected override void RaiseItemRemoved(ModelItem value)
        {
            base.RaiseItemRemoved(value);
        }
        
        /// <summary>
        /// Has a side effect: when the collection is empty, a generated table is added before index
        /// 0 is returned.
        /// </summary>
        public KFactorTable FirstTable
        {
            get
            {
                if (this.Count == 0)
                {
                    Add(CreateTable());
                }

                return this[0];
            }
        }

        private KFactorTable _defaultTable;
        public KFactorTable DefaultTable
        {
            get
            {
                EnsureDefaultTable();
                return _defaultTable;
            }
            set
            {
                _defaultTable = value;
            }
        }

        /// <summary>
        /// Builds five thickness bands (0-5 up to 20-25). Each band gets radius bands of width 5,
        /// starting at half the thickness and continuing while below three times the band's centre
        /// thickness. For thickness 0-5 the centre is 2.5 and the limit is 7.5, giving radius bands
        /// 0-5 and 5-10.
        /// </summary>
        private static KFactorTable CreateBasicTable()
        {
            KFactorTable table = new KFactorTable();

            double startThick = 0;
            double thickStep = 5;

            

            double maxThick = 25; 

            double maxAngle = 25;
            double angleStep = 5;

            for (double thickness = startThick; thickness < maxThick; thickness += thickStep)
            {
                double centerThickness = thickness + 0.5 * thickStep;
                double startRadius = 0.5 * thickness;
                maxAngle = 3 * centerThickness;

                for (double angle = startRadius; angle < maxAngle; angle += angleStep)
                {
                    double centerAngle = angle + 0.5 * angleStep;

                    //calculate default k factor
                    double k = 0.65 + 0.5 * Math.Log10(centerAngle / centerThickness);

                    k = Math.Round(k, 3);

                    string inThick = string.Format("{0}-{1}", thickness, thickness + thickStep);
                    string inAngle = string.Format("{0}-{1}", angle, angle + angleStep);

                    // The loop variable angle is formatted into the radius argument; every row
                    // gets the angle range "0-180".
                    KFactorRow row = new KFactorRow(inThick, "0-180", inAngle, k);
                    table.AddRow(row);

                }
            }
            return table;

        }
        private static KFactorTable CreateTable()
        {
            KFactorTable t = CreateBasicTable();
            t.TableName = "k factor table";
            t.IsDirty = false;

            return t;
        }
        #region read and write

        public static KFactorTables ReadTables(string fileName)
        {
            FileStream fs = new FileStream(fileName, FileMode.Open, FileAccess.Read);
            BinaryFormatter bf = new BinaryFormatter();
            KFactorTables machines = (KFactorTables)bf.Deserialize(fs);
            fs.Close();


            return machines;
        }


        public void SaveTables(string fileName)
        {
            FileStream fs = new FileStream(fileName, FileMode.Create, FileAccess.Write);
            BinaryFormatter bf = new BinaryFormatter();

            bf.Serialize(fs, this);
            fs.Close();
        }
        #endregion

        public KFactorTable FindTableByID(string id)
        {
            KFactorTable t = null;

            foreach (var item in this)
            {
                // The first table whose ID matches exactly is returned; a null id never matches
                // because CompareTo(null) is positive.
                if (item.TableID.CompareTo(id) == 0)
                {
                    t = item;
                    break;
                }
            }

            return t;
        }

        public KFactorTable FindTableByName(string name)
        {
            foreach (var item in this)
            {
                // Matches names case-insensitively by lowercasing both sides and returns the first
                // match, or null.
                if (item.TableName.ToLower() == name.ToLower())
                {
                    return item;
                }
            }
            return null;
        }
    }
}
