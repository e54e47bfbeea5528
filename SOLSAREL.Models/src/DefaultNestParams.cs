/*
 * Holds the default axis placement for nesting, which is End unless a stored name overrides it.
 * ChangeAndStore updates the value and saves it by its enum name, so the static constructor can
 * parse it back on the next run.
 */
namespace SOLSAREL.Models
{
    public static class DefaultNestParams
    {
        public static AxisPlacement AxisPlacement { get; private set; } = AxisPlacement.End;

        static DefaultNestParams()
        {
            // A stored value that is not an AxisPlacement name keeps the default.
            string p = Config.ResourceManager.GetTypedObject<string>("DefaultNestParams.AxisPlacement");
            AxisPlacement axisPlacement;
            if (p != null && System.Enum.TryParse(p, out axisPlacement))
            {
                AxisPlacement = axisPlacement;
            }
        }
        public static void ChangeAndStore(AxisPlacement axisPlacement)
        {
            AxisPlacement = axisPlacement;
            Config.ResourceManager.StoreObject("DefaultNestParams.AxisPlacement", AxisPlacement.ToString());
        }
    }
}
