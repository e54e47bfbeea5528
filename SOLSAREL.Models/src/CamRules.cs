/*
 * Defines feed-rate rules for CAM paths and the persisted library of rule sets that holds them. A
 * CamRule carries a feed factor, distances before and after, and an enabled flag; subclasses
 * decide a match per path point (small arcs) or per whole path (small circles, small shapes). A
 * CamRulesSet scans its rules and returns the matching one with the lowest feed factor, and
 * CamRulesLibrary is a lazily loaded singleton of sets with one active set. Each level writes its
 * own data dictionary after its base.
 */
using GALRERIO.Cad.CCUtils;
using System.Linq;
using SOLSAREL.AppFrameWork;

using WindMill.Archive;

using SOLSAREL.Config;
using SOLSAREL.Units;

namespace SOLSAREL.Models
{
    /// <summary>
    /// Matches single path points whose arc radius, the inverse of curvature, is below SmallerThen;
    /// e.g. curvature 0.05 gives radius 20 mm, which matches under the default 50.8 mm.
    /// </summary>
    public class CamRuleSmallArcs : CamRuleSmall
    {
        public CamRuleSmallArcs() { }
        public override bool MatchPoint(PathPoint point)
        {
            // if the curvature < 0.0001, the arc is greater than 10000mm
            //   so definitley not a small arc. We do this to
            // avoid dividing by a very small number which can result
            // in a nan which causes a crash. 
            return !point.Curvature.IsZero() && (1.0 / point.Curvature) < SmallerThen; 
        }
        /// <summary>
        /// Builds the text ToString shows from the current settings, with lengths in display units
        /// at two decimals; a factor of 0.8 reads as 80%.
        /// </summary>
        protected override string GetName()
        {
            return $"On arcs radius smaller than {GlobalUnitSystem.ToDisplayLengthStringWithUnits(SmallerThen, 2)} set feed to {100.0 * FeedRateFactor}% {GlobalUnitSystem.ToDisplayLengthStringWithUnits(DistanceBefore, 2)} before the arc do nothing {GlobalUnitSystem.ToDisplayLengthStringWithUnits(DistanceAfter, 2)} after the arc.";
        }
    }
    public class CamRulesLibrary : JD2ModelSameChildType<CamRulesSet>
    {
        private static CamRulesLibrary instance;
        private static readonly string RESOURCE_ID = "CamRulesLibrary.V0";
        /// <summary>
        /// Loads the library once from the resource store by deserializing the stored bytes, or
        /// starts empty when nothing is stored; later calls return the same instance.
        /// </summary>
        public static CamRulesLibrary Instance
        {
            get
            {
                if(instance==null)
                {
                    var xBytes = ResourceManager.GetTypedObject<byte[]>(RESOURCE_ID);
                    if (xBytes != null)
                    {
                        instance = (xBytes as byte[]).NodeFromByteArray() as CamRulesLibrary;
                    }
                    else
                        instance = new CamRulesLibrary();
                }
                // When no set is active yet, the first child is taken directly, with no
                // ActiveSet event. An empty library gives null.
                if (instance.active == null)
                    instance.active = instance.Children.FirstOrDefault();
                return instance;
            }
        }
        
        CamRulesSet active;
        /// <summary>
        /// Setting goes through SetAndRaiseIfChanged with the ActiveSet event type.
        /// </summary>
        public CamRulesSet ActiveSet { get { return this.active; } set { SetAndRaiseIfChanged(value, ref active, null, EventTypes.ActiveSet); } }

        public static class EventTypes
        {
            public const string ActiveSet = "ActiveSet";
        }

        /// <summary>
        /// Serializes the whole library, creating it through Instance if needed, under the same key
        /// Instance reads.
        /// </summary>
        public static void Store()
        {
            // This will store the stuff next time whenever a setting is used. 
            ResourceManager.StoreObject(RESOURCE_ID, Instance.ToByteArray());
        }
    }

    /// <summary>
    /// Base for threshold rules: SmallerThen defaults to 2 inches (50.8 mm) and the feed factor to
    /// 0.8, and only SmallerThen is added to the archive, in its own dictionary.
    /// </summary>
    public class CamRuleSmall : CamRule
    {
        public CamRuleSmall()
        {
            SmallerThen = ConvertExtensions.InchToMM(2.0);
            FeedRateFactor = 0.8;
        }
        public double SmallerThen { get; set; }


        public override void StoreToArchive(IFolder folder, ISerializeContext context)
        {
            base.StoreToArchive(folder, context);
            var dic = new DataDictionary();

            dic.AddValue("SmallerThen", SmallerThen);
            folder.StoreDataDictionary("CamRuleSmall", dic);
        }

        /// <summary>
        /// Reads the base CamRule dictionary first, then the CamRuleSmall one, in the same pairing
        /// StoreToArchive writes.
        /// </summary>
        public override void LoadFromArchive(IFolder folder, ISerializeContext context)
        {
            base.LoadFromArchive(folder, context);
            var dic = folder.LoadDataDictionary("CamRuleSmall");
            SmallerThen = dic.GetDouble("SmallerThen");

        }

