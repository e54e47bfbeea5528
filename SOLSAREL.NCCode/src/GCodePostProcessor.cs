/*
 * Turns tube-cutting path points into G-code for a machine with three linear axes and one rotary
 * axis, covering plasma, scriber, marker and drill heads. The On... overrides are the entry
 * points. OnStart builds the tube-to-machine transform and the ModalState, and writes the
 * preamble. The operation hooks switch heads and coolant. OnRapid, OnMove and OnDrill pass each
 * point through UpdatePositions, which rotates the point about the machine rotation axis and
 * unwraps the rotary angle. Each block is staged in modalState_ through property sets and
 * AssignPosition, then Synchronize returns only the words that changed, and PostWriteLine writes
 * them. Torch, THC, brake, cover, stabilizer, coolant and head flags are shared fields, so each
 * M-code is written only when its state flips. modalState_ is created in OnStart, so the other
 * hooks need OnStart to have run first.
 */
using BELTETRA.OCDotNet;
using GALRERIO.Cad.CCUtils;
using GALRERIO.Cad.CoreLib;
using GALRERIO.Cad.Utils;
using SOLSAREL.Models;
#pragma warning disable CS0618, CS0169, CS0649
using System;
using System.Collections.Generic;
using System.Linq;

namespace SOLSAREL.NCCode
{
    /// <summary>
    /// Members such as post, WriteLine, WriteComment, ToInch and Tube are not declared here and
    /// come from GCodePostProcessorBase. The nested types are private helpers for geometry and for
    /// modal output.
    /// </summary>
    public class GCodePostProcessor : GCodePostProcessorBase
    {
        
        #region Matrix3

        /// <summary>
        /// A 3 by 3 matrix of doubles stored row by row in a flat array of nine, so element (row,
        /// col) sits at index row*3+col. A new matrix starts as all zeros.
        /// </summary>
        class Matrix3
        {
            /// <summary>
            /// Rows and columns must be 0 to 2. Other values either throw from the array or land on
            /// another element, for example [0,3] reads the same slot as [1,0].
            /// </summary>
            public double this[int row, int col]
            {
                get
                {
                    return elements_[row * 3 + col];
                }
                set
                {
                    elements_[row * 3 + col] = value;
                }
            }

            /// <summary>
            /// Writes vec down one column: X into row 0, Y into row 1, Z into row 2. OnStart builds
            /// the machine triad this way, so each machine axis becomes a column and the matrix
            /// maps basis coordinates into machine coordinates.
            /// </summary>
            public void AssignColumn(int col, Vector3 vec)
            {
                elements_[col] = vec.X;
                elements_[3 + col] = vec.Y;
                elements_[6 + col] = vec.Z;
            }

            /// <summary>
            /// Writes vec across one row. A matrix built from rows maps a vector to its dot
            /// products with each row vector, which is how the tube triad in OnStart projects tube
            /// directions onto its own basis.
            /// </summary>
            public void AssignRow(int row, Vector3 vec)
            {
                var ind = row * 3;
                elements_[ind] = vec.X;
                elements_[ind + 1] = vec.Y;
                elements_[ind + 2] = vec.Z;
            }

            /// <summary>
            /// Plain matrix product: res[row,col] is the sum over i of m1[row,i]*m2[i,col], and res
            /// starts at zero so the += accumulates. Applying the product to a vector gives the
            /// same result as applying m2 first and then m1.
            /// </summary>
            public static Matrix3 operator *(Matrix3 m1, Matrix3 m2)
            {
                var res = new Matrix3();

                for(var row = 0; row < 3; ++row)
                {
                    for(var col = 0; col < 3; ++col)
                    {
                        for(var i = 0; i < 3; ++i)
                        {
                            res[row, col] += m1[row, i] * m2[i, col];
                        }
                    }
                }

                return res;
            }

            /// <summary>
            /// Treats v as a column vector, so each output component is one row of m dotted with v.
            /// Example: Identity times (1,2,3) gives (1,2,3).
            /// </summary>
            public static Vector3 operator *(Matrix3 m, Vector3 v)
            {
                return new Vector3
                {
                    X = m[0, 0] * v.X + m[0, 1] * v.Y + m[0, 2] * v.Z,
                    Y = m[1, 0] * v.X + m[1, 1] * v.Y + m[1, 2] * v.Z,
                    Z = m[2, 0] * v.X + m[2, 1] * v.Y + m[2, 2] * v.Z
                };
            }

            /// <summary>
            /// Builds a new matrix on every access, with ones on the diagonal and zeros elsewhere,
            /// so a caller may change the result without affecting later callers.
            /// </summary>
            public static Matrix3 Identity
            {
                get
                {
                    return new Matrix3
                    {
                        [0, 0] = 1,
                        [1, 1] = 1,
                        [2, 2] = 1
                    };
                }
            }

            /// <summary>
            /// Writes a heading comment and then one comment per row, with the three elements at
            /// six decimals separated by tabs.
            /// </summary>
            public void WriteMatrixInComments(string name, IJD2PostRunner post)
            {
                var format = "F6";

                post.WriteComment(string.Format("Matrix {0}", name));

                for(var row = 0; row < 3; ++row)
                {
                    post.WriteComment(string.Format("{0}\t{1}\t{2}",
                        elements_[row * 3 + 0].ToString(format),
                        elements_[row * 3 + 1].ToString(format),
                        elements_[row * 3 + 2].ToString(format)));
                }
            }
        
            /// <summary>
            /// Row-major storage for the nine elements, zero-filled when the object is built.
            /// </summary>
            private double[] elements_ = new double[9];
        }

        #endregion

        #region Vector3

        /// <summary>
        /// A mutable three-component vector of doubles. Scale, Cross, the operators and the unit
        /// properties return new instances, so only the property setters change an existing vector.
        /// </summary>
        class Vector3
        {
            #region Comps

        	/// <summary>
        	/// The components have public setters. OnDrill, WriteEnd and ForcePositionOutput edit
        	/// them in place, and any other holder of the same instance sees the change.
        	/// </summary>
        	public double X { get; set; }
            public double Y { get; set; }
            public double Z { get; set; }

            #endregion

            /// <summary>
            /// Euclidean length. Example: (3,4,0) gives 5.
            /// </summary>
            public double Magnitude
            {
                get
                {
                    return Math.Sqrt(X * X + Y * Y + Z * Z);
                }
            }

            /// <summary>
            /// Leaves all three components at 0.
            /// </summary>
            public Vector3()
            {
            }
            
            public Vector3(double x, double y, double z)
            {
                X = x;
                Y = y;
                Z = z;
            }

            /// <summary>
            /// Copies the three numbers, so later edits to either vector do not reach the other.
            /// </summary>
            public Vector3(Vector3 other)
            {
                X = other.X;
                Y = other.Y;
                Z = other.Z;
            }

            public bool IsValid()
            {
                // -1e13 marks an unset coordinate. Anything at or below it, including the MinValue
                // start, is invalid.
                return X > INVALIDPOS &&
                    Y > INVALIDPOS &&
                    Z > INVALIDPOS;
            }

            /// <summary>
            /// Example: (25.4, 0, 50.8) scaled by 1/25.4 gives (1, 0, 2), which is how
            /// UpdatePositions turns millimetres into inches.
            /// </summary>
            public Vector3 Scale(double scale)
            {
                return new Vector3(scale * X, scale * Y, scale * Z);
            }

            public double Dot(Vector3 other)
            {
                return X * other.X + Y * other.Y + Z * other.Z;
            }

            /// <summary>
            /// Right-handed cross product. Example: UnitX cross UnitY gives UnitZ. Swapping the
            /// operands flips the sign, and UpdatePositions uses that sign to choose the rotation
            /// direction.
            /// </summary>
            public Vector3 Cross(Vector3 other)
            {
                return new Vector3(
                    Y * other.Z - Z * other.Y,
                    Z * other.X - X * other.Z,
                    X * other.Y - Y * other.X);
            }

            /// <summary>
            /// Divides by the length to give a unit vector. A zero vector throws, so OnStart throws
            /// when a machine or tube axis is zero, or when the two axes of a triad are parallel
            /// and their cross product vanishes.
            /// </summary>
            public Vector3 GetNormalized()
            {
                if(Magnitude > 0)
                {
                    return Scale(1 / Magnitude);
                }
                else
                {
                    throw new Exception("Tried to normalize vector with no magnitude");
                }
            }

            /// <summary>
            /// Writes one comment holding the name and the three components at six decimals.
            /// </summary>
            public void WriteVectorInComments(string name, IJD2PostRunner post)
            {
                var format = "F6";

                post.WriteComment(string.Format("{0}: X{1} Y{2} Z{3}",
                    name,
                    X.ToString(format),
                    Y.ToString(format),
                    Z.ToString(format)));
            }

            public static Vector3 operator+(Vector3 v1, Vector3 v2)
            {
                return new Vector3(
                    v1.X + v2.X,
                    v1.Y + v2.Y,
                    v1.Z + v2.Z);
            }
            
            public static Vector3 operator-(Vector3 v1, Vector3 v2)
            {
                return new Vector3(
                    v1.X - v2.X,
                    v1.Y - v2.Y,
                    v1.Z - v2.Z);
            }

            /// <summary>
            /// Only a scalar on the left is supported, and the call forwards to Scale.
            /// </summary>
            public static Vector3 operator*(double x, Vector3 vec)
            {
                return vec.Scale(x);
            }
        
            /// <summary>
            /// Subtracts the component along planeNormal. This assumes planeNormal is a unit
            /// vector, because a longer normal scales the removed part by its squared length.
            /// Example: (1,2,3) with UnitZ gives (1,2,0).
            /// </summary>
            public static Vector3 ProjectVectorOntoPlane(Vector3 vec1, Vector3 planeNormal)
            {
                return vec1 - (vec1.Dot(planeNormal)) * planeNormal;
            }

            /// <summary>
            /// Distance from point to the infinite line through the origin along line, found as
            /// |line x point| / |line|. Example: line UnitX and point (5,2,0) give 2.
            /// </summary>
            public static double MinimumDistance(Vector3 line, Vector3 point)
            {
                if(line.Magnitude > 0)
                {
                    return (line.Cross(point).Magnitude) / (line.Magnitude);
                }
                else
                {
                    throw new Exception("Zero length line given to MinimumDistance");
                }
            }

            /// <summary>
            /// Measures the absolute offset along the normalized normal from the plane through
            /// pointInPlane. A point lying on pointInPlane returns 0 before the normal is checked,
            /// so a zero normal throws only for other points. Example: point (1,2,-0.5), normal
            /// UnitZ and the origin give 0.5.
            /// </summary>
            public static double PointToPlaneDistance(Vector3 point, Vector3 planeNormal, Vector3 pointInPlane)
            {
                var delta = point - pointInPlane;

                if(delta.Magnitude > 0)
                {
                    if(planeNormal.Magnitude > 0)
                    {
                        return Math.Abs(delta.Dot(planeNormal.GetNormalized()));
                    }
                    else
                    {
                        throw new Exception("Zero length plane normal given to PointToPlaneDistance");
                    }
                }
                else
                {
                    return 0;
                }
            }

            /// <summary>
            /// Reads the coordinates through the point's X, Y and Z methods. FromOcDir below does
            /// the same for a direction.
            /// </summary>
            public static Vector3 FromOcPoint(OCgp_Pnt pnt)
            {
                return new Vector3(pnt.X(), pnt.Y(), pnt.Z());
            }

            public static Vector3 FromOcDir(OCgp_Dir dir)
            {
                return new Vector3(dir.X(), dir.Y(), dir.Z());
            }

            /// <summary>
            /// Builds a new (1,0,0) on every access. UnitY and UnitZ follow the same pattern.
            /// </summary>
            public static Vector3 UnitX
            {
                get
                {
                    return new Vector3(1, 0, 0);
                }
            }

            public static Vector3 UnitY
            {
                get
                {
                    return new Vector3(0, 1, 0);
                }
            }

            public static Vector3 UnitZ
            {
                get
                {
                    return new Vector3(0, 0, 1);
                }
            }
        }

        #endregion

        #region Position

        /// <summary>
        /// One machine pose. XyzPosition holds the linear X, Y and Z, and AbcPosition holds the
        /// rotary A, B and C in its X, Y and Z slots, in degrees. RawPathPosition holds the
        /// untransformed tube point in inches and feeds only the path length that AssignPosition
        /// returns.
        /// </summary>
        class PostPosition
        {
            public Vector3 XyzPosition { get; set; }
            public Vector3 AbcPosition { get; set; }
            public Vector3 RawPathPosition { get; set; }

