/*
 * Adds a set of model items to the manager's project as one undoable step through
 * Project.AddItems, and takes the same items back out through Project.RemoveItems on undo.
 */
using System.Collections.Generic;
using GALRERIO.Cad.CoreLib;

namespace GALRERIO.Cad.Commands
{
    public class AddItemsCommand : ProjectCommand
    {
        /// <summary>
        /// Kept by reference and handed to the project again on each execute and each undo.
        /// </summary>
        IEnumerable<ModelItem> _items;
        public AddItemsCommand(ProjectCommandManager manager, IEnumerable<ModelItem> items)
            : base(manager)
        {
            _items = items;
        }



        public override bool Execute()
        {
            InsertShapes();
            return true;
        }

        public override void Unexecute()
        {
            RemoveShapes();
        }


        private void RemoveShapes()
        {
            Project.RemoveItems(_items);
        }

        private void InsertShapes()
        {
            Project.AddItems(_items);
        }

        public override string Description
        {
            get { return "Add items";  }
        }
    }
}
