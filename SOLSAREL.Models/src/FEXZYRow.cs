/*
 * Groups three coordinate components, x, y and z, as child nodes and answers questions across all
 * three at once: validity, check state and clearing. Cloning attaches copies in x, y, z order, and
 * archive loading rebinds the component fields from child nodes by that same order.
 */
using SOLSAREL.AppFrameWork;
using System.Collections.Generic;
using System.Linq;
using WindMill.Archive;

namespace SOLSAREL.Models
{
    public class FEXZYRow : JD2Node
    {
        private FEXYZComp x;
        private FEXYZComp y;
        private FEXYZComp z;

        /// <summary>
        /// Leaves x, y and z unset; Clone attaches copies of the components afterwards.
        /// </summary>
        public FEXZYRow(FEXZYRow orginal) : base(orginal)
        {

        }

        public FEXZYRow(FEXYZComp x, FEXYZComp y, FEXYZComp z)
        {
            this.x = AddChild(x);
            this.y = AddChild(y);
            this.z = AddChild(z);
        }

        public FEXZYRow(double x, double y, double z) : this(new FEXYZComp(x), new FEXYZComp(y), new FEXYZComp(z))
        {
        }

        public FEXZYRow() : this(0.0, 0.0, 0.0)
        {
        }

        internal FEXZYRow Clone()
        {
            FEXZYRow clone = new FEXZYRow(this);

            clone.x = clone.AddChild(x.Clone());
            clone.y = clone.AddChild(y.Clone());
            clone.z = clone.AddChild(z.Clone());

            return clone;
        }

        public FEXYZComp X => x;
        public FEXYZComp Y => y;
        public FEXYZComp Z => z;

        public IEnumerable<FEXYZComp> Items() 
        { 
            yield return x;
            yield return y;
            yield return z;
        }

        public override void LoadFromArchive(IFolder folder, ISerializeContext context)
        {
            base.Clear();
            base.LoadFromArchive(folder, context);
            // Components are rebound by position, so they must be stored in the x, y, z order that
            // AddChild used; with fewer than three, the indexing throws.
            List<FEXYZComp> comps = ItemsOfType<FEXYZComp>().ToList();

            x = comps[0];
            y = comps[1]; 
            z = comps[2];
        }

        public bool AllValid()
        {
            return x.IsValid && y.IsValid && z.IsValid;
        }

        public void MakeInvalid()
        {
            x.MakeInvalid();
            y.MakeInvalid();
            z.MakeInvalid();
        }

        /// <summary>
        /// When only some components are checked, both NoneChecked and AllChecked return false.
        /// </summary>
        public bool NoneChecked()
        {
            return !x.IsChecked && !y.IsChecked && !z.IsChecked;
        }

        public bool AllChecked()
        {
            return x.IsChecked && y.IsChecked && z.IsChecked;
        }

        public void UnCheck()
        {
            x.IsChecked = false;
            y.IsChecked = false;
            z.IsChecked = false;
        }
    }
}
