/*
 * Base for commands that act on a single tube, like PlateCommand for plates. It stores the tube
 * and an untranslated description, translates the description on read, and also exposes the tube
 * as a StraightTube. Batch builds one command per tube through reflection and collects them in one
 * BatchCommand.
 */
using System;
using System.Collections.Generic;
using GALRERIO.Cad.CoreLib;
using GALRERIO.Cad.Translator;

namespace GALRERIO.Cad.Commands
{
    public class TubeCommand : ProjectCommand
    {
        protected Tube _tube;
        protected string _description;
        public TubeCommand(ProjectCommandManager manager, Tube tube, string description) : base(manager) {
            _tube = tube;
            _description = description;
        }

        public static ICommand Batch(ProjectCommandManager manager, IEnumerable<Tube> tubes, Type type,
            string description)
        {
            var result  = new BatchCommand(manager, description);
            // The subclass must have a public constructor taking exactly ProjectCommandManager and
            // Tube; otherwise constr is null and Invoke throws.
            var constr = type.GetConstructor(new Type[] { typeof(ProjectCommandManager), typeof(Tube) });
            foreach (var geo in tubes)
            {
                var inst = constr.Invoke(new object[] { manager, geo });
                // The as cast means a type that is not an ICommand adds null to the batch.
                var cmd = inst as ICommand;
                result.AddCommand(cmd);

            }
            return result;
        }


        public Tube Tube {
            get { return _tube; }
        }

        public StraightTube StraightTube {
            // Null when the tube is any other Tube type.
            get { return Tube as StraightTube ; }
        }

        public override bool Execute()
        {
            // Returns false, so the manager never records a bare TubeCommand.
            return false;
        }

        public override void Unexecute()
        {
        }

        public override string Description
        {
            get { return TR.Translate(_description); }
        }

     
    }
}
