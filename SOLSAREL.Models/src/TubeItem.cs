/*
 * Imported tube item that holds a Tube plus a child feature: a straight part or a bent tube,
 * depending on the constructor. The typed properties are read back from the children with
 * FirstOfType after AddChild and after loading. The Tube itself is stored and loaded separately
 * through the context's ShapeSet. GetShape prefers the bent tube's shape.
 */
using GALRERIO.Cad.CoreLib;
using GALRERIO.Cad.Utils;

namespace SOLSAREL.Models
{
    public class TubeItem : ImportItem
    {
        public Tube Tube { get; private set; }
        public FEBendedTube BendedTube { get; private set; }
        public FETubeStraightPart StraightPart { get; private set; }




        public TubeItem()
        {
            ItemType = "Tube";
        }

        /// <summary>
        /// Adds the child first, then looks it up again, so StraightPart is whatever FirstOfType
        /// finds among the children.
        /// </summary>
        public TubeItem(Tube tube, FETubeStraightPart sTube) : this()
        {
            Name = sTube.Name;
            this.Tube = tube;
            AddChild(sTube);
            this.StraightPart = FirstOfType<FETubeStraightPart>();
        }

        public TubeItem(Tube tube, FEBendedTube bendedTube) : this()
        {
            Tube = tube;
            Name = bendedTube.Name;
            AddChild(bendedTube);
            this.BendedTube = FirstOfType<FEBendedTube>();
        }

        /// <summary>
        /// Returns the bent tube's shape when one is present, otherwise the Tube's shape.
        /// </summary>
        public override BELTETRA.OCDotNet.OCTopoDS_Shape GetShape()
        {
            if(BendedTube!= null)
            {
                return BendedTube.Shape;
            }
            return Tube.Shape;
        }

        /// <summary>
        /// The context must be an ItemSerializeContext, whose ShapeSet stores the Tube after the
        /// base has stored the item.
        /// </summary>
        public override void StoreToArchive(WindMill.Archive.IFolder folder, AppFrameWork.ISerializeContext context)
        {
            base.StoreToArchive(folder, context);
            var myContect = context as ItemSerializeContext;
            folder.StoreTubeToArchive(this.Tube, myContect.ShapeSet);
        }


        /// <summary>
        /// The base restores the children first, so both typed properties can be looked up before
        /// the Tube is loaded from the ShapeSet.
        /// </summary>
        public override void LoadFromArchive(WindMill.Archive.IFolder folder, AppFrameWork.ISerializeContext context)
        {
            base.LoadFromArchive(folder, context);
            this.StraightPart = this.FirstOfType<FETubeStraightPart>();
            this.BendedTube = this.FirstOfType<FEBendedTube>();
            var myContect = context as ItemSerializeContext;
            this.Tube = folder.LoadTubeFromArchive(myContect.ShapeSet);
        }

        public void ErrorMessageClear()
        {
            this.ErrorMessage = null;
        }

        /// <summary>
        /// False without a bent tube. Otherwise true only when AllbendsHaveDie reports a die for
        /// every bend.
        /// </summary>
        public bool HasValidBendTube()
        {
            if(this.BendedTube == null)
            {
                return false;
            }

            return this.BendedTube.AllbendsHaveDie();
        }
    }
}
