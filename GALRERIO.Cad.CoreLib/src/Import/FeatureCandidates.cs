/*
 * Holds FeatureCandidate objects built from the solids of a shape. A solid that is a partner of an
 * existing candidate is attached to that candidate instead of becoming a new one. The query
 * methods walk the collection and read each candidate's classification properties, which runs and
 * caches detection on first use. The Collect methods hand the whole collection to FeatureMake to
 * build tubes, bended tubes, plates or geometry data.
 */
using System.Collections.Generic;

using BELTETRA.OCDotNet;
using GALRERIO.Cad.CCUtils;
using System.Xml.Serialization;
using GALRERIO.Cad.CoreLib.Plates;

namespace GALRERIO.Cad.CoreLib.Import
{
    public class FeatureCandidates : TypedModelItemCollection<FeatureCandidate>
    {

        public FeatureCandidates()
        {

        }

        public FeatureCandidates(OCTopoDS_Shape compound)
        {
            // Only the solids found in the compound become candidates.
            Init(OCIt.Solids(compound));
        }
        public FeatureCandidates(IEnumerable<OCTopoDS_Solid> shapes)
        {
            Init(shapes);
        }
        private void Init(IEnumerable<OCTopoDS_Solid> shapes)
        {
            foreach (OCTopoDS_Solid solid in shapes)
            {
                // Linear search over existing candidates. For solids A, B, C where B is a partner
                // of A, the result is two candidates, and A's candidate holds B in PartnerShapes.
                var candidate = FindCandidate(solid);
                if (candidate == null)
                {
                    // Bounding-box checks are always enabled for candidates created here.
                    var cand = new FeatureCandidate(solid, true);
                    this.Add(cand);
                } else
                {
                    candidate.PartnerShapes.Add(solid);
                }
            }
            
        }

        public FeatureCandidate FindCandidate(OCTopoDS_Shape shape)
        {
            foreach (FeatureCandidate solid in this)
            {
                // Compares only against each candidate's own Solid, not its PartnerShapes; the
                // first match wins.
                if (shape.IsPartner(solid.Solid))
                {
                    return solid;
                }
            }
            // Null means no existing candidate is a partner of the shape.
            return null;     
        }

        public void SelectAll(bool select)
        {
            // Groups the selection changes of all candidates into one bulk update.
            this.BeginBulkUpdate();
            foreach (var cand in this)
            {
                cand.Selected = select;
            }
            this.EndBulkUpdate();
        }

        public bool ContainsPlates()
        {
            foreach (var cand in this)
            {
                // Can run detection on every candidate up to the first plate found.
                if (cand.IsFlatPlate || cand.IsBendedPlate) return true;
            }
            return false;
        }

        public bool ContainsTubes()
        {
            foreach (var cand in this)
            {
                // Stops at the first tube; candidates before it have run tube detection.
                if (cand.IsTube) return true;
            }
            return false;
        }

        public List<FeatureCandidate> GetBendedTubes()
        {
            var results = new List<FeatureCandidate>();
            foreach (var cand in this)
            {
                // Each call reads IsBendedTube, which can run bended-plate, flat-plate and tube
                // detection first.
                if (cand.IsBendedTube) results.Add(cand);
            }
            return results;
        }

        public List<FeatureCandidate> GetTubes()
        {
            var results = new List<FeatureCandidate>();
            foreach (var cand in this)
            {
                if (cand.IsTube) results.Add(cand);
            }
            return results;
        }

        public List<FeatureCandidate> GetFlatPlates()
        {
            var results = new List<FeatureCandidate>();
            foreach (var cand in this)
            {
                if (cand.IsFlatPlate) results.Add(cand);
            }
            return results;
        }

        public List<FeatureCandidate> GetBendedPlates()
        {
            var results = new List<FeatureCandidate>();
            foreach (var cand in this)
            {
                if (cand.IsBendedPlate) results.Add(cand);
            }

            return results;
        }

        public List<FeatureCandidate> GetUnknownObjects()
        {
            var results = new List<FeatureCandidate>();
            foreach (var cand in this)
            {
                // A candidate counts as unknown if it is neither a tube nor a flat or bended
                // plate; bended-tube status is not consulted, so bended tubes also land here.
                if (!cand.IsTube && !cand.IsBendedPlate && !cand.IsFlatPlate) results.Add(cand);
            }
            return results;
        }


        /// <summary>
        /// Shorthand for the compound constructor.
        /// </summary>
        public static FeatureCandidates Make(OCTopoDS_Shape shape)
        {
            return new FeatureCandidates(shape);
        }


        public List<CompositeBendedTube> CollectBendedTubes()
        {
            // Each Collect method passes the whole collection to FeatureMake, which chooses the
            // candidates to use.
            return FeatureMake.MakeBendedTubes(this);
        }

        public List<Tube> CollectTubes()
        {
            return FeatureMake.MakeTubes(this);
        }

        public List<GeometryData> CollectGeometries()
        {
            return FeatureMake.MakeGeometries(this);
        }

        public List<Plate> CollectPlates()
        {
            return FeatureMake.MakePlates(this);
        }
    }
}
