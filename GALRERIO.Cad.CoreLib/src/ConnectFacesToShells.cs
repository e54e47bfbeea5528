/*
 * Groups faces into shells of edge-connected faces. The constructor seeds a shell with the first
 * remaining face, then sweeps over the remaining faces repeatedly. Any face that shares an edge
 * with an existing shell moves into it. When a sweep moves nothing, the next remaining face starts
 * a new shell. Placed faces leave the working list, so every face ends up in exactly one shell.
 */
namespace GALRERIO.Cad.CoreLib
{
    using System.Collections.Generic;
    using System.Linq;

    using BELTETRA.OCDotNet;

    using GALRERIO.Cad.CCUtils;

    public class ConnectFacesToShells
    {
        private List<OCTopoDS_Face> faces;
        private List<OCTopoDS_Shell> shells;

        public IEnumerable<OCTopoDS_Shell> Shells => shells;

        public ConnectFacesToShells(IEnumerable<OCTopoDS_Face> allFaces)
        {
            shells = new List<OCTopoDS_Shell>();
            faces = allFaces.ToList();

            // An empty input leaves Shells empty.
            if (faces.Count == 0)
            {
                return;
            }

            MakeNewShell(faces.First());

            // Each pass removes at least one face, either through a successful sweep or by
            // starting a new shell, so the loop ends.
            while (faces.Count > 0)
            {
                if (!AddFacesToShell())
                {
                    MakeNewShell(faces.First());
                }
            }
        }

        private bool AddFacesToShell()
        {
            bool success = false;

            // Iterates over a copy because placing a face removes it from faces.
            foreach (var face in faces.ToList())
            {
                if (AddFaceToShell(face))
                {
                    success = true;
                }
            }

            return success;
        }

        private void MakeNewShell(OCTopoDS_Face face)
        {
            var shell = OCCBuilder.MakeShell();
            shells.Add(shell);
            AddFaceToShell(face, shell);
        }

        private void AddFaceToShell(OCTopoDS_Face face, OCTopoDS_Shell shell)
        {
            OCCBuilder.Add(shell, face);
            faces.Remove(face);
        }

        /// <summary>
        /// Tests shells in creation order and joins the first one that shares any edge with the
        /// face. Shells are never merged, so a face touching two shells joins only the first. Edge
        /// maps are rebuilt on every call because the shells keep growing.
        /// </summary>
        private bool AddFaceToShell(OCTopoDS_Face face)
        {
            foreach (var shell in shells)
            {
                var mapOfShell = shell.MapEdges();
                var edgesOfShell = face.Edges();
                foreach (var e in edgesOfShell)
                {
                    if (mapOfShell.Contains(e))
                    {
                        AddFaceToShell(face, shell);
                        return true;
                    }
                }
            }

            return false;
        }
    }
}
