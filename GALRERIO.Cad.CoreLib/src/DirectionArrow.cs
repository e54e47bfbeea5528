/*
 * Describes a selectable arrow at a position, pointing along a direction with a given length. Its
 * shape is built once in the constructor and is shown as a single coloured AIS shape.
 */
using System.Collections.Generic;
using System.Linq;
using BELTETRA.OCDotNet;
using GALRERIO.Cad.CCUtils;


namespace GALRERIO.Cad.CoreLib
{
    public class DirectionArrow : AisObjectCreator
    {
        OCTopoDS_Shape _arrow;
        double _lenght = 0;

        public DirectionArrow(OCgp_Pnt pos, OCgp_Dir dir, double lenght)
        {
            _lenght = lenght;
            Pos = pos;
            Dir = dir;
            Selectable = true;

            _arrow = CreateArrow(pos, dir, lenght);
        }

        public static OCTopoDS_Shape CreateArrow(OCgp_Pnt pos, OCgp_Dir dir, double lenght)
        {
            return DirectionArrowMaker.CreateArrow(pos, dir, lenght);
        }

        /// <summary>
        /// Check if the current arrow has the given properties.
        /// </summary>
        /// <param name="pos"></param>
        /// <param name="dir"></param>
        /// <param name="lenght"></param>
        /// <returns></returns>
        public bool IsEqual(OCgp_Pnt pos, OCgp_Dir dir, double lenght)
        {
            // Each part is compared through the OCUtils equality helpers, so position, direction
            // and length must all match to return true.
            if (!OCUtils.EqualPoint(Pos, pos))
            {
                return false;
            }
            if (!OCUtils.EqualXYZ(Dir.XYZ(), dir.XYZ()))
            {
                return false;
            }
            if (!OCUtils.EqualValue(_lenght, lenght))
            {
                return false;
            }
            return true;
        }

        public OCgp_Pnt Pos { get; private set; }
        /// <summary>
        /// The end point is Pos moved by Dir times the length; position (0,0,0), direction (0,0,1)
        /// and length 5 give (0,0,5).
        /// </summary>
        public OCgp_Pnt EndPos { get { return Pos.Translated(new OCgp_Vec(Dir.XYZ().Multiplied(_lenght))); } }
        public OCgp_Dir Dir { get; private set; }

        public override OCAIS_InteractiveObject[] CreateAISObjects()
        {
            var l = new List<OCAIS_InteractiveObject>();

            OCAIS_Shape s = new OCAIS_Shape(_arrow);
            // Selectable picks selection mode 0, otherwise mode -1; the colour comes from the
            // inherited Color property.
            s.SetSelectionMode(Selectable ? 0 : -1);

            s.SetColor(OCColors.GetOCCColor(Color));
            l.Add(s);


            return l.ToArray();
        }

    }


}