            public PostPosition()
            {
                this.XyzPosition = new Vector3();
                this.AbcPosition = new Vector3();
                this.RawPathPosition = new Vector3();
            }

            /// <summary>
            /// Keeps the given vector references without copying them.
            /// </summary>
            public PostPosition(Vector3 xyz, Vector3 abc, Vector3 raw)
            {
                this.XyzPosition = xyz;
                this.AbcPosition = abc;
                this.RawPathPosition = raw;
            }

            /// <summary>
            /// Copies each vector, so editing the copy's Z, as OnDrill, OnRapid and WriteEnd do,
            /// leaves other untouched.
            /// </summary>
            public PostPosition(PostPosition other)
            {
                this.XyzPosition = new Vector3(other.XyzPosition);
                this.AbcPosition = new Vector3(other.AbcPosition);
                this.RawPathPosition = new Vector3(other.RawPathPosition);
            }

            /// <summary>
            /// RawPathPosition is not checked.
            /// </summary>
            public bool IsValid()
            {
                return XyzPosition.IsValid() &&
                    AbcPosition.IsValid();
            }

            /// <summary>
            /// Componentwise difference of all three vectors. AssignPosition uses it for the move
            /// delta.
            /// </summary>
            public static PostPosition operator-(PostPosition p1, PostPosition p2)
            {
                return new PostPosition(
                    p1.XyzPosition - p2.XyzPosition,
                    p1.AbcPosition - p2.AbcPosition,
                    p1.RawPathPosition - p2.RawPathPosition);
            }

        }

        #endregion

        #region PostPrecision

        /// <summary>
        /// Pairs the decimal count used for printing with the tolerance used in motion tests.
        /// Example: linear output uses 3 decimals, format F3, Precision 0.001 and Tolerance 0.015.
        /// </summary>
        class PostPrecision
        {
            public int Decimals { get; private set; }
            public string FormatString { get; private set; }
            public double Precision { get; private set; }
            public double Tolerance { get; private set; }

            public PostPrecision(int decimals, double tolerance)
            {
                this.Decimals = decimals;
                this.FormatString = "F" + decimals;
                // Example: 3 decimals gives Precision 0.001, the smallest printed step.
                this.Precision = Math.Pow(10, -this.Decimals);
                this.Tolerance = tolerance;
            }
        }

        #endregion

        #region ModalValueState<T>

        /// <summary>
        /// Tracks a modal value as Current against Previous, the value last written out. HasChanged
        /// says whether the word must be written, and Synchronize marks it as written. Previous
        /// starts as default(T), so a new int state counts as unchanged while Current is 0, and an
        /// enum state while Current is the enum's first member.
        /// </summary>
        class ModalValueState<T>
        {
            public T Current { get; set; }
            public T Previous { get; private set; }
            public bool HasChanged
            {
                get
                {
                    // Null on both sides counts as unchanged. Equals is used for values, so a
                    // PostPosition, which has no Equals override, counts as changed whenever the
                    // instance is replaced.
                    if(Previous == null && Current != null ||
                        Current == null && Previous != null ||
                        Current != null && !Current.Equals(Previous) ||
                        forceChanged_)
                    {
                        return true;
                    }
                    else
                    {
                        return false;
                    }
                }
            }

            /// <summary>
            /// Also clears any forced change, so a ForceChanged lasts for exactly one Synchronize.
            /// </summary>
            public void Synchronize()
            {
                Previous = Current;
                forceChanged_ = false;
            }

            /// <summary>
            /// Makes HasChanged true even when Current equals Previous, until the next Synchronize.
            /// </summary>
            public void ForceChanged()
            {
                forceChanged_ = true;
            }

            private bool forceChanged_ = false;
        }

        #endregion

        #region AxisToken

        /// <summary>
        /// Pairs one axis with a controller expression that AppendPosition adds to the axis number.
        /// Example: Z 1.25 with token #&lt;_hal[rapid-height]&gt; prints
        /// Z[#&lt;_hal[rapid-height]&gt; + 1.250]. The token is modal, so a new expression shows up
        /// through HasChanged.
        /// </summary>
        class AxisToken
        {
            public AxisMask Axis { get; private set; }
            public string Token
            {
                get
                {
                    return token_.Current;
                }
                set
                {
                    token_.Current = value;
                }
            }

            /// <summary>
            /// Previous starts null, so a non-null token counts as changed until the first
            /// Synchronize, while a null token does not.
            /// </summary>
            public AxisToken(AxisMask axis, string token)
            {
                Axis = axis;
                Token = token;
            }

            public void Synchronize()
            {
                token_.Synchronize();
            }
        
            public bool HasChanged
            {
                get
                {
                    return token_.HasChanged;
                }
            }

            private ModalValueState<string> token_ = new ModalValueState<string>();
        }

        #endregion

        #region ModalState

        /// <summary>
        /// Holds the last written value of every modal word and builds one block from the
        /// differences. Callers set properties and call AssignPosition, then Synchronize, which
        /// returns the changed words and marks them as written. Axes missing from ValidAxes are
        /// held at 0 and never printed.
        /// </summary>
        class ModalState
        {
            public AxisMask ValidAxes { get; private set; }


            /// <summary>
            /// Linear, angular and feed precisions come from the constructor. Feed uses its own
            /// print step as its tolerance.
            /// </summary>
            public PostPrecision LinearPrecision { get; private set; }
            public PostPrecision AngularPrecision { get; private set; }
            public PostPrecision FeedPrecision { get; private set; }

            /// <summary>
            /// Current is the last accepted position and Previous the last one written out.
            /// </summary>
            private ModalValueState<PostPosition> position_ = new ModalValueState<PostPosition>();
            public PostPosition Position
            {
                get { return position_.Current; }
                set { position_.Current = value; }
            }


            /// <summary>
            /// The change made by the last accepted move. It goes back to zero after its axis words
            /// are written, and every motion test reads it.
            /// </summary>
            public PostPosition MoveDelta { get; private set; }


            private ModalValueState<PostAbsMode> absMode_ = new ModalValueState<PostAbsMode>();
            public PostAbsMode AbsMode
            {
                get { return absMode_.Current; }
                set { absMode_.Current = value; }
            }


            private ModalValueState<PostMotionType> motionType_ = new ModalValueState<PostMotionType>();
            public PostMotionType MotionType
            {
                get { return motionType_.Current; }
                set { motionType_.Current = value; }
            }


            private ModalValueState<PostFeedMode> feedMode_ = new ModalValueState<PostFeedMode>();
            public PostFeedMode FeedMode
            {
                get { return feedMode_.Current; }
                set { feedMode_.Current = value; }
            }


            /// <summary>
            /// Printed as G followed by the number, so 54 gives G54.
            /// </summary>
            private ModalValueState<int> workCoord_ = new ModalValueState<int>();
            public int WorkCoord
            {
                get { return workCoord_.Current; }
                set { workCoord_.Current = value; }
            }


            private ModalValueState<double> feed_ = new ModalValueState<double>();
            public double Feed
            {
                get { return feed_.Current; }
                // Feed is rounded to 6 decimals before comparing, so tiny floating differences do
                // not print a new F.
                set { feed_.Current = Math.Round(value, FeedPrecision.Decimals); }
            }


            /// <summary>
            /// A null or empty token makes Synchronize print a bare number. Otherwise F is written
            /// as a multiple of this expression.
            /// </summary>
            private ModalValueState<string> feedToken_ = new ModalValueState<string>();
            public string FeedToken
            {
                get { return feedToken_.Current; }
                set { feedToken_.Current = value; }
            }

            /// <summary>
            /// The feed value the feed token stands for. Synchronize divides Feed by it in G94 to
            /// print a ratio.
            /// </summary>
            private ModalValueState<double> tokenReferenceFeed_ = new ModalValueState<double>();
            public double TokenReferenceFeed
            {
                get { return tokenReferenceFeed_.Current; }
                set { tokenReferenceFeed_.Current = value; }
            }

            /// <summary>
            /// Any value of 0 or below means no slow portion, because both Synchronize and OnMove
            /// test for &gt; 0.
            /// </summary>
            private ModalValueState<double> slowPortion_ = new ModalValueState<double>();
            public double SlowPortion
            {
                get
                {
                    return slowPortion_.Current;
                }
                set
                {
                    slowPortion_.Current = Math.Round(value, 3);
                }
            }

            /// <summary>
            /// Holds at most one entry per axis, because AssignAxisToken replaces the token of an
            /// existing entry rather than adding a second one.
            /// </summary>
            private List<AxisToken> tokenizedAxes_ = new List<AxisToken>();

            public bool HasMotion
            {
                get
                {
                    return HasXyzMotion || HasAbcMotion;
                }
            }

            public bool HasXyzMotion
            {
                get
                {
                    // Motion tests use the looser tolerance (0.015 in, 0.5 deg).
                    // AbcWillOutputOnSync below uses the print precision (0.1 deg), matching what
                    // AppendPosition will actually write.
                    return !FuzzyEqual(0, MoveDelta.XyzPosition.Magnitude, LinearPrecision.Tolerance);
                }
            }

            public bool HasAbcMotion
            {
                get
                {
                    return !FuzzyEqual(0, MoveDelta.AbcPosition.Magnitude, AngularPrecision.Tolerance);
                }
            }

            /// <summary>
            /// Example: a move of 1 inch in X with 0.3 degrees of rotation is accepted because of
            /// X. HasAbcMotion is false at the 0.5 tolerance, but this is true at the 0.1 print
            /// step, so OnMove switches to G93.
            /// </summary>
            public bool AbcWillOutputOnSync
            {
                get
                {
                    return !FuzzyEqual(0, MoveDelta.AbcPosition.Magnitude, AngularPrecision.Precision);
                }
            }

            /// <summary>
            /// Chooses controller-variable expressions over numbered parameters. OnStart sets it,
            /// and OnStart, OnRapid and WritePierceLogic read it.
            /// </summary>
            public bool UseTokens { get; set; }

            public ModalState(AxisMask validAxes, int linearDecimals, double linearTolerance, int angularDecimals, double angularTolerance, int feedDecimals)
            {
                ValidAxes = validAxes;

                // Axes the machine has start at double.MinValue, below INVALIDPOS, so the first
                // move fails IsValid, prints every axis and returns no path length; axes it lacks
                // stay at 0 and are never written.
                position_.Current = new PostPosition(
                    new Vector3((ValidAxes.HasFlag(AxisMask.X)) ? double.MinValue : 0, (ValidAxes.HasFlag(AxisMask.Y)) ? double.MinValue : 0, (ValidAxes.HasFlag(AxisMask.Z)) ? double.MinValue : 0),
                    new Vector3((ValidAxes.HasFlag(AxisMask.A)) ? double.MinValue : 0, (ValidAxes.HasFlag(AxisMask.B)) ? double.MinValue : 0, (ValidAxes.HasFlag(AxisMask.C)) ? double.MinValue : 0),
                    new Vector3());
                // Previous must hold this start pose, because AssignPosition calls
                // Previous.IsValid on the first move and a null Previous would throw there.
                position_.Synchronize();

                // A zero delta keeps every motion test false until the first accepted move.
                MoveDelta = new PostPosition();

                LinearPrecision = new PostPrecision(linearDecimals, linearTolerance);
                AngularPrecision = new PostPrecision(angularDecimals, angularTolerance);
                // With 6 decimals, a feed ratio within 0.000001 of 1 counts as exactly 1 in
                // Synchronize.
                FeedPrecision = new PostPrecision(feedDecimals, Math.Pow(10, -feedDecimals));
            }

            /// <summary>
            /// Forces both the number and the token, so the next cutting block writes F even if
            /// neither changed.
            /// </summary>
            public void ForceFeedOutput()
            {
                feedToken_.ForceChanged();
                feed_.ForceChanged();
            }

            /// <summary>
            /// AttachmentChange uses this and ForceMotionTypeOutput so that G94 or G93 and the
            /// motion word reappear after a head switch.
            /// </summary>
            public void ForceFeedModeOutput()
            {
                feedMode_.ForceChanged();
            }

            public void ForceMotionTypeOutput()
            {
                motionType_.ForceChanged();
            }

