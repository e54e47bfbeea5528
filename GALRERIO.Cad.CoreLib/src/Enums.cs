/*
 * Declares shared enumerations, delegate types, two interfaces, a class of int constants and a
 * debug flag for the core library. Every enum member carries an explicit value, and each enum has
 * a member at 0, which is the value of any unset field of that type.
 */
using System;
using System.Collections.Generic;
using BELTETRA.OCDotNet;

namespace GALRERIO.Cad.CoreLib
{
    /// <summary>
    /// The values rise with severity, None 0, Warning 1, Error 2, so levels can be compared as
    /// numbers.
    /// </summary>
    public enum ErrorLevel
    {
        None = 0,
        Warning = 1,
        Error = 2,
    }

    public enum HoleCutCalculationResult
    {
        /// <summary>
        /// NotCalculated is 0, so a result that was never set reads as not calculated.
        /// </summary>
        NotCalculated = 0,
        Succes = 1,
        SuccesWithWarnings = 2,
        Failed = 3,
    }

    public enum HoleCuttingAttribute
    {
        Combined = 0,
        Engraved = 1,
        Pierced = 2,
        Ignore = 3,
        Outer = 4,
        Inner = 5,
    }

    public enum HoleFeatureType
    {
        RegularHole = 0,
        BlindHole = 1,
    }

    public enum HoleType
    {
        StartContour = 0,
        EndContour = 1,
        Hole = 2,
    }

    public interface IFunction
    {
        double Function(double x);
    }

    /// <summary>
    /// Converts between 3D points and 2D coordinates on a surface in both directions; Get3D returns
    /// a bool alongside its out point and normal.
    /// </summary>
    public interface ISurfaceCoordCalculator
    {
        OCgp_Pnt2d To2D(OCgp_Pnt p);
        List<OCgp_Pnt2d> To2D(IEnumerable<OCgp_Pnt> points3D);
        SurfaceCoordinatePair To3D(OCgp_Pnt2d p2d);
        OCgp_Pnt GetOrigin3D();
        bool Get3D(OCgp_Pnt2d wc, out OCgp_Pnt p, out OCgp_Dir normal);
        IEnumerable<OCgp_Pnt> To3D(IEnumerable<OCgp_Pnt2d> enumerable);
        SketchOfEdge MakeSketch(OCTopoDS_Edge edge2D, SegmentationParameters @params);
    }

    /// <summary>
    /// Yes is 0, so an unset IsDetected reads as Yes, not as NotAnalysed.
    /// </summary>
    public enum IsDetected
    {
        Yes = 0,
        No = 1,
        NotAnalysed = 2,
    }

    public delegate void LengthDimensionEventHandler(object sender, LengthDimensionEventArgs arg);

    public enum LoftPointsMakerType
    {
        Uniform = 0,
        BeginEnd = 1,
    }

    public enum LoftType
    {
        Outer = 0,
        Inner = 1,
        Combined = 2,
    }

    public enum MaterialErrorTypes
    {
        ERR_MATGROUPS = 0,
        ERR_TUBETYPES = 1,
        ERR_TUBE = 2,
    }

    public enum MaterialType
    {
        Fe = 0,
        AISI = 1,
    }

    /// <summary>
    /// Takes a subject and a ModelVerifyResults and returns an int.
    /// </summary>
    public delegate int ModelCheck(object subject, ModelVerifyResults results);

    [Flags]
    public enum ModelErrorKind
    {
        Null = 0,
        Empty = 1,
        NotAvailable = 2,
        Dimension = 3,
        Profile = 4,
        Contour = 5,
        Minimum = 6,
        Maximum = 7,
    }

    public enum ModelErrorType
    {
        Panic = 0,
        Null = 1,
        Fatal = 2,
        AutoRecoverable = 3,
        Recoverable = 4,
        Harmless = 5,
        Critical = 6,
    }

    public delegate void ModelItemEventHandler(object sender, ModelItemEventArgs args);

    public delegate void ObjectsSelectedEventHandler(object sender, ObjectsSelectedEventArgs arg);

    public enum PlateChangeType
    {
        PlateThicknessChanged = 0,
    }

    public delegate void PlateChangedEvent(object sender, PlateChangedArgs e);

    public delegate void PlateEventHandler(object sender, PlateEventArgs e);

    public enum PlateHoleType
    {
        OuterContour = 0,
        Hole = 1,
    }

    public enum ProfileType
    {
        Round = 0,
        Rectangular = 1,
        Square = 2,
        Channel = 3,
        Undefined = 4,
        Angle = 5,
        UPE = 6,
        CountourContainHoles = 7,
    }

    /// <summary>
    /// Plain int constants rather than an enum, so Outer 0 and Inner 1 can be used wherever an int
    /// is expected without a cast.
    /// </summary>
    public static class ShellSide
    {
        public const int Outer = 0;
        public const int Inner = 1;
    }

    /// <summary>
    /// LegacyBand is 0, so any unset mode value is LegacyBand.
    /// </summary>
    public enum TubeCutNormalizationMode
    {
        LegacyBand = 0,
        ExperimentalRayCast = 1,
    }

    public enum TubeFixedPoint
    {
        Begin = 0,
        Center = 1,
        End = 2,
    }

    internal static class TubeHolesDebug
    {
        /// <summary>
        /// Being const and false, every test of this flag takes the false branch.
        /// </summary>
        internal const bool LogMiterSelection = false;
    }

    public delegate void TubeMethod(Tube tube);
}
