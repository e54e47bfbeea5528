/*
 * Splits a shape's faces into groups that are joined to each other through face connections.
 * AddConnectedFaces walks depth-first from a start face over ShapeInfo.GetConnectedFaces and
 * collects each face once. The ShapeInfo-based overload repeatedly seeds that walk with the first
 * face still left, turns each collected group into a new ShapeInfo and removes those faces from
 * the input, so the ShapeInfo passed in ends up emptied.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BELTETRA.OCDotNet;

namespace GALRERIO.Cad.CoreLib
{
    public class ConnectedShell
    {
        /// <summary>
        /// The Contains check on entry stops revisits, so cycles of neighbouring faces end; each
        /// Contains scans the whole list.
        /// </summary>
        private static void AddConnectedFaces(FaceInfo face, ShapeInfo shapeInfo, List<FaceInfo> shell)
        {
            if (shell.Contains(face))
                return;
            else
                shell.Add(face);
            foreach (FaceInfo f in shapeInfo.GetConnectedFaces(face))
            {
                if (!shell.Contains(f))
                    AddConnectedFaces(f, shapeInfo, shell);
            }
        }

        public static List<FaceInfo> CreateConnectedShells(ShapeInfo shapeInfo, FaceInfo startFace)
        {
            var connectedShell = new List<FaceInfo>();
            AddConnectedFaces(startFace, shapeInfo, connectedShell);
            return connectedShell;
        }

        /// <summary>
        /// überführt die ShapeInfo in unabhängige ShapeInfos die angein Verbindung irgendeiner Fläche stehen 
        /// </summary>
        public static List<ShapeInfo> CreateConnectedShells(ShapeInfo shapeInfo)
        {
            var shells = new List<ShapeInfo>();
            // Each pass takes one group out; a face connected to no other face comes out as a
            // one-face group.
            while (shapeInfo.Faces.Count > 0)
            {
                var first = shapeInfo.Faces.First<FaceInfo>();
                var connected = CreateConnectedShells(shapeInfo, first);
                var newShapeInfo = new ShapeInfo(connected);
                shells.Add(newShapeInfo);
                shapeInfo.RemoveFaces(connected);
            }
            return shells;
        }

        /// <summary>
        /// überführt das Shape in unabhängige ShapeInfos die angein Verbindung irgendeiner Fläche stehen 
        /// </summary>
        public static List<ShapeInfo> CreateConnectedShells(OCTopoDS_Shape s)
        {
            return CreateConnectedShells(new ShapeInfo(s));
        }

        public static List<ShapeInfo> CreateConnectedShells(IEnumerable<FaceInfo> faces)
        {
            return CreateConnectedShells(ShapeInfo.BuildShellFromFaces(faces));
        }
    }
}
