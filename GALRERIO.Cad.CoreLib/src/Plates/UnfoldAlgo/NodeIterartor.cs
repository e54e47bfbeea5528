/*
 * Walks a graph of planes joined by bends depth-first, starting at the root plane. It calls the
 * callback for each bend whose child plane has not been visited yet, then descends into that
 * child. The IsDone map marks planes as visited, so cycles end and each plane is entered at most
 * once. The root plane is never passed to the callback.
 */
using System.Collections.Generic;

namespace GALRERIO.Cad.CoreLib.Plates.UnfoldAlgo
{
    public class PlaneNode
    {
        public List<BendNode> Bends;

    }
    public class BendNode
    {
        public PlaneNode ParentPlane;
        public PlaneNode ChildPlane;
    }
    public class NodeIterartor
    {
        private PlaneNode RootNode;
        private VisitFunc VisitF;
        private Dictionary<PlaneNode, bool> IsDone = new Dictionary<PlaneNode, bool>();
        public delegate void VisitFunc(BendNode b, PlaneNode ChildPlane);

        private NodeIterartor(PlaneNode root, VisitFunc f)
        {
            RootNode = root;
            VisitF = f;

        }
        public void Start()
        {
            Visit(RootNode);
        }

        private void Visit(PlaneNode p)
        {
            bool done;
            if (IsDone.TryGetValue(p, out done) && done)
            {
                return;
            }
            IsDone[p] = true;
            foreach (var bend in p.Bends)
            {
                var child = bend.ChildPlane;
                bool childDone;
                // If two bends lead to the same child plane, only the first one reaches the
                // callback. The recursion below marks the child before the second bend is checked.
                if (!IsDone.TryGetValue(child, out childDone) || !childDone)
                {
                    VisitF(bend, child);
                    Visit(child);
                }
            }
        }

    }
}
