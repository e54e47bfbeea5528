/*
 * Holds a start and end value as public fields; the default constructor sets both to zero, and the
 * two can be exchanged in place.
 */
namespace GALRERIO.Cad.CoreLib.KFactor
{
    public class DoubleRange
    {
       public double StartValue;
       public double EndValue;

       public DoubleRange()
       {
           StartValue = 0.0;
           EndValue = 0.0;
       }
       public DoubleRange(double start, double end)
       {
           StartValue = start;
           EndValue = end;
       }

       /// <summary>
       /// Exchanges the ends through a temporary without comparing them.
       /// </summary>
       public void SwapValues()
       {
           double dTmp = this.StartValue;
           this.StartValue = this.EndValue;
           this.EndValue = dTmp;
       }
    }
}
