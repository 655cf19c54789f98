/*
 * Extension methods that turn a Func of one to five arguments into a chain of single-argument
 * functions, each call fixing one argument. For example, add.Curry()(2)(3) equals add(2, 3). The
 * one-argument form only wraps the delegate in a new lambda.
 */
using System;

namespace Midetec.ActiveDirectoryAccess.LinqExtentions
{
    public static class Currying
    {
        public static Func<T1, T2> Curry<T1, T2>(this Func<T1, T2> function)
        {
            return a => function(a);
        }

        public static Func<T1, Func<T2, T3>> Curry<T1, T2, T3>(this Func<T1, T2, T3> function)
        {
            return a => b => function(a, b);
        }

        public static Func<T1, Func<T2, Func<T3, T4>>> Curry<T1, T2, T3, T4>(this Func<T1, T2, T3, T4> function)
        {
            return a => b => c => function(a, b, c);
        }

        public static Func<T1, Func<T2, Func<T3, Func<T4, T5>>>> Curry<T1, T2, T3, T4, T5>(this Func<T1, T2, T3, T4, T5> function)
        {
            return a => b => c => d => function(a, b, c, d);
        }

        public static Func<T1, Func<T2, Func<T3, Func<T4, Func<T5, T6>>>>> Curry<T1, T2, T3, T4, T5, T6>(this Func<T1, T2, T3, T4, T5, T6> function)
        {
            return a => b => c => d => e => function(a, b, c, d, e);
        }
    }
}
