/*
 * Nests copies of TubeCamItems onto raw tubes and turns the best result into TubeCamNestTubes.
 * Items are expanded into NestItems by their desired counts and sorted longest first. With more
 * than one input item, one unshuffled nest and a number of shuffled ones (200 by default) are
 * built with random rotations, and the best by IsOtherBetter is kept. A single input item gets one
 * nest with unrotated copies. Any exception during nesting leaves NestTubes null.
 */
using BELTETRA.OCDotNet;
using GALRERIO.Cad.CCUtils;
using GALRERIO.Cad.CoreLib;
using GALRERIO.Cad.Utils;
using System;
using System.Collections.Generic;
using System.Linq;

namespace SOLSAREL.Models
{
    public class TubeNestOptimized
    {
        private List<TubeCamNestTube> nestTubes;
        private List<NestItem> nestItems = new List<NestItem>();
        private double rawLengthNewTube;
        private double spacing;
        private double frontSpace;
        private List<double> rawLengths;
        /// <summary>
        /// Shared by Shuffle and MakeRndItem, and seeded from the clock, so results can differ
        /// between runs.
        /// </summary>
        private Random rnd = new Random((int)DateTime.Now.Ticks);

        public IReadOnlyList<TubeCamNestTube> NestTubes
        {
            get
            {
                return nestTubes;
            }
        }

        public TubeNestOptimized(
            IEnumerable<double> rawLengths,
            IEnumerable<TubeCamItem> itemsToNest,
            double rawLengthNewTube,
            double frontSpace,
            double spacing,
            int? desiredAll = null, 
            int? nrOfPopultaions = null,
            bool forceStepAndRepeat = false

            )
        {
            this.rawLengthNewTube = rawLengthNewTube;

            this.spacing = spacing;
            this.frontSpace = frontSpace;

            this.rawLengths = rawLengths.ToList();
            // Sorts raw lengths ascending, so NestGenerationMaker, which takes the first length
            // long enough, tends to pick a short fitting one.
            this.rawLengths.Sort((a, b) => (int)(a - b));

            // Catching every exception turns any failure in nesting into a null NestTubes, which
            // callers need to check.
            try
            {
                MakeNestings(itemsToNest, desiredAll, nrOfPopultaions, forceStepAndRepeat);
            }
            catch
            {
                nestTubes = null;
            }
        }

        private void MakeNestings(IEnumerable<TubeCamItem> itemsToNest, int? desiredAll, int? nrOfPopultaions, bool forceStepAndRepeat)
        {

            MakeNestItems(itemsToNest, desiredAll);
           

            NestGeneration generation;
            // Counts the input items, not their expanded copies; one item with several copies
            // still takes the single-nest path.
            if (itemsToNest.Count() > 1)
            {
                generation = MakeRandomNest(false, forceStepAndRepeat);
                int populations = 200;
                if (nrOfPopultaions != null)
                {
                    populations = nrOfPopultaions.Value;
                }

                {
                    for (int i = 0; i < populations; i++)
                    {
                        var nest = MakeRandomNest(true, forceStepAndRepeat);
                        // A shuffled candidate replaces the kept one only when it is strictly
                        // better.
                        if (generation.IsOtherBetter(nest))
                        {
                            generation = nest;
                        }
                    }
                }
                
            }
            else
            {
                NestGenerationMaker maker = new NestGenerationMaker(nestItems, rawLengths, rawLengthNewTube, spacing, forceStepAndRepeat);
                generation = maker.Generation;
            }
            nestTubes = MakeNestTubes(generation);
        }

        private List<TubeCamNestTube> MakeNestTubes(NestGeneration generation)
        {
            List<TubeCamNestTube> result = new List<TubeCamNestTube>();
            int id = 0;
            foreach (var nestItem in generation.NestItems)
            {
                var nestTube = MakeNestTube(nestItem);
                // Tubes are named Nest0, Nest1 and so on, in generation order.
                nestTube.Name = "Nest" + id++;
                result.Add(nestTube);
            }
            return result;
        }



