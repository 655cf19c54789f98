/*
 * Declares a producer of T sequences from no input, an input sequence, a query value or an
 * expression, carrying a settable expression.
 */
using System.Collections.Generic;
using System.Linq.Expressions;


namespace Midetec.ActiveDirectoryAccess.LdapLinqProvider
{

    public interface IMethod<out T>
    {
        IEnumerable<T> Process();
        IEnumerable<T> Process<TIn>(IEnumerable<TIn> iEnumerable);
        IEnumerable<T> Process<TLocalResult>(TLocalResult query);

        IEnumerable<T> Process(Expression expression);

        Expression MethodExpression { get; set; }
    }
}
