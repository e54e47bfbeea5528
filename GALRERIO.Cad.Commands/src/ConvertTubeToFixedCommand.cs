/*
 * Replaces a straight tube in the project with a fixed straight tube made from it. The replacement
 * is created once in the constructor by ConvertToFixedTube.Convert, so repeated execute and undo
 * reuse the same object. Execute removes the original and adds the replacement, and Unexecute does
 * the opposite. The static batch helper filters a tube list and builds one conversion command per
 * tube that qualifies.
 */
using GALRERIO.Cad.CoreLib;
using GALRERIO.Cad.Translator;
using System;
using System.Collections.Generic;
using System.Text;

namespace GALRERIO.Cad.Commands
{
    /// <summary>
    /// Implements <see cref="ICommand"/> to convert a <see cref="StraightTube"/> into a <see cref="FixedStraightTube"/>
    /// </summary>
    ///
    /// <seealso cref="TubeCommand"/>
    ///
    public class ConvertTubeToFixedCommand : TubeCommand
    {
        #region Private Fields

        /// <summary>
        /// The replacement tube built at construction; Execute adds it to the project and Unexecute
        /// removes it.
        /// </summary>
        private Tube _fixedTubeId;

        #endregion Private Fields

        #region Public Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="ConvertTubeToFixedCommand"/> class.
        /// </summary>
        /// <param name="manager"> The manager.</param>
        /// <param name="tube">    The tube to convert.</param>
        public ConvertTubeToFixedCommand(ProjectCommandManager manager, StraightTube tube)
            : base(manager, tube, TR.Translate("Convert to fixed tube"))
        {
            var ft = ConvertToFixedTube.Convert(tube);
            _fixedTubeId = ft;
        }

        #endregion Public Constructors

        #region Public Methods

        public override bool Execute()
        {
            Project.RemoveTube(Tube);
            Project.AddTube(_fixedTubeId);
            return true;
        }

        public override void Unexecute()
        {
            Project.RemoveTube(_fixedTubeId);
            Project.AddTube(Tube);
        }


        #endregion Public Methods

        #region Public Methods

        public static BatchCommand ConvertTubeToFixedCommandBatch(ProjectCommandManager manager,
            IEnumerable<Tube> tubes)
        {
            var batch = new BatchCommand(manager, TR.Translate("Convert tubes to fixed tubes"));
            foreach (var tube in tubes)
            {
                // Only plain straight tubes are converted. Tubes that are already fixed, or not
                // straight, are skipped, so the batch can be empty.
                if (tube is StraightTube && !(tube is FixedStraightTube))
                {
                    var cmd = new ConvertTubeToFixedCommand(manager, tube as StraightTube);
                    batch.AddCommand(cmd);
                }
            }
            return batch;
        }

        #endregion Public Methods
    }
}
