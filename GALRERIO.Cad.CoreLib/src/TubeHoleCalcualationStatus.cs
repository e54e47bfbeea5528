/*
 * Collects the cut calculation result for one hole together with its text messages. Messages
 * returns an array copy, so changing that array does not change the stored list. ClearMessages
 * empties the stored list.
 */
using GALRERIO.Cad.CCUtils;
using System.Collections.Generic;
using System.Linq;


namespace GALRERIO.Cad.CoreLib
{
    public class TubeHoleCalcualationStatus
    {
        private HoleCutCalculationResult _holeCutCalculationResult;
        public HoleCutCalculationResult HoleCutCalculationResult
        {
            get { return _holeCutCalculationResult; }
            set { _holeCutCalculationResult = value; }
        }

        public void ClearMessages()
        {
            _messages.Clear();
        }

        public void AddMessage(string message)
        {
            _messages.Add(message);
        }

        public string[] Messages
        {
            get
            {
                return _messages.ToArray();
            }
        }


        List<string> _messages = new List<string>();
    }
}
