/*
 * Groups tubes by profile, using ProfileDictionary's key matching to decide which profiles count
 * as the same, and hands each group to FEXYZJoinSameTubes. Join returns the new frames of all
 * groups, concatenated in the dictionary's value order.
 */
namespace SOLSAREL.Models
{
    using BELTETRA.OCDotNet;
    using GALRERIO.Cad.CCUtils;
    using GALRERIO.Cad.CoreLib;
    using System.Collections.Generic;
    using System.Linq;

    public class FEXYZJoin
    {
        private ProfileDictionary<List<FETubeBase>> sameProfiles;

        public IEnumerable<FEFrame> NewFrames { get => newFrames; }

        public static List<FEFrame> Join(IEnumerable<FETubeBase> tubes)
        {
            var join = new FEXYZJoin(tubes);
            return join.NewFrames.ToList();
        }

        List<FEFrame> newFrames = new List<FEFrame>();

        private FEXYZJoin(IEnumerable<FETubeBase> tubes)
        {
            this.CollectSameProfiles(tubes);

            foreach (var obj in this.sameProfiles.Values)
            {
                FEXYZJoinSameTubes join = new FEXYZJoinSameTubes(obj);
                this.newFrames.AddRange(join.NewFrames);
            }
        }

        /// <summary>
        /// Creates a list for a profile on its first appearance and appends each tube, so input
        /// order is kept within a group.
        /// </summary>
        private void CollectSameProfiles(IEnumerable<FETubeBase> tubes)
        {
            this.sameProfiles = new ProfileDictionary<List<FETubeBase>>();

            foreach (var tube in tubes)
            {
                var profile = tube.GetProfile();

                if (!this.sameProfiles.ContainsKey(profile))
                {
                    this.sameProfiles.Add(profile, new List<FETubeBase>());
                }

                this.sameProfiles[profile].Add(tube);
            }
        }
    }
}
