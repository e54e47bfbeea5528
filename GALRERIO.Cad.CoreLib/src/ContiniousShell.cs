/*
 * Splits a shape's faces into groups in the same way as the connected-shell split, but a neighbour
 * joins a group only when IsContinuous with the face it was reached from holds at tolerance 0.1.
 * Faces are taken out of a ShapeInfo built fresh from the shape, one group per pass, each seeded
 * by the first remaining face. Even the ShapeInfo overload builds a new object from its Shape, so
 * RemoveFaces never runs on the ShapeInfo passed in.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BELTETRA.OCDotNet;

namespace GALRERIO.Cad.CoreLib
{
    public class ContiniousShell
    {
        private static void AddContiniousConnectedFaces(FaceInfo face, ShapeInfo shapeInfo, List<FaceInfo> shell)
        {
            if (shell.Contains(face))
                return;
            else
                shell.Add(face);
            foreach (FaceInfo f in shapeInfo.GetConnectedFaces(face))
            {
                // Continuity is checked only between the two faces of each step, so faces end up
                // together through a chain of continuous neighbours, not because every member is
                // continuous with every other.
                if (!shell.Contains(f) && f.IsContinuous(face, 0.1))
                    AddContiniousConnectedFaces(f, shapeInfo, shell);
            }
        }

        public static List<FaceInfo> CreateContiniousShell(ShapeInfo shapeInfo, FaceInfo startFace)
        {
            var connectedShell = new List<FaceInfo>();
            AddContiniousConnectedFaces(startFace, shapeInfo, connectedShell);
            return connectedShell;
        }
        /// <summary>
        /// überführt die ShapeInfo in unabhängige ShapeInfos die angein Verbindung irgendeiner Fläche stehen 
        /// </summary>
        public static List<ShapeInfo> CreateContiniousShells(ShapeInfo s)
        {
            return CreateContiniousShells(s.Shape);
        }

        /// <summary>
        /// überführt die ShapeInfo in unabhängige ShapeInfos die angein Verbindung irgendeiner Fläche stehen 
        /// </summary>
        public static List<ShapeInfo> CreateContiniousShells(OCTopoDS_Shape s)
        {
            var shells = new List<ShapeInfo>();
            ShapeInfo shapeInfo = new ShapeInfo(s);
            while (shapeInfo.Faces.Count > 0)
            {
                var first = shapeInfo.Faces.First<FaceInfo>();
                var connected = CreateContiniousShell(shapeInfo, first);
                var newShapeInfo = new ShapeInfo(connected);
                shells.Add(newShapeInfo);
                shapeInfo.RemoveFaces(connected);
            }
            return shells;
        }

        public static List<ShapeInfo> CreateContiniousShells(IEnumerable<FaceInfo> faces)
        {
            return CreateContiniousShells(ShapeInfo.BuildShellFromFaces(faces));
        }
    }
}
