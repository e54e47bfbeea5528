using System.Collections.Generic;
using System.Linq;
using SOLSAREL.AppFrameWork;
using GALRERIO.Cad.CoreLib;
using GALRERIO.Cad.CCUtils;
using System.Xml.Serialization;
using WindMill.Archive;

namespace SOLSAREL.Models
{
    /// <summary>
    /// Ordered collection of operations with queries by layer, by enabled state, by tool type and
    /// for plasma readiness. Order matters because OrderOfOperationType reports a position among
    /// the enabled operations.
    /// </summary>
    public class Operations: JD2ModelSameChildType<Operation>
    {
        internal IEnumerable<Operation> ByLayer(string layerID)
        {
            return base.Children.Where(operation => operation.LayerID == layerID);
        }

        public IEnumerable<Operation> EnabledOperations()
        {
            return base.Children.Where(operation => operation.Enabled);
        }

        /// <summary>
        /// Returns the zero-based position, among enabled operations only, of the first one whose
        /// tool has this type, or -1 if none does. For example, if the enabled operations' tools
        /// are non-plasma then plasma, the result for Plasma is 1. Operations with no tool still
        /// count toward the position.
        /// </summary>
        public int OrderOfOperationType(MachineToolType toolType)
        {
            int order = 0;
            foreach(var op in this.EnabledOperations())
            {
                if(op.Tool?.ToolType == toolType)
                {
                    return order;
                }

                order++;
            }

            return -1;
        }

        /// <summary>
        /// Looks at every operation, disabled ones included. Any missing tool makes the result
        /// false, and so does a plasma tool without PlasmaData. An empty collection gives true.
        /// </summary>
        public bool AllHavePlasmaData()
        {

            foreach(var op in base.Children)
            {
                if (op.Tool == null) return false;
                if (op.Tool.ToolType == MachineToolType.Plasma)
                {
                    if (op.Tool?.PlasmaData == null)
                    {
                        return false;
                    }
                }
            }

            return true;
        }
    }
}
