namespace SOLSAREL.UI.Utils
{
    /// <summary>
    /// Counts nested BeginUpdate/EndUpdate pairs; handlers skip their work while IsInUpdate.
    /// </summary>
    public class UpdateCounter
    {
        private int count;

        public bool IsInUpdate => count > 0;

        public void BeginUpdate()
        {
            count++;
        }

        public void EndUpdate()
        {
            if (count > 0)
                count--;
        }
    }
}
