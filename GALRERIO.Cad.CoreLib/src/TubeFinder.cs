/*
 * Finds tubes that meet a point or a set of selected straight tubes. Endpoint matches use
 * EqualPoint on ends 0 and 1. For a move or stretch, tubes whose end touches one selected tube are
 * listed to be stretched at that end. Tubes touched at both ends are moved instead. A separate
 * recursive search collects every straight tube linked by crossings.
 */
using System.Collections.Generic;
using System.Linq;
using BELTETRA.OCDotNet;
using GALRERIO.Cad.CCUtils;

namespace GALRERIO.Cad.CoreLib
{
	public class TubeParam
	{
		public Tube Tube;
		/// <summary>
		/// The NaN default is always replaced by the constructor's argument.
		/// </summary>
		public double Param = double.NaN;
		public TubeParam(Tube tube, double param)
		{
			Tube = tube;
			Param = param;
		}
	}

	public class TubeFinder
	{
		public static void FindTubesByEndPoint(OCgp_Pnt point, Tube[] tubes, List<TubeEnd> foundTubes)
		{
			foreach (Tube tube in tubes)
			{
				// A tube whose two ends both equal the point is added twice, once per end.
				for (int i = 0; i < 2; i++) // Both ends
				{
					if (point.EqualPoint(tube.Point(i)))
					{
						foundTubes.Add(new TubeEnd(tube, i));
					}
				}
			}
		}

		public static void FindTubesByParam(OCgp_Pnt point, StraightTube[] tubes, List<TubeParam> TubeParam)
		{
			foreach (StraightTube tube in tubes)
			{
				if (tube.IsOnTube(point))
				{
					TubeParam.Add(new TubeParam(tube, tube.GetParam(point)));
				}
			}
		}

		/// <summary>
		/// Only straight selected tubes drive the search, and null arrays leave both lists
		/// untouched.
		/// </summary>
		public static void FindEndConnectedTubes(Tube[] selectedTubes, Tube[] nonSelectedTubes, List<TubeEnd> tubesToStretch, List<Tube> tubesToMove)
		{
			if (selectedTubes == null || nonSelectedTubes == null)
				return;
			foreach (Tube selectedTube in selectedTubes) // straight tubes
			{
				if (selectedTube is StraightTube)
				{
					FindEndConnectedTubes(selectedTube, nonSelectedTubes, tubesToStretch, tubesToMove);
				}
			}
		}

		public static TubeEnd[] FindEndConnectedTubes(Tube[] tubes, OCgp_Pnt point)
		{
			List<TubeEnd> tubeEnds = new List<TubeEnd>();
			foreach (Tube tube in tubes)
			{
				for (int i = 0; i < 2; i++)
				{
					if (tube.Point(i).EqualPoint(point))
					{
						tubeEnds.Add(new TubeEnd(tube, i));
					}
				}
			}
			return tubeEnds.ToArray();
		}

		/// <summary>
		/// Returns the first entry for the tube, or null.
		/// </summary>
		private static TubeEnd FindTubeEndForTube(Tube tube, List<TubeEnd> endList)
		{
			TubeEnd tend = null;
			foreach (TubeEnd te in endList)
			{
				if (te.Tube == tube)
				{
					tend = te;
					break;
				}
			}
			return tend;
		}

		private static void FindEndConnectedTubes(Tube baseTube, Tube[] others, List<TubeEnd> tubesToStretch, List<Tube> tubesToMove)
		{
			foreach (Tube other in others)
			{
				// Tubes already marked to move are skipped, so they are never put back on the
				// stretch list.
				if (other is StraightTube && !tubesToMove.Contains(other))
				{
					int end = -1;
					double paramOnBase;
					double paramOnOther;

					if (OCUtils.IntersectLineLine(((other as StraightTube).Line), (baseTube as StraightTube).Line, out paramOnBase, out paramOnOther))
					{
						// The first out value is divided by other.Length and tested with
						// other.IsOnTube, so it acts as the normalized position on the other tube
						// despite its name.
						paramOnBase = paramOnBase / other.Length;
						paramOnOther = paramOnOther / baseTube.Length;
						// Only intersections at position 0 or 1 of the other tube count, so a
						// selected tube crossing its middle is ignored.
						if (other.IsOnTube(paramOnBase) && baseTube.IsOnTube(paramOnOther) && (paramOnBase.EqualValue(0) || paramOnBase.EqualValue(1)))
						{
							// Rounds to the nearer end: 0.9999 gives floor(1.4999) = 1, and 0.0001
							// gives 0.
							end = (int)System.Math.Floor(paramOnBase + 0.5); // 1 if bigger or equal to 0.5 else 0
							if (end >= 0)
							{
								// A second hit at the same end changes nothing. A hit at the
								// opposite end, from another selected tube, turns the stretch into
								// a move.
								TubeEnd tend = FindTubeEndForTube(other, tubesToStretch);
								if (tend == null)
								{
									tubesToStretch.Add(new TubeEnd(other, end));
								}
								else if (tend.End != end)
								{
									// The selected tube, has 2 connections, but we are on the other end of the tube
									// it has to be full moved, and remoced from the tubesToStretch list
									tubesToMove.Add(other);
									tubesToStretch.Remove(tend);
								}
							}
						}
					}
				}
			}
		}
		/// <summary>
		/// The result also contains the straight selected tubes themselves.
		/// </summary>
		public static Tube[] FindConnectedTubesCrossing(Tube[] selectedTubes, Tube[] nonSelectedTubes)
		{
			List<Tube> crossingTubes = new List<Tube>();
			foreach (Tube selectedTube in selectedTubes)
			{
				if (selectedTube is StraightTube)
				{
					FindConnectedTubesCrossing(selectedTube, nonSelectedTubes, crossingTubes);
				}
			}
			return crossingTubes.ToArray();
		}

		/// <summary>
		/// Each tube enters the result at most once because of the Contains checks. Recursion
		/// starts only from the tubes newly hit at this level, so the search ends after every
		/// straight tube has been reached.
		/// </summary>
		private static void FindConnectedTubesCrossing(Tube baseTube, Tube[] others, List<Tube> result)
		{
			List<Tube> hits = new List<Tube>();
			if (!result.Contains(baseTube))
				result.Add(baseTube);
			foreach (Tube other in others)
			{
				if (other is StraightTube && !result.Contains(other))
				{
					double paramOnBase;
					double paramOnOther;
					if (OCUtils.IntersectLineLine(((other as StraightTube).Line), (baseTube as StraightTube).Line, out paramOnBase, out paramOnOther))
					{
						paramOnBase = paramOnBase / other.Length;
						paramOnOther = paramOnOther / baseTube.Length;
						// Unlike the end search, an intersection anywhere within both tubes'
						// ranges counts as connected.
						if (other.IsOnTube(paramOnBase) && baseTube.IsOnTube(paramOnOther))
						{
							result.Add(other);
							hits.Add(other);
						}
					}
				}
			}
			foreach (Tube tube in hits)
			{
				FindConnectedTubesCrossing(tube, others, result); // recursive...
			}
		}
	}
}
