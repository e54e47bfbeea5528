/*
 * Maps subject node types to visual node classes and creates visual nodes by reflection. An exact
 * type registration is used first, then any registered base type the subject derives from, then a
 * plain JD2VisualNode. RefreshVisuals refreshes every JD2VisualNode under the visualizer root
 * inside one view update batch.
 */
using GALRERIO.Cad.CCUtils;
using GALRERIO.Cad.View;
using GALRERIO.Cad.View.Visualizers;
using BELTETRA.OCDotNet;
using System;
using System.Collections.Generic;
using SOLSAREL.Models;
using SOLSAREL.AppFrameWork;

namespace SOLSAREL.Utils
{
	public class VisualsFactory
	{
		protected readonly View3D view;

		protected readonly ObjectVisualizer visualizer;


		private Dictionary<Type, Type> types = new Dictionary<Type, Type>();

		public VisualsFactory(View3D view, ObjectVisualizer visualizer)
		{
			this.view = view;
			this.visualizer = visualizer;
		}

		public void Register(Type typeOfNode, Type typeOfVisual)
		{
			// Registering the same subject type again replaces its earlier visual type.
			types[typeOfNode] = typeOfVisual;
		}

		public JD2VisualNode Create(JD2Node subject, JD2VisualNode parent)
		{
			var type = subject.GetType();
			var item = LookupType(type);
			if (item != null)
			{
				var nodetype = item.Value.Key;
				var visualType = item.Value.Value;
				// The visual class must offer a public constructor taking the subject, parent
				// node, visualizer and factory in that order. Invoke gets these four values in the
				// same order.
				var constr = visualType.GetConstructor(new Type[] { type, typeof(VisualNode), typeof(ObjectVisualizer), typeof(VisualsFactory) });
				object[] par = new object[] { subject, parent, parent.Visualizer, this };
				var retVal = constr.Invoke(par) as JD2VisualNode;
				return retVal;
			}
			// Unregistered subjects still get a generic visual node using the parent's visualizer.
			return new JD2VisualNode(subject, parent, parent.Visualizer, this);
		}


		KeyValuePair<Type, Type>? LookupType (Type type)
		{
			if (types.ContainsKey(type)) return new KeyValuePair<Type, Type>(type, types[type]);

			// Without an exact match, the first assignable key met in dictionary enumeration order
			// wins, so overlapping base-type registrations are not ranked by closeness.
			foreach (var item in types)
			{
				var key = item.Key;
				if(key.IsAssignableFrom(type)) return item;
			}
			return null;
		}

		public virtual void RefreshVisuals()
		{
			view.BeginUpdate();
			var ns = visualizer.RootNode.GetNodesOfType<JD2VisualNode>();
			foreach (JD2VisualNode node in ns)
				node.RefreshVisuals();
			view.EndUpdate();
		}

	}
}
