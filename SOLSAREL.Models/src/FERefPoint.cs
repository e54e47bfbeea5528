/*
 * Models a reference point item that wraps a single OCgp_Pnt and keeps the item's Shape as a
 * vertex built from that point. Persistence writes the base item data first and then the point, in
 * a data dictionary named FERefPoint.
 */
using BELTETRA.OCDotNet;
using GALRERIO.Cad.CCUtils;
using SOLSAREL.AppFrameWork;
using SOLSAREL.Models;
using WindMill.Archive;

namespace SOLSAREL.Models
{
    /// <summary>
    /// 参考点
    /// </summary>
    public class FERefPoint : FEItem
    {
        private OCgp_Pnt point;

        public FERefPoint()
        {
        }

        /// <summary>
        /// Sets the default name and black colour. The point goes through the Point setter so that
        /// the vertex shape is built here as well.
        /// </summary>
        public FERefPoint(OCgp_Pnt point):this()
        {
            this.name = "Point";
            this.Point = point;
            Color = System.Drawing.Color.Black;
        }

        protected override void OnNameChanged()
        {
            base.OnNameChanged();
        }

        public OCgp_Pnt Point
        {
            get { return point; }
            set
            {
                // The vertex is rebuilt only on the first assignment or when the new point differs
                // from the stored one, so assigning an equal point leaves Shape untouched.
                if (point == null || !value.EqualPoint(point))
                {
                    point = value;
                    Shape= point.ToVertex();
                }
           }
        }

        public override void LoadFromArchive(IFolder folder, ISerializeContext context)
        {
            base.LoadFromArchive(folder, context);
            var dict = folder.LoadDataDictionary("FERefPoint");
            // Assigning through the property rather than the field means a loaded point also
            // regenerates Shape.
            this.Point=dict.GetPoint("Point");
        }

        public override void StoreToArchive(IFolder folder, ISerializeContext context)
        {
            base.StoreToArchive(folder, context);
            var dict = new DataDictionary();
            dict.AddPoint("Point", Point);
            folder.StoreDataDictionary("FERefPoint",dict);
        }

        public bool MatchPoint(OCgp_Pnt point)
        {
            return Point.EqualPoint(point);
        }
    }
}