            /// <summary>
            /// Moves the remembered position off by one tolerance, so the next AssignPosition sees
            /// a change of at least that size and every axis is written again, for example after an
            /// attachment change. Z is left alone unless asked for, because it may be tokenized.
            /// </summary>
            public void ForcePositionOutput(bool forceZ)
            {
                // Example: X and Y each drop by 0.015, so an unchanged X, Y target gives a delta
                // of about 0.021. That is above the 0.015 tolerance, so the move is accepted and
                // both words are written again.
                position_.Current.XyzPosition.X -= LinearPrecision.Tolerance;
                position_.Current.XyzPosition.Y -= LinearPrecision.Tolerance;

                if(forceZ)
                {
                    position_.Current.XyzPosition.Z -= LinearPrecision.Tolerance;
                }

                if(ValidAxes.HasFlag(AxisMask.A))
                {
                    position_.Current.AbcPosition.X -= AngularPrecision.Tolerance;
                }

                if(ValidAxes.HasFlag(AxisMask.B))
                {
                    position_.Current.AbcPosition.Y -= AngularPrecision.Tolerance;
                }

                if(ValidAxes.HasFlag(AxisMask.C))
                {
                    position_.Current.AbcPosition.Z -= AngularPrecision.Tolerance;
                }
            }

            /// <summary>
            /// A null token keeps the entry, and AppendPosition then writes a plain number. Moving
            /// from a token to null counts as a change and forces the axis out once.
            /// </summary>
            public void AssignAxisToken(AxisMask axis, string token)
            {
                var match = tokenizedAxes_.FirstOrDefault(x => x.Axis == axis);

                if(match == null)
                {
                    tokenizedAxes_.Add(new AxisToken(axis, token));
                }
                else
                {
                    match.Token = token;
                }
            }

            /**
             * Returns post move length if movement is valid, otherwise 0
             */
            public virtual double AssignPosition(PostPosition pos, Vector3 rotAxis)
            {
                // oldPos is the live object, so ForcePositionOutput's offsets carry into the
                // delta.
                var oldPos = position_.Current;

                // Each axis goes through EvaluatePositionModal. Example: old X 1.000 and new X
                // 1.0004 keep 1.000, while new X 1.2346 becomes 1.235. RawPathPosition is taken as
                // given.
                var tentativePos = new PostPosition(
                    new Vector3(
                        EvaluatePositionModal(AxisMask.X, pos.XyzPosition.X, oldPos.XyzPosition.X, LinearPrecision),
                        EvaluatePositionModal(AxisMask.Y, pos.XyzPosition.Y, oldPos.XyzPosition.Y, LinearPrecision),
                        EvaluatePositionModal(AxisMask.Z, pos.XyzPosition.Z, oldPos.XyzPosition.Z, LinearPrecision)),
                    new Vector3(
                        EvaluatePositionModal(AxisMask.A, pos.AbcPosition.X, oldPos.AbcPosition.X, AngularPrecision),
                        EvaluatePositionModal(AxisMask.B, pos.AbcPosition.Y, oldPos.AbcPosition.Y, AngularPrecision),
                        EvaluatePositionModal(AxisMask.C, pos.AbcPosition.Z, oldPos.AbcPosition.Z, AngularPrecision)),
                    pos.RawPathPosition);

                // An axis that kept its old value has a delta of exactly 0. On the first move from
                // the double.MinValue start, every machine axis has a huge delta.
                var delta = tentativePos - oldPos;

                var retVal = 0.0;
                // The move is taken only if it goes past the tolerance: 0.015 in linear or 0.5
                // degree angular. Smaller moves leave the position and MoveDelta alone and return
                // 0.
                if(!FuzzyEqual(delta.XyzPosition.Magnitude, 0, LinearPrecision.Tolerance) ||
                    !FuzzyEqual(delta.AbcPosition.Magnitude, 0, AngularPrecision.Tolerance))
                {
                    // Current becomes the new object, while Previous still refers to the last
                    // written pose until Synchronize.
                    position_.Current = tentativePos;
                    MoveDelta = delta;

                    // The first move out of the MinValue start position returns 0, which stops a
                    // huge length from reaching the G93 feed.
                    if(position_.Previous.IsValid())
                    {
                        // Measured between raw tube points in inches, not between machine XYZ
                        // points. A rejected small move leaves the old raw point in place, so the
                        // next accepted length spans both steps. Example: raw points (0,0,0) and
                        // (3,4,0) give 5.
                        retVal = delta.RawPathPosition.Magnitude;
                    }
                }

                return retVal;
            }

            public double GetArcLength(double delta_ang, double radius)
            {
                // Degrees to radians times radius. Example: 90 degrees at radius 2 gives about
                // 3.1416.
                return 0.017453292519943295 * delta_ang * radius;
            }

            /// <summary>
            /// Builds one block in a fixed order: distance mode, work offset, feed mode, motion
            /// word, X Y Z A B C, then F. Modal words are marked written on every call. Position,
            /// tokens and MoveDelta are marked only when axis words go out, so an empty call leaves
            /// a staged move pending.
            /// </summary>
            public virtual string Synchronize()
            {
                var retVal = string.Empty;

                // A change of token alone, such as a new Z height expression, still writes an axis
                // word even when there is no geometric motion.
                var hasAxisMotion = HasMotion || tokenizedAxes_.FirstOrDefault(x => x.HasChanged) != null;

                // The enum member names are the G-words, so ToString gives G90 or G91. The same
                // holds for feed mode and motion type below.
                if(absMode_.HasChanged)
                {
                    retVal = AppendToLine(retVal, AbsMode.ToString());
                }

                if(workCoord_.HasChanged)
                {
                    retVal = AppendToLine(retVal, "G" + WorkCoord);
                }

                if(feedMode_.HasChanged)
                {
                    retVal = AppendToLine(retVal, FeedMode.ToString());
                }

                if(motionType_.HasChanged)
                {
                    retVal = AppendToLine(retVal, MotionType.ToString());
                }

                // The six words are appended in axis order. Each word is written only when its
                // axis moved by a print step or its token changed.
                if(hasAxisMotion)
                {
                    retVal = AppendPosition(retVal, AxisMask.X, Position.XyzPosition.X, MoveDelta.XyzPosition.X, LinearPrecision);
                    retVal = AppendPosition(retVal, AxisMask.Y, Position.XyzPosition.Y, MoveDelta.XyzPosition.Y, LinearPrecision);
                    retVal = AppendPosition(retVal, AxisMask.Z, Position.XyzPosition.Z, MoveDelta.XyzPosition.Z, LinearPrecision);
                    retVal = AppendPosition(retVal, AxisMask.A, Position.AbcPosition.X, MoveDelta.AbcPosition.X, AngularPrecision);
                    retVal = AppendPosition(retVal, AxisMask.B, Position.AbcPosition.Y, MoveDelta.AbcPosition.Y, AngularPrecision);
                    retVal = AppendPosition(retVal, AxisMask.C, Position.AbcPosition.Z, MoveDelta.AbcPosition.Z, AngularPrecision);

                    // From here on, Previous is the written pose that the next AssignPosition
                    // checks with IsValid.
                    position_.Synchronize();
                    foreach(var curToken in tokenizedAxes_)
                    {
                        curToken.Synchronize();
                    }
                    // With a zero delta, HasMotion is false, so a second Synchronize with no new
                    // AssignPosition writes no axis words.
                    MoveDelta = new PostPosition();
                }

                // Rapids carry no F word, and the feed state is not synchronized for them, so any
                // feed change waits for the next cutting move.
                if(MotionType != PostMotionType.G00 && hasAxisMotion)
                {
                    // G93 is inverse-time, so F has to be present on every block even when the
                    // value has not changed.
                    if(feed_.HasChanged || feedToken_.HasChanged || feedMode_.HasChanged ||
                        FeedMode == PostFeedMode.G93 ||
                        (slowPortion_.HasChanged && SlowPortion > 0))
                    {

                        // Example: Feed 0.5 with token #<_hal[cut-feed]> prints
                        // F[#<_hal[cut-feed]> * 0.500000].
                        if(FeedMode == PostFeedMode.G93)
                        {
                            // In G93, Feed is 1/pathLen times factors, and it is multiplied here
                            // by the feed token to get a move time.
                            retVal = AppendToLine(retVal, "F[" + FeedToken + " * " + Feed.ToString(FeedPrecision.FormatString) + "]");
                        }
                        else if(!string.IsNullOrEmpty(FeedToken))
                        {
                            // The feed is written as a ratio of the token's reference feed.
                            // TokenReferenceFeed of 0 would give an infinite ratio.
                            var feedRatio = Feed / TokenReferenceFeed;
                            // The slow portion takes precedence over the ratio, so while slowed a
                            // rule-scaled Feed does not affect the printed F.
                            if(SlowPortion > 0)
                            {
                                // SlowPortion is stored rounded to 3 decimals. Example: "SLOW50"
                                // gives 0.5, written as F[token * 0.5].
                                retVal = AppendToLine(retVal, "F[" + FeedToken + " * " + SlowPortion + "]");
                            }
                            else if(FuzzyEqual(feedRatio, 1, FeedPrecision.Tolerance))
                            {
                                // Example: Feed 60 against a reference of 60 gives ratio 1, so the
                                // block gets F#<_hal[cut-feed]>.
                                retVal = AppendToLine(retVal, "F" + FeedToken);
                            }
                            else
                            {
                                // Example: Feed 30 against a reference of 60 prints
                                // F[#<_hal[cut-feed]> * 0.500000].
                                retVal = AppendToLine(retVal, "F[" + FeedToken + " * " + (feedRatio).ToString(FeedPrecision.FormatString) + "]");
                            }
                        }
                        else
                        {
                            // Example: a drill Feed of 2.5 with no token prints F2.500000.
                            retVal = AppendToLine(retVal, "F" + Feed.ToString(FeedPrecision.FormatString));
                        }
                    }

                    // The feed state is marked written for every cutting block with axis motion,
                    // even when F was not printed, so the next block compares against this one.
                    feed_.Synchronize();
                    feedToken_.Synchronize();
                    tokenReferenceFeed_.Synchronize();
                    slowPortion_.Synchronize();
                }

                // These four are marked on every call, so a change that goes out in a block
                // without axis motion is not written again.
                absMode_.Synchronize();
                workCoord_.Synchronize();
                motionType_.Synchronize();
                feedMode_.Synchronize();

                return retVal;
            }

            /// <summary>
            /// Separates words with one space and adds no leading space to an empty line.
            /// </summary>
            private string AppendToLine(string line, string value)
            {
                return line + ((string.IsNullOrEmpty(line)) ? "" : " ") + value;
            }

            /// <summary>
            /// In G91 the delta is written and any token is ignored. In G90 a token turns the word
            /// into an expression of the token plus the position.
            /// </summary>
            private string AppendPosition(string line, AxisMask axis, double newPos, double deltaPos, PostPrecision precision)
            {
                var match = tokenizedAxes_.FirstOrDefault(x => x.Axis == axis);

                // The word is written when the axis moved by at least one output digit (Precision,
                // e.g. 0.001) or when its token changed, so a token change forces Z out even with
                // no motion.
                if(ValidAxes.HasFlag(axis) &&
                    (!FuzzyEqual(0, deltaPos, precision.Precision) ||
                    (match != null && match.HasChanged)))
                {
                    if(AbsMode == PostAbsMode.G91)
                    {
                        return AppendToLine(line, axis.ToString() + deltaPos.ToString(precision.FormatString));
                    }
                    else
                    {
                        // A token entry whose value is null prints a plain number, which is how
                        // OnDrill gets numeric Z values.
                        if(match != null && match.Token != null)
                        {
                            return AppendToLine(line, axis.ToString() + "[" + match.Token + " + " + newPos.ToString(precision.FormatString) + "]");
                        }
                        else
                        {
                            return AppendToLine(line, axis.ToString() + newPos.ToString(precision.FormatString));
                        }
                    }
                }

                // Axes the machine lacks, and axes with no change, leave the line as it was.
                return line;
            }

            /// <summary>
            /// Axes the machine lacks always evaluate to 0, so their delta is 0 and AppendPosition
            /// skips them as well. On the first move from double.MinValue the difference always
            /// exceeds the print step, so every machine axis is rounded and accepted.
            /// </summary>
            private double EvaluatePositionModal(AxisMask axis, double newPos, double oldPos, PostPrecision precision)
            {
                if(ValidAxes.HasFlag(axis))
                {
                    // Changes smaller than one output digit keep the old value, so rounding does
                    // not flicker between two equal printed values.
                    if(Math.Abs(newPos - oldPos) > precision.Precision)
                    {
                        return Math.Round(newPos, precision.Decimals);
                    }
                    else
                    {
                        return oldPos;
                    }
                }
                else
                {
                    return 0;
                }
            }
        }

