/*
 * Undoable command that sets one named timestamp on a node. It keeps the value read at
 * construction so Unexecute can restore it.
 */
namespace SOLSAREL.AppFrameWork
{
    public class ChangeTimestampCommand:UndoCommand
    {
        long newStamp;
        long oldStamp;
        string timeStapId;
        JD2Node item;

        public ChangeTimestampCommand(JD2Node item,string timeStapId,long stamp=-1)
        {
            // -1 means "use JD2Node.Now", so -1 itself cannot be stored as an explicit stamp.
            if(stamp == -1)
            {
                stamp = JD2Node.Now;
            }
            this.item = item;
            this.newStamp = stamp;
            this.timeStapId = timeStapId;
            this.oldStamp = item.GetTimeStamp(timeStapId);
        }

        public override void Execute()
        {
            item.SetTimeStamp(this.timeStapId,this.newStamp);
        }

        public override void Unexecute()
        {
            item.SetTimeStamp(this.timeStapId, this.oldStamp);
        }
    }
}
