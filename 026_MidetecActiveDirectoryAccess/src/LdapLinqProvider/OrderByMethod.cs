using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Text;

namespace Midetec.ActiveDirectoryAccess.LdapLinqProvider
{
    /// <summary>
    /// Implements a order order by method.
    /// </summary>
    /// <typeparam name="T"></typeparam>
    public class OrderByMethod<T> : IMethod<T>
    {

        /// <summary> 
        /// holds a reference to the accessor class.
        /// </summary>
        private LdapAccessor ldapAccessor;

        /// <summary>
        /// holds a reference to the method lambda expression.
        /// </summary>
        private Expression methodExpression;

        /// <summary>
        /// initializes a new instance.
        /// </summary>
        /// <param name="ldapAccessor"></param>
        public OrderByMethod(LdapAccessor ldapAccessor)
        {
            this.ldapAccessor = ldapAccessor;
        }


        /// <summary>
        /// processes the method.
        /// </summary>
        /// <returns></returns>
        public IEnumerable<T> Process()
        {
            StringBuilder stringBuilder = new StringBuilder();
            LdapExpressionProcessor<T> ldapExpressionProcessor = new LdapExpressionProcessor<T>();
            // The constant "*" goes through the processor, which appends it as-is, so the executed
            // filter is *. As a first step, this fetches every entry before sorting in memory.
            ldapExpressionProcessor.Process(Expression.Constant("*"), stringBuilder);
            ExpressionExecuter<T, T> executer = new ExpressionExecuter<T, T>(ldapAccessor, false);
            executer.Login();
            // The full result set is sorted locally by Process<TResult> using the stored OrderBy
            // expression.
            return Process<IEnumerable<T>>(executer.Execute(stringBuilder.ToString()));
        }

        /// <summary>
        /// processes the method.
        /// </summary>
        /// <param name="expression"></param>
        /// <returns></returns>
        public IEnumerable<T> Process(Expression expression)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// gets/sets the method expression.
        /// </summary>
        public Expression MethodExpression
        {
            get
            {
                return this.methodExpression;
            }


            set
            {
                this.methodExpression = value;
            }
        }

        /// <summary>
        /// processes the method (internal).
        /// </summary>
        /// <typeparam name="TType"></typeparam>
        /// <typeparam name="TResult"></typeparam>
        /// <param name="querableSource"></param>
        /// <param name="operand"></param>
        /// <returns></returns>
        public IEnumerable<T> PrcessIntern<TType, TResult>(IQueryable<T> querableSource, Expression operand)
        {
            // A Select(x => x) is appended, so the result is no longer typed as ordered.
            return querableSource.OrderBy((Expression<Func<T, TType>>)operand).Select(x => x); 
        }

        public IEnumerable<T> OrderByKey<TType>(IQueryable<T> querableSource, Expression operand)           
        {
            // operand must be a lambda from T to TType, or the cast throws InvalidCastException.
            return querableSource.OrderBy((Expression<Func<T, TType>>)operand);
        }

        /// <summary>
        /// Processes the method.
        /// </summary>
        /// <typeparam name="TResult"></typeparam>
        /// <param name="query"></param>
        /// <returns></returns>
        public IEnumerable<T> Process<TResult>(TResult query)
        {
            Type queryType = typeof(TResult);
            Type[] queryTypeParameters = queryType.GetGenericArguments();
            // TResult must be generic, so that index 0 exists. Only its first type argument is
            // read.
            Type resourceType = queryTypeParameters[0];
            IEnumerable<T> queryResult = query as IEnumerable<T>;
            IQueryable<T> querableSource = queryResult.AsQueryable<T>();


            // The method expression must be a call like Queryable.OrderBy(source, quote(lambda)),
            // where argument 1 is the quoted key selector.
            UnaryExpression uniaryExpression = ((MethodCallExpression)methodExpression).Arguments[1] as UnaryExpression;
            LambdaExpression lambdaExpression = uniaryExpression.Operand as LambdaExpression;
            IEnumerable<T> items = null;
            // String and DateTime keys are sorted through OrderByKey. Any other key type is sorted by
            // building the OrderBy call for its key type directly.
            if (lambdaExpression.ReturnType == typeof(string))
            {
                items = OrderByKey<string>(querableSource, lambdaExpression);
            }
            if (lambdaExpression.ReturnType == typeof(DateTime))
            {
                items = OrderByKey<DateTime>(querableSource, lambdaExpression);
            }
            if (items == null)
            {
                items = querableSource.Provider.CreateQuery<T>(Expression.Call(typeof(Queryable), "OrderBy",
                    new Type[] { typeof(T), lambdaExpression.ReturnType },
                    querableSource.Expression, Expression.Quote(lambdaExpression)));
            }
            return items;
           
        }

        public IEnumerable<T> Process(IEnumerable<T> iEnumerable)
        {
            return null;
        }

        public IEnumerable<T> Process<TIn>(IEnumerable<TIn> iEnumerable)
        {
            throw new NotImplementedException();
        }
    }
}
