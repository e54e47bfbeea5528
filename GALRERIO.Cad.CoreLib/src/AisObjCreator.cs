/*
 * Collects B-rep shapes and turns each into its own OCAIS_Shape display object when
 * CreateAISObjects is called. Shapes can come from any constructor or be appended later. Every
 * object gets the same display settings from the base class: selectability, color, point,
 * material, transparency and line aspects, read at the moment of creation.
 */
using BELTETRA.OCDotNet;
using GALRERIO.Cad.CCUtils;
using System.Collections.Generic;
using System.Linq;

namespace GALRERIO.Cad.CoreLib
{
    /// <summary>
    /// AIS可视对象生成器
    /// </summary>
    public class AisObjCreator : AisObjectCreator
    {
        /// <summary>
        /// Shapes to display, in insertion order; every constructor creates it, and the array and
        /// sequence overloads copy the input into a new list.
        /// </summary>
        private List<OCTopoDS_Shape> _shapes;

        public AisObjCreator()
        {
            _shapes = new List<OCTopoDS_Shape>();
        }

        public AisObjCreator(OCTopoDS_Shape shape)
        {
            _shapes = new List<OCTopoDS_Shape>();
            _shapes.Add(shape);
        }

        public AisObjCreator(OCTopoDS_Shape[] shapes)
        {
            _shapes = new List<OCTopoDS_Shape>(shapes);
        }

        public AisObjCreator(IEnumerable<OCTopoDS_Shape> shapes)
        {
            _shapes = new List<OCTopoDS_Shape>(shapes);
        }

        public void AddShape(OCTopoDS_Shape shape)
        {
            _shapes.Add(shape);
        }

        /// <summary>
        /// Edges are stored as plain shapes, so each one becomes its own display object.
        /// </summary>
        public void AddEdges(IEnumerable<OCTopoDS_Edge> shapes)
        {
            foreach (var item in shapes)
            {
                _shapes.Add(item);
            }
        }

        public void AddShapes(IEnumerable<OCTopoDS_Shape> shapes)
        {
            foreach (var item in shapes)
            {
                _shapes.Add(item);
            }
        }

        /// <summary>
        /// Builds one display object; an optional aspect left null keeps the object's own default,
        /// and the line aspect is applied to both plain lines and wires.
        /// </summary>
        private OCAIS_InteractiveObject CreateInteractiveObject(OCTopoDS_Shape shape)
        {
            var interActiveObj = new OCAIS_Shape(shape);
            //显示选中高亮样式
            interActiveObj.SetSelectionMode(Selectable ? 0 : -1);
            interActiveObj.SetColor(GALRERIO.Cad.CCUtils.OCColors.GetOCCColor(Color));
            if (PointAspect != null)
            {
                //设置点显示样式
                interActiveObj.Attributes().SetPointAspect(PointAspect);
            }
            if (MaterialAspect!=null)
            {
                interActiveObj.SetMaterial(MaterialAspect);
            }

            interActiveObj.SetTransparency(Transparency);

            if (LineAspect!=null)
            {
                //设置曲线显示样式
                interActiveObj.Attributes().SetLineAspect(LineAspect);
                //设置曲线显示样式
                interActiveObj.Attributes().SetWireAspect(LineAspect);
            }
            return interActiveObj;
        }

        /// <summary>
        /// Returns one object per stored shape, in list order; an empty list gives an empty array.
        /// </summary>
        public override OCAIS_InteractiveObject[] CreateAISObjects()
        {
            List<OCAIS_InteractiveObject> objs = new List<OCAIS_InteractiveObject>();
            if (_shapes != null)
            {
                foreach (var item in _shapes)
                {
                    objs.Add(CreateInteractiveObject(item));
                }
            }
            return objs.ToArray();
        }
    }
}
