namespace Solsarel.Tech.Plasma.Piercing
{
    /// <summary>
    /// How the torch pierces before a cut: height (inch) and delay (seconds).
    /// </summary>
    public class PierceSetting
    {
        public double PierceHeight { get; set; }
        public double PierceDelay { get; set; }
    }
}
