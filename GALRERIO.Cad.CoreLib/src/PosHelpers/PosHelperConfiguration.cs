/*
 * Holds the options that decide how many helpers CreatePosHelpersPeers produces, their direction,
 * whether they snap to the mid point, and whether their widths vary. The defaults are downward,
 * snapping on, and all widths the same.
 */
namespace GALRERIO.Cad.CoreLib.PosHelpers
{
    public class PosHelperConfiguration
    {
        public PosHelperNumberType PosHelperNumberType;
        public PosHelperDirectionType PosHelperDirectionType = PosHelperDirectionType.DownWards;
        public bool SnapToMid = true;
        public PosHelperWidthType PosHelperWidthType = PosHelperWidthType.AllSameWidth;

        /// <summary>
        /// Field-by-field copy; PosHelperInfo.Clone uses it so that copies never share one
        /// configuration object.
        /// </summary>
        public PosHelperConfiguration Clone()
        {
            return new PosHelperConfiguration { 
                PosHelperNumberType = this.PosHelperNumberType, PosHelperDirectionType = this.PosHelperDirectionType, SnapToMid = this.SnapToMid, PosHelperWidthType = this.PosHelperWidthType
             };
        }
    }
}
