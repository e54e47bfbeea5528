/*
 * Computes bend lengths for a bent plate and unfolds its outer and inner shells. It also provides
 * the thickness and material items shown in the property grid. UnfoldBendedPlateAlgo does all its
 * work in its constructor, and only if a thickness can be read from the detected shells. It builds
 * a ShellUnfolder for each shell and gives every bend part a length, taken either from the Cadman
 * bending table or from a K-factor formula. It then unfolds both shells. Exceptions are collected
 * in Exceptions instead of being thrown, and IsDone reports whether both unfoldings succeeded.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GALRERIO.Cad.CoreLib.KFactor;
using GALRERIO.Cad.CoreLib.Model;
using GALRERIO.Cad.Translator;
using BELTETRA.OCDotNet;
using GALRERIO.Cad.CCUtils;
using GALRERIO.Cad.CoreLib.Plates.UnfoldAlgo;
using GALRERIO.Cad.CoreLib.BendingMachines;


namespace GALRERIO.Cad.CoreLib.Plates
{
    /////////////////////////////////////////////
    //AssoziativesVerbiegen
    public class PlateTo2DWire
    {
        public PlateTo2DWire()
        {
        }
    }

    /////////////////////////////////////////////
    // OBjekte fuer das Property Grid //

    /// <summary>
    /// Thicnkess für Property Grid für Thickness
    /// </summary>
    public class ThicknesObj : ModelItem
    {
        public double Thickness;
        public ThicknesObj(double t)
        {
            Thickness = t;
        }
        public override string Name
        {
            get
            {
                // The label is the translated word followed by the value with two decimals; for
                // example, 1.456 gives "… = 1.46".
                return TR.Translate("thickness") + " = " + (Math.Round(Thickness, 2).ToString("F2"));
            }
        }
    }

    /// <summary>
    /// MaterialCodeObject der einem ModelItem an oberster Stelle im Pruperty Grid angezeigt
    /// wird.
    /// </summary>
    public class MaterialCodeObj : ModelItem
    {
        public int Code;
        public int Kind;
        public MaterialCodeObj(int code, int kind)
        {
            Code = code;
            Kind = kind;
        }
        public override string Name
        {
            get
            {
                // A Kind of -1 shows only the "User defined" text. Otherwise Kind and Code are
                // translated as number strings and joined, so Kind 3 with Code 12 shows the
                // translations of "3" and "12" separated by " - ".
                if (Kind == -1)
                {
                    return TR.Translate("User defined");
                }
                return TR.Translate(Kind.ToString()) + " - " + TR.Translate(Code.ToString());
            }
        }
    }

    public class UnfoldBendedPlateAlgo
    {
        public bool IsDone
        {
            get
            {
                return _isDone;
            }
        }
        public ShellUnfolder OuterShell;
        public ShellUnfolder InnerShell;
        public DebugShapes DebugShapes = new DebugShapes("UnfoldBendedPlateAlgo");
        public List<Exception> Exceptions = new List<Exception>();
        public List<string> KFactorInfo = new List<string>();
        /// <summary>
        /// These settings are read while the constructor runs, so changing them afterwards does not
        /// affect the bend lengths already computed.
        /// </summary>
        public bool UseCadmanTable;
        public KFactorTable KTable;

        private ShellsDetection _shapeToUnfold;
        private PlateMaterial _material;
        public double Thickness;
        private bool _isDone;


        /// <summary>
        /// Becomes false only when a table lookup was tried and did not return Ok. Without a table
        /// or material it stays true.
        /// </summary>
        public bool AllKFactorsFound
        {
            get { return _allKFactorsFound; }
            private set { _allKFactorsFound = value; }
        }
        private bool _allKFactorsFound = true;


        public UnfoldBendedPlateAlgo(ShellsDetection shapeToUnfold, KFactorTable table, PlateMaterial material, bool useCadmanTable)
        {
            _isDone = false;
            _material = material;
            KTable = table;
            UseCadmanTable = useCadmanTable;
            _shapeToUnfold = shapeToUnfold;
            // Thickness is filled from the shells. If no thickness is found, nothing is unfolded
            // and IsDone stays false.
            if (shapeToUnfold.TryGetThickness(out Thickness))
            {
                TryUnfold();
            }
        }

        private void TryUnfold()
        {
            try
            {
                Unfold();
            }
            catch (Exception exception)
            {
                // Also catches the exception that CalculateCadManBendLength throws when table data
                // is missing, so construction still succeeds and the failure appears only here.
                Exceptions.Add(exception);
                _isDone = false;
            }
        }

        private void Unfold()
        {
            _isDone = BuildShells();
            if (_isDone)
            {
                // Both shells are always unfolded, because each result is stored before they are
                // combined; the outer result does not skip the inner unfolding.
                var outerInOrder = OuterShell.UnfoldShell();
                var innerInOrder = InnerShell.UnfoldShell();
                _isDone = outerInOrder && innerInOrder;
            }
        }

        private bool BuildShells()
        {
            OuterShell = new ShellUnfolder(_shapeToUnfold.ShellFeature.OuterShell.Shell);
            InnerShell = new ShellUnfolder(_shapeToUnfold.ShellFeature.InnerShell.Shell);
            // Bend lengths must be set before UnfoldShell runs. SetBendLengths always returns
            // true, so an error here can only come through an exception.
            return SetBendLengths();
        }

        private void AddKfactorInfo(double kfactor, double thickness, double radius, double angle, bool found)
        {
            var infoStr = "k=" + Math.Round(kfactor, 3).ToString();
            infoStr = infoStr + "  t=" + Math.Round(thickness, 2).ToString();
            infoStr = infoStr + "  r=" + Math.Round(radius, 2).ToString();
            infoStr = infoStr + "  a=" + Math.Round(angle, 2).ToString();

            KFactorInfo.Add(infoStr);
        }

        private bool SetBendLengths()
        {
            OuterShell.BendParts.ForEach(SetBendLength);
            InnerShell.BendParts.ForEach(SetBendLength);
            return true;
        }

        private void SetBendLength(BendPart bend)
        {
            var radius = bend.FaceInfo.Cylindrical.Radius();
            // The face radius and the radius on the other side of the sheet differ by the
            // thickness. The larger of the two is used as the outer radius.
            var oppRadius = CalculateOppositeRadius(bend);
            var angle = bend.GetAngle();
            var renderRadius = Math.Max(radius, oppRadius);
            if (UseCadmanTable)
            {
                bend.BendLength = CalculateCadManBendLength(angle, renderRadius, Thickness);
                return;
            }
            bend.BendLength = CalculateKFactorBendLenght(angle, renderRadius, Thickness);
        }


        private double CalculateKFactorBendLenght(double bendAngle, double outerRadius, double thickness)
        {
            var kfactor = 0.5;
            var radiusInside = outerRadius - thickness;
            // Table lookups use the supplementary angle in degrees: a bend angle of π/3 is looked
            // up as 120°.
            var angle = GetInverseAngleDegree(bendAngle);
            var found = false;
            if (KTable != null && _material != null)
            {
                // The inside radius is the outer radius minus the thickness.
                var ret = KTable.LookupKFactor(_material.MaterialShortId, thickness, angle, radiusInside);
                if (ret.Ret == LookupResults.Returns.Ok)
                {
                    kfactor = ret.KFactor;
                    found = true;
                }
                else
                {
                    AllKFactorsFound = false;
                }
            }

            AddKfactorInfo(kfactor, thickness, radiusInside, angle, found);
            // With outer radius 5, thickness 2 and the default k of 0.5, the inside radius is 3,
            // and a bend of π/2 gives (3 + 1)·π/2 ≈ 6.28.
            var lengths = (radiusInside + thickness * kfactor) * bendAngle;

            return lengths;
        }

        private double CalculateCadManBendLength(double bendAngle, double outerRadius, double thickness)
        {
            var angleDegree = GetInverseAngleDegree(bendAngle);
            double x;
            double y;
            // x and y come from the table for the material, thickness and supplementary angle. If
            // no data is found, an exception is thrown, and Unfold ends with IsDone false.
            if (!CadmanBendingTable.Instance.GetData(_material.MaterialShortId, thickness, angleDegree, out x, out y))
            {
                var msg = $"Get Data from Cadman BendingTable failed for Material {_material.MaterialShortId} (Thickness: {thickness}, Angle: {angleDegree})";
                throw new Exception(msg);
            }
            // For a bend of π/2 and outer radius 5 this is tan(π/4)·5 = 5. The check below is
            // false, so the result is 10 − x.
            var length = Math.Tan(bendAngle / 2.0) * outerRadius;
            // The correction applies only to bends more than 0.01 rad above a right angle.
            if ((bendAngle - 0.01) > (Math.PI / 2.0))
            {
                length -= Math.Tan(bendAngle / 2) * (y + thickness);
                length += (y + thickness);
            }

            var overallLength = 2 * length - x;
            return overallLength;
        }

        private double CalculateOppositeRadius(BendPart bend)
        {
            OCPrecision.Confusion();
            var radius = (bend.FaceInfo.Face.Surface() as OCGeom_CylindricalSurface).Radius();
            // With radius 3 and thickness 2, a reversed face gives 5 and any other orientation
            // gives 1. SetBendLength then uses 5 or 3 as the outer radius.
            if (bend.FaceInfo.Face.Orientation() == OCTopAbs_Orientation.TopAbs_REVERSED)
            {
                return radius + Thickness;
            }

            return radius - Thickness;
        }


        private double GetInverseAngleDegree(double angleRadian)
        {
            return GetInverseAngle(angleRadian) * 180.0 / Math.PI;
        }

        private double GetInverseAngle(double angleRadian)
        {
            // Returns π minus the angle, so π/2 maps to itself and π/3 maps to 2π/3.
            return Math.PI - angleRadian;
        }
    }
}
