/*
 * Replaces a tube with geometry data built from its most complete shape and its name, keeping its
 * group. Execute adds the geometry and removes the tube, and Unexecute reverses both. A static
 * helper wraps one conversion per tube in a single batch.
 */
using BELTETRA.OCDotNet;
using GALRERIO.Cad.CoreLib;
using GALRERIO.Cad.Translator;
using System;
using System.Collections.Generic;

namespace GALRERIO.Cad.Commands
{
    public class ConverTubeToGeometryCommand : TubeCommand
    {
        #region Private Fields

        private GeometryData _geo;

        #endregion Private Fields

        #region Public Constructors

        public ConverTubeToGeometryCommand(ProjectCommandManager manager, Tube tube) : base(manager, tube, "Tube added")
        {
            // The geometry is built once here, so it captures the tube's shape at construction
            // rather than at Execute.
            _geo = new GeometryData(tube.MostCompleteShape, tube.Name);
            _geo.GroupId = tube.GroupId;
        }

        #endregion Public Constructors

        #region Public Methods

        public static ICommand ConverTubesToGeometryCommand(ProjectCommandManager manager,
            IEnumerable<Tube> tubes)
        {
            var batch = new BatchCommand(manager, TR.Translate("Convert tubes to geometry"));
            foreach (var tube in tubes)
            {
                batch.AddCommand(new ConverTubeToGeometryCommand(manager, tube));
            }
            return batch;
        }

        public override bool Execute()
        {
            Project.AddItem(_geo);
            Project.RemoveItem(Tube);
            return true;
        }

        public override void Unexecute()
        {
            Project.AddItem(Tube);
            Project.RemoveItem(_geo);
        }

        #endregion Public Methods
    }
}