        #endregion

        #region AxisMask

        /// <summary>
        /// Bit flags, so ValidAxes can hold any set of axes. ToString of a single flag gives the
        /// letter that AppendPosition prints.
        /// </summary>
        [Flags]
        public enum AxisMask
        {
            X = 1,
            Y = 2,
            Z = 4,
            A = 8,
            B = 16,
            C = 32
        }

        #endregion

        #region Post Types

        enum PostAbsMode
        {
            G90,
            G91
        }

        enum PostFeedMode
        {
            G94,
            G93
        }

        enum PostMotionType
        {
            /// <summary>
            /// The default MotionType of a new ModalState. It is not G00, so Synchronize treats it
            /// like a cutting move when deciding on F.
            /// </summary>
            Unassigned,
            G00,
            G01,
            G02,
            G03
        }

        #endregion

        /// <summary>
        /// Uses a strict &lt;, so a difference equal to tol is not equal. Example: FuzzyEqual(0,
        /// 0.015, 0.015) is false, so a move of exactly 0.015 counts as motion.
        /// </summary>
        private static bool FuzzyEqual(double d1, double d2, double tol)
        {
            return Math.Abs(d1 - d2) < tol;
        }
    
        /// <summary>
        /// Sets up the transform, axes, modal state and token set, writes the header and safe-start
        /// lines, and selects the plasma head, then marks the start modes as already written.
        /// </summary>
        public override void OnStart()
        {
            // Columns are rotation axis, tool axis and their cross product. This is a proper frame
            // only when the two machine axes are perpendicular.
            var machineRotTransform = new Matrix3();
            machineRotTransform.AssignColumn(0, machineRotationAxis_.GetNormalized());
            machineRotTransform.AssignColumn(1, machineToolAxis_.GetNormalized());
            machineRotTransform.AssignColumn(2, machineRotationAxis_.Cross(machineToolAxis_).GetNormalized());

            // The tube triad uses the post's X axis, its tool axis and their cross product. The
            // cross is normalized, so the two input axes must not be parallel.
            var tubeXAxis = Vector3.FromOcDir(post.XAxis).GetNormalized();
            var tubeZAxis = Vector3.FromOcDir(post.ToolAxis).GetNormalized();
            // Example with default machine axes, tube X (1,0,0) and tool axis (0,0,1): the tube
            // triad sends tube X to (1,0,0), and machine column 0 sends that to (0,1,0). Tube X
            // therefore lands on machine Y, the rotation axis, and the tube tool axis lands on
            // machine Z.
            var tubeTRIAD = new Matrix3();
            tubeTRIAD.AssignRow(0, tubeXAxis);
            tubeTRIAD.AssignRow(1, tubeZAxis);
            tubeTRIAD.AssignRow(2, tubeXAxis.Cross(tubeZAxis).GetNormalized());

            // The tube triad's rows map tube coordinates onto the basis (X, tool axis, cross), and
            // the machine triad's columns map that basis into machine axes. The product takes a
            // tube-relative vector into machine coordinates.
            machineTransformation_ = machineRotTransform * tubeTRIAD;

            if(debug_)
            {
                machineRotationAxis_.WriteVectorInComments("MachineAxis", post);
                machineToolAxis_.WriteVectorInComments("MachineUp", post);
                tubeXAxis.WriteVectorInComments("TubeAxis", post);
                tubeZAxis.WriteVectorInComments("TubeUp", post);
                tubeTRIAD.WriteMatrixInComments("Tube TRIAD Matrix", post);
                machineRotTransform.WriteMatrixInComments("Machine TRIAD Matrix", post);
                machineTransformation_.WriteMatrixInComments("Machine Transformation Matrix", post);
            }

            var validAxes = AxisMask.X | AxisMask.Y | AxisMask.Z;
            // Reference comparison on a class that does not override ==, so this is false unless
            // machineRotationAxis_ is the very object from UnitX. UnitX returns a new instance
            // each time, so the B axis is chosen here.
            if(machineRotationAxis_ == Vector3.UnitX)
            {
                validAxes |= AxisMask.A;
            }
            else
            {
                validAxes |= AxisMask.B;
            }
            
            // Linear output uses 3 decimals with a 0.015 tolerance, angular uses 1 decimal with
            // 0.5, and feed uses 6 decimals.
            modalState_ = new ModalState(validAxes, LINEAR_DECIMALS, LINEAR_TOLERANCE, ANGULAR_DECIMALS, ANGULAR_TOLERANCE, FEED_DECIMALS);
            modalState_.UseTokens = true; // USEHAL TURNS TOKENS ON AND OFF

            WriteHeader();

            // Without tokens, NOHAL_PREAMBLE declares #1 to #4 with fixed values, and those
            // parameter names then stand in as tokens. The attachment tokens reuse the cut feed,
            // cut height and rapid height parameters.
            if(!modalState_.UseTokens)
            {
                WriteLine(string.Format(NOHAL_PREAMBLE, ATT_FEED, 0.060, 0.150, 1));
                active_cut_feed_str_ = CUT_FEED_STR_NOHAL;
                active_cut_height_str_ = CUT_HEIGHT_STR_NOHAL;
                active_rapid_height_str_ = RAPID_HEIGHT_STR_NOHAL;
                active_pierce_height_str_ = PIERCE_HEIGHT_STR_NOHAL;

                active_att_feed_str_ = CUT_FEED_STR_NOHAL;
                active_att_plunge_feed_str_ = CUT_FEED_STR_NOHAL;
                active_att_opheight_str_ = CUT_HEIGHT_STR_NOHAL;
                active_att_rapid_height_str_ = RAPID_HEIGHT_STR_NOHAL;
            }
            else
            {
                // These strings read controller variables at run time, so heights and feeds can
                // change on the machine without reposting.
                active_cut_feed_str_ = HAL_CUT_FEED_STR;
                active_cut_height_str_ = HAL_CUT_HEIGHT_STR;
                active_rapid_height_str_ = HAL_RAPID_HEIGHT_STR;
                active_pierce_height_str_ = HAL_PIERCE_HEIGHT_TOKEN_STR;

                active_att_plunge_feed_str_ = HAL_ATT_PLUNGE_FEED_STR;
                active_att_rapid_height_str_ = HAL_ATT_RAPID_HEIGHT_STR;
                active_att_feed_str_ = HAL_ATT_FEED_STR;
                active_att_opheight_str_ = HAL_ATT_OP_HEIGHT_STR;
            }
            WriteEOL();
            // Writes work offset, absolute mode and G94 literally. The Synchronize below only
            // records them as written.
            WriteLine("G54 G90 G40 G20 G17 G94");
            BrakeOff();
            // G53 is a move in machine coordinates, so Z goes to machine zero before any head or W
            // axis is positioned.
            WriteLine("G53 G00 Z0.0");

            // #<wcut> is read once here, and the cut and rapid height tokens switch to versions
            // that subtract it.
            if(post.EnableWAxis)
            {
                WriteLine("#<wcut>=[ #<_hal[w-plasma-cut-pos]> ]");
                active_cut_height_str_ = HAL_CUT_HEIGHT_STR_W;
                active_rapid_height_str_ = HAL_RAPID_HEIGHT_STR_W;
            }

            // attNumber_ starts at -1, so this writes M106 P0. It also forces feed mode and motion
            // type, and AttachmentOn writes nothing for plasma.
            AttachmentChange(MachineToolType.Plasma);
            modalState_.WorkCoord = WORK_COORD;
            modalState_.AbsMode = PostAbsMode.G90;
            // G94 is PostFeedMode's first member and therefore the default Previous. It counts as
            // changed only because AttachmentChange forced it.
            modalState_.FeedMode = PostFeedMode.G94;
            modalState_.FeedToken = active_cut_feed_str_;
            modalState_.Synchronize();


            // The blending tolerances are in inches and printed with 3 decimals.
            var p = 0.005;
            var q = 0.005;

            // With the values above, this writes G64 P0.005 Q0.005.
            WritePathBlendingParams(p, q);
        }

        /// <summary>
        /// Turns off both coolants and releases the brake, each only if on, then returns to G94
        /// G90, raises Z to machine zero and ends the program.
        /// </summary>
        public override void OnFinish()
        {
            Coolant1Off();
            Coolant2Off();
            BrakeOff();
            
            WriteLine("G94 G90");
            WriteLine("G53 G00 Z0.0");
            WriteLine("M2 (Program end)");
        }

        /// <summary>
        /// Upper-cased once and matched against the upper-cased operation name, so the match
        /// ignores case.
        /// </summary>
        private static string SLOW_KEY = "SLOW".ToUpperInvariant();

        /// <summary>
        /// Writes operation comments, resets and then works out the slow portion, sets the token
        /// reference feed for the tool, switches the attachment and starts coolant 1.
        /// </summary>
        public override void OnStartOperation()
        {
            var currOp = post.CurrentOperation;
            var currToolType = post.CurrentTool.ToolType;
            WriteLine("");

            WriteComment("Tool name: {0}", currToolType);
            WriteComment("Operation name: {0}", currOp.Name);
            if(!string.IsNullOrEmpty(currOp.Comment))
            {
                WriteComment(currOp.Comment.Replace('(', ' ').Replace(')', ' '));
            }

            // MinValue means "no slow portion": it is never > 0, so it adds no F multiplier and
            // does not force THC off.
            modalState_.SlowPortion = Double.MinValue;
            // Only plasma operations set a slow portion. Other tools keep the MinValue set just
            // above.
            if(post.CurrentTool.ToolType == MachineToolType.Plasma)
            {
                // Consumables go out once per program, taken from the first plasma operation.
                if(!consumablesWritten_)
                {
                    WriteConsumables(post.CurrentOperation.Tool);
                    
                    this.consumablesWritten_ = true;
                }

                var opUpper = post.CurrentOperation.Name.ToUpperInvariant();
                if(opUpper.Contains(SLOW_KEY))
                {
                    // Try and use the value in name
                    var indexOf = opUpper.IndexOf(SLOW_KEY);
                    // A match at index 0 is ignored, so the name must have text before SLOW. The
                    // rest of the name after SLOW must parse as a whole number, or the portion
                    // falls back to MinValue.
                    if(indexOf > 0)
                    {
                        // Example: name "CUT SLOW25" leaves "25", which becomes 0.25. "CUT SLOW"
                        // leaves an empty remainder, which fails to convert, and "SLOW25" starts
                        // at index 0 and is skipped. A value of 0 or below keeps MinValue.
                        var remainder = opUpper.Substring(indexOf + (SLOW_KEY.Length));

                        try
                        {
                            var val = Convert.ToDouble(remainder);
                            if(val > 0)
                            {
                                // The percent value from the name becomes a fraction.
                                modalState_.SlowPortion = val * 0.01;
                            }
                        }
                        catch(Exception)
                        {
                            modalState_.SlowPortion = Double.MinValue;
                        }
                    }
                }
                else if(!Math.Abs(1 - post.CurrentOperation.FeedrateModifier).IsZero())
                {
                    // Reached when the name has no SLOW. A modifier other than 1 is used directly,
                    // so 0.8 gives 0.8, while 0 or a negative modifier leaves the portion off.
                    modalState_.SlowPortion = post.CurrentOperation.FeedrateModifier;
                }
                else
                {
                    modalState_.SlowPortion = Double.MinValue;
                }

                // The plasma cut feed is the reference that later feeds are divided by to build
                // the token ratio.
                modalState_.TokenReferenceFeed = post.CurrentTool.PlasmaData.CutSetting.CutFeed;
            }
            else
            {
                // Scriber, marker and drill feeds are compared against the fixed attachment feed
                // of 100.
                modalState_.TokenReferenceFeed = ATT_FEED;
            }

            // Writes M106 only when the head differs from the last one, and then runs
            // AttachmentOn, which writes only for a head that is off.
            AttachmentChange(currToolType);

            if(currOp.EnableCoolant1)
            {
                var dwell = currOp.CoolantDwellSeconds;

                // Drills skip the coolant dwell because OnDrill applies its own dwell for coolant
                // 2.
                if(currOp.Tool.ToolType == MachineToolType.DrillHead1 || currOp.Tool.ToolType == MachineToolType.DrillHead2)
                {
                    dwell = 0;
                }

                // Writes M08 and the dwell only if pump 1 is off. A pump left on from an earlier
                // operation gets no new dwell.
                Coolant1On(dwell);
            }
        }

