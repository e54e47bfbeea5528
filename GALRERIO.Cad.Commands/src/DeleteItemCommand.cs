/*
 * Removes one model item from the collection that holds it, and puts it back on undo. DeleteItems
 * builds one such command for each item whose Owner is a ModelItemCollection and bundles them in a
 * single BatchCommand.
 */
using System.Collections.Generic;
using GALRERIO.Cad.CoreLib;
using GALRERIO.Cad.Translator;

namespace GALRERIO.Cad.Commands
{
    public class DeleteItemCommand:ProjectCommand
    {

        private ModelItem _item;
        private ModelItemCollection _collection;
        public DeleteItemCommand(ProjectCommandManager manager, ModelItem item, ModelItemCollection collection)
            : base(manager)
        {
            _item = item;
            _collection = collection;
        }

        public override bool Execute()
        {
            _collection.Remove(_item);
            return true;
        }

        public override void Unexecute()
        {
            // Re-added with Add; the item's former index is not stored.
            _collection.Add(_item);
        }

        public static ICommand DeleteItems(ProjectCommandManager manager, IEnumerable<ModelItem> items)
        {
            var cmd = new BatchCommand(manager, TR.Translate("Delete item"));

            foreach (ModelItem item in items)
            {
                // Items with any other owner, including a null owner, are skipped silently.
                if (item.Owner is ModelItemCollection)
                    cmd.AddCommand(new DeleteItemCommand(manager, item, item.Owner as ModelItemCollection));
            }
            // Returns null rather than an empty batch when no item qualified, so callers must
            // check the result before executing it.
            if (cmd.Count > 0)
                return cmd;
            else return null;
        }
    }
}
