/*
 * Undoable rename that swaps the node's name with the stored one. Execute and Unexecute are the
 * same toggle, so they must alternate for each name to be restored.
 */
namespace SOLSAREL.AppFrameWork
{
    public class ChangeNameCmd : UndoCommand
    {
        JD2Node item;
        string name;

        public ChangeNameCmd(JD2Node item,string name)
        {
            this.item = item;
            this.name = name;
        }
        public override void Execute()
        {
            ToggleName();
        }

        public override void Unexecute()
        {
            ToggleName();
        }

        void ToggleName()
        {
            string oldName = item.Name;
            item.Name = name;
            name = oldName;
        }
    }
}