        /// <summary>
        /// Returns without writing when the tool has no plasma data. Thickness is printed with 4
        /// decimals and quality with none.
        /// </summary>
        private void WriteConsumables(MachineTool currentTool)
        {
            var data = currentTool.PlasmaData;
            if(data == null)
            {
                return;
            }

            /* eg
                MATERIAL: MS
                THICKNESS: 6.40 MM
                CONSUMABLES:  300A_HS_60_MINWRIT-EXCNOZZELHSSD
                QUALITY: 3   
             */
            WriteHeaderValue("Material", data.Material.Abbreviation.ToUpperInvariant());
            WriteHeaderValue("Thickness", data.CutSetting.MaterialThickness, 4);
            WriteHeaderValue("Consumables", data.ConsumableGroup.Name.ToUpperInvariant());
            WriteHeaderValue("Quality", (double)data.Quality.Quality, 0);
        }
        
        /// <summary>
        /// Turns off the torch and the current head, raises the cover of a current drill head and
        /// releases the brake. Each helper writes only when its flag shows the device on.
        /// </summary>
        public override void OnEndOperation()
        {
            this.TorchOff();

            AttachmentOff();
            if(post.CurrentTool != null)
            {
                if(post.CurrentTool.ToolType == MachineToolType.DrillHead1 || post.CurrentTool.ToolType == MachineToolType.DrillHead2)
                {
                    DrillCoverOff(post.CurrentTool.ToolType);
                }
            }

            BrakeOff();
        }

        /// <summary>
        /// One drill cycle: rapid over the hole through OnRapid, lower the cover, rapid to the R
        /// plane, start coolant 2, feed to depth, retract through the clamped incremental move,
        /// then purge. Each Z target is an offset from the Z that OnRapid left in currPosition_.
        /// </summary>
        public override void OnDrill()
        {
            var currOp = post.CurrentOperation;

            OnRapid();
            DrillCoverOn(post.CurrentTool.ToolType);

            // OnRapid has already positioned XY and rotation, so only Z moves here.
            modalState_.FeedMode = PostFeedMode.G94;
            modalState_.MotionType = PostMotionType.G00;

            // Z becomes a plain number for the drill moves. A null token makes AppendPosition
            // write a bare value.
            modalState_.AssignAxisToken(AxisMask.Z, null);
            // A copy, so changing its Z leaves currPosition_ at the hole position for the retract.
            var tempPos = new PostPosition(currPosition_);

            // The R plane and depth are offsets from the current Z, converted from millimetres
            // with ToInch.
            tempPos.XyzPosition.Z = currPosition_.XyzPosition.Z + ToInch(currOp.DrillRPlane);
            // Example: DrillRPlane 25.4 mm above a current Z of 2.000 gives 3.000.
            modalState_.AssignPosition(tempPos, machineRotationAxis_);
            PostWriteLine(modalState_.Synchronize());

            if(currOp.EnableCoolant2)
            {
                Coolant2On(post.CurrentOperation.CoolantDwellSeconds);
            }
            
            modalState_.FeedMode = PostFeedMode.G94;
            modalState_.MotionType = PostMotionType.G01;

            // The depth is measured from the current Z, not from the R plane. Example: DrillDepth
            // 12.7 mm from Z 2.000 gives 1.500.
            tempPos.XyzPosition.Z = currPosition_.XyzPosition.Z - ToInch(currOp.DrillDepth);

            modalState_.FeedToken = null;
            modalState_.Feed = ToInch(currOp.DrillFeedrate);
            // The drill feed has no token, so F is forced out even if the number matches an
            // earlier one.
            modalState_.ForceFeedOutput();
            modalState_.AssignPosition(tempPos, machineRotationAxis_);
            PostWriteLine(modalState_.Synchronize());


            modalState_.FeedMode = PostFeedMode.G94;
            modalState_.MotionType = PostMotionType.G00;

            // Puts the modal position back at the OnRapid pose, so the modal Z matches the height
            // the retract below aims for.
            modalState_.AssignPosition(currPosition_, machineRotationAxis_);
            modalState_.AssignAxisToken(AxisMask.Z, active_rapid_height_str_);
            // The output is thrown away on purpose. The retract is written below as a clamped
            // incremental move, and this call only brings the modal state up to date.
            modalState_.Synchronize();

            // The cover stays down when the next point has the same normal or the tube is round.
            // Otherwise the head rises to the save height and the cover is raised before rotating.
            if((post.NextPoint != null && post.NextPoint.Normal.IsEqual(post.CurrentPoint.Normal, 0.000001)) ||
                ((post.Tube != null && post.Tube.ProfileInfo.ProfileType == ProfileType.Round) || post.Tube == null))
            {
                // Example: modal Z 2.000 writes #<rh>=[#<_hal[rapid-height]> + 2.000 - #<_z>] and
                // the clamped G91 move.
                WriteClampedIncrementalZMove(modalState_.Position.XyzPosition.Z, active_rapid_height_str_);
            }
            else
            {
                WriteClampedIncrementalZMove(ToInch(post.SaveHeight), active_rapid_height_str_);
                DrillCoverOff(post.CurrentTool.ToolType);
            }

            // Only DrillHead1 and DrillHead2 get a purge line. Any other tool type writes nothing
            // here.
            if(post.CurrentTool.ToolType == MachineToolType.DrillHead1)
            {
                PostWriteLine("M110 P1 (Purge Drill 1)");
            }
            else if(post.CurrentTool.ToolType == MachineToolType.DrillHead2)
            {
                PostWriteLine("M110 P2 (Purge Drill 2)");
            }
        }

        /// <summary>
        /// Moves to the start of a path. It updates currPosition_, opens the stabilizer and
        /// releases the brake, rapids X, Y and rotation at the old Z, closes the stabilizer, and
        /// then lowers the head by tool type.
        /// </summary>
        public override void OnRapid()
        {
            var currTool = post.CurrentTool;
                    
            modalState_.MotionType = PostMotionType.G00;
            modalState_.FeedMode = PostFeedMode.G94;

            // Runs before any output, so both the rapid and the tool-specific steps below use this
            // point's machine pose.
            UpdatePositions(post.CurrentPoint);
            
            PneumaticStabilizerOpen(post.CurrentOperation);
            BrakeOff();

            // 1st move - attachment height
            var tempTVLMove = new PostPosition(currPosition_);
            // The first move keeps the current Z and changes only X, Y and rotation, so the tool
            // does not drop before it is repositioned.
            tempTVLMove.XyzPosition.Z = modalState_.Position.XyzPosition.Z;
            modalState_.AssignPosition(tempTVLMove, machineRotationAxis_);
            // On the first rapid of the program, Z is still the double.MinValue start. It matches
            // itself and stays out of the block, so only X, Y and the rotary word are written.
            PostWriteLine(modalState_.Synchronize());

            PneumaticStabilizerClose(post.CurrentOperation);
            // Plasma pierces, scriber and marker plunge, and drills engage the brake here, leaving
            // Z to OnDrill.
            if(post.CurrentTool.ToolType == MachineToolType.Plasma)
            {
                WritePierceLogic(currPosition_);
            }
            else if(post.CurrentTool.ToolType == MachineToolType.Scriber || post.CurrentTool.ToolType == MachineToolType.Marker)
            {
                WriteAttachementPlungeLogic(post.CurrentTool.ToolType, currPosition_);
            }
            else if(post.CurrentTool.ToolType == MachineToolType.DrillHead1 || post.CurrentTool.ToolType == MachineToolType.DrillHead2)
            {
                BrakeOn();
            }
            else
            {
                // This is reached only for tool types that are not plasma, marker or drill, so the
                // plasma branch of the inner choice is never used here.
                var zInject = (modalState_.UseTokens) ? 0 : ( (currTool.ToolType == MachineToolType.Plasma) ?
                                                                currTool.PlasmaData.CutSetting.CutHeight : -0.1);

                var tempPos = new PostPosition(modalState_.Position); // this has clamped x,y
                tempPos.XyzPosition.Z += zInject;
                modalState_.AssignPosition(tempPos, machineRotationAxis_);
                PostWriteLine(modalState_.Synchronize());
            }
        }

        /// <summary>
        /// One cutting step. It gets the rule feed factor, moves currPosition_ to the point, stages
        /// the move, sets torch and THC, chooses G94 or G93 and the feed, writes the block, and
        /// retracts through WriteEnd after the last point.
        /// </summary>
        public override void OnMove()
        {
            var feedRateFactor = GetFeedRateFactor();

            modalState_.MotionType = PostMotionType.G01;
            UpdatePositions(post.CurrentPoint);
            
            modalState_.MotionType = PostMotionType.G01;
            // Returns 0 when the move is below tolerance or is the first move from the start pose.
            // Both cases matter for the G93 feed below.
            var pathLen = modalState_.AssignPosition(currPosition_, machineRotationAxis_);

            bool forceThcOff = false;
            // THC is turned off while the feed is scaled, while slowed, or while the rotary axis
            // turns on a profile that is not round, where the surface distance changes with the
            // angle.
            if(Math.Abs(1 - feedRateFactor) > modalState_.FeedPrecision.Precision || modalState_.SlowPortion > 0 ||
                (modalState_.AbcWillOutputOnSync && !AllowsThcWhileRotating(post.Tube)))
            {
                forceThcOff = true;
            }

            // Called after AssignPosition, so the rotary test in forceThcOff sees this move's
            // delta. THC and torch lines are written before the motion block.
            HandleTHCLogic(post.CurrentTool.ToolType, post.CurrentPoint.MotionType, forceThcOff);

            // Non-plasma heads use the attachment feed token. Plasma uses the cut feed token
            // chosen in OnStart.
            if(post.CurrentTool.ToolType != MachineToolType.Plasma)
            {
                modalState_.FeedToken = active_att_feed_str_;
            }
            else
            {
                modalState_.FeedToken = active_cut_feed_str_;
            }

            // When the move was rejected, feed mode and Feed keep their old values.
            if(modalState_.HasMotion)
            {
                // A pure linear move uses G94 in units per minute. Once the rotary axis moves, G93
                // is used so that the linear and angular parts finish together.
                if(!modalState_.AbcWillOutputOnSync)
                {
                    modalState_.FeedMode = PostFeedMode.G94;
                    if(post.CurrentTool.ToolType == MachineToolType.Plasma)
                    {
                        // Example: cut feed 60 with factor 0.5 gives Feed 30. Against a reference
                        // of 60 that prints F[#<_hal[cut-feed]> * 0.500000].
                        modalState_.Feed = (post.CurrentTool.PlasmaData.CutSetting.CutFeed) * feedRateFactor;
                    }
                    else
                    {
                        modalState_.Feed = ((double)ATT_FEED) * feedRateFactor;
                    }
                }
                else
                {
                    // Feed rate gets distributed between xyz and abc moves
                    var absFeed = 1.0;
                    // In G93 the slow portion is folded into Feed here. In G94 it is applied by
                    // Synchronize instead.
                    var slowRatio = (modalState_.SlowPortion > 0) ? modalState_.SlowPortion : 1.0;
                    
                    // Example: pathLen 2 inches, factor 1 and no slow portion give Feed 0.5,
                    // written as F[#<_hal[cut-feed]> * 0.500000].
                    modalState_.FeedMode = PostFeedMode.G93;
                    // An inverse-time feed of 1/pathLen, scaled later by the feed token. pathLen
                    // is the raw tube-path length, and 0 on the first move would divide by zero.
                    modalState_.Feed = (absFeed / pathLen) * feedRateFactor * slowRatio;
                }
            }

            PostWriteLine(modalState_.Synchronize());

            // The retract follows the last point of the operation.
            if(post.NextPoint == null)
            {
                WriteEnd(post.CurrentPoint);
            }
        }
        
        /// <summary>
        /// Returns 1 when neither rule applies. Example: a point rule of 0.8 and a path rule of 0.6
        /// give 0.6.
        /// </summary>
        private double GetFeedRateFactor()
        {
            double factor = 1;

            // get the setting for the current point
            var pointRule = GetPointRule();
            if(pointRule != null)
            {
                factor = pointRule.FeedRateFactor;
            }
            
            if(currentPathRule != null)
            {
                // The slower of the point rule and the path rule wins.
                factor = Math.Min(currentPathRule.FeedRateFactor, factor);
            }

            return factor;
        }

