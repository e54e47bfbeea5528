/*
 * Document item that describes repeated copies of referenced items, translated along the direction
 * from one referenced point to another. It stores the referenced item IDs, the two point IDs, the
 * number of copies and the spacing, and persists them under a "FERefTransformation" data
 * dictionary. Its shape is not built here. FERefTransformationUpdater compares this item's
 * "Calculated" time stamp with the stamps of its inputs and rebuilds the shape when an input is
 * newer.
 */
using BELTETRA.OCDotNet;
using GALRERIO.Cad.CCUtils;
using SOLSAREL.AppFrameWork;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using WindMill.Archive;

namespace SOLSAREL.Models
{
    public class FERefTransformation : FEItem
    {
        /// <summary>
        /// Name of the time stamp that records when this item's shape was last rebuilt by the
        /// updater.
        /// </summary>
        public static class TimeStampNames
        {
            public const string Calculated = "Calculated";
        }
        
        List<string> refItems;
        string point1RefID;
        string point2RefID;
        int numberOfItems;
        double distance;

        public IEnumerable<string> RefItems => refItems;
        public string Point1RefID => point1RefID;
        public string Point2RefID => point2RefID;
        public int NumberOfItems => numberOfItems;
        public double Distance => distance;

        public FERefTransformation() : base()
        {
            Name = "Reference transformation";
        }

        public FERefTransformation(IEnumerable<string> refItems, 
            string point1RefID, 
            string point2RefID, int numberOfItems, double distance) : this()
        {
            this.refItems = refItems.ToList();
            this.point1RefID = point1RefID;
            this.point2RefID = point2RefID;
            this.numberOfItems = numberOfItems;
            this.distance = distance;
            // A minimal Calculated stamp lets the updater see any referenced Modified stamp as
            // newer, so a new item gets its shape on the next update pass.
            SetTimeStampToMin(TimeStampNames.Calculated);
        }
        
        public override void StoreToArchive(IFolder folder, ISerializeContext context)
        {
            base.StoreToArchive(folder, context);

            var dict = new DataDictionary();
            dict.AddValue("refItems", refItems);
            dict.AddValue("point1RefID", point1RefID);
            dict.AddValue("point2RefID", point2RefID);
            dict.AddValue("numberOfItems", numberOfItems);
            dict.AddValue("distance", distance);
            
            // Store my information in the archieve
            folder.StoreDataDictionary("FERefTransformation", dict);
        }

        public override void LoadFromArchive(IFolder folder, ISerializeContext context)
        {
            // Call the base class
            base.LoadFromArchive(folder, context);
           
            // Load my information from the archieve
            var dict = folder.LoadDataDictionary("FERefTransformation");
            // The keys must match those written in StoreToArchive. For instances made with the
            // default constructor, this load is what fills the fields.
            this.refItems = dict.GetValue<List<string>>("refItems");
            this.point1RefID = dict.GetString("point1RefID");
            this.point2RefID = dict.GetString("point2RefID");
            this.numberOfItems = dict.GetInt32("numberOfItems");
            this.distance = dict.GetDouble("distance");
        }
    }
}
