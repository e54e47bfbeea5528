/*
 * One node of a shape tree for export: a shape with an optional name, color and color type, plus
 * child items. SubItems stays null until AddSubItem first runs, so readers should test
 * HasSubItems.
 */
using BELTETRA.OCDotNet;
using System;
using System.Collections.Generic;

namespace GALRERIO.Cad.CCUtils
{
    public class StepItem
    {
        public OCTopoDS_Shape Shape;
        public System.Drawing.Color? Color;
        public string Name;
        public OCXCAFDoc_ColorType ColorType;
        public List<StepItem> SubItems;

        public void AddSubItem(StepItem subItem)
        {
            if (SubItems == null)
            {
                SubItems = new List<StepItem>();
            }
            SubItems.Add(subItem);
        }

        public bool HasSubItems => SubItems != null && SubItems.Count > 0;

        public bool HasColor => Color.HasValue && Color.HasValue;

        public bool HasName => !String.IsNullOrEmpty(Name);
    }
}