        /// <summary>
        /// Asks the operation's rule set for the slowest rule at the current point. The result may
        /// be null.
        /// </summary>
        private CamRule GetPointRule()
        {
            return post.CurrentOperation.RuleSet.GetMinimalFeedForPoint(post.CurrentPoint);
        }
        
        /// <summary>
        /// Set by OnStartPath, and null when no rule matches. It stays in force until the next
        /// OnStartPath.
        /// </summary>
        private CamRule currentPathRule;
        public override void OnStartPath(SOLSAREL.Models.CamPath path)
        {
            var rules = post.CurrentOperation.RuleSet;
            currentPathRule = rules.GetMinimalFeedForPath(path);
            if(currentPathRule != null)
            {
                WriteComment(currentPathRule.ToString());
            }
        }

        /// <summary>
        /// Does nothing, so currentPathRule keeps its value after the path ends.
        /// </summary>
        public override void OnFinishPath(SOLSAREL.Models.CamPath path)
        {
        }

        /// <summary>
        /// Both values are formatted with LINEAR_DECIMALS, so 0.005 prints with three decimals.
        /// </summary>
        private void WritePathBlendingParams(double p, double q)
        {
            WriteLine("G64 P{0} Q{1}", FormatDbl(p, LINEAR_DECIMALS), FormatDbl(q, LINEAR_DECIMALS));
        }

        /// <summary>
        /// Writes post name, version, the current date and units, then tube data when a tube is
        /// present.
        /// </summary>
        private void WriteHeader()
        {
            WriteHeaderValue("Post", "Melnotro Example Tubeworks");
            WriteHeaderValue("Post Version", VERSION_STR);
            WriteHeaderValue("Date", DateTime.Now.ToShortDateString());
            WriteHeaderValue("Units", "inch");

            if(Tube != null)
            {
                WriteTubeInfo();
            }
        }

        /// <summary>
        /// Any profile other than round is written as Rectangle with SizeX and SizeY. Lengths pass
        /// through ToInch and print with 4 decimals.
        /// </summary>
        private void WriteTubeInfo()
        {
            if(ProfileInfo.ProfileType == ProfileType.Round)
            {
                WriteHeaderValue("Profile", "Round");
                WriteHeaderValue("Diameter", ToInch(ProfileInfo.Diameter), 4);
            }
            else
            {
                WriteHeaderValue("Profile", "Rectangle");
                WriteHeaderValue("SizeX", ToInch(ProfileInfo.SizeX), 4);
                WriteHeaderValue("SizeY", ToInch(ProfileInfo.SizeY), 4);
            }
            WriteHeaderValue("Thickness", ToInch(ProfileInfo.Thickness), 4);
            WriteHeaderValue("TubeLength", ToInch(Tube.Length), 4);
        }

        /// <summary>
        /// Retracts after the last point: torch off, the Z token set to the head's rapid height,
        /// the modal state moved to the save height, and the clamped move written.
        /// </summary>
        private void WriteEnd(PathPoint currentPoint)
        {
            this.TorchOff();

            // Makes the modal state record a rapid, so the next cutting block writes G01 again.
            modalState_.FeedMode = PostFeedMode.G94;
            modalState_.MotionType = PostMotionType.G00;

            if(post.CurrentTool.ToolType == MachineToolType.Scriber || post.CurrentTool.ToolType == MachineToolType.Marker)
            {
                modalState_.AssignAxisToken(AxisMask.Z, active_att_rapid_height_str_);
            }
            else
            {
                modalState_.AssignAxisToken(AxisMask.Z, active_rapid_height_str_);
            }
            // Copies the modal pose, so only Z changes and X, Y and rotation stay where the cut
            // ended.
            var tempPos = new PostPosition(modalState_.Position);
            // The save height comes through the clamped move below. This assignment only updates
            // the modal state.
            tempPos.XyzPosition.Z = ToInch(post.SaveHeight);
            modalState_.AssignPosition(tempPos, machineRotationAxis_);
            modalState_.Synchronize();

            // Example: a save height of 50.8 mm passes through ToInch as 2.000 and is added to the
            // rapid height token.
            WriteClampedIncrementalZMove(ToInch(post.SaveHeight), active_rapid_height_str_);
        }

        /// <summary>
        /// Example: zpos 2.5 with token #&lt;_hal[rapid-height]&gt; writes
        /// #&lt;rh&gt;=[#&lt;_hal[rapid-height]&gt; + 2.500 - #&lt;_z&gt;], the distance from the
        /// current Z to the target, and then moves by the clamped #&lt;_value&gt;.
        /// </summary>
        private void WriteClampedIncrementalZMove(double zpos, string referencetoken)
        {
            // Sets Z from a controller-side expression, and the subroutine clamps the increment in
            // G91. G90 comes right back because modal state assumes absolute mode.
            PostWriteLine(string.Format("#<rh>=[{0} + {1} - #<_z>]", referencetoken, zpos.ToString("F3")));
            PostWriteLine("o<lin_inc_clamp> call[3] [#<rh>]");
            PostWriteLine("G94 G91 G00 Z#<_value>");
            PostWriteLine("G90");
        }

        /// <summary>
        /// Same four lines, with the target Z given entirely by the token and no numeric offset.
        /// </summary>
        private void WriteClampedIncrementalZMove(string token)
        {
            PostWriteLine(string.Format("#<rh>=[{0} - #<_z>]", token));
            PostWriteLine("o<lin_inc_clamp> call[3] [#<rh>]");
            PostWriteLine("G94 G91 G00 Z#<_value>");
            PostWriteLine("G90");
        }

        /// <summary>
        /// Numbers pierces in comments from 1 across the whole program and is never reset.
        /// </summary>
        private int pierceCounter_ = 1;
        /// <summary>
        /// Pierce sequence: position at rapid height, drop to pierce height, record the surface
        /// offset in #&lt;pdz&gt;, fire and wait when tokens are on, then feed down to the cut
        /// height.
        /// </summary>
        private void WritePierceLogic(PostPosition pos)
        {
            post.WriteEOL();
            WriteComment("Pierce {0}", pierceCounter_++);

            modalState_.FeedMode = PostFeedMode.G94;
            modalState_.MotionType = PostMotionType.G00;

            // After the OnRapid block only Z differs here. Its move is written by the clamped
            // call, so the Synchronize output is dropped and only marks Z as written.
            modalState_.AssignPosition(pos, machineRotationAxis_);
            modalState_.AssignAxisToken(AxisMask.Z, active_rapid_height_str_);
            WriteClampedIncrementalZMove(modalState_.Position.XyzPosition.Z, active_rapid_height_str_);
            modalState_.Synchronize();

            // Zs are built as expressions evaluated on the controller, which makes the output
            // depend on these HAL token names.
            var delayZ = "G15 Q1 Z[ " + active_pierce_height_str_ + " ]";
            PostWriteLine(delayZ);

            // Distance of the point from the plane Z=0, which is |Z|. It goes into pdz so the cut
            // height expressions below follow the surface height.
            var magDist = Vector3.PointToPlaneDistance(modalState_.Position.XyzPosition, Vector3.UnitZ, new Vector3());

            // Example: with Z 1.250 and no W axis this writes #<pdz>= [ #<_z> -
            // #<_hal[pierce-height]> - 1.250 ].
            PostWriteLine("#<pdz>= [ #<_z>" + (post.EnableWAxis ? " + #<wcut>" : string.Empty) + " - " + active_pierce_height_str_ + " - " + magDist.ToString("F3") + " ]");
            if(modalState_.UseTokens)
            {
                // Without tokens, no voltage, torch-on or delay is written here. The torch then
                // comes on from HandleTHCLogic in OnMove.
                PostWriteLine("M104 P#<_hal[cut-voltage]>");
                TorchOn();
                PostWriteLine("o<poll_arc> call");
                PostWriteLine("G04 P#<_hal[pierce-delay]>");
            }

            modalState_.FeedMode = PostFeedMode.G94;
            modalState_.MotionType = PostMotionType.G01;
            // The Z token changes to the cut height expression, so the next block writes Z even
            // with no XY motion.
            modalState_.AssignAxisToken(AxisMask.Z, active_cut_height_str_);
            modalState_.ForceFeedOutput();
            modalState_.FeedToken = active_cut_feed_str_;
            modalState_.Feed = post.CurrentTool.PlasmaData.CutSetting.CutFeed;
            // Writes G01, the Z expression at the cut height and F. This is the first cutting
            // block of the path.
            PostWriteLine(modalState_.Synchronize());
        }

        /// <summary>
        /// Plunge for scriber and marker: rapid Z to the attachment rapid height, then feed to the
        /// attachment operating height using the plunge feed token.
        /// </summary>
        private void WriteAttachementPlungeLogic(MachineToolType tool, PostPosition pos)
        {
            modalState_.FeedMode = PostFeedMode.G94;
            modalState_.MotionType = PostMotionType.G00;

            modalState_.AssignPosition(pos, machineRotationAxis_);
            modalState_.AssignAxisToken(AxisMask.Z, active_att_rapid_height_str_);
            WriteClampedIncrementalZMove(modalState_.Position.XyzPosition.Z, active_att_rapid_height_str_);
            modalState_.Synchronize();

            modalState_.FeedMode = PostFeedMode.G94;
            modalState_.MotionType = PostMotionType.G01;
            modalState_.AssignAxisToken(AxisMask.Z, active_att_opheight_str_);
            modalState_.FeedToken = active_att_plunge_feed_str_;
            modalState_.Feed = ATT_FEED;
            // Feed is ATT_FEED and the reference set in OnStartOperation is ATT_FEED as well, so
            // the ratio is 1 and F prints as the plunge token alone.
            PostWriteLine(modalState_.Synchronize());
        }

        /// <summary>
        /// -1 matches no head, so the first AttachmentChange always switches.
        /// </summary>
        private int attNumber_ = -1;

        /// <summary>
        /// Maps the tool to an attachment number and switches only on a change. Example: two
        /// DrillHead1 operations in a row give one M106 P8.
        /// </summary>
        private void AttachmentChange(MachineToolType toolName)
        {
            // Plasma and any tool not listed keep 0.
            var newAtt = 0;
            
            switch(toolName)
            {
                case MachineToolType.Scriber:
                    newAtt = 5;
                    break;
                case MachineToolType.Marker:
                    newAtt = 6;
                    break;
                case MachineToolType.DrillHead1:
                    newAtt = 8;
                    break;
                case MachineToolType.DrillHead2:
                    newAtt = 9;
                    break;
            }

            // attNumber_ starts at -1, so the first call always writes M106. Plasma and unknown
            // tools map to attachment 0.
            if(newAtt != attNumber_)
            {
                // ForcePositionOutput is called with false, so Z keeps its modal value because the
                // head's Z comes from tokens.
                attNumber_ = newAtt;
                WriteLine("M106 P{0} L1 (Switch to {1})", attNumber_, toolName);
                // After an attachment switch the machine position is unknown to the modal state,
                // so XY, rotation, feed mode and motion type are all printed again.
                modalState_.ForcePositionOutput(false);
                modalState_.ForceFeedModeOutput();
                modalState_.ForceMotionTypeOutput();

                // The W axis goes to #<wcut> for plasma and to 0 for every other head.
                if(post.EnableWAxis)
                {
                    if(toolName == MachineToolType.Plasma)
                    {
                        WriteLine("G53 G90 G00 W#<wcut>");
                    }
                    else
                    {
                        WriteLine("G53 G90 G00 W0.0");
                    }
                }
            }
            // Runs even when no switch happened, relying on the per-head flags.
            AttachmentOn();
        }

        /// <summary>
        /// Scriber and marker use M150 with the current attachment number, and drill heads write
        /// their own pair of codes. Plasma writes nothing.
        /// </summary>
        private void AttachmentOn()
        {
            if(post.CurrentTool == null)
            {
                return;
            }

            var toolName = post.CurrentTool.ToolType;
            // Each head has its own on flag, so repeated calls do not write the M-code again.
            if(toolName == MachineToolType.Scriber && !scriberStatus_)
            {
                WriteLine("M150 P{0} Q1({1} On)", attNumber_, toolName);
                scriberStatus_ = true;
            }
            else if(toolName == MachineToolType.Marker && !markerStatus_)
            {
                markerStatus_ = true;
                WriteLine("M150 P{0} Q1({1} On)", attNumber_, toolName);
            }
            else if(toolName == MachineToolType.DrillHead1 && !drillHead1Status_)
            {
                drillHead1Status_ = true;
                WriteLine(@"M133 P1 Q1.0 (Drill 1 On)");
                WriteLine(@"M111 P1 (Lower Drill Head 1)");
            }
            else if(toolName == MachineToolType.DrillHead2 && !drillHead2Status_)
            {
                drillHead2Status_ = true;
                WriteLine(@"M133 P2 Q1.0 (Drill 2 On)");
                WriteLine(@"M111 P2 (Lower Drill Head 2)");
            }
        }

