/*
 * Recomputes the cut path of contours from their wire geometry and effective parameters. For each
 * contour it deep-clones the stored parameters and applies the global deflection. Unless the
 * contour overrides its operation, it then copies values from the first operation bound to the
 * contour's layer. The wire offset is rebuilt when the signed offset no longer matches, and the
 * path is rebuilt when the offset changed or the parameters differ. Sketch contours skip offsets
 * and only get a path when they have none.
 */
using GALRERIO.Cad.CCUtils;
using GALRERIO.Cad.CoreLib;
using System;
using System.Collections.Generic;
using System.Linq;

namespace SOLSAREL.Models
{
    public class ContourCalculator
    {
        #region Constructor

        public ContourCalculator(ISurfaceCoordCalculator calculator, SegmentationParameters parameters)
        {
            this.Calculator = calculator;
            this.SegParameters = parameters;
        }

        #endregion

        #region private Properties

        private ISurfaceCoordCalculator Calculator { get; set; }

        private SegmentationParameters SegParameters { get; set; }

        #endregion

        /// <summary>
        /// Exceptions are caught per contour and passed to Log, so a failure in one contour does not
        /// stop the remaining contours.
        /// </summary>
        public void UpdateContours(IEnumerable<ContourItem> contours, Layers layers = null, Operations operations = null)
        {
            try
            {
                // The outer catch also covers failures while enumerating the contour sequence
                // itself, which the per-contour catch cannot reach.
                _UpdateContours(contours, layers, operations);
            }
            catch (Exception e)
            {
                this.Log(e);
            }
        }

        private void _UpdateContours(IEnumerable<ContourItem> contours, Layers layers = null, Operations operations = null)
        {
            foreach (var contour in contours)
            {
                try
                {
                    UpdateContour(contour, contour.ContourParameters, layers, operations);
                }
                catch (Exception e)
                {
                    this.Log(e);
                }
            }
        }

        public void UpdateContour(ContourItem contour, ContourParameters contParams, Layers layers = null, Operations operations = null)
        {
            // Works on a clone, so the contour's own ContourParameters object is not modified
            // here; the adjusted copy is what is passed on to build and set the path.
            ContourParameters cp = CloneAndUpdateContourParameters(contour, contParams, layers, operations);
            UpdateContourItem(contour, cp);
        }

        private static ContourParameters CloneAndUpdateContourParameters(ContourItem contour, ContourParameters contParams,
            Layers layers = null, Operations operations = null)
        {
            var cp = contParams.DeepClone();
            // Deflection is always overwritten with the global default, so any deflection held in
            // the stored parameters has no effect on the path.
            cp.Deflection = CalclationParameters.Default.Deflection;

            if (!cp.OverrideOpereration)
            {
                Operation operation = GetOperation(contour, layers, operations);

                if (operation != null)
                {
                    cp.UpdateFromOperation(operation);
                }
                else if (operations != null)
                {
                    cp.ResetDefaults();
                }
            }

            return cp;
        }

        private static Operation GetOperation(ContourItem contour, Layers layers, Operations operations)
        {
            Operation operation = null;

            // Both collections are required; if either is null, no operation is looked up and null
            // is returned.
            if (layers != null && operations != null)
            {
                var layer = layers.GetFirstById(contour.LayerID);

                if (layer != null)
                {
                    operation = operations.ByLayer(layer.ID).FirstOrDefault();
                }
            }

            return operation;
        }

        public void UpdateContourItem(ContourItem contour, ContourParameters contParams)
        {

            // A sketch contour gets a path only once, and the parameters are not reapplied to an
            // existing path. The method returns here whether or not a path was made.
            if (contour.IsSketch)
            {
                if (!contour.HasPath)
                {
                    var path = PathMaker.MakeFromSketch(contour.Sketch, Calculator);
                    contour.SetPath(path, contParams);
                }
                return;
            }

            var wireOffset = contour.Offsets;
            var updateNeeded = !contour.HasPath;

            // The sign flips once for internal wires and once more when the reversed flag is set:
            // an offset of 0.5 on an internal wire with the flag set becomes -0.5 and then 0.5.
            var offset = contParams.WireOffset;
            if (contour.BaseWires.IsInternal)
            {
                offset = -offset;
            }
            if (contParams.WireOffsetIsReversed)
            {
                offset = -offset;
            }
            // The stored offsets are reused when they match the signed value. A newly built offset
            // forces the path to be rebuilt.
            if (!contour.MatchOffset(offset))
            {
                SegmentationParameters segParams = CalclationParameters.Default.MakeSegmentParam();
                wireOffset = WireOffsetMaker.MakeOffset(contour.BaseWires, Calculator, offset, segParams);
                updateNeeded = true;
            }

            
            // When the stored offsets are null and the offset still matches, nothing is rebuilt
            // for this contour.
            if (wireOffset != null)
            {
                this.UpdateContour(contour, contParams, wireOffset, updateNeeded);
            }
        }


        private void UpdateContour(ContourItem contour, ContourParameters param,
            WireOffset wireOffset, bool forceUpdate)
        {

            // The path is rebuilt when forced or when the contour reports that its parameters
            // differ; otherwise the existing path is kept.
            if (forceUpdate || !contour.MatchParameters(param))
            {
                // The lead-in and lead-out rotations are converted to radians here; the length
                // values are passed as they are.
                var pathMakerInput = new PathMakerInput(
                    param.LeadInLength,
                    param.LeadOutLength,
                    param.OverCutLength,
                    param.StartOffset,
                    param.EndOffset,
                    param.RotationLeadIn.ToRadians(),
                    param.RotationLeadOut.ToRadians(),
                    param.Reversed,
                    param.LeadInAtCenter,
                    param.StartPointInfo,
                    param.Deflection,
                    param.MaxSegmentLength,
                    contour.IsOpenContour);


                var cutPath = PathMaker.MakeCutPathFromWireOffset(wireOffset, contour.BaseWires, Calculator, pathMakerInput);

                contour.SetOffsetAndPath(wireOffset, cutPath, param);
            }
        }

        

        private void Log(Exception e)
        {
            // Writes the full exception text, including the stack trace, through Trace.TraceError.
            System.Diagnostics.Trace.TraceError(e.ToString());
        }

    }
}
