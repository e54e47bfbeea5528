using System.Collections.Generic;
using BELTETRA.OCDotNet;

namespace GALRERIO.Cad.CoreLib
{
	public class TubeEnd
	{
		public Tube Tube;
		/// <summary>
		/// End is 0 or 1, selecting which end point of the tube Tube.Point returns.
		/// </summary>
		public int End = -1;
		public TubeEnd(Tube tube, int end)
		{
			Tube = tube;
			End = end;
		}

		public bool Equals(Tube tube, int end)
		{
			return tube == Tube && end == End;
		}

		public OCgp_Pnt Point
		{
			get { return Tube.Point(End); }
		}

		/// <summary>
		/// Makes a "subset of all TubeEnds which contains a mapping of the corresponding Tube.
		/// e.g. if TubeEnd(Tube1,0) and TubeEnd(Tube1,1) will result in a Subset index is Tube1 and Items will have 2 entries.
		/// This has the effect that transformations which are "Working" on Tube can be cascaded on the corresponding tubeEnds stored in Dictionary"/>
		/// </summary>
		/// <param name="items"></param>
		/// <returns></returns>
		public static Dictionary<TubeEnd, List<TubeEnd>> CollectItems(IEnumerable<TubeEnd> items)
		{
			// Keys compare by tube only, so both ends of one tube fall under the first TubeEnd
			// seen for it.
			Dictionary<TubeEnd, List<TubeEnd>> res = new Dictionary<TubeEnd, List<TubeEnd>>(new CompareEnd());
			foreach (var item in items)
			{
				if (!res.ContainsKey(item))
				{
					res.Add(item, new List<TubeEnd>());
				}
				res[item].Add(item);
			}
			return res;
		}
		public class CompareEnd : IEqualityComparer<TubeEnd>
		{
			public bool Equals(TubeEnd x, TubeEnd y)
			{
				return x.Tube == y.Tube;
			}

			public int GetHashCode(TubeEnd obj)
			{
				// A constant hash puts all keys in one bucket; lookups become linear but stay
				// consistent with Equals comparing only the tube.
				return 0;
			}
		}
	}
}