        /// <summary>
        /// Mirror of AttachmentOn. Each branch clears its flag, so the next AttachmentOn for that
        /// head writes again.
        /// </summary>
        private void AttachmentOff()
        {
            var toolName = post.CurrentTool.ToolType;
            if(toolName == MachineToolType.Scriber && scriberStatus_)
            {
                WriteLine("M151 P{0} Q1({1} Off)", attNumber_, toolName);
                scriberStatus_ = false;
            }
            else if(toolName == MachineToolType.Marker && markerStatus_)
            {
                markerStatus_ = false;
                WriteLine("M151 P{0} Q1({1} Off)", attNumber_, toolName);
            }
            else if(toolName == MachineToolType.DrillHead1 && drillHead1Status_)
            {
                drillHead1Status_ = false;
                WriteLine(@"M135 P1 (Drill 1 Off)");
                WriteLine(@"M112 P1 (Raise Drill Head 1)");
                // Drill heads turn off coolant 2, which OnDrill started.
                Coolant2Off();
            }
            else if(toolName == MachineToolType.DrillHead2 && drillHead2Status_)
            {
                drillHead2Status_ = false;
                WriteLine(@"M135 P2 (Drill 2 Off)");
                WriteLine(@"M112 P2 (Raise Drill Head 2)");
                Coolant2Off();
            }
        }

        /// <summary>
        /// Turns one path point into a machine pose in currPosition_. It scales to inches,
        /// transforms into machine axes, finds the rotary angle that turns the surface normal onto
        /// the tool axis, unwraps that angle against the last one, and rotates the point by it.
        /// </summary>
        private void UpdatePositions(PathPoint currentPointRaw)
        {
            // This keeps a reference, not a copy. AbcPosition and XyzPosition are replaced with
            // new vectors below, so prevPosition_ keeps its old values only for those fields.
            prevPosition_ = currPosition_;
            
            // Path points are in millimetres and the output header says inch, so every point is
            // divided by 25.4. Example: 254 mm becomes 10.000 in.
            var pathPoint_pipeRelative = machineTransformation_ * Vector3.FromOcPoint(currentPointRaw.Point).Scale(1 / 25.4);
            var normal_pipeRelative = machineTransformation_ * Vector3.FromOcDir(currentPointRaw.Normal).GetNormalized();

            // Angle between the transformed surface normal and the tool axis. Acos returns 0 to
            // pi, so the sign has to be set separately below.
            var angToPerp = Math.Acos(normal_pipeRelative.Dot(machineToolAxis_) / (normal_pipeRelative.Magnitude * machineToolAxis_.Magnitude));
            // Acos never returns more than pi, so this compare toward 2*pi has no effect on the
            // result.
            if(OCUtils.EqualValue(angToPerp, 2 * Math.PI))
            {
                angToPerp = 0;
            }

            // geo attempt, can only stay on same hemicircle
            if(machineToolAxis_.Cross(normal_pipeRelative).Dot(machineRotationAxis_) < 0)
            {
                // Example with default axes: machine normal (1,0,0) gives Z x X = (0,1,0), which
                // dots with Y to 1, so the angle stays +90 degrees. Normal (-1,0,0) gives -1, and
                // the angle becomes -90.
                angToPerp = -angToPerp;
            }

            var currRotAngle = 0.0;
            // The same reference comparison as in OnStart, so the angle is read from and written
            // to the B slot, AbcPosition.Y.
            if(machineRotationAxis_ == Vector3.UnitX)
            {
                // The angle last output, read back from the previous pose in degrees and turned
                // into radians. For the first point the pose is all zeros, so the angle unwraps
                // against 0.
                currRotAngle = prevPosition_.AbcPosition.X * Math.PI / 180.0;
            }
            else
            {
                currRotAngle = prevPosition_.AbcPosition.Y * Math.PI / 180.0;
            }

            // prevRotAngle holds this point's target angle and currRotAngle the angle last output.
            var prevRotAngle = angToPerp;
            // RotateOpposite flips the sign of the target angle before unwrapping.
            if(post.RotateOpposite)
            {
                prevRotAngle = -angToPerp;
            }
            else
            {
                prevRotAngle = angToPerp;
            }

            // The previous rotary angle comes from prevPosition_, so the new angle unwraps
            // relative to the last output and can run past 360 degrees instead of jumping back.
            if(!OCUtils.EqualValue(prevRotAngle, currRotAngle))
            {
                // Wraps the difference into the range -pi to pi so the rotary axis takes the short
                // way round. Example: previous 170 degrees, target -170 degrees gives a delta of
                // +20 degrees, so the output is 190 and not -170.
                var delta = GCodePostProcessorBase.ModuloManual(prevRotAngle - currRotAngle + Math.PI, 2 * Math.PI) - Math.PI;

                prevRotAngle = currRotAngle + delta;
            }

            // The point is rotated by angToPerp, not by the unwrapped angle. The two differ only
            // by whole turns, so XYZ comes out the same.
            var cosT = Math.Cos(angToPerp);
            // Shared Rodrigues terms for the rotation matrix below.
            var oneMinCosT = 1 - cosT;
            var sinT = Math.Sin(angToPerp);
           
            // Rodrigues rotation about machineRotationAxis_. The u, v, w formulas hold only while
            // that axis is a unit vector.
            var anglRotationMatrix = new Matrix3();
            var u = machineRotationAxis_.X;
            var v = machineRotationAxis_.Y;
            var w = machineRotationAxis_.Z;

            // Each AssignColumn receives what the usual formula lists as a row. Example with axis
            // Y and 90 degrees: the matrix sends (1,0,0) to (0,0,1), so a point whose normal is +X
            // is turned to face the tool axis.
            anglRotationMatrix.AssignColumn(0, new Vector3(
                    u * u * oneMinCosT + cosT,
                    u * v * oneMinCosT - w * sinT,
                    u * w * oneMinCosT + v * sinT));
                    
            anglRotationMatrix.AssignColumn(1, new Vector3(
                    u * v * oneMinCosT + w * sinT,
                    v * v * oneMinCosT + cosT,
                    v * w * oneMinCosT - u * sinT));

            anglRotationMatrix.AssignColumn(2, new Vector3(
                    u * w * oneMinCosT - v * sinT,
                    v * w * oneMinCosT + u * sinT,
                    w * w * oneMinCosT + cosT));

            if(machineRotationAxis_ == Vector3.UnitX)
            {
                // The rotary angle goes into the A or B slot, and the other two slots are set to
                // 0.
                currPosition_.AbcPosition = new Vector3(UnitConversion.ToDeg(prevRotAngle), 0, 0);
            }
            else
            {
                currPosition_.AbcPosition = new Vector3(0, UnitConversion.ToDeg(prevRotAngle), 0);
            }

            currPosition_.XyzPosition = anglRotationMatrix * pathPoint_pipeRelative;

            if(currentPointRaw != null)
            {
                // Kept in inches for the raw path length that AssignPosition returns.
                currPosition_.RawPathPosition = Vector3.FromOcPoint(currentPointRaw.Point).Scale(1 / 25.4);
            }

            if(debug_)
            {
                anglRotationMatrix.WriteMatrixInComments("Active Rotation Matrix", post);
                Vector3.FromOcPoint(currentPointRaw.Point).Scale(1 / 25.4).WriteVectorInComments("Tube Point", post);
                Vector3.FromOcDir(currentPointRaw.Normal).GetNormalized().WriteVectorInComments("Tube Normal", post);
                Vector3.FromOcPoint(currentPointRaw.Point).Scale(1 / 25.4).WriteVectorInComments("Local Point", post);
                Vector3.FromOcDir(currentPointRaw.Normal).GetNormalized().WriteVectorInComments("Local Normal", post);
                pathPoint_pipeRelative.WriteVectorInComments("Machine Point", post);
                normal_pipeRelative.WriteVectorInComments("Machine Normal", post);
                post.WriteComment(string.Format("Work Coor: X{0} Y{1} Z{2} A{3} B{4}",
                    currPosition_.XyzPosition.X,
                    currPosition_.XyzPosition.Y,
                    currPosition_.XyzPosition.Z,
                    currPosition_.AbcPosition.X,
                    currPosition_.AbcPosition.Y));
            }
        }

        /// <summary>
        /// For plasma, lead-ins fire the torch with THC off and feed moves fire it with THC on
        /// unless forced off. Overcuts and lead-outs only turn THC off, and any other motion type
        /// turns both off. Other tools only turn THC off.
        /// </summary>
        private void HandleTHCLogic(MachineToolType toolName, MotionType motionType, bool forceThcOff)
        {
            switch(toolName)
            {
                case MachineToolType.Plasma:
                    switch(motionType)
                    {
                        case MotionType.LeadIn:
                            TorchOn();
                            ThcOff();
                            break;
                        case MotionType.Feed:
                            TorchOn();
                            if(forceThcOff)
                            {
                                ThcOff();
                            }
                            else
                            {
                                ThcOn();
                            }
                            break;
                        case MotionType.Overcut:
                        case MotionType.LeadOut:
                            ThcOff();
                            break;
                        default:
                            TorchOff();
                            ThcOff();
                            break;
                    }
                    break;

                case MachineToolType.Scriber:
                    ThcOff();
                    break;

                case MachineToolType.Marker:
                    ThcOff();
                    break;
                default:
                    ThcOff();
                    break;
            }
        }

        private bool ThcOff()
        {
            if(thcStatus_)
            {
                var token = (modalState_.UseTokens) ? "M131 (THC Off)" : "M131 (THC Off)";
                // Torch and THC codes are written only on a state change, which stops repeated
                // M-codes on every move.
                this.PostWriteLine(token);
            }

            // The flag is cleared even when nothing was written, so repeated calls write at most
            // one M131.
            this.thcStatus_ = false;
            return this.thcStatus_;
        }

        private bool ThcOn()
        {
            if(!thcStatus_)
            {
                var token = (modalState_.UseTokens) ? "M130 (THC On)" : "M130 (THC On)";
                this.PostWriteLine(token);
            }

            this.thcStatus_ = true;
            return this.thcStatus_;
        }

        private bool TorchOff()
        {
            if(torchStatus_)
            {
                var token = (modalState_.UseTokens) ? "M105 (Torch Off)" : "M105 (Torch Off)";
                this.PostWriteLine(token);
            }

            this.torchStatus_ = false;
            return this.torchStatus_;
        }

        /// <summary>
        /// Called from HandleTHCLogic and from WritePierceLogic. Whichever runs first while the
        /// torch is off writes M103.
        /// </summary>
        private bool TorchOn()
        {
            if(!torchStatus_)
            {
                var token = (modalState_.UseTokens) ? "M103 (Torch On)" : "M103 (Torch On)";
                this.PostWriteLine(token);
            }
            
            this.torchStatus_ = true;
            return this.torchStatus_;
        }

        /// <summary>
        /// True means closed: Open writes M150 P7 Q1 and Close writes M151 P7 Q1, each only on a
        /// flip.
        /// </summary>
        private bool stabilizerStatus_ = true;

        private bool PneumaticStabilizerOpen(Operation op)
        {
            if(!op.EnablePneumaticStabilizer)
            {
                return false;
            }

            // Starts true, so the first Open always writes the M-code. With the option off,
            // nothing is written and the flag is left alone.
            if(stabilizerStatus_)
            {
                this.PostWriteLine("M150 P7 Q1 (Open Stabilizer)");
            }
            stabilizerStatus_ = false;

            return stabilizerStatus_;
        }
        
        private bool PneumaticStabilizerClose(Operation op)
        {
            if(!op.EnablePneumaticStabilizer)
            {
                return false;
            }

            if(!stabilizerStatus_)
            {
                this.PostWriteLine("M151 P7 Q1 (Close Stabilizer)");
            }
            stabilizerStatus_ = true;

            return stabilizerStatus_;
        }

