using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using GALRERIO.Cad.View;
using GALRERIO.Cad.View.Visualizers;
using SOLSAREL.Models;

namespace SOLSAREL.FrameEditor
{
    /// <summary>
    /// Stellt eine Liste von FEItems mit Visualisierung dar.
    /// </summary>
    class VisualItemList
    {
        /// <summary>
        /// The list draws into its own child node under this parent, keyed by the list itself, so
        /// lists sharing one parent keep separate nodes.
        /// </summary>
        VisualNode parentVisuals;
        Color color;

        private View3D View
        {
            get
            {
                return this.parentVisuals.View;
            }
        }

        /// <summary>
        /// Die Anzahl der Items der Liste.
        /// </summary>
        public int Count { get { return this.items.Count; } }

        /// <summary>
        /// Die Items der Liste.
        /// </summary>
        public IEnumerable<FEItem> Items { get { return this.items; } }

        List<FEItem> items = new List<FEItem>();

        /// <summary>
        /// Die Transparency der dargestellten FEItem's.
        /// </summary>
		double transparency = 0.8;
		
		/// <summary>
        /// Erzeugt eine neue 'VisualItemList'.
        /// </summary>
	    public VisualItemList(VisualNode parentVisuals, Color color)
		{
			this.parentVisuals = parentVisuals;
			this.color = color;
        }

        /// <summary>
        /// Each item's node sits under the list's node, so the same item held by two lists gets two
        /// separate visual nodes.
        /// </summary>
        VisualNode GetNode(FEItem item)
        {
            return this.parentVisuals.GetOrCreateNodeBySubject(this).GetOrCreateNodeBySubject(item);
        }

        /// <summary>
        /// Fügt das 'item' der Liste hinzu.
        /// </summary>
        public void Add(FEItem item)
        {
            // Adding an item that is already in the list does nothing, and its visuals are not
            // rebuilt.
            if (!this.Contains(item))
            {
                this.items.Add(item);

                VisualNode visuals = GetNode(item);
                this.UpdateVisuals(visuals, item);
            }
        }

        /// <summary>
        /// Fügt die 'items' der Liste hinzu.
        /// </summary>
        public void AddRange(IEnumerable<FEItem> items)
        {
            // The whole range is added inside one view update batch.
            this.View.BeginUpdate();
            foreach (FEItem item in items)
                Add(item);
            this.View.EndUpdate();
        }

        /// <summary>
        /// Updated die Visuelle Darstellung für 'item'.
        /// </summary>
        protected virtual void UpdateVisuals(VisualNode visuals, FEItem item)
        {
            // Old geometry is cleared first so repeated updates do not stack shapes. A null item
            // leaves the node empty.
            visuals.Clear();
            if (item != null)
            {
                visuals.AddShape(item.Shape, this.color, this.transparency);
                visuals.Show();
            }
        }
        
        /// <summary>
        /// Gibt alle Items in der Liste zurück, welche von 'T' sind.
		/// </summary>
        public IEnumerable<T> OfType<T>() where T : FEItem
        {
            return this.items.OfType<T>();
        }

        /// <summary>
        /// Entfernt 'item' aus der Liste.
        /// </summary>
        public void Remove(FEItem item)
        {
            // Removing an item that is not in the list does nothing.
            if (this.Contains(item))
            {
                this.items.Remove(item);

                VisualNode visuals = GetNode(item);
                visuals.Remove();
            }
        }

        /// <summary>
        /// Adds or removes the given 'item' from the List.
        /// </summary>  
        public void Toggle(FEItem item)
        {
            if (this.Contains(item))
            {
                this.Remove(item);
            }
            else
            {
                this.Add(item);
            }
        }

        public void Clear()
        {
            this.View.BeginUpdate();
            // Each item goes through Remove so its node is also removed. Taking the first item
            // each time avoids changing the list while enumerating it.
            while (this.Count > 0)
            {
                this.Remove(this.items.First());
            }
            this.View.EndUpdate();
        }

        public bool Contains(FEItem item)
        {
            return this.items.Contains(item);
        }

        /// <summary>
        /// Items already in the list are removed and the others added, in one update batch. An item
        /// given twice is toggled twice and ends up unchanged.
        /// </summary>
        internal void ToggleRange(IEnumerable<FEItem> items)
        {
            this.View.BeginUpdate();
            foreach (FEItem item in items)
            {
                this.Toggle(item);
            }
            this.View.EndUpdate();
        }

        /// <summary>
        /// Diese Methode entfernt die bereits enthaltenden Elemente und fügt die per <paramref name="item"/>
        /// übergebenene Element hinzu.
        /// </summary>
        public void SetSingle(FEItem item)
        {
            // Clearing and adding share one update batch. An item that was already present is
            // removed and re-added, so its visuals are rebuilt.
            this.View.BeginUpdate();
            this.Clear();
            this.Add(item);
            this.View.EndUpdate();
        }
    }
}
