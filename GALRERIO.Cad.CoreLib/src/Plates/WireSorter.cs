/*
 * Orders wires from largest to smallest enclosed area. Each closed wire is turned into a face to
 * measure its area, while open wires get area zero and sink to the end.
 */
using BELTETRA.OCDotNet;
using GALRERIO.Cad.CoreLib.Analyzers;
using System;
using System.Collections.Generic;
using System.Linq;

namespace GALRERIO.Cad.CoreLib.Plates
{
    public static class WireSorter
    {
        public static List<OCTopoDS_Wire> SortWiresByMass(List<OCTopoDS_Wire> wireList)
        {
            // The negated comparison sorts in descending order, so areas 5, 12, 0 come out as 12,
            // 5, 0. List.Sort is not stable, so wires with equal areas may change order.
            var wireSurfacePairs = GetWireSurfaceList(wireList);
            // 排序得到最大的wire
            wireSurfacePairs.Sort((first, next) => -first.Item2.CompareTo(next.Item2));

            return wireSurfacePairs.Select(wireSurface => wireSurface.Item1).ToList();
        }

        private static List<Tuple<OCTopoDS_Wire, double>> GetWireSurfaceList(List<OCTopoDS_Wire> wireList)
        {
            var wireSurfacePairs = new List<Tuple<OCTopoDS_Wire, double>>();
            foreach (var w in wireList)
            {
                var area = 0d;
                // An open wire cannot bound a face, so it keeps area 0.
                if (WireAnalyzer.WireClosed(w))
                {
                    var face = new OCBRepBuilderAPI_MakeFace(w, true).Face();
                    var gps = new OCGProp_GProps();
                    OCBRepGProp.SurfaceProperties(face, gps);
                    area = gps.Mass();
                }

                wireSurfacePairs.Add(new Tuple<OCTopoDS_Wire, double>(w, area));
            }

            return wireSurfacePairs;
        }
    }
}
