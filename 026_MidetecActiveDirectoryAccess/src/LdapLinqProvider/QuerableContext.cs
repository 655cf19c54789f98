using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;

namespace Midetec.ActiveDirectoryAccess.LdapLinqProvider
{
    /// <summary>
    /// The queryable source of the LDAP provider: query operators are recorded by the
    /// QuerableProviderContext, enumeration runs them against the directory.
    /// </summary>
    /// <typeparam name="T">User or Group</typeparam>
    public class QuerableContext<T> : IOrderedQueryable<T>
    {
        private readonly QuerableProviderContext provider;

        public QuerableContext(QuerableProviderContext provider)
        {
            this.provider = provider;
        }

        /// <summary>
        /// The operator call this query stands for; null for the source itself.
        /// </summary>
        public Expression InnerExpression { get; set; }

        public Type ElementType
        {
            get { return typeof(T); }
        }

        public Expression Expression
        {
            get { return InnerExpression ?? Expression.Constant(this); }
        }

        public IQueryProvider Provider
        {
            get { return provider; }
        }

        public IEnumerator<T> GetEnumerator()
        {
            return provider.Execute<IEnumerator<T>>(Expression);
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
