/*
 * Keeps the CamNesting children together with one active nest. Adding a child makes it active.
 * Removing the active child makes the first remaining child active, or none if the collection is
 * empty. Use counts are summed over all nestings, and the G-code check needs at least one nest,
 * with every nest holding valid G-code.
 */
namespace SOLSAREL.Models
{
    using SOLSAREL.AppFrameWork;
    using System.Linq;

    public class NestingCollection : JD2ModelSameChildType<CamNesting>
    {
        private CamNesting activeItem;

        public static class EventTypes
        {
            public static readonly string ActiveNest = nameof(ActiveNest);
        }

        public CamNesting ActiveNest
        {
            get => activeItem;
            set => SetAndRaiseIfChanged(value, ref activeItem, null, EventTypes.ActiveNest);
        }
        protected override void OnChildAdded(JD2Node item)
        {
            base.OnChildAdded(item);
            // Any newly added child becomes the active nest.
            ActiveNest = item as CamNesting;
        }

        protected override void OnAfterChildRemoved(JD2Node item)
        {
            base.OnAfterChildRemoved(item);
            if (item == activeItem)
            {
                // FirstOrDefault gives null when the last nest has been removed, which leaves no
                // active nest.
                ActiveNest = Children.FirstOrDefault();
            }
        }

        public int GetNumberOfUses(CamItem item)
        {
            int numberOfUses = 0;
            foreach (CamNesting nesting in Children)
                numberOfUses += nesting.GetNumberOfUses(item);
            return numberOfUses;
        }

        internal bool AllHaveGCode()
        {
            // An empty collection counts as not having G-code.
            if (Count == 0)
                return false;
            foreach (CamNesting nest in Children)
            {
                if (!nest.HasValidGCode())
                    return false;
            }
            return true;
        }
    }
}
