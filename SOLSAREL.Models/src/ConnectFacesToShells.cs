/*
 * Groups faces into shells by shared edges. The constructor seeds a shell with the first face,
 * then sweeps the remaining faces repeatedly, moving a face into a shell when one of its edges is
 * in that shell's edge map. When a full sweep moves nothing, the first remaining face seeds a new
 * shell, so each pass removes at least one face and the loop ends. A face touching several shells
 * goes to the first one in list order, and shells are never merged.
 */
using BELTETRA.OCDotNet;
using GALRERIO.Cad.CCUtils;

using System.Collections.Generic;
using System.Linq;

namespace SOLSAREL.Models
{
    public class ConnectFacesToShells
    {
        List<OCTopoDS_Face> faces;
        List<OCTopoDS_Shell> shells;
        public IEnumerable<OCTopoDS_Shell> Shells => shells;


        public ConnectFacesToShells(IEnumerable<OCTopoDS_Face> allFaces)
        {


            shells = new List<OCTopoDS_Shell>();
            faces = allFaces.ToList();
            if (faces.Count == 0) return;

            MakeNewShell(faces.First());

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
            bool isChanged = false;
            // Iterates a copy because adding a face removes it from faces.
            foreach (var face in faces.ToList())
            {
                if (AddFaceToShell(face))
                {
                    isChanged = true;
                }
            }
            return isChanged;
        }

        private void MakeNewShell(OCTopoDS_Face face)
        {
            var newShell = OCCBuilder.MakeShell();
            shells.Add(newShell);
            AddFaceToShell(face, newShell);
        }

        private void AddFaceToShell(OCTopoDS_Face face, OCTopoDS_Shell shell)
        {
            OCCBuilder.Add(shell, face);
            faces.Remove(face);
        }

        private bool AddFaceToShell(OCTopoDS_Face face)
        {
            foreach (var shell in shells)
            {
                var map = shell.MapEdges();
                var edges = face.Edges();
                foreach (var edge in edges)
                {
                    if (map.Contains(edge))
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
