using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using BELTETRA.OCDotNet;
using GALRERIO.Cad.View.Visualizers;

namespace GALRERIO.Cad.View
{
    /// <summary>
    /// A tree of visual nodes shown in one View3D. Every AIS object a node adds is known here, so
    /// a pick in the view leads back to its node and subject.
    /// </summary>
    public class ObjectVisualizer : IDisposable
    {
        private readonly Dictionary<OCAIS_InteractiveObject, VisualNode> nodesOfAis = new Dictionary<OCAIS_InteractiveObject, VisualNode>();

        public event EventHandler<VisualizerEventArgs> ObjectsSelected;

        public ObjectVisualizer()
        {
            RootNode = new VisualNode(null, "Root", this, null);
        }

        /// <summary>Adds itself to the view.</summary>
        public ObjectVisualizer(View3D view) : this()
        {
            view.AddVisualizer(this);
        }

        public View3D View { get; internal set; }

        public VisualNode RootNode { get; }

        internal OCAIS_InteractiveContext Context => View?.Context;

        public VisualNode GetOrCreateNodeBySubject(object subject) => RootNode.GetOrCreateNodeBySubject(subject);

        public bool ContainsSubject(object subject) => RootNode.ContainsSubjectDeep(subject);

        /// <summary>Removes every node and shape from the view; the root node stays, empty.</summary>
        public void RemoveAll()
        {
            View?.BeginUpdate();
            RootNode.RemoveAisAndChildren();
            View?.EndUpdate();
        }

        internal void Register(OCAIS_InteractiveObject ais, VisualNode node) => nodesOfAis[ais] = node;

        internal void Unregister(OCAIS_InteractiveObject ais) => nodesOfAis.Remove(ais);

        /// <summary>The node that added the AIS object, if it belongs to this visualizer.</summary>
        internal VisualNode FindNode(OCAIS_InteractiveObject ais)
        {
            return ais != null && nodesOfAis.TryGetValue(ais, out var node) ? node : null;
        }

        internal IEnumerable<OCAIS_InteractiveObject> DisplayedAisObjects()
        {
            var context = Context;
            return context == null ? Enumerable.Empty<OCAIS_InteractiveObject>() : nodesOfAis.Keys.Where(context.IsDisplayed).ToList();
        }

        /// <summary>The first subject of type T up the tree from this visualizer's picked object.</summary>
        public T LookupSelectedObject<T>()
        {
            if (Context == null)
                return default(T);
            if (Context.HasDetected())
            {
                var detected = FindNode(Context.DetectedInteractive());
                return detected == null ? default(T) : detected.LookupSubject<T>();
            }
            return SelectedInfos().Select(i => i.Node.LookupSubject<T>()).FirstOrDefault(s => s != null);
        }

        private SelectedObjectInfo[] SelectedInfos()
        {
            var infos = new List<SelectedObjectInfo>();
            if (View != null)
                foreach (var ais in View.SelectedAisObjects())
                {
                    var node = FindNode(ais);
                    if (node != null)
                        infos.Add(new SelectedObjectInfo(node.LookupSubject<object>(), node, ais));
                }
            return infos.ToArray();
        }

        /// <summary>Tells the subscribers which of this visualizer's objects are selected now; none after a click on empty space.</summary>
        internal void RaiseObjectsSelected(MouseEventArgs e)
        {
            ObjectsSelected?.Invoke(this, new VisualizerEventArgs(SelectedInfos(), e));
        }

        public void Dispose()
        {
            if (View != null)
                View.RemoveVisualizer(this);
            else
                RootNode.RemoveAisAndChildren();
        }
    }

    public class VisualizerEventArgs : EventArgs
    {
        public VisualizerEventArgs(SelectedObjectInfo[] selectedObjects, MouseEventArgs mouseEventArgs)
        {
            SelectedObjects = selectedObjects;
            MouseEventArgs = mouseEventArgs;
        }

        public SelectedObjectInfo[] SelectedObjects { get; }
        public MouseEventArgs MouseEventArgs { get; }
    }

    /// <summary>A selected AIS object, the node that shows it and the nearest subject up from that node.</summary>
    public class SelectedObjectInfo
    {
        public SelectedObjectInfo(object selectedObject, VisualNode node, OCAIS_InteractiveObject aisObject)
        {
            SelectedObject = selectedObject;
            Node = node;
            AisObject = aisObject;
        }

        public object SelectedObject { get; }
        public VisualNode Node { get; }
        public OCAIS_InteractiveObject AisObject { get; }
    }
}
