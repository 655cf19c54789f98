/*
 * Maps a LINQ operator name, compared case-insensitively, to a new IMethod<T> that carries that
 * operator's expression, and throws NotSupportedException for any other name.
 */
using System;
using System.Linq.Expressions;


namespace Midetec.ActiveDirectoryAccess.LdapLinqProvider
{
    public static class MethodFactory<T>
    {
        public static IMethod<T> CreateInstance(string methodName, LdapAccessor ldapAccessor, bool checkWholeDomain)
        {
            switch (methodName.ToLower())
            {
                case "where":
                    return new WhereMethod<T>(ldapAccessor, checkWholeDomain);
                case "select":
                    // Select is built with T as both source and result type and with whole-domain
                    // search off, whatever checkWholeDomain says.
                    return new SelectMethod<T, T>(ldapAccessor, false);
                case "orderby":
                    return new OrderByMethod<T>(ldapAccessor);
                case "contains":
                    return new ContainsMethod<T>();
                case "groupby":
                    return new GroupByMethod<T>();
                case "first":
                    return new FirstMethod<T>();
                default:
                    throw new NotSupportedException();
            }
        }
    }
}
