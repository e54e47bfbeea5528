namespace SOLSAREL.CamView
{
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using BELTETRA.OCDotNet;
    using GALRERIO.Cad.CoreLib;
    using GALRERIO.Cad.View;
    using SOLSAREL.Models;
    using static SOLSAREL.Models.SharpCornersOfShape;

    /// <summary>
    /// Clase que se encarga de generar imágenes de tubos usando OpenCascade.
    /// </summary>
    internal class TubeImageMaker : IDisposable
    {
        /// <summary>
        /// The single shared instance is created lazily on first access, without a lock, so first
        /// access must not happen from two threads at once.
        /// </summary>
        private static TubeImageMaker instance;
        private GALRERIO.Cad.View.View3D view;
        private GALRERIO.Cad.View.ObjectVisualizer visualizer;

        /// <summary>
        /// Obtiene la instancia única de la clase (Singleton).
        /// </summary>
        public static TubeImageMaker Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new TubeImageMaker();
                }

                return instance;
            }
        }

        /// <summary>
        /// Destruye la instancia de la clase si existe.
        /// </summary>
        public static void TearDown()
        {
            if (instance != null)
            {
                instance.Dispose();
                // Cleared so the next Instance access builds a fresh view instead of returning the
                // disposed one.
                instance = null;
            }
        }

        /// <summary>
        /// Constructor privado para implementar el patrón Singleton.
        /// Inicializa la vista 3D y el visualizador.
        /// </summary>
        private TubeImageMaker()
        {
            this.view = new GALRERIO.Cad.View.View3D();
            this.view.TriedronVisible = false;
            this.view.GridVisible = false;
            this.visualizer = new GALRERIO.Cad.View.ObjectVisualizer(this.view);
        }

        /// <summary>
        /// Genera una imagen 3D del tubo proporcionado en el tamaño especificado.
        /// </summary>
        /// <param name="tube">El tubo a visualizar.</param>
        /// <param name="size">El tamaño de la imagen generada.</param>
        /// <returns>Una imagen 3D del tubo.</returns>
        public Image MakeImage(TubeCamItem tube, Size size)
        {
            // The view and visualizer are reused between calls, so the previous tube's shapes are
            // removed first; otherwise each image would also show earlier tubes.
            this.visualizer.RootNode.Remove();
            // The view is sized before ZoomAll so that the fit is computed for the final image
            // dimensions.
            this.view.Size = size;
            GALRERIO.Cad.View.AisHelpers.CreateNonReflectMaterial(-1);
            Color color = Color.Gray;
            List<OCTopoDS_Wire> wires = GetSharpCornerWires(tube.Shape);
            this.visualizer.RootNode.AddShape(tube.Shape, color, 0.9);
            this.visualizer.RootNode.AddWires(wires, Color.Black, 1);
            this.visualizer.RootNode.Show();
            this.view.SetProjection(OCV3d_TypeOfOrientation.V3d_XposYposZpos);
            this.view.ZoomAll();
            // Captured only after setting the projection and calling ZoomAll, so the image shows
            // the fitted isometric view of this tube.
            Image image = this.view.ScreenCopy(size.Width, size.Height, true);
            return image;
        }
        /// <summary>
        /// Libera los recursos utilizados por esta instancia.
        /// </summary>
        public void Dispose()
        {
            // A second call does nothing because the view is set to null after disposal.
            if (this.view != null)
            {
                this.view.Dispose();
                this.view = null;
            }
        }
    }
}
