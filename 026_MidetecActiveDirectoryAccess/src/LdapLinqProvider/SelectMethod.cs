/*
 * Applies a recorded Queryable.Select call. Here TResult is the type fetched from the directory
 * and T is the type produced, for example string from User. Process() first fetches every entry of
 * type TResult using the filter *. Process<TLocalResult> then runs the recorded selector over
 * those results in memory, through AsQueryable, yielding T. The provider also calls that overload
 * directly with the sequence produced by a previous method.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Text;

namespace Midetec.ActiveDirectoryAccess.LdapLinqProvider
{
    /// <summary>
    /// Implements a select method.
    /// </summary>
    /// <typeparam name="T"></typeparam>
    /// <typeparam name="TResult"></typeparam>
    public class SelectMethod<T, TResult> : IMethod<T>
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


        public SelectMethod(LdapAccessor ldapAccessor, bool checkWholeDomain = false)
        {
            this.ldapAccessor = ldapAccessor;
            this.checkWholeDomain = checkWholeDomain;
        }

        public IEnumerable<T> Process()
        {
            StringBuilder stringBuilder = new StringBuilder();
            LdapExpressionProcessor<T> ldapExpressionProcessor = new LdapExpressionProcessor<T>();
            // The constant "*" is not a boolean, so LdapExpressionProcessor appends it unchanged
            // and the filter is just *.
            ldapExpressionProcessor.Process(Expression.Constant("*"), stringBuilder);
            // The executer is typed by TResult, so the entries fetched are of the source type, not
            // the projected type.
            ExpressionExecuter<TResult, TResult> executer = new ExpressionExecuter<TResult, TResult>(ldapAccessor, checkWholeDomain);
            executer.Login();
            return Process<IEnumerable<TResult>>(executer.Execute(stringBuilder.ToString()));
        }

        public IEnumerable<T> Process(Expression expression)
        {
            throw new NotImplementedException();
        }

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

        public IEnumerable<T> SelectItems<TType>(IQueryable<TResult> querableSource, Expression operand)
        {
            // The cast requires the lambda's type to be exactly Expression<Func<TResult, T>>, and
            // otherwise it throws InvalidCastException.
            return querableSource.Select((Expression<Func<TResult, T>>)operand);
        }

        public IEnumerable<T> Process<TLocalResult>(TLocalResult query)
        {
            Type queryType = typeof(TLocalResult);
            Type[] queryTypeParameters = queryType.GetGenericArguments();
            Type resourceType = queryTypeParameters[0];
            // The query must be a sequence of TResult, whether it comes from the directory fetch
            // above or from an earlier method in the provider chain.
            IEnumerable<TResult> queryResult = query as IEnumerable<TResult>;
            IQueryable<TResult> querableSource = queryResult.AsQueryable<TResult>();

            // The recorded expression is a Queryable.Select call whose Arguments[1] is the quoted
            // selector, so the Quote is unwrapped to reach the lambda.
            UnaryExpression uniaryExpression = ((MethodCallExpression)methodExpression).Arguments[1] as UnaryExpression;
            LambdaExpression lambdaExpression = uniaryExpression.Operand as LambdaExpression;
            
            IEnumerable<T> items = null;
            
            // The ifs are not exclusive, but at most one matches because they compare the same
            // return type. Any other type is projected directly to T.
            if (lambdaExpression.ReturnType == typeof(ValnoVio.eCInterfaces.DataContracts.User))
            {
                items = SelectItems<ValnoVio.eCInterfaces.DataContracts.User>(querableSource, lambdaExpression);
            }
            if (lambdaExpression.ReturnType == typeof(ValnoVio.eCInterfaces.DataContracts.Group))
            {
                items = SelectItems<ValnoVio.eCInterfaces.DataContracts.Group>(querableSource, lambdaExpression);
            }
            if (lambdaExpression.ReturnType == typeof(Group))
            {
                items = SelectItems<Group>(querableSource, lambdaExpression);
            }
            if (lambdaExpression.ReturnType == typeof(string))
            {
                items = SelectItems<string>(querableSource, lambdaExpression);
            }
            if (lambdaExpression.ReturnType == typeof(DateTime))
            {
                items = SelectItems<DateTime>(querableSource, lambdaExpression);
            }

            // If the selector's return type matches none of the listed types, the lambda is still
            // cast and projected directly to T.
            return items ?? SelectItems<T>(querableSource, lambdaExpression);


        }

        
        public IEnumerable<T> Process<TIn>(IEnumerable<TIn> iEnumerable)
        {
            throw new NotImplementedException();
        }
    }
}
