/*
 * Collects the steps of a tube animation in the order they are added, optionally filing each step
 * under its bend part as well. BendGroup entries in AnimationGroups mark step ranges; FindGroup
 * and FindStartIndex use those ranges to map between step indexes and groups. AllSteps is a live
 * read-only view of the same list that Add appends to.
 */
using SOLSAREL.Models;
using System.Collections.Generic;
using System.Linq;

namespace VelviZa.Unbending
{
    public class AnimationResult
    {
        public IReadOnlyCollection<SingleAnimationStep> AllSteps
        {
            get;
            private set;

        }

        public List<BendGroup> AnimationGroups { get; } = new List<BendGroup>();
        public BELTETRA.OCDotNet.OCTopoDS_Shape StaticShape;
        public Dictionary<FETubeBendPart, List<SingleAnimationStep>> StepsPerBend { get; } = new Dictionary<FETubeBendPart, List<SingleAnimationStep>>();
        
        private List<SingleAnimationStep> allSteps = new List<SingleAnimationStep>();

        public AnimationResult()
        {
            AllSteps = allSteps.AsReadOnly();
        }

        /// <summary>
        /// A null part stores the step only in the overall sequence. A non-null part also gets a
        /// per-bend list, which is created with that part's first step.
        /// </summary>
        public void Add(SingleAnimationStep step, FETubeBendPart part = null)
        {
            if (part != null)
            {
                if (!StepsPerBend.ContainsKey(part))
                    StepsPerBend.Add(part, new List<SingleAnimationStep>());
                StepsPerBend[part].Add(step);
            }
            allSteps.Add(step);

        }

        /// <summary>
        /// Returns the StartIndex of the first Bending group for this part, in AnimationGroups
        /// order, or -1 if there is none.
        /// </summary>
        public int FindStartIndex(FETubeBendPart bend)
        {
            foreach (BendGroup g in AnimationGroups)
            {
                if (g.Part == bend && g.GroupType == GroupType.Bending)
                {
                    return g.StartIndex;
                }
            }
            return -1;
        }

        public SingleAnimationStep Last()
        {
            if (allSteps.Count == 0) return null;
            return allSteps[AllSteps.Count - 1];
        }

        public SingleAnimationStep First()
        {
            return allSteps.FirstOrDefault();
        }

        /// <summary>
        /// Both bounds are inclusive, so with groups 0..4 and 5..9 the index 5 falls in the second
        /// group. The first match in list order wins, and null means no group covers the index.
        /// </summary>
        internal BendGroup FindGroup(int index)
        {
            foreach (BendGroup group in AnimationGroups)
            {
                if (index >= group.StartIndex && index <= group.EndIndex)
                    return group;
            }
            return null;
        }
    }
}
