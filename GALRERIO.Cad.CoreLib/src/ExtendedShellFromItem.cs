/*
 * Picks a shell for a shape item: a straight tube supplies its infinite shell, a plate supplies
 * the inner or outer shell of its detected shell feature, and any other item type raises an
 * exception. The static Make creates a fresh instance and delegates to MakeFromItem.
 */
using System;
using BELTETRA.OCDotNet;

using GALRERIO.Cad.CoreLib.Plates;

namespace GALRERIO.Cad.CoreLib
{
    public class ExtendedShellFromItem
    {
        public static OCTopoDS_Shape Make(ShapeItem item, bool outer)
        {
            ExtendedShellFromItem maker = new ExtendedShellFromItem();
            return maker.MakeFromItem(item, outer);
        }

        public OCTopoDS_Shape MakeFromItem(ShapeItem item, bool outer)
        {
            if (item is StraightTube)
            {
                return (item as StraightTube).GetInfiniteShell(outer, 200, 200);
            }
            else if (item is Plate)
            {
                var shellFeature = (item as Plate).ShellDetection.ShellFeature;
                if (!outer)
                {
                    return shellFeature.InnerShell.Shell;
                }
                else
                {
                    return shellFeature.OuterShell.Shell;
                }
            }
            else
            {
                // A null item also lands here, since both is checks fail on null.
                throw new Exception("Invalid shape item");
            }
        }
    }
}
