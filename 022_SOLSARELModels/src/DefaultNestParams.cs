namespace SOLSAREL.Models
{
    public static class DefaultNestParams
    {
        public static AxisPlacement AxisPlacement { get; private set; } = AxisPlacement.End;

        static DefaultNestParams()
        {
            // A stored value that is not an AxisPlacement name makes Enum.Parse throw inside the
            // static constructor, which makes the type unusable.
            string p = Config.ResourceManager.GetTypedObject<string>("DefaultNestParams.AxisPlacement");
            if (p != null && !string.IsNullOrEmpty(p))
            {
                AxisPlacement = (AxisPlacement)System.Enum.Parse(typeof(AxisPlacement), p);
            }
        }
        public static void ChangeAndStore(AxisPlacement axisPlacement)
        {
            AxisPlacement = axisPlacement;
            // The value is stored by enum name, so renaming an enum member breaks reading back
            // stored settings.
            Config.ResourceManager.StoreObject("DefaultNestParams.AxisPlacement", AxisPlacement.ToString());
        }
    }
}
