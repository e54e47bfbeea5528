using System;
using System.Collections.Generic;
using System.Linq;

namespace SharpNest
{
    /// <summary>One order of the parts with a rotation per part; fitness stays null until placed.</summary>
    public class Individual
    {
        public List<Polygon> polygons;
        public List<double> rotation;
        public double? fitness;
    }

    /// <summary>
    /// Searches part orders and rotations. The first individual keeps the given order; the others
    /// start as its mutants. A generation keeps the best individual at index 0 and breeds the
    /// rest from parents picked by rank (better ones more often), by one-cut order crossover and
    /// mutation.
    /// </summary>
    public class GeneticAlgorithm
    {
        readonly NestConfig _config;
        readonly Rectangle _binBounds;
        readonly Random _random = new Random();
        public List<Individual> populations;

        public GeneticAlgorithm(List<Polygon> adam, Polygon bin, NestConfig config)
        {
            _config = config;
            _binBounds = GeometryUtil.getPolygonBounds(bin);
            var first = new Individual { polygons = adam.slice(), rotation = adam.Select(RandomAngle).ToList() };
            populations = new List<Individual> { first };
            while (populations.Count < config.PopulationSize)
            {
                populations.Add(Mutate(first));
            }
        }

        public Individual GetPopulationNotDone()
        {
            return populations.FirstOrDefault(p => p.fitness == null);
        }

        public void generation()
        {
            populations = populations.OrderBy(p => p.fitness).ToList();
            var next = new List<Individual> { populations[0] };
            while (next.Count < populations.Count)
            {
                var male = RandomWeighted(null);
                var female = RandomWeighted(male);
                foreach (var child in Mate(male, female))
                {
                    if (next.Count < populations.Count) next.Add(Mutate(child));
                }
            }
            populations = next;
        }

        /// <summary>Each part swaps with the next, and takes a new angle, with MutationRate percent chance.</summary>
        Individual Mutate(Individual individual)
        {
            var clone = new Individual { polygons = individual.polygons.slice(), rotation = individual.rotation.slice() };
            for (var i = 0; i < clone.polygons.Count; i++)
            {
                if (i + 1 < clone.polygons.Count && _random.NextDouble() < 0.01 * _config.MutationRate)
                {
                    (clone.polygons[i], clone.polygons[i + 1]) = (clone.polygons[i + 1], clone.polygons[i]);
                    (clone.rotation[i], clone.rotation[i + 1]) = (clone.rotation[i + 1], clone.rotation[i]);
                }
                if (_random.NextDouble() < 0.01 * _config.MutationRate)
                {
                    clone.rotation[i] = RandomAngle(clone.polygons[i]);
                }
            }
            return clone;
        }

        /// <summary>Each child takes a parent's genes up to a random cut, then the other parent's remaining parts in its order.</summary>
        IEnumerable<Individual> Mate(Individual male, Individual female)
        {
            var cut = _random.Next(male.polygons.Count + 1);
            yield return Cross(male, female, cut);
            yield return Cross(female, male, cut);
        }

        static Individual Cross(Individual first, Individual second, int cut)
        {
            var child = new Individual { polygons = first.polygons.Take(cut).ToList(), rotation = first.rotation.Take(cut).ToList() };
            for (var i = 0; i < second.polygons.Count; i++)
            {
                if (!child.polygons.Contains(second.polygons[i]))
                {
                    child.polygons.push(second.polygons[i]);
                    child.rotation.push(second.rotation[i]);
                }
            }
            return child;
        }

        /// <summary>Rank selection over the sorted population, leaving out exclude.</summary>
        Individual RandomWeighted(Individual exclude)
        {
            var pop = populations.Where(p => p != exclude).ToList();
            var total = pop.Count * (pop.Count + 1) / 2.0;
            var r = _random.NextDouble() * total;
            for (var i = 0; i < pop.Count; i++)
            {
                r -= pop.Count - i;
                if (r <= 0) return pop[i];
            }
            return pop[0];
        }

        /// <summary>One of the Rotations angles at which the part's bounds fit the bin, else 0.</summary>
        double RandomAngle(Polygon part)
        {
            if (!part.AllowRotation || _config.Rotations < 1) return 0;
            var angles = Enumerable.Range(0, _config.Rotations).Select(i => i * 360.0 / _config.Rotations).OrderBy(a => _random.Next()).ToList();
            foreach (var angle in angles)
            {
                var r = GeometryUtil.rotatePolygon(part, angle);
                if (r.width <= _binBounds.width && r.height <= _binBounds.height) return angle;
            }
            return 0;
        }
    }
}