        /// <summary>
        /// Starts true, so the first BrakeOff always writes M114. BrakeOn is written only for
        /// drills.
        /// </summary>
        private bool brakeStatus_ = true;
        /// <summary>
        /// With the brake option off, returns false without writing or changing the flag.
        /// </summary>
        private bool BrakeOn()
        {
            if(!post.EnableBrake)
            {
                return false;
            }

            if(!brakeStatus_)
            {
                this.PostWriteLine("M113 (Engage Brake)");
            }
            brakeStatus_ = true;

            return brakeStatus_;
        }

        private bool BrakeOff()
        {
            if(!post.EnableBrake)
            {
                return false;
            }

            if(brakeStatus_)
            {
                this.PostWriteLine("M114 (Release Brake)");
            }
            brakeStatus_ = false; ;

            return brakeStatus_;
        }

        /// <summary>
        /// Returns true only when it lowered a cover just now. A cover already down, another tool
        /// or covers disabled all return false.
        /// </summary>
        private bool DrillCoverOn(MachineToolType tool)
        {
            if(!post.EnableDrillSafetyCovers)
            {
                return false;
            }

            if(tool == MachineToolType.DrillHead1)
            {
                if(!drillCover1Status_)
                {
                    drillCover1Status_ = true;
                    this.PostWriteLine("M115 P1 (Lower Safety Cover 1)");
                    return drillCover1Status_;
                }
            }
            else if(tool == MachineToolType.DrillHead2)
            {
                if(!drillCover2Status_)
                {
                    drillCover2Status_ = true;
                    this.PostWriteLine("M115 P2 (Lower Safety Cover 2)");
                    return drillCover2Status_;
                }
            }

            return false;
        }

        /// <summary>
        /// Returns false in every case, including right after raising a cover, because the flag it
        /// returns has just been cleared.
        /// </summary>
        private bool DrillCoverOff(MachineToolType tool)
        {
            if(!post.EnableDrillSafetyCovers)
            {
                return false;
            }

            if(tool == MachineToolType.DrillHead1)
            {
                if(drillCover1Status_)
                {
                    drillCover1Status_ = false;
                    this.PostWriteLine("M116 P1 (Raise Safety Cover 1)");
                    return drillCover1Status_;
                }
            }
            else if(tool == MachineToolType.DrillHead2)
            {
                if(drillCover2Status_)
                {
                    drillCover2Status_ = false;
                    this.PostWriteLine("M116 P2 (Raise Safety Cover 2)");
                    return drillCover2Status_;
                }
            }

            return false;
        }

        /// <summary>
        /// Example: dwellSeconds 2 writes G04 P2.0 after M08, while 0 writes no dwell.
        /// </summary>
        private bool Coolant1On(double dwellSeconds)
        {
            if(!coolant1Status_)
            {
                this.WriteEOL();
                this.WriteLine("M08 (Coolant Pump 1 On)");
                // Dwells of 0.01 s or less are skipped. The value is printed with one decimal.
                if(dwellSeconds > 0.01)
                {
                    WriteLine(@"G04 P" + dwellSeconds.ToString("F1"));
                }
                this.WriteEOL();
            }
            this.coolant1Status_ = true;

            return this.coolant1Status_;
        }

        /// <summary>
        /// Writes M09 only if pump 1 is on.
        /// </summary>
        private bool Coolant1Off()
        {
            if(coolant1Status_)
            {
                this.PostWriteLine("M09");
            }
            coolant1Status_ = false;

            return coolant1Status_;
        }

        /// <summary>
        /// Same pattern for pump 2. OnDrill starts it, and AttachmentOff for a drill head or
        /// OnFinish stops it.
        /// </summary>
        private bool Coolant2On(double dwellSeconds)
        {
            if(!coolant2Status_)
            {
                this.WriteEOL();
                this.WriteLine("M108 (Coolant Pump 2 On)");
                if(dwellSeconds > 0.01)
                {
                    WriteLine(@"G04 P" + dwellSeconds.ToString("F1"));
                }
                this.WriteEOL();
            }

            this.coolant2Status_ = true;

            return this.coolant2Status_;
        }

        private bool Coolant2Off()
        {
            if(coolant2Status_)
            {
                this.PostWriteLine("M109");
            }
            coolant2Status_ = false;

            return coolant2Status_;
        }

        /// <summary>
        /// Synchronize returns an empty string when nothing changed, and such lines are dropped
        /// here.
        /// </summary>
        private void PostWriteLine(string line)
        {
            if(string.IsNullOrWhiteSpace(line))
            {
                return;
            }
            post.WriteLine(line);
        }

        /// <summary>
        /// Only round tubes allow THC while rotating. A missing tube counts as not round, so THC
        /// goes off whenever a rotary word will be written.
        /// </summary>
        private bool AllowsThcWhileRotating(TubeData tube)
        {
            if(tube == null)
            {
                return false;
            }

            return IsRoundTube(tube.ProfileInfo);
        }

        /// <summary>
        /// A null profile counts as not round.
        /// </summary>
        private bool IsRoundTube(ProfileInfo profile)
        {
            if(profile == null)
            {
                return false;
            }

            return profile.ProfileType == ProfileType.Round;
        }

        /// <summary>
        /// True for round, square and rectangular profiles, and false for null or any other type.
        /// </summary>
        private bool IsTubeType(ProfileInfo profile)
        {
            if(profile == null)
            {
                return false;
            }

            if(profile.ProfileType == ProfileType.Round)
            {
                return true;
            }

            if(profile.ProfileType == ProfileType.Square)
            {
                return true;
            }

            if(profile.ProfileType == ProfileType.Rectangular)
            {
                return true;
            }

            return false;
        }
   
        /// <summary>
        /// Written as the Post Version header value.
        /// </summary>
        public const string VERSION_STR = "2.21";

        // Constants
        private const double INVALIDPOS = -1e13;
        /// <summary>
        /// Printed by ModalState as G54 through WorkCoord.
        /// </summary>
        private const int WORK_COORD = 54;
        private const int LINEAR_DECIMALS = 3;
        /// <summary>
        /// In inches. AssignPosition drops linear moves shorter than this unless the rotary axis
        /// moves past its own tolerance.
        /// </summary>
        private const double LINEAR_TOLERANCE = 0.015;
        private const int ANGULAR_DECIMALS = 1;
        /// <summary>
        /// In degrees, and used by AssignPosition and HasAbcMotion in the same way as the linear
        /// tolerance.
        /// </summary>
        private const double ANGULAR_TOLERANCE = 0.5;
        /// <summary>
        /// Six decimals for F, and also the tolerance for a feed ratio of 1.
        /// </summary>
        private const int FEED_DECIMALS = 6;
        /// <summary>
        /// The reference feed for scriber, marker and drill tokens, the plunge feed, and the #1
        /// value in the no-token preamble.
        /// </summary>
        private const double ATT_FEED = 100.0;

        private const string THC_ON_STR = "M130 (THC On)";
        private const string THC_OFF_STR = "M131 (THC Off)";
        private const string TORCH_OFF_STR = "M105 (Torch Off)";
        private const string TORCH_ON_STR = "M103 (Torch On)";

        /// <summary>
        /// Controller expressions read at run time. The cut height adds #&lt;pdz&gt; from
        /// WritePierceLogic, and the W versions subtract #&lt;wcut&gt;.
        /// </summary>
        private const string HAL_CUT_FEED_STR = "#<_hal[cut-feed]>";
        private const string HAL_CUT_HEIGHT_STR = "[ #<_hal[cut-height]> + #<pdz> ]";
        private const string HAL_CUT_HEIGHT_STR_W = "[ #<_hal[cut-height]> + #<pdz> - #<wcut> ]";
        private const string HAL_PIERCE_HEIGHT_TOKEN_STR = "#<_hal[pierce-height]>";
        private const string HAL_RAPID_HEIGHT_STR = "#<_hal[rapid-height]>";
        private const string HAL_RAPID_HEIGHT_STR_W = "[ #<_hal[rapid-height]> - #<wcut> ]";

        // ATT Values
        private const string HAL_ATT_RAPID_HEIGHT_STR = "#<_hal[att-raph]>";
        /// <summary>
        /// Attachment tokens chosen in OnStart when tokens are on.
        /// </summary>
        private const string HAL_ATT_OP_HEIGHT_STR = "#<_hal[att-oph]>";
        private const string HAL_ATT_PLUNGE_FEED_STR = "#<_hal[att-pfeed]>";
        private const string HAL_ATT_FEED_STR = "#<_hal[att-feed]>";
        
        // NoHal defines
        private const string THC_ON_STR_NOHAL = "M130 (THC On)";
        private const string THC_OFF_STR_NOHAL = "M131 (THC Off)";
        private const string TORCH_OFF_STR_NOHAL = "M105 (Torch Off)";
        private const string TORCH_ON_STR_NOHAL = "M103 (Torch On)";
        /// <summary>
        /// Numbered parameters declared by NOHAL_PREAMBLE and used as tokens when UseTokens is
        /// false.
        /// </summary>
        private const string CUT_FEED_STR_NOHAL = "#1";
        private const string CUT_HEIGHT_STR_NOHAL = "#2";
        private const string PIERCE_HEIGHT_STR_NOHAL = "#3";
        private const string RAPID_HEIGHT_STR_NOHAL = "#4";

        /// <summary>
        /// Format slots 0 to 3 fill #1 to #4. OnStart passes ATT_FEED, 0.060, 0.150 and 1.
        /// </summary>
        private const string NOHAL_PREAMBLE = "#1= {0} (CUT FEED)" + "\r\n" +
                                                "#2= {1} (CUT HEIGHT)" + "\r\n" +
                                                "#3= {2} (PIERCE HEIGHT)" + "\r\n" +
                                                "#4= {3} (RAPID HEIGHT)\r\n";

        // State
        private bool torchStatus_;
        /// <summary>
        /// These on/off flags start false, so the first On call of each writes its M-code and an
        /// Off before any On writes nothing.
        /// </summary>
        private bool coolant1Status_;
        private bool coolant2Status_;
        private bool thcStatus_;
        private bool debug_;

        /// <summary>
        /// One flag per head, used by AttachmentOn and AttachmentOff to write each head's on and
        /// off codes once.
        /// </summary>
        private bool scriberStatus_;
        private bool markerStatus_;
        private bool drillHead1Status_;
        private bool drillHead2Status_;

        /// <summary>
        /// Cover flags per drill head. They are changed only when the post enables safety covers.
        /// </summary>
        private bool drillCover1Status_;
        private bool drillCover2Status_;
        
        /// <summary>
        /// Set after the first plasma operation writes its consumables and never cleared.
        /// </summary>
        private bool consumablesWritten_;

        //Feed & Height Tokens
        private string active_cut_height_str_;
        /// <summary>
        /// Chosen in OnStart from the token set or the numbered-parameter set. After that, only a W
        /// axis swaps the cut and rapid height tokens.
        /// </summary>
        private string active_cut_feed_str_;
        private string active_pierce_height_str_;
        private string active_rapid_height_str_;

        /// <summary>
        /// Attachment tokens, also set in OnStart and read by the plunge, move and retract steps.
        /// </summary>
        private string active_att_rapid_height_str_;
        private string active_att_feed_str_;
        private string active_att_plunge_feed_str_;
        private string active_att_opheight_str_;
        
        // Rotary Specific State
        private bool rotaryConfig_;
        
        // Transformation Matrices
        private Matrix3 machineTransformation_ = Matrix3.Identity;

        // Machine Definitions
        private Vector3 machineRotationAxis_ = Vector3.UnitY;
        /// <summary>
        /// The rotation axis defaults to Y, which makes B the rotary axis, and the tool axis
        /// defaults to Z. UpdatePositions uses the rotation axis components directly in the
        /// Rodrigues terms.
        /// </summary>
        private Vector3 machineToolAxis_ = Vector3.UnitZ;

        /// <summary>
        /// Both poses start all zero. UpdatePositions assigns the previous currPosition_ object
        /// here before building the new pose.
        /// </summary>
        private PostPosition prevPosition_ = new PostPosition();
        /// <summary>
        /// The latest machine pose from UpdatePositions. OnRapid, OnMove and OnDrill read it, and
        /// copies are made before Z is edited.
        /// </summary>
        private PostPosition currPosition_ = new PostPosition();

        /// <summary>
        /// Created in OnStart and shared by every hook for all modal output.
        /// </summary>
        private ModalState modalState_;
    }
}
