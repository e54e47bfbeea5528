/*
 * Cuts a straight tube with a slab between two fractions of its length, and separately applies a
 * list of cutting shapes to a list of shapes. The slab is a default planar face, built once and
 * shared. It is moved by the inverse of the tube's TransFormationXY and extruded along the tube
 * direction by OCUtils.MakePrism. CutShapesAlgo runs each cutting shape in turn against each input
 * shape and keeps the last successful result.
 */
using System.Collections.Generic;
using BELTETRA.OCDotNet;
using GALRERIO.Cad.CCUtils;

namespace GALRERIO.Cad.CoreLib.Algorithms
{
    public class CutSectionOfStraightTube
    {
        /// <summary>
        /// Shared by every call and built on first access through CuttingShape.
        /// </summary>
        static OCTopoDS_Shape _cuttingShape;
        static OCTopoDS_Shape CuttingShape
        {
            get
            {
                if (_cuttingShape == null)
                {
                    OCBRepBuilderAPI_MakeFace mkFace = new OCBRepBuilderAPI_MakeFace(new OCgp_Pln());
                    _cuttingShape = mkFace.Face();
                }
                return _cuttingShape;
            }
        }

        /// <summary>
        /// Subtracts the slab from MostCompleteShape. Returns null when the boolean cut reports not
        /// done.
        /// </summary>
        public static OCTopoDS_Shape CutSectionOfTube(StraightTube tube, double param1, double param2)
        {
            OCTopoDS_Shape fused = null;

            OCTopoDS_Shape cuttingShape = GetCuttingShape(tube, param1, param2);

            var cut = new OCBRepAlgoAPI_Cut(tube.MostCompleteShape, cuttingShape);

            if (cut.IsDone())
            {
                fused = cut.Shape();
            }


            return fused;

        }

        public static OCTopoDS_Shape GetCuttingShape(StraightTube tube, double param1, double param2)
        {
            OCTopoDS_Shape sh = tube.MostCompleteShape;
            OCgp_Trsf tr1 = tube.TransFormationXY.Inverted();
            
            // param1 and param2 are scaled by the tube length before they reach MakePrism. For a
            // length of 500 and parameters of 0.2 and 0.6, the values passed are 100 and 300.
            OCTopoDS_Shape cuttingShape =
                OCUtils.MakePrism(CuttingShape
                    .TransformShape(tr1)
                    , tube.Dir, param1 * tube.Length, param2 * tube.Length);
            return cuttingShape;
        }
    }


    public class ShapeToCutInput
    {
        public OCTopoDS_Shape Shape;
        /// <summary>
        /// Carried to the output untouched through OutputShape.Input, so callers can trace each
        /// result back to its source.
        /// </summary>
        public object UserData;

    }

    public class CuttingShapeInput
    {
        public OCTopoDS_Shape Shape;
    }

    public class OutputShape
    {
        public OCTopoDS_Shape NewShape;
        public ShapeToCutInput Input;
    }
    public class CutShapeInput
    {
        public List<ShapeToCutInput> InputShapes = new List<ShapeToCutInput>();
        public List<CuttingShapeInput> InputCuttingShapes = new List<CuttingShapeInput>();

    }

    public class CutShapeOutput
    {
        public List<OutputShape> OutputShapes = new List<OutputShape>();

    }

    public class CutShapesAlgo
    {
        CutShapeInput _input;
        public CutShapesAlgo(CutShapeInput input)
        {
            _input = input;

        }
        /// <summary>
        /// Gives one output per input shape, in input order, even when no cut succeeds; in that
        /// case NewShape stays the original shape. The cuts are chained, so each cutting shape
        /// works on the result of the previous one. A null result from OCUtils.CutShape skips that
        /// cutter.
        /// </summary>
        public CutShapeOutput Calculate()
        {
            var re = new CutShapeOutput();
            foreach (var input in _input.InputShapes)
            {
                var outShape = new OutputShape();
                outShape.Input = input;
                outShape.NewShape = input.Shape;

                re.OutputShapes.Add(outShape);

                foreach (var inputCutting in _input.InputCuttingShapes)
                {
                    var cuttedShape = OCUtils.CutShape(outShape.NewShape, inputCutting.Shape);
                    if (cuttedShape != null)
                    {
                        outShape.NewShape = cuttedShape;
                    }
                }



            }
            return re;
        }

    }
}
