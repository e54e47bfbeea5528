/*
 * Undoable edits on a frame-editor document: adding, removing or replacing items, and swapping an
 * item's shape. Each command keeps what its Unexecute needs, either a position in the document or
 * the previous shape. AddItemCommand and RemoveItemCommand also offer Batch helpers, which wrap
 * one command per item in a single BatchCommand so a multi-item change can be undone as one step.
 */
using GALRERIO.Cad.CCUtils;
using GALRERIO.Cad.View;
using SOLSAREL.AppFrameWork;
using SOLSAREL.Models;
using System;
using System.Collections.Generic;
using System.Linq;

namespace VelviZa.FrameEditor
{
	public class DocumentCommand : UndoCommand
	{
		protected FEDocument _document;

		public DocumentCommand(FEDocument document)
		{
			_document = document;
		}
	}

	public class ItemCommand : DocumentCommand
	{
		protected FEItem _item;

		public ItemCommand(FEDocument document, FEItem item) : base(document)
		{
			_item = item;
		}
	}

	/// <summary>
	/// Replaces an FEItem with another
	/// </summary>
	public class ReplaceItemCommand : DocumentCommand
	{
		FEItem newItem;
		FEItem oldItem;
		int index;

		public ReplaceItemCommand(FEDocument document, FEItem oldItem, FEItem newItem) : base(document)
		{
			this.oldItem = oldItem;
			this.newItem = newItem;
			// The position is captured once, here. Execute puts the new item in the old item's
			// slot, and Unexecute puts the old item back in that same slot.
			this.index = document.IndexOf(oldItem);
		}

		public override void Execute()
		{
			_document.RemoveChild(oldItem);
			_document.InsertChild(index, newItem);
		}

		public override void Unexecute()
		{
			_document.RemoveChild(newItem);
			_document.InsertChild(index, oldItem);
		}
	}

	/// <summary>
	/// Adds one FEItem
	/// </summary>
	public class AddItemCommand : ItemCommand
	{
		public AddItemCommand(FEDocument document, FEItem item) : base(document, item) { }

		public override void Execute()
		{
			_document.AddChild(_item);
		}

		public override void Unexecute()
		{
			_document.RemoveChild(_item);
		}

		public static UndoCommand Batch(FEDocument document, IEnumerable<FEItem> items)
		{
			BatchCommand c = new BatchCommand();
			c.Description = "Add items";
			// Commands are added in the order the items are enumerated; an empty sequence gives an
			// empty batch.
			foreach (var item in items) c.AddCommand(new AddItemCommand(document, item));
			return c;
		}
	}

	/// <summary>
	/// Removes one FEItem from the document
	/// </summary>
	public class RemoveItemCommand : ItemCommand
	{
		int index;

		public RemoveItemCommand(FEDocument document, FEItem item) : base(document, item)
		{
			index = document.IndexOf(item);
		}

		public override void Execute()
		{
			// The index is read again on each execution, so a redo after other edits records where
			// the item is now. Unexecute reinserts the item at that position.
			index = _document.IndexOf(_item);
			_document.RemoveChild(_item);
		}

		public override void Unexecute()
		{
			_document.InsertChild(index, _item);
		}

		public static UndoCommand Batch(FEDocument document, IEnumerable<FEItem> items)
		{
			BatchCommand c = new BatchCommand();
			c.Description = "Remove items";
			foreach (var item in items) c.AddCommand(new RemoveItemCommand(document, item));
			return c;
		}
	}

	public class ChangeShapeCommand : ItemCommand
	{
		BELTETRA.OCDotNet.OCTopoDS_Shape _newShape;
		BELTETRA.OCDotNet.OCTopoDS_Shape _oldShape;

		public ChangeShapeCommand(FEDocument document, FEItem item, BELTETRA.OCDotNet.OCTopoDS_Shape newShape) : base(document, item)
		{
			// The previous shape is taken when the command is built, so undo restores the shape
			// the item had at that moment.
			_oldShape = item.Shape;
			_newShape = newShape;
		}

		public override void Execute()
		{
			_item.Shape = _newShape;
			_item.SetModified();
		}

		public override void Unexecute()
		{
			_item.Shape = _oldShape;
			_item.SetModified();
		}
	}
}
