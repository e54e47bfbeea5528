/*
 * Fluent type switch. On wraps a value, each Case runs its action only if the value is of that
 * type and no earlier Case matched, and Default runs only when none matched. Cases are tested in
 * call order, so a base-type Case placed first hides more specific ones.
 */
using System;

namespace GALRERIO.Cad.Utils
{
    public static class TypeSwitch     {

        public static Switch<TSource> On<TSource>(TSource value) { return new Switch<TSource>(value); }

        public sealed class Switch<TSource>
        {
            private readonly TSource value;
            private bool handled = false;

            internal Switch(TSource value) { this.value = value; }

            public Switch<TSource> Case<TTarget>(Action action) where TTarget : TSource
            {
                if (action == null) throw new ArgumentNullException("action");
                return Case<TTarget>(x => action());
            }

            public Switch<TSource> Case<TTarget>(Action<TTarget> action) where TTarget : TSource
            {
                if (action == null) throw new ArgumentNullException("action");

                // A null value never matches, because is returns false for null, so it falls
                // through to Default.
                if (!handled && value is TTarget)
                {
                    action((TTarget)(object)value);
                    handled = true;
                }
                return this;
            }

            public void Default(Action action)
            {
                if (action == null) throw new ArgumentNullException("action");
                Default(x => action());
            }

            public void Default(Action<TSource> action)
            {
                if (action == null) throw new ArgumentNullException("action");
                if (!handled) action(value);
            }
        }

    }
}