        /// <summary>
        /// Subclasses override this to describe their settings; the default shows the class name.
        /// </summary>
        protected virtual string GetName()
        {
            return GetType().Name;
        }

        public override string ToString()
        {
            return GetName();
        }
    }

    /// <summary>
    /// Groups the rules that match whole paths; it adds no matching of its own, so it keeps the
    /// base result of false for points and paths.
    /// </summary>
    public class CamRuleForPath : CamRuleSmall { }
    public class CamRuleSmallCircle : CamRuleForPath
    {
        public CamRuleSmallCircle() { }
        /// <summary>
        /// Compares total length, not diameter: with the 50.8 mm default, a circle of 15 mm
        /// diameter (length about 47.1) matches.
        /// </summary>
        public override bool MatchPath(CamPath path)
        {
            return path.IsCircle && path.Length < SmallerThen;
        }
        protected override string GetName()
        {
            return $"On circles smaller than {SOLSAREL.Units.GlobalUnitSystem.ToDisplayLengthStringWithUnits(SmallerThen, 2)} set feed to {100.0 * FeedRateFactor}%";
        }
    }
    public class CamRuleSmallShape : CamRuleForPath
    {
        public CamRuleSmallShape() { }
        /// <summary>
        /// Matches any path, circular or not, whose length is below SmallerThen.
        /// </summary>
        public override bool MatchPath(CamPath path)
        {
            return path.Length < SmallerThen;
        }
        protected override string GetName()
        {
            return $"On shapes smaller than {SOLSAREL.Units.GlobalUnitSystem.ToDisplayLengthStringWithUnits(SmallerThen, 2)} set feed to {100.0 * FeedRateFactor}%";
        }
    }

    public class CamRulesSet : JD2ModelSameChildType<CamRule>
    {
        public CamRulesSet()
        {
            this.Name = "Rule set";
        }
        public override string ToString()
        {
            return this.Name;
        }
        /// <summary>
        /// The comparison is strict, so on a tie the earlier child wins. Null comes back when no
        /// rule matches or the set is empty. E.g. if rules with factors 0.8 and 0.5 both match, the
        /// 0.5 rule is returned.
        /// </summary>
        public CamRule GetMinimalFeedForPath(CamPath path)
        {
            CamRule lowestRateRule = null;
            foreach (CamRule rule in Children)
            {
                if (rule.MatchPath(path))
                {
                    if (lowestRateRule == null || rule.FeedRateFactor < lowestRateRule.FeedRateFactor)
                        lowestRateRule = rule as CamRule;
                }
            }
            return lowestRateRule;
        }
        /// <summary>
        /// Same selection as GetMinimalFeedForPath but tested through MatchPoint, so rules that
        /// keep the base MatchPoint never match here.
        /// </summary>
        public CamRule GetMinimalFeedForPoint(PathPoint point)
        {
            CamRule lowestRateRule = null;
            foreach (CamRule rule in Children)
            {
                if (rule.MatchPoint(point))
                {
                    if (lowestRateRule == null || rule.FeedRateFactor < lowestRateRule.FeedRateFactor)
                        lowestRateRule = rule as CamRule;
                }
            }
            return lowestRateRule;
        }
        /// <summary>
        /// Returns a fresh set with no children, so both lookups on it return null.
        /// </summary>
        public static CamRulesSet EmptySet()
        {
            return new CamRulesSet() { Name = "No rules" };
        }
    }

    /// <summary>
    /// Instructions for the speed of a shape along a pth
    /// </summary>
    
    public class CamRule : JD2Node
    {
        /// <summary>
        /// Both distances default to 2 inches, 50.8 mm; FeedRateFactor is 0 here until a subclass
        /// or the archive sets it.
        /// </summary>
        public double DistanceBefore { get; set; } = ConvertExtensions.InchToMM(2.0);
        public double DistanceAfter { get; set; } = ConvertExtensions.InchToMM(2.0);
        public double FeedRateFactor { get; set; }
        public bool Enabled { get; set; } = true;
        public CamRule() { }
        public virtual bool MatchPoint(PathPoint point)
        {
            return false;
        }
        public virtual bool MatchPath(CamPath path)
        {
            return false;
        }

        /// <summary>
        /// Writes all four settings into a "CamRule" dictionary after the base node data;
        /// LoadFromArchive reads the same keys back.
        /// </summary>
        public override void StoreToArchive(IFolder folder, ISerializeContext context)
        {
            base.StoreToArchive(folder, context);
            var dic = new DataDictionary();
            dic.AddValue("FeedRateFactor", FeedRateFactor);
            dic.AddValue("DistanceBefore", DistanceBefore);
            dic.AddValue("DistanceAfter", DistanceAfter);
            dic.AddValue("Enabled", Enabled);
            folder.StoreDataDictionary("CamRule", dic);
        }

        public override void LoadFromArchive(IFolder folder, ISerializeContext context)
        {
            base.LoadFromArchive(folder, context);
            var dic = folder.LoadDataDictionary("CamRule");
            FeedRateFactor = dic.GetDouble("FeedRateFactor");
            DistanceBefore = dic.GetDouble("DistanceBefore");
            DistanceAfter = dic.GetDouble("DistanceAfter");
            Enabled = dic.GetBoolean("Enabled");

        }
    }
}