        /// <summary>
        /// Turns each placement into a TubeCamItemNestRef made from the item ID, position, length,
        /// rotation and flip. The result carries the tube's raw length, frontSpace and spacing.
        /// </summary>
        private TubeCamNestTube MakeNestTube(NestTube nestItem)
        {
            List<TubeCamItemNestRef> nestTubeItems = new List<TubeCamItemNestRef>();
            foreach (var nestTubeItem in nestItem.Items)
            {
                var nestTubeRef = new TubeCamItemNestRef(
                    nestTubeItem.Item.ID,
                    nestTubeItem.Position,
                    nestTubeItem.Length,
                    nestTubeItem.RotationRad,
                    nestTubeItem.IsFlipped
                    );

                var t = nestTubeItem.Item.Shape.Transformed(nestTubeRef.Transformation);

                var color = System.Drawing.Color.Gray;

                if (!nestTubeItem.RotationRad.IsZero() && nestTubeItem.IsFlipped)
                {
                    color = System.Drawing.Color.Red;
                }
                else if(!nestTubeItem.RotationRad.IsZero())
                {
                    color = System.Drawing.Color.Yellow;
                }
                else if(nestTubeItem.IsFlipped)
                {
                    color = System.Drawing.Color.Blue;
                }

                nestTubeItems.Add(nestTubeRef);
            }
            return new TubeCamNestTube(nestTubeItems, nestItem.RawLength, frontSpace, spacing);
        }

        private NestGeneration MakeRandomNest(bool shuffle, bool forceStepAndRepeat)
        {
            NestGenerationMaker maker = new NestGenerationMaker(MakeRandomItems(shuffle), rawLengths, rawLengthNewTube, spacing, forceStepAndRepeat);
            return maker.Generation;
        }

        /// <summary>
        /// Builds fresh NestItems with a random rotation for every placement, so the stored
        /// nestItems are never moved or changed.
        /// </summary>
        private List<NestItem> MakeRandomItems(bool shuffle)
        {
            List<NestItem> result = new List<NestItem>();
            foreach (var nestItem in nestItems)
            {
                result.Add(MakeRndItem(nestItem));
            }

            if (shuffle)
            {
                Shuffle(result);
            }
            return result;
        }

        /// <summary>
        /// Fisher–Yates shuffle in place: n walks down from the end, and each slot n is swapped
        /// with a random index from 0 to n.
        /// </summary>
        public void Shuffle<T>(IList<T> list)
        {

            int n = list.Count;
            while (n > 1)
            {
                n--;
                int k = rnd.Next(n + 1);
                T value = list[k];
                list[k] = list[n];
                list[n] = value;
            }
        }

        /// <summary>
        /// Picks a random multiple of the profile's rotation step: n is the truncated count of
        /// steps in a full turn, and the multiplier is drawn from 0 to n-1. A full-turn step gives
        /// n 1, so the angle is 0. Flip is always false here.
        /// </summary>
        private NestItem MakeRndItem(NestItem item)
        {
            bool flip = false;
            var rotationRad = GetDeltaAngleRad(item);
            var n = (int)(2 * Math.PI / rotationRad);
            var random = rnd.Next(0, n);
            var angle = rotationRad * random;
            return new NestItem(item.Item, flip, angle);
        }


        /// <summary>
        /// Sets the rotation step by profile type: 90° for Angle and Channel, 180° for UPE, and a
        /// full turn for anything else, which keeps those items unrotated.
        /// </summary>
        private double GetDeltaAngleRad(NestItem item)
        {
            var profileInfo = item.Item.ProfileInfo;
            if (profileInfo.ProfileType == ProfileType.Angle)
            {
                return 90.0.DegreesToRadians();
            }
            else if (profileInfo.ProfileType == ProfileType.Channel)
            {
               return 90.0.DegreesToRadians();
            }
            else if (profileInfo.ProfileType == ProfileType.UPE)
            {
                return  180.0.DegreesToRadians();
            }
            else // tube
            {
                return 360.0.DegreesToRadians();
            }
        }

        /// <summary>
        /// Adds DesiredNumber copies of each item, or desiredAll copies when given; zero or
        /// negative counts add none. The list is then sorted longest first.
        /// </summary>
        void MakeNestItems(IEnumerable<TubeCamItem> itemsToNest, int? desiredAll)
        {

            foreach (var item in itemsToNest)
            {
                var desired = item.DesiredNumber;
                if (desiredAll != null)
                {
                    desired = desiredAll.Value;
                }
                for (int i = 0; i < desired; i++)
                {
                    var nestItem = new NestItem(item);
                    nestItems.Add(nestItem);
                }
            }

            nestItems.Sort((a, b) => (int)(b.Length - a.Length));
        }
    }
}
