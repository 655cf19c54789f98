/*
 * Acts as the IQueryProvider behind QuerableContext. Each operator call reaches CreateQuery, which
 * copies the recorded method list into a new provider, appends an IMethod for that operator and
 * returns a new QuerableContext, so earlier queryables keep their shorter lists. Execute rebuilds
 * the recorded methods with the real element type (User or Group, or the source type of a
 * projection) and stores them in queryResults. Process<T> then chains them: the first queries the
 * directory and each later one transforms the previous sequence.
 */
using System;
using System.Collections.Generic;
using System.DirectoryServices.AccountManagement;
using System.Linq;
using System.Linq.Expressions;
using ValnoVio.eCInterfaces.DataContracts;


namespace Midetec.ActiveDirectoryAccess.LdapLinqProvider
{
    /// <summary>
    /// The accessor and the whole-domain flag pass unchanged to every provider created by
    /// CreateQuery and to the methods built in Execute.
    /// </summary>
    public class QuerableProviderContext : IQueryProvider
    {
        /// <summary>
        /// Holds a reference to the accessor class.
        /// </summary>
        private LdapAccessor ldapAccessor;

        /// <summary>
        /// Specifies whether the whole domain should be searched.
        /// </summary>
        private bool checkWholeDomain;
    
        ///<summary>
        ///Holds all methods which should be processed. (use double dispatching).
        ///</summary>
        private List<IMethod<object>> methods = new List<IMethod<object>>();
        
        /// <summary>
        /// Holds the query result.
        /// </summary>
        private List<IMethod<object>> queryResults = new List<IMethod<object>>();
       
        /// <summary>
        /// Gets/sets the expression tree.
        /// </summary>
        private Expression _expression;

        /// <summary>
        /// Initiatlizes aa new instance.
        /// </summary>
        /// <param name="ldapAccessor"></param>
        /// <param name="checkWholeDomain"></param>
        public QuerableProviderContext(LdapAccessor ldapAccessor, bool checkWholeDomain = false)
        {
            this.ldapAccessor = ldapAccessor;
            this.checkWholeDomain = checkWholeDomain;
        }

        /// <summary>
        /// Gets/sets the expression.
        /// </summary>
        public Expression Expression_
        {
            get
            {
                return this._expression;
            }
            private set
            {
                this._expression = value;
            }
        }

        /// <summary>
        /// Creates a query for the expression tree.
        /// </summary>
        /// <typeparam name="TElement"></typeparam>
        /// <param name="expression"></param>
        /// <returns></returns>
        public IQueryable<TElement> CreateQuery<TElement>(Expression expression)
        {
            // always return a new querable context.
            QuerableProviderContext provider = new QuerableProviderContext(ldapAccessor, checkWholeDomain);
            // The copy lets queries branch without sharing state. q.Where(a) gives a provider
            // holding [Where], and calling .OrderBy(b) on it gives another holding [Where,
            // OrderBy] while the first keeps [Where].
            provider.methods.AddRange(methods);
            QuerableContext<TElement> querable = new QuerableContext<TElement>(provider);
            // get the method name for determination which query should be checked.
            MethodCallExpression methodCallExpression = expression as MethodCallExpression;
            // The expression must be a method call, and its method name alone picks the IMethod
            // implementation.
            string methodName = methodCallExpression.Method.Name;
            // The method is created for object because the element type only matters at execution,
            // where Execute re-creates it from the stored expression.
            IMethod<object> method = MethodFactory<object>.CreateInstance(methodName, ldapAccessor, checkWholeDomain);
            method.MethodExpression = expression;
            // add the method to the context.
            querable.InnerExpression = expression;
            // The method goes to the new provider's list, leaving this provider's list as it was.
            provider.methods.Add(method);
            return querable;
        }

        public IQueryable CreateQuery(Expression expression)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Gets the result of the query.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <returns></returns>
        public IEnumerator<T> Process<T>()
        {
            // The body is an iterator, so none of the methods run and no directory query happens
            // until the caller first advances the enumerator.
            IEnumerable<T> result = null;
            foreach (IMethod<object> method in queryResults)
            {
                if (result == null)
                {
                    // The first method uses its parameterless Process, which runs its own
                    // directory search.
                    result = (IEnumerable<T>)method.Process();
                }
                else
                {
                    // Each later method receives the previous sequence through its
                    // Process<TResult>(TResult) overload, with TResult bound to IEnumerable<T>.
                    result = (IEnumerable<T>)method.Process<IEnumerable<T>>(result);
                }
            }

            // At least one method must have been recorded, since result stays null otherwise.
            foreach (T res in result)
            {
                yield return res;
            }
        }

