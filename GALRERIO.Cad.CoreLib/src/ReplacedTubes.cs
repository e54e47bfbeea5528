/*
 * Holds pairs of tubes, each pairing a tube with the one that should take its place.
 * ReplaceTubesInProject applies the pairs in list order. Reverse swaps old and new within every
 * pair, so a later apply on the same project puts the original tubes back.
 */
using System;
using System.Collections.Generic;

namespace GALRERIO.Cad.CoreLib
{
	public class ReplacedTubes
	{
		public List<TubePair> TubesToBeReplaced = new List<TubePair>();

		public void Reverse()
		{
			foreach (TubePair tubePair in TubesToBeReplaced)
			{
				Tube oldTube = tubePair.OldTube;
				tubePair.OldTube = tubePair.NewTube;
				tubePair.NewTube = oldTube;
			}
		}

		public int Count
		{
			get
			{
				return TubesToBeReplaced.Count;
			}
		}

		public void ReplaceTubesInProject(Project project)
		{
			foreach (TubePair tubePair in TubesToBeReplaced)
			{
				project.Tubes.Replace(tubePair.OldTube, tubePair.NewTube);
			}
		}

		public void Add(Tube oldTube, Tube newTube)
		{
			TubesToBeReplaced.Add(new TubePair(oldTube, newTube));
		}

		/// <summary>
		/// Returns the first tube whose Id equals id using string ==, or null if none does.
		/// </summary>
		public static Tube FindTubeById(string id, IEnumerable<Tube> tubes)
		{
			foreach (Tube tube in tubes)
			{
				if (tube.Id == id)
				{
					return tube;
				}
			}
			return null;
		}

		public void Clear()
		{
			TubesToBeReplaced.Clear();
		}
	}
}
