/*
 * Wraps a struct value and raises ValueChanged whenever the setter stores a different value;
 * DoubleValue and BoolValue only fix the type argument.
 */
using GALRERIO.Cad.CCUtils;
using System;

namespace GALRERIO.Cad.CoreLib
{
    public class ValueObj<T> where T : struct
    {
        public event EventHandler ValueChanged;

        private T _value;

        public ValueObj()
        {

        }

        public ValueObj(T val)
        {
            _value = val;
        }

        public T Value
        {
            get { return _value; }
            set
            {
                // Assigning an equal value does nothing and raises no event; the constructors set
                // the field directly, so they never notify.
                if (!_value.Equals(value))
                {
                    _value = value;
                    // Copying the handler first keeps the null check and the call on the same
                    // delegate if a subscriber detaches in between.
                    var eh = ValueChanged;
                    if (eh != null)
                    {
                        eh(this, EventArgs.Empty);
                    }
                }
            }
        }
    }

    public class DoubleValue : ValueObj<double>
    {
        public DoubleValue()
        {

        }

        public DoubleValue(double val)
            : base(val)
        {

        }
    }

    public class BoolValue : ValueObj<bool>
    {
        public BoolValue()
        {

        }

        public BoolValue(bool val)
            : base(val)
        {

        }
    }
}
