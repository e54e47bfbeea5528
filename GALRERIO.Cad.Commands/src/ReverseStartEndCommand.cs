/*
 * Reverses a straight tube's direction by swapping its start and end. Execute and Unexecute make
 * the same ReverseStartEnd call, since reversing twice restores the original order. A static Batch
 * collects one such command per straight tube.
 */
using GALRERIO.Cad.CoreLib;
using GALRERIO.Cad.Translator;
using System.Collections.Generic;

namespace GALRERIO.Cad.Commands
{
    /// <summary>
    /// Implements <see cref="ICommand"/> to reverse start and end of a <see cref="StraightTube"/>
    /// </summary>
    ///
    /// <seealso cref="TubeCommand"/>
    ///
    public class ReverseStartEndCommand : TubeCommand
    {
        #region Public Constructors

        public ReverseStartEndCommand(ProjectCommandManager manager, StraightTube tube)
            : base(manager, tube, TR.Translate("Reverse tube start and end"))
        {
        }

        #endregion Public Constructors

        #region Public Methods

        public static ICommand Batch(ProjectCommandManager manager, IEnumerable<Tube> tubes)
        {
            var batch = new BatchCommand(manager, "Reverse tube start and end");
            foreach (var tube in tubes)
            {
                // Tubes that are not straight give null and are skipped, so the batch may hold
                // fewer commands than tubes, or none.
                var st = tube as StraightTube;
                if (st != null)
                {
                    batch.AddCommand(new ReverseStartEndCommand(manager, st));
                }
            }
            return batch;
        }

        public override bool Execute()
        {
            StraightTube.ReverseStartEnd();

            return true;
        }

        public override void Unexecute()
        {
            StraightTube.ReverseStartEnd();
        }

        #endregion Public Methods
    }
}
