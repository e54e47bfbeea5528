namespace Solsarel.Tech.Plasma.Piercing
{
    /// <summary>
    /// How the torch pierces before a cut. Nothing reads pierce data: the type is the last argument
    /// of ConsumableSelectionState, which its callers pass as null, and holds the namespace that
    /// 029's FormPlasmaMat names.
    /// </summary>
    public class PierceSetting
    {
    }
}
