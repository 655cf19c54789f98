using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Text;

namespace Midetec.ActiveDirectoryAccess.LdapLinqProvider
{
    /// <summary>
    /// Implements a where method.
    /// </summary>
    /// <typeparam name="T"></typeparam>
    public class WhereMethod<T> : IMethod<T>
    {
        /// <summary>
        /// holds a reference to the accessor class.
        /// </summary>
        private LdapAccessor ldapAccessor;

        /// <summary>
        /// Specifies whether the whole domain should be searched.
        /// </summary>
        private bool checkWholeDomain;

        /// <summary>
        /// holds a reference to the lambda expression.
        /// </summary>
        private Expression methodExpression;

        /// <summary>
        /// initializes a neww isntance.
        /// </summary>
        /// <param name="ldapAccessor"></param>
        /// <param name="checkWholeDomain"></param>
        public WhereMethod(LdapAccessor ldapAccessor, bool checkWholeDomain = false)
        {
            this.ldapAccessor = ldapAccessor;
            this.checkWholeDomain = checkWholeDomain;
        }

        /// <summary>
        /// processes the method.
        /// </summary>
        /// <returns></returns>
        public IEnumerable<T> Process()
        {
            StringBuilder stringBuilder = new StringBuilder();
            LdapExpressionProcessor<T> ldapExpressionProcessor = new LdapExpressionProcessor<T>();
            // Argument 1 is the quoted predicate of Queryable.Where. The processor writes it as a
            // filter without outer parentheses, for example &(a)(b).
            ldapExpressionProcessor.Process(((MethodCallExpression)methodExpression).Arguments[1], stringBuilder);
            ExpressionExecuter<T, T> executer = new ExpressionExecuter<T, T>(ldapAccessor, checkWholeDomain);
            executer.Login();
            // Filtering happens entirely on the server, and the result is the executer's output
            // as-is.
            return executer.Execute(stringBuilder.ToString());
        }


        /// <summary>
        /// processes the method.
        /// </summary>
        /// <param name="expression"></param>
        /// <returns></returns>
        public IEnumerable<T> Process(Expression expression)
        {
            StringBuilder stringBuilder = new StringBuilder();
            LdapExpressionProcessor<T> ldapExpressionProcessor = new LdapExpressionProcessor<T>();
            // Unlike Process(), the given expression is translated directly, so it should be the
            // predicate or the quoted lambda.
            ldapExpressionProcessor.Process(expression, stringBuilder);
            ExpressionExecuter<T, T> executer = new ExpressionExecuter<T, T>(ldapAccessor, checkWholeDomain);
            executer.Login();
            return executer.Execute(stringBuilder.ToString());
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

        public IEnumerable<T> Process<TResult>(TResult query)
        {
            // A Where step cannot follow another step in the provider's chain, because this
            // throws.
            throw new NotImplementedException();
        }

        public IEnumerable<T> Process<TIn>(IEnumerable<TIn> iEnumerable)
        {
            throw new NotImplementedException();
        }
    }
}
