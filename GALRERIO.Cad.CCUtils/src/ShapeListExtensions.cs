/*
 * Linear searches over shape sequences, each stopping at the first match. The Partner variants
 * match the same underlying topology regardless of location and orientation. The Equal variants
 * also require the same location and orientation.
 */
using System.Collections.Generic;
using BELTETRA.OCDotNet;

namespace GALRERIO.Cad.CCUtils;

public static class ShapeListExtensions
{
    public static bool ContainsPartner(this IEnumerable<OCTopoDS_Shape> items, OCTopoDS_Shape shape)
    {
        foreach (var item in items)
        {
            if (item.IsPartner(shape))
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Returns null when no item matches.
    /// </summary>
    public static OCTopoDS_Shape GetPartnerShape(this IEnumerable<OCTopoDS_Shape> items, OCTopoDS_Shape shape)
    {
        foreach (var item in items)
        {
            if (item.IsPartner(shape))
            {
                return item;
            }
        }

        return null;
    }

    public static OCTopoDS_Shape GetEqualShape(this IEnumerable<OCTopoDS_Shape> items, OCTopoDS_Shape shape)
    {
        foreach (var item in items)
        {
            if (item.IsEqual(shape))
            {
                return item;
            }
        }

        return null;
    }

    public static bool ContainsEqualShape(this IEnumerable<OCTopoDS_Shape> items, OCTopoDS_Shape shape)
    {
        foreach (var item in items)
        {
            if (item.IsEqual(shape))
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Zero-based position of the first partner in enumeration order, or -1 when there is none. The
    /// sequence is enumerated once, stopping at the match.
    /// </summary>
    public static int IndexOfPartner(this IEnumerable<OCTopoDS_Shape> items, OCTopoDS_Shape shape)
    {
        int result = 0;
        foreach (var item in items)
        {
            if (item.IsPartner(shape)) return result;
            result++;
        }

        return -1;
    }
    public static int IndexOfEqualShape(this IEnumerable<OCTopoDS_Shape> items, OCTopoDS_Shape shape)
    {
        int result = 0;
        foreach (var item in items)
        {
            if (item.IsEqual(shape)) return result;
            result++;
        }

        return -1;
    }
}
