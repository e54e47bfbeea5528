/*
 * Unfolds a bent tube one part at a time on a deep clone. Each part yields its unbent shape and a
 * transform, and that transform is applied to every later part so the rest of the tube follows the
 * unfolded position. UnbentInfo carries one part's result: its shape, transform and marker wires.
 */
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using WindMill;
using BELTETRA.OCDotNet;


namespace SOLSAREL.Models
{
    /// <summary>
    /// 展开一个弯管，并求出该弯管展开后展开面上的直直部分都必须平行相连
    /// </summary>
    public class UnbentInfo
    {
        public UnbentInfo(OCTopoDS_Shape unbendShape,OCgp_Trsf transformation,IEnumerable<OCTopoDS_Wire> markerWires)
        {
            UnbentShape = unbendShape;
            Transformation = transformation;
            // The wires are copied into a new list, so later changes to the given sequence do not
            // affect this result.
            MarkerWires =markerWires.ToList();
        }
        public OCTopoDS_Shape UnbentShape { get; }
        public OCgp_Trsf Transformation { get; }
        public List<OCTopoDS_Wire> MarkerWires;
    }


    public class UnbendAlgoEx
    {


        private FEBendedTube bendTube;

        public UnbendTubeResult Perform(FEBendedTube bendTube)
        {
            // Works on a deep clone because the loop below transforms parts in place.
            this.bendTube = bendTube.DeepClone();
           var unbentItems= MakeItems();
            for (int i = 0; i < unbentItems.Count; i++)
            {
                var item=unbentItems[i];
                var unbentInfo=item.Part.GetUnbentInfo();
                item.UnbentShape = unbentInfo.UnbentShape;
                // Transforms accumulate: part k has received the transforms of parts 0 to k-1
                // before its own unbent info is computed.
                for (int j = i+1; j < unbentItems.Count; j++)
                {
                    unbentItems[j].Apply(unbentInfo.Transformation);
                }
            }

            return null;
        }

        private List<UnbentItem> MakeItems()
        {
            List<UnbentItem> list = new List<UnbentItem>();
            foreach (var item in bendTube.Parts)
            {
                list.Add(new UnbentItem(item));
            }
            return list;
        }


        class UnbentItem
        {
            public FETubePart Part { get; }
            public UnbentItem(FETubePart part)
            {
                this.Part = part;
            }

            public OCTopoDS_Shape UnbentShape { get; set; }

            internal void Apply(OCgp_Trsf tr)
            {
                Part.TransForm(tr);
            }
        }
    }
}
