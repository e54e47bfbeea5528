/*
 * Wraps a CamNesting and a JD2Material as a JD2Model that takes the nesting's name. PostResult is
 * not stored here; each read passes straight through to the nesting's current PostResult.
 */
using SOLSAREL.AppFrameWork;

namespace SOLSAREL.Models
{
    public class CamAnimationModel : JD2Model
    {
        public CamAnimationModel(CamNesting nesting, JD2Material material) 
        {
            Nesting = nesting;
            Material = material;
            Name = nesting.Name;
        }

        public JD2Material Material
        {
            get;
        }

        public CamNesting Nesting
        {
            get;
        }

        public PostPResult PostResult
        {
            get
            {
                return Nesting.PostResult;
            }
        }

    }
}
