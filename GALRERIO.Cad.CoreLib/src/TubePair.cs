/*
 * Pairs a tube with the tube that is to replace it.
 */
using BELTETRA.OCDotNet;
using GALRERIO.Cad.CCUtils;

namespace GALRERIO.Cad.CoreLib
{
	public class TubePair
	{
		public Tube OldTube;

		public Tube NewTube;

		public TubePair(Tube oldTube, Tube newTube)
		{
			OldTube = oldTube;
			NewTube = newTube;
		}
	}
}
