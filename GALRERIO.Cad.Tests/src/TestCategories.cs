/*
 * Holds a fixed set of category names as string constants, each value spelled the same as its
 * identifier, so that code can refer to a category by symbol instead of by literal text.
 */
namespace GALRERIO.Cad.Tests
{
    /// <summary>
    /// These are const fields, so their values are copied into every referencing assembly at
    /// compile time; changing a value here takes effect elsewhere only after those assemblies are
    /// rebuilt.
    /// </summary>
    public static class TestCategories
    {
        /// <summary>
        /// 折弯板
        /// </summary>
        public const string BendedPlates = "BendedPlates";
        /// <summary>
        /// 平板冲孔
        /// </summary>
        public const string FlatPlates = "FlatPlates";

        public const string Tubes = "Tubes";

        public const string BendedTubes = "BendedTubes";

        public const string CutFrames= "CutFrames";        

        /// <summary>
        /// 工程
        /// </summary>
        public const string Project = "Project";

        /// <summary>
        /// JD2模型
        /// </summary>
        public const string JD2Models = "JD2Models";

        /// <summary>
        /// 节点计算
        /// </summary>
        public const string Nodes = "Nodes";

        /// <summary>
        /// JD2面板
        /// </summary>
        public const string JD2Plates = "JD2Plates";

        /// <summary>
        /// K因子
        /// </summary>
        public const string KFactor = "KFactor";

        /// <summary>
        /// The values are ordinary case-sensitive strings, so a different capitalisation such as
        /// nesting would not equal this constant under an ordinal comparison.
        /// </summary>
        public const string Nesting= "Nesting";

        public const string OCC = "OCC";

        public const string DXF = "DXF";

        public const string Step = "Step";

        public const string TubeWindings = "TubeWindings";

        public const string Sketch = "Sketch";

        public const string Interactors = "Interactors";

        public const string Utils = "Utils";

        public const string Profiles = "Profiles";

        public const string ClockWise = "ClockWise";
    }
}
