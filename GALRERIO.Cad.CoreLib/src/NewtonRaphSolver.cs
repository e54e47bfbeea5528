/*
 * Finds a root of an IFunction with Newton–Raphson steps run entirely in the constructor, exposing
 * the outcome through Solved, Value and NumberIter. The slope is estimated by a central difference
 * with a fixed step of 0.1 on each side of the current guess.
 */
using System;
using GALRERIO.Cad.CCUtils;
using GALRERIO.Cad.Translator;

namespace GALRERIO.Cad.CoreLib
{
    public class NewtonRaphSolver
    {
        //X_(i+1) = X_(i) - f(X_(i))/f'(X_(i)) Mehtod for finding X
        //where f'(X_(i)) = (f(X_(i)+delta) - f(X_(i)-delta)) / (2*delta)
        //where delta is a small positive value
        private IFunction _function;
        public bool Solved { get; private set; }

        public int NumberIter { get; private set; }

        public double Value { get; private set; }

        public NewtonRaphSolver(IFunction f, double initialValue, double crit, int maxIterNumber)
        {
            _function = f;
            double xValue = initialValue;
            Value = double.NaN;
            Solved = false;
            NumberIter = 0;

            // Stops at the first guess with |f(x)| below crit; if no pass reaches it within
            // maxIterNumber, Solved stays false and Value stays NaN.
            for (int i = 0; i < maxIterNumber; i++)
            {
                NumberIter++;

                double fValue = _function.Function(xValue);
                if (Math.Abs(fValue) < crit)
                {
                    Value = xValue;
                    Solved = true;
                    return;
                }
                else
                {
                    double delta = xValue - 0.1;
                    double delta2 = xValue + 0.1;

                    double delta_fval = _function.Function(delta);
                    double delta2_fval = _function.Function(delta2);

                    // Holds the reciprocal of the slope, 0.2 / (f(x+0.1) − f(x−0.1)), so the next
                    // line multiplies. For f(x) = x² − 4 at x = 3: f = 5, 5.61 − 4.41 = 1.2, this
                    // is 0.1667 and the next guess is about 2.1667.
                    double derivative = (delta2 - delta) / (delta2_fval - delta_fval);

                    xValue = xValue - fValue * derivative;
                }
            }
        }
    }
}
