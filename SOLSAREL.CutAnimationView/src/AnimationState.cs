#region


#endregion

namespace SOLSAREL.CutAnimationView {
    /// <summary>
    ///     动画状态
    /// </summary>
    public class AnimationState {
        /// <summary>
        ///     当前MOD索引
        /// </summary>
        public int CurrentIndex;

        /// <summary>
        ///     A轴转角
        /// </summary>
        public double RotationA;

        /// <summary>
        ///     X位置
        /// </summary>
        public double X;

        /// <summary>
        ///     Y位置
        /// </summary>
        public double Y;

        /// <summary>
        ///     Z位置
        /// </summary>
        public double Z;
    }
}
