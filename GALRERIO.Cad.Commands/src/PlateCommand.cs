/*
 * Base for commands that act on a single plate. It stores the plate and an untranslated
 * description, and translates the description when it is read. Batch builds one command per plate
 * through reflection and gathers them in a BatchCommand, so a subclass used with Batch needs a
 * public constructor taking ProjectCommandManager, Plate and ItemGroup.
 */
using System;
using System.Collections.Generic;
using GALRERIO.Cad.CoreLib.Plates;
using GALRERIO.Cad.CoreLib;
using GALRERIO.Cad.Translator;
using GALRERIO.Cad.CoreLib.Groups;

namespace GALRERIO.Cad.Commands
{
    public class PlateCommand : ProjectCommand
    {
        protected Plate _plate;
        protected string _description;
        public PlateCommand(ProjectCommandManager manager, Plate plate,  string description) : base(manager)
        {
            _plate = plate;
            _description = description;
        }

        public static ICommand Batch(ProjectCommandManager manager, IEnumerable<Plate> plates, ItemGroup group, Type type,
            string description)
        {
            var result  = new BatchCommand(manager, description);
            // GetConstructor finds only a public constructor with exactly these parameter types;
            // of the plate commands here, only AddPlateCommand has one. Without it, constr is null
            // and Invoke throws.
            var constr = type.GetConstructor(new Type[] { typeof(ProjectCommandManager), typeof(Plate), typeof(ItemGroup) });
            foreach (var geo in plates)
            {
                var inst = constr.Invoke(new object[] { manager, geo, group });
                // The as cast means a type that is not an ICommand adds null to the batch.
                var cmd = inst as ICommand;
                result.AddCommand(cmd);

            }
            return result;
        }

        public override bool Execute()
        {
            // Returns false, so a bare PlateCommand run by the manager is never recorded.
            return false;
        }

        public override void Unexecute()
        {
        }

        public override string Description
        {
            get { return TR.Translate(_description) ; }
        }

        public Plate Plate {
            get { return _plate;}
        }


    }
}
