/*
 * Removes a set of dimension items from a Dimensions container as one undoable step, and adds them
 * back on undo. Its description is the empty ProjectCommand default.
 */
using System.Collections.Generic;
using GALRERIO.Cad.CoreLib;

namespace GALRERIO.Cad.Commands
{
    public class RemoveDimensionsCommand : ProjectCommand
    {
        public RemoveDimensionsCommand(ProjectCommandManager m, Dimensions dimensions, IEnumerable<DimensionItem> dims): 
            base(m)
        {
            _dimensions = dimensions;
            // Kept by reference and enumerated again on each execute and undo.
            _dims = dims;
        }

        public override bool Execute()
        {
            _dimensions.RemoveDimensions(_dims);
            return true;
        }

        public override void Unexecute()
        {
            _dimensions.AddDimensions(_dims);
        }
        Dimensions _dimensions;
        IEnumerable<DimensionItem> _dims;
    }
}
