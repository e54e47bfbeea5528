/*
 * Wraps one FEBendedTube as a JD2Model child, together with bending settings (die type and a
 * springback angle) and a BendedTubeCalculator that holds its bend order and tilt angles.
 * Assigning BendedTube replaces the child, builds a new calculator and runs a full calculation;
 * the constructor, archive loading and Reverse all go through that setter. Edits such as
 * reordering bends or changing a bend location are delegated to the calculator. They then mark the
 * tube modified and raise PartChanged with the affected bend, or with null when a model-wide
 * setting changes.
 */
using GALRERIO.Cad.CCUtils;
using SOLSAREL.AppFrameWork;
using System;
using System.Collections.Generic;
using System.Linq;
using WindMill.Archive;

namespace SOLSAREL.Models
{
    public class BendedTubeModel : SOLSAREL.AppFrameWork.JD2Model
    {
        public static class EventTypes
        {
            public const string BendTubeChanged = "BendTubeChanged";
        }
        FEBendedTube bendedTube;
        DieType dieType;
        double springbackAngle;

        BendedTubeCalculator calculator;

        /// <summary>
        /// Runs the tube's own Calculate only when it is not yet flagged as calculated; null is
        /// ignored.
        /// </summary>
        public static void EnsureCalculated(FEBendedTube bentTube)
        {
            if (bentTube != null && !bentTube.IsCalculated)
                bentTube.Calculate();
        }


        public event Action<FETubeBendPart> PartChanged;



        /// <summary>
        /// Reads through to the current calculator, so it is only valid once BendedTube has been
        /// set.
        /// </summary>
        List<FETubeBendPart> OrderedBendParts
        {
            get => calculator.OrderedBendParts;
        }


        #region Constructors

        public BendedTubeModel()
        {
            Name = "Tube Bend";
        }

        public BendedTubeModel(FEBendedTube bendTube) : this()
        {
            // A tube that already has a parent is cloned, so the model adds its own copy as a
            // child instead of the attached instance.
            if (bendTube.Parent != null)
                bendTube = bendTube.Clone() as FEBendedTube; 
            BendedTube = bendTube;
        }
        #endregion

        #region Loading and Storing
        public override void LoadFromArchive(IFolder folder, ISerializeContext context)
        {
            base.LoadFromArchive(folder, context);
            DataDictionary dd = folder.LoadDataDictionary("BendedTubeModel.DATA");

            // The die type is stored by enum name, so Enum.Parse throws if the archive holds a
            // name the enum lacks.
            dieType   = (DieType) Enum.Parse(typeof(DieType), dd.GetString("dieType"));
            springbackAngle = dd.GetDouble("springbackAngle");
            // The tube is not read from the data dictionary; it is obtained through FirstOfType
            // after base loading, and assigning it recalculates it.
            BendedTube = FirstOfType<FEBendedTube>();
        }

        public override void StoreToArchive(IFolder folder, ISerializeContext context)
        {
            base.StoreToArchive(folder, context);
            folder.SubFolderCreate("bendedTube");
            DataDictionary dd = new DataDictionary();
            dd.AddValue("dieType",dieType.ToString());
            dd.AddValue("springbackAngle", springbackAngle);
            folder.StoreDataDictionary("BendedTubeModel.DATA", dd);
        }
        #endregion

        public FEBendedTube BendedTube
        {
            get => bendedTube;
            private set
            {
                // Reassigning the same instance does nothing, so there is no recalculation and no
                // event.
                if (bendedTube != value)
                {
                    if (bendedTube != null)
                        RemoveChild(bendedTube);
                    bendedTube = value;
                    if (bendedTube != null)
                    {
                        Name = bendedTube.Name;
                        // Every new tube gets a fresh calculator, discarding any bend order built
                        // for the old tube.
                        calculator = new BendedTubeCalculator(bendedTube);
                        calculator.Calculate();
                        AddChild(bendedTube);
                        RaiseChanged(EventTypes.BendTubeChanged, false);
                    }
                }
            }
        }


        void RaisePartChanged(FETubeBendPart bend)
        {
            PartChanged?.Invoke(bend);
        }

        public void MoveUp(FETubeBendPart bend)
        {
            if (calculator.MoveUp(bend))
            {
               BendedTube.SetModified();
               RaisePartChanged(bend);
            }
        }

        public void MoveDown(FETubeBendPart bend)
        {
            if (calculator.MoveDown(bend))
            {
               BendedTube.SetModified();
               RaisePartChanged(bend);
            }
        }

        public int PartCount
        {
            get => bendedTube.PartCount;
        }

        public double TotalLength()
        {
           return calculator.TotalLength();
        }

        public double GetTubeDiameter()
        {
            // The diameter is twice the X of the first part's profile Max, e.g. 12.5 gives 25. An
            // empty part list makes First() throw.
            return BendedTube.Parts.First().Profile.Max.X()  * 2;
        }

        public bool IsFirst(FETubeBendPart bend)
        {
            // IsFirst and IsLast compare against the calculator's order, not tube order. An empty
            // order makes First() and Last() throw.
            return OrderedBendParts.First() == bend;
        }

        public bool IsLast(FETubeBendPart bend)
        {
            return OrderedBendParts.Last() == bend;
        }

        public int GetBendOrder(FETubeBendPart bend)
        {
            return bend.BendParameters.BendOrder;
        }

        public DieType DiceType
        {
            get => dieType;
            set
            {
                // Only a real change raises PartChanged, with null meaning no single bend.
                if (dieType != value)
                {
                    dieType = value;
                    RaisePartChanged(null);
                }
            }
        }


        public double SpringbackAngle
        {
            get => springbackAngle;
            set
            {
                // Values are clamped to 0..4: 5.5 is stored as 4 and -1 as 0. Unlike DiceType, the
                // event fires even when the value is unchanged.
                springbackAngle = value;
                if (springbackAngle < 0)
                    springbackAngle = 0;
                if (springbackAngle > 4)
                    springbackAngle = 4;
                RaisePartChanged(null);
            }
        }

        #region BendPart

        public BendLocation GetBendLocation(FETubeBendPart bendPart)
        {
           return bendPart.BendParameters.BendLocation;
        }

        public void SetBendLocation(FETubeBendPart bendPart, BendLocation bendLocation)
        {
           BendParameters p = bendPart.BendParameters;
           // A new bend location reruns the steps of Calculate, apart from setting IsCalculated,
           // in the same order: tilt angles, bend order, bend distances.
           if (p.BendLocation != bendLocation)
           {
                p.BendLocation = bendLocation;
                calculator.ComputeTiltAngles();
                calculator.UpdateBendOrder();
                calculator.CalculateBendDistance();
                BendedTube.SetModified();
                RaisePartChanged(bendPart);
           }
        }

        public int GetBendIndex(FETubeBendPart bend)
        {
            return bend.GetBendIndex();
        }

        public double GetTiltAngle(FETubeBendPart bend)
        {
            return bend.BendParameters.TiltAngle;
        }

        #endregion
        public FETubeBendPart FirstBend()
        {
            // This is the first bend in tube order, not in the calculator's order, or null when
            // there are none.
            foreach (var item in bendedTube.Parts)
            {
                if (item.IsBend)
                    return item.AsBend;
            }
            return null;
        }

        public void Reverse()
        {
            // Assigning the reversed tube goes through the setter, which swaps the child and
            // recalculates; the old calculator's order is lost.
            BendedTube = BendedTube.Reversed();
        }
    }
}
