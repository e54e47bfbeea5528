/*
 * Holds a plate's export edges sorted into closed cuttings, open cuttings, engraved and ignored
 * lists, plus start points. MakeDebugShapes turns each edge list that is set into one colour-coded
 * compound, skips null lists, and leaves the start points out.
 */
namespace GALRERIO.Cad.CoreLib.Plates
{
    using System.Collections.Generic;
    using System.Drawing;

    using BELTETRA.OCDotNet;

    using GALRERIO.Cad.CCUtils;

    public class DxfExportItems
    {
        public List<OCTopoDS_Edge> ClosedCuttings;
        public List<OCTopoDS_Edge> OpenCuttings;
        public List<OCTopoDS_Edge> Engraved;
        public List<OCTopoDS_Edge> Ignored;
        public List<OCgp_Pnt> StartPoints;

        /// <summary>
        /// Each non-null list becomes one compound under its own name and colour, so an empty
        /// result means all four edge lists were null.
        /// </summary>
        public DebugShapes MakeDebugShapes()
        {
            DebugShapes shapes = new DebugShapes("DxfExportItems");
            if ( ClosedCuttings != null )
                shapes.AddShape("ClosedCuttings", OCIt.ToCompound(ClosedCuttings), Color.Black);
            if ( OpenCuttings != null )
                shapes.AddShape("OpenCuttings", OCIt.ToCompound(OpenCuttings), Color.Green);
            if ( Engraved != null )
                shapes.AddShape("Engraved", OCIt.ToCompound(Engraved), Color.Yellow);
            if ( Ignored != null )
                shapes.AddShape("Ignored", OCIt.ToCompound(Ignored), Color.Gray);
            return shapes;
        }

    }
}
