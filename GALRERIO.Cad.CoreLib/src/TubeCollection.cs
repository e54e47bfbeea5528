/*
 * A typed model item collection of tubes, with a translated display name and lookups by id,
 * production name and material code. Only GetTubeById and GetTubesByMatCode take the private lock,
 * and Add and Remove here do not take it.
 */
using System.Collections.Generic;
using GALRERIO.Cad.Translator;

namespace GALRERIO.Cad.CoreLib
{
	public class TubeCollection : TypedModelItemCollection<Tube>
	{
		public TubeCollection() : this(null)
		{
			
		}
		private object threadLock = new object();

		public TubeCollection(ModelItem owner) : base(owner)
		{
			Name = TR.Translate("Tubes");
		}
		

		public void AddTube(Tube tube)
		{
			Add(tube);
		}

		public void RemoveTube(Tube tube)
		{
			Remove(tube);
		}

		public Tube GetTubeById(string id)
		{
			lock (threadLock)
			{
				foreach (Tube tube in this)
				{
					if (tube.Id == id)
					{
						return tube;
					}
				}
			}
			return null;
		}

		/// <summary>
		/// Returns the first match, without taking the lock that the other lookups use.
		/// </summary>
		public Tube GetTubeByProductionName(string productionName)
		{
			foreach (Tube tube in this)
			{
				if (tube.ProductionName == productionName)
				{
					return tube;
				}
			}
			return null;
		}

		/// <summary>
		/// Returns a fresh array, which is empty when nothing matches.
		/// </summary>
		public Tube[] GetTubesByMatCode(int matcode)
		{
			List<Tube> tubes = new List<Tube>();
			lock (threadLock)
			{
				foreach (Tube tube in this)
				{
					if (tube.MaterialDescription.MaterialCode == matcode)
					{
						tubes.Add(tube);
					}
				}
			}

			return tubes.ToArray();
		}
	}
}