        /// <summary>
        /// Executes a query from an expression tree.
        /// </summary>
        /// <typeparam name="TResult"></typeparam>
        /// <param name="expression"></param>
        /// <returns></returns>
        public TResult Execute<TResult>(Expression expression)
        {
            TResult enumerator = default(TResult);
            Type queryType = typeof(TResult);
            Type[] queryTypeParameters = queryType.GetGenericArguments();
            // The element type is the first generic argument of TResult, for example Group for
            // IEnumerator<Group>. A non-generic TResult makes this index fail.
            Type resourceType = queryTypeParameters[0];
            // queryResults is replaced on every call, so enumerating the same query twice does not
            // duplicate the methods.
            queryResults = new List<IMethod<object>>();

            foreach (IMethod<object> method in methods)
            {
                // The type tests match the object-typed instances created by CreateQuery. Each is
                // rebuilt for the element type and given the same saved expression.
                if (method is WhereMethod<object>)
                {
                    if (resourceType == typeof(ValnoVio.eCInterfaces.DataContracts.User))
                    {
                        WhereMethod<ValnoVio.eCInterfaces.DataContracts.User> whereMethod = new WhereMethod<ValnoVio.eCInterfaces.DataContracts.User>(ldapAccessor, checkWholeDomain);
                        whereMethod.MethodExpression = method.MethodExpression;
                        queryResults.Add((IMethod<object>)whereMethod);
                    }
                    if (resourceType == typeof(Group))
                    {
                        WhereMethod<Group> whereMethod = new WhereMethod<Group>(ldapAccessor, checkWholeDomain);
                        whereMethod.MethodExpression = method.MethodExpression;
                        queryResults.Add((IMethod<object>)whereMethod);
                    }
                }
                else if (method is OrderByMethod<object>)
                {
                    if (resourceType == typeof(ValnoVio.eCInterfaces.DataContracts.User))
                    {
                        OrderByMethod<ValnoVio.eCInterfaces.DataContracts.User> orderByMethod = new OrderByMethod<ValnoVio.eCInterfaces.DataContracts.User>(ldapAccessor);
                        orderByMethod.MethodExpression = method.MethodExpression;
                        queryResults.Add((IMethod<object>)orderByMethod);
                    }
                    if (resourceType == typeof(Group))
                    {
                        OrderByMethod<Group> orderByMethod = new OrderByMethod<Group>(ldapAccessor);
                        orderByMethod.MethodExpression = method.MethodExpression;
                        queryResults.Add((IMethod<object>)orderByMethod);
                    }
                }
                else if (method is SelectMethod<object, object>)
                {
                    if (resourceType == typeof(ValnoVio.eCInterfaces.DataContracts.User))
                    {
                        SelectMethod<ValnoVio.eCInterfaces.DataContracts.User, ValnoVio.eCInterfaces.DataContracts.User> selectMethod = new SelectMethod<ValnoVio.eCInterfaces.DataContracts.User, ValnoVio.eCInterfaces.DataContracts.User>(ldapAccessor, checkWholeDomain);
                        selectMethod.MethodExpression = method.MethodExpression;
                        queryResults.Add((IMethod<object>)selectMethod);
                    }
                    else if (resourceType == typeof(Group))
                    {
                        SelectMethod<Group, Group> selectMethod = new SelectMethod<Group, Group>(ldapAccessor, checkWholeDomain);
                        selectMethod.MethodExpression = method.MethodExpression;
                        queryResults.Add((IMethod<object>)selectMethod);
                    }
                    else
                    {
                        // A projection whose result is neither User nor Group, such as x =>
                        // x.Name, is handled here. t1 is the type of the source argument, for
                        // example IQueryable<User>, and its first generic argument picks
                        // SelectMethod<string, User>, which fetches users and projects them to
                        // strings.
                        Type t1 = ((MethodCallExpression)method.MethodExpression).Arguments[0].Type;
                        Type t2 = ((MethodCallExpression)method.MethodExpression).Arguments[1].Type;
                        Type[] masterEntityAndImpGenTypes = t1.GetGenericArguments();
                        Type[] returnGenTypes = t2.GetGenericArguments();
                        if (masterEntityAndImpGenTypes[0] == typeof(ValnoVio.eCInterfaces.DataContracts.User))
                        {
                            SelectMethod<string, ValnoVio.eCInterfaces.DataContracts.User> selectMethod = new SelectMethod<string, ValnoVio.eCInterfaces.DataContracts.User>(ldapAccessor, false);
                            selectMethod.MethodExpression = method.MethodExpression;
                            queryResults.Add((IMethod<object>)selectMethod);
                        }
                        else if (masterEntityAndImpGenTypes[0] == typeof(Group))
                        {
                            SelectMethod<string, Group> selectMethod = new SelectMethod<string, Group>(ldapAccessor, false);
                            selectMethod.MethodExpression = method.MethodExpression;
                            queryResults.Add((IMethod<object>)selectMethod);
                        }
                    }
                }
                else if (method is GroupByMethod<object>)
                {
                }
            }
            // The iterator returned by Process<T> is cast through object, so TResult must be
            // IEnumerator<X> or an interface that iterator implements. String covers the
            // projections built above, and any other element type leaves the default value.
            if (resourceType == typeof(ValnoVio.eCInterfaces.DataContracts.User))
            {
                enumerator = (TResult)(object)this.Process<ValnoVio.eCInterfaces.DataContracts.User>();
            }
            else if (resourceType == typeof(Group))
            {
                enumerator = (TResult)(object)this.Process<Group>();
            }
            else if (resourceType == typeof(string))
            {
                enumerator = (TResult)(object)this.Process<String>();
            }                                           

            return enumerator;
        }

        public object Execute(Expression expression)
        {
            throw new NotImplementedException();
        }
    }
}
