/*
 * Turns the partner shapes attached to a tube into separate straight tubes and puts them into the
 * project. GetPartnerTubes pairs each tube that has partner shapes with copies built by
 * CollectPartnerTubes. ApplyPartnerTubes then re-adds each original without its partner shapes and
 * adds the copies, all inside one bulk update.
 */
using BELTETRA.OCDotNet;
using System.Collections.Generic;

namespace GALRERIO.Cad.CoreLib
{
    public class PartnerTubes
    {
        public Tube Original;
        public List<Tube> Partners = new List<Tube>();
    }

    public class ExtractPartnerTubes
    {
        public static void CollectPartnerTubes(Tube t, List<Tube> partners)
        {
            OCTopLoc_Location tloc = t.Shape.Location();

            foreach (OCTopoDS_Shape shape in t.PartnerShapes)
            {
                // The partner's location times the inverse of the tube's own location maps the
                // tube's placement onto the partner, so the up vector and both end points are
                // carried over by it.
                OCgp_Trsf trans = shape.Location().Divided(tloc).Transformation();

                var dir = t.UpVector.Transformed(trans);

                var p1 = t.Point(0).Transformed(trans);
                var p2 = t.Point(1).Transformed(trans);

                // Profile and material description are passed on from the original unchanged.
                var profile = t.Profile; // Profile we have to keep
                var madescr = t.MaterialDescription;

                FixedStraightTube stube = new FixedStraightTube(
                                                                    shape,
                                                                    dir,
                                                                    profile,
                                                                    madescr,
                                                                    p1,
                                                                    p2,
                                                                    true
                                                                );

                stube.FullPathImportFileName = t.FullPathImportFileName;
                stube.ImportFileName = t.ImportFileName;
                stube.GroupId = t.GroupId;
                stube.Name = t.Name;
                stube.MaterialCertificate = t.MaterialCertificate;
                stube.Transparency = t.Transparency;

                // Holes are generated for the new tube itself rather than taken from the original.
                stube.TubeHoles = TubeHoles.CreateHoles(stube);

                partners.Add(stube);
            }
        }

        public static void ApplyPartnerTubes(Project project, List<PartnerTubes> partners)
        {
            project.BeginBulkUpdate();

            foreach (PartnerTubes pt in partners)
            {
                // The original is removed, stripped of its partner shapes and added again, so the
                // project registers it as a tube without partners; its partners are added after
                // it.
                project.RemoveTube(pt.Original);
                pt.Original.PartnerShapes.Clear();
                project.AddTube(pt.Original);

                foreach (Tube t in pt.Partners)
                {
                    project.AddTube(t);
                }
            }

            project.EndBulkUpdate();

        }

        public static List<PartnerTubes> GetPartnerTubes(Project project)
        {
            List<PartnerTubes> result = new List<PartnerTubes>();

            foreach (Tube etube in project.Tubes)
            {
                if (etube.PartnerShapes.Count > 0)
                {
                    PartnerTubes pt = new PartnerTubes();
                    pt.Original = etube;
                    CollectPartnerTubes(etube, pt.Partners);
                    result.Add(pt);
                }
            }

            return result;
        }

        /// <summary>
        /// Gives the same test GetPartnerTubes uses, returning true as soon as one tube has a
        /// partner shape.
        /// </summary>
        public static bool HasParterTubes(Project project)
        {
            foreach (Tube etube in project.Tubes)
            {
                if (etube.PartnerShapes.Count > 0) return true;
            }

            return false;
        }

    }
}
