using System.Collections.Generic;

namespace GALRERIO.Cad.CoreLib.Plates
{
    /// <summary>
    /// A face in the tree of faces of a shell, joined to its children by shared edges.
    /// </summary>
    public class FaceNode
    {
        public FaceInfo Face { get; private set; }
        public FaceNode Parent { get; private set; }
        public List<FaceNode> Children { get; } = new List<FaceNode>();

        public FaceNode(FaceInfo face, FaceNode parent)
        {
            Face = face;
            Parent = parent;
        }

        /// <summary>
        /// Builds the tree breadth first from the first face. hasError is set when there are no
        /// faces or when some face is not connected to the others.
        /// </summary>
        public static FaceNode BuildTree(List<FaceInfo> faces, ref bool hasError)
        {
            if (faces == null || faces.Count == 0)
            {
                hasError = true;
                return null;
            }
            List<FaceInfo> rest = new List<FaceInfo>(faces);
            FaceNode root = new FaceNode(rest[0], null);
            rest.RemoveAt(0);
            Queue<FaceNode> queue = new Queue<FaceNode>();
            queue.Enqueue(root);
            while (queue.Count > 0)
            {
                FaceNode node = queue.Dequeue();
                foreach (FaceInfo f in rest.FindAll(f => node.Face.IsConnected(f)))
                {
                    rest.Remove(f);
                    FaceNode child = new FaceNode(f, node);
                    node.Children.Add(child);
                    queue.Enqueue(child);
                }
            }
            if (rest.Count > 0)
            {
                hasError = true;
            }
            return root;
        }
    }
}
