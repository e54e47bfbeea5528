/*
 * Keeps a set of contour items on screen, with one ContourVisuals per item, each created on this
 * object's parent node. Items are matched by ==, so adding an item already present does nothing
 * and removing an absent one does nothing. Clear and SetRange empty the list through Remove, so
 * each item's drawing is torn down the same way.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;
using BELTETRA.OCDotNet;
using GALRERIO.Cad.View;
using GALRERIO.Cad.View.Visualizers;
using SOLSAREL.Utils;
using SOLSAREL.Models;
using GALRERIO.Cad.CCUtils;

namespace SOLSAREL.CamViewBase {
	public class ContoursVisuals : ShapeVisuals {
		/// <summary>
		/// Each pair links a drawer to the item it was created for. Contains, Remove and Items all
		/// search this list.
		/// </summary>
		private List<Tuple<ContourVisuals, ContourItem>> visuals = new List<Tuple<ContourVisuals, ContourItem>>();
		
		public ContoursVisuals(VisualNode parentNode, Color? color = null, double transparency = 0.0000) 
		:base (parentNode, color, transparency) {
		}

		public bool ShowTextLabels {get; set;}
		
		public void Toggle(ContourItem item) {
			if (Contains(item)) {
				Remove(item);
			}
			else {
				Add(item);
			}
		}
		
		public void Remove(ContourItem item) {
			if (Contains(item)) {
				var tuple = visuals.Where(t => t.Item2 == item).First();
				var cv = tuple.Item1;
				// Setting Item to null rebuilds the drawer as empty before Dispose removes its
				// node.
				cv.Item = null;
				cv.Dispose();
				visuals.Remove(tuple);
			}
		}
		
		public void Add(ContourItem item) {
			if (!Contains(item)) {
				var contourVis = new ContourVisuals(parentNode, Color.Red, 0.0, OCAspect_TypeOfLine.Aspect_TOL_SOLID, 1.0);
				// ShowTextLabels is copied only when the drawer is created. Changing it later does
				// not reach drawers already in the list.
				contourVis.ShowTextLabels = ShowTextLabels;
				contourVis.Item = item;
				visuals.Add(new Tuple<ContourVisuals, ContourItem>(contourVis, item));
			}
		}
		
		public void AddRange(IEnumerable<ContourItem> items) {
			foreach (var item in items) {
				Add(item);
			}
		}
		
		public void Clear() {
			while (Count > 0) {
				Remove(visuals.First().Item2);
			}
		}
		
		public bool Contains(ContourItem item) {
			return visuals.FirstOrDefault(t => t.Item2 == item) != null;
		}
		
		public IEnumerable<ContourItem> Items() {
			foreach (var tuple in visuals) {
				yield return tuple.Item2;
			}
		}
		
		public int Count {get {return visuals.Count;}}

		public void SetRange(IEnumerable<ContourItem> contours) {
			Clear();
			AddRange(contours);
		}
	}
}
