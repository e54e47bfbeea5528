/*
 * Event payload carrying the selected objects as an array that is set once at construction.
 */
using System;

namespace GALRERIO.Cad.CoreLib
{
    public class ObjectsSelectedEventArgs : EventArgs
    {
        public ObjectsSelectedEventArgs(object[] selectedObjects)
        {
            SelectedObjects = selectedObjects;
        }
        public object[] SelectedObjects { get; private set; }
    }
}
