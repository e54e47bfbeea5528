/*
 * Swaps one model item for another inside the collection that owns the old item, and swaps them
 * back on undo. The collection is looked up once, in the constructor, from the old item's Owner.
 */
using System;
using GALRERIO.Cad.CoreLib;

namespace GALRERIO.Cad.Commands
{
    public class ReplaceItemCommand : BaseCommand
    {
        private ModelItemCollection _collection;
        private ModelItem _oldItem;
        private ModelItem _newItem;
        private string _description;
        public ReplaceItemCommand(CommandManager manager,  ModelItem oldItem, ModelItem newItem, string description)
            : base(manager)
        {
            _description = description;
            // Read now, while oldItem is still in place. If Owner is not a ModelItemCollection,
            // this is null and Execute throws.
            _collection = oldItem.Owner as ModelItemCollection;
            _oldItem = oldItem;
            _newItem = newItem;
        }

        public override bool Execute()
        {
            _collection.Replace(_oldItem, _newItem);
            return true;

        }
        public override void Unexecute()
        {
            _collection.Replace(_newItem, _oldItem);
        }

        public override string Description
        {
            get { return _description; }
        }
    }
}
