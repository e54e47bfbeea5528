/*
 * Builds undoable batch commands for edits to a tube CAM model: taking tubes out of nestings,
 * deleting tubes, splitting and unsplitting a nest tube, and changing spacings. Every helper
 * gathers child commands into a BatchCommand and returns it without running it; the caller
 * executes it. Nest tubes are never changed in place. Each is removed from camModel.NestTubes and
 * a changed copy or new parts are added instead. Some helpers return null when there is nothing to
 * do, so callers must check for null.
 */
using System;
using System.Collections.Generic;
using SOLSAREL.AppFrameWork;
using SOLSAREL.Models;
using GALRERIO.Cad.Translator;


namespace SOLSAREL.CamView
{
    public static class CmdHelpers
    {
        #region Remove tube from Nesting
        /// <summary>
        /// Returns null when tubes is null or when RemoveFromNestings.Apply yields no items.
        /// Otherwise each returned item becomes a ReplaceCommand that swaps OldTube for NewTube.
        /// </summary>
        internal static UndoCommand RemoveTubesFromNesting(TubeCamModel camModel, IEnumerable<TubeCamItem> tubes)
        {
            BatchCommand batch = null;
            if ( tubes == null) return batch;

            List<RemoveFromNestingsItem> items = RemoveFromNestings.Apply(camModel, tubes);

            if (items.Count > 0)
            {
                batch = new BatchCommand(TR.Translate("Remove tube's from nestings"));
                foreach (RemoveFromNestingsItem item in items)
                {
                    batch.AddCommand(new ReplaceCommand(item.OldTube, item.NewTube,""));
                }
            }

            return batch;
        }

        /// <summary>
        /// Wraps the single tube in a one-element array and reuses the batch logic, so it keeps the
        /// same null return rules.
        /// </summary>
        internal static UndoCommand RemoveTubeFromNesting(TubeCamModel camModel, TubeCamItem tube)
        {
            TubeCamItem[] tubes = new TubeCamItem[] { tube };
            return RemoveTubesFromNesting(camModel, tubes);
        }
        #endregion Remove tube from Nesting

        #region Delete tube(s)
        /// <summary>
        /// Queues the nesting replacements before the removals from camModel.Tubes, so within the
        /// batch the nestings are updated ahead of the tube deletions. Returns null only when no
        /// commands were queued, for example for an empty tubes sequence.
        /// </summary>
        internal static UndoCommand DeleteTubes(TubeCamModel camModel, IEnumerable<TubeCamItem> tubes)
        {
            BatchCommand batch = new BatchCommand(TR.Translate("Delete tube's"));

            foreach (RemoveFromNestingsItem item in RemoveFromNestings.Apply(camModel, tubes))
            {
                batch.AddCommand(new ReplaceCommand(item.OldTube, item.NewTube, ""));
            }

            foreach (TubeCamItem tube in tubes)
            {
                batch.AddCommand(new RemoveCommand(camModel.Tubes, tube));
            }

            if (batch.Count == 0)
                return null;

            return batch;
        }

        internal static UndoCommand DeleteTube(TubeCamModel camModel, TubeCamItem tube)
        {
            TubeCamItem[] tubes = new TubeCamItem[] { tube };

            return DeleteTubes(camModel, tubes);
        }
        #endregion Delete tube(s)

        #region SplitTube

        /// <summary>
        /// Returns null when the active nest is not a TubeCamNestTube or is not a split tube.
        /// </summary>
        internal static UndoCommand UnSplitActiveNestTube(TubeCamModel camModel)
        {
            TubeCamNestTube orginal = camModel.NestTubes.ActiveNest as TubeCamNestTube;
            if (orginal == null || !orginal.IsSPlitTube())
                return null;

            TubeCamNestTube headTube = orginal;

            return UnSplitTube(camModel, headTube);
        }

        /// <summary>
        /// Replaces the tube and its split partner, if still present, with one copy whose SplitInfo
        /// is cleared. The partner id is read from the original tube, not from newNestTube, whose
        /// SplitInfo has just been set to null. If the partner lookup returns null, only the given
        /// tube is removed.
        /// </summary>
        private static UndoCommand UnSplitTube(TubeCamModel camModel, TubeCamNestTube tube)
        {
            TubeCamNestTube newNestTube = (TubeCamNestTube)tube.DeepCloneNewIds();

            newNestTube.SplitInfo = null;

            BatchCommand cmd = new BatchCommand("Unsplit nested tube");           
            cmd.AddCommand(new RemoveCommand(camModel.NestTubes, tube));
           
            CamNesting otherPart = camModel.NestTubes.GetFirstById(tube.SplitInfo.SplitPartnerID);
            if (otherPart != null)
                cmd.AddCommand(new RemoveCommand(camModel.NestTubes, otherPart));

            cmd.AddCommand(new AddCommand(camModel.NestTubes, newNestTube));

            return cmd;
        }

        /// <summary>
        /// The split geometry is computed before any command is built. If the split-marker layer is
        /// missing, adding it goes into the same batch ahead of the tube swap, so it is undone
        /// along with the split. The new layer's ID is set equal to its name.
        /// </summary>
        internal static UndoCommand SplitNestTube(TubeCamModel camModel, TubeCamNestTube tubeToSplit, double xposition, double crossSize)
        {
            SplitNestedTubeResult result = SplitNestedTube.Split(camModel, tubeToSplit, xposition, crossSize);
            
            BatchCommand cmd = new BatchCommand(TR.Translate("Spit tube"));
           
            string splitLayerName = SplitSketchMaker.SplitMarkerLayerName;
            Layer layer = camModel.Layers.GetLayerByName(splitLayerName);
            if (layer == null)
            {
                layer = new Layer(splitLayerName);
                layer.ID = splitLayerName;
                cmd.AddCommand(new AddCommand(camModel.Layers, layer));
            }  
                     
            cmd.AddCommand(new RemoveCommand(camModel.NestTubes, result.Orginal));
            cmd.AddCommand(new AddCommand(camModel.NestTubes, result.NewPart1));
            cmd.AddCommand(new AddCommand(camModel.NestTubes, result.NewPart2));
            
            return cmd;
        }
        #endregion SplitTube

        #region Change Spacings

        /// <summary>
        /// Builds one sub-batch per nesting. The foreach casts each element to TubeCamNestTube, so
        /// every nesting must be of that type. With no nestings it returns an empty batch rather
        /// than null.
        /// </summary>
        internal static UndoCommand ChangeSpacingsAll(TubeCamModel camModel, double frontSpacing, double midSpacing)
        {
            BatchCommand cmd = new BatchCommand(TR.Translate("Change spacings"));
            foreach(TubeCamNestTube tube in camModel.NestTubes.Nestings)
            {
                cmd.AddCommand(ChangeSpacingsTube(camModel,tube,frontSpacing,midSpacing));
            }

            return cmd;
        }

        /// <summary>
        /// The spacing change is applied to the clone, not to nestTube. The model then swaps
        /// nestTube for the clone by a remove followed by an add.
        /// </summary>
        internal static UndoCommand ChangeSpacingsTube(TubeCamModel camModel, TubeCamNestTube nestTube, double frontSpacing, double midSpacing)
        {
            TubeCamNestTube newTube = nestTube.DeepClone();
            newTube.ChangeSpacing(frontSpacing, midSpacing);

            BatchCommand cmd = new BatchCommand(TR.Translate("Change spacings"));

            cmd.AddCommand(new RemoveCommand(camModel.NestTubes, nestTube));
            cmd.AddCommand(new AddCommand(camModel.NestTubes, newTube));

            return cmd;
        }
        #endregion Change Spacings
    }
}
