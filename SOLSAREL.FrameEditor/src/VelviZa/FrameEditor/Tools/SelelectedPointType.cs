/*
 * The three point-selection states, with nullable annotations turned off.
 */
#nullable disable

namespace VelviZa.FrameEditor.Tools
{
    /// <summary>
    /// 当前选中的点类型
    /// </summary>
    public enum SelelectedPointType
    {
        /// <summary>
        /// As the zero value, Null is also the default when nothing is assigned.
        /// </summary>
        Null,

        Indicated,

        Vertex
    }
}
