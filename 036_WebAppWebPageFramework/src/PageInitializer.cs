/*
 * Finds and calls a page object's public OnPageInit method, choosing among overloads by matching
 * parameter names against the request context's init parameters. Initialize gathers the candidates
 * by reflection. FindMethodAndInvoke checks each declaration and picks the first overload whose
 * every parameter name is present, falling back to a parameterless one. InvokeMethod then
 * type-checks the stored values and passes them in declared order. The request given to the
 * constructor is the only state, and its Context must be set before Initialize runs.
 */
using System;
using System.Collections;
using System.Reflection;
using WebApp;

namespace WebApp.WebPageFramework
{
    public class PageInitializer
    {
        private const string InitMethodName = "OnPageInit";
        PageRequest request;

        public PageInitializer(PageRequest request)
        {
            this.request = request;
        }

        public void Initialize(object obj)
        {
            // Without a context there are no init parameters to match, so the object is left
            // uninitialized instead of failing on the lookups below.
            if (request == null || request.Context == null)
                return;

            Type type = obj.GetType();

            ArrayList list = new ArrayList();
            foreach (MethodInfo m in type.GetMethods())
            {
                if (m.Name.CompareTo(InitMethodName) == 0)
                    list.Add(m);
            }

            if (list.Count > 0)
                FindMethodAndInvoke(obj, (MethodInfo[])list.ToArray(typeof(MethodInfo)));
        }

        private void FindMethodAndInvoke(object obj, MethodInfo[] methods)
        {
            MethodInfo defaultEmptyParamMethod = null;

            // Candidates are tried in reflection order and the first full name match wins;
            // candidates after it are neither validated nor considered. Example: with init
            // parameters {id}, OnPageInit(int id) matches, OnPageInit(int id, string mode) fails
            // because mode is absent, and OnPageInit() is only remembered as the fallback.
            foreach (MethodInfo m in methods)
            {
                ParameterInfo[] parameters = m.GetParameters();
                ValidateMethodParam(parameters);

                if (SignatureMatches(parameters))
                {
                    InvokeMethod(obj, m, parameters);
                    return;
                }

                // A parameterless overload with no init parameters already matched above, so this
                // fallback is used only when parameters exist but no overload names them all.
                if (parameters.Length == 0)
                    defaultEmptyParamMethod = m;
            }

            if (defaultEmptyParamMethod != null)
            {
                InvokeMethod(obj, defaultEmptyParamMethod, null);
                return;
            }

            // Reached only when nothing matched and no overload is parameterless; with no init
            // parameters at all, nothing is called and no error is raised.
            if (defaultEmptyParamMethod == null && request.Context.InitParameter.Count > 0)
                throw new SignatureException(request.Context.InitParameter);
        }

        private void InvokeMethod(object obj, MethodInfo method, ParameterInfo[] parameters)
        {
            if (parameters == null)
            {
                method.Invoke(obj, null);
                return;
            }

            ValidateParamValues(parameters);
            method.Invoke(obj, BuildParamArray(parameters));
        }


        /// <summary>
        /// Values are fetched by name in the method's declared parameter order, so the array lines
        /// up positionally with the signature; init parameters the method does not name are
        /// ignored.
        /// </summary>
        private Object[] BuildParamArray(ParameterInfo[] parameters)
        {
            ParameterCollection collection = request.Context.InitParameter;
            ArrayList list = new ArrayList();

            foreach (ParameterInfo p in parameters)
                list.Add(collection.Get(p.Name));

            return (Object[])list.ToArray(typeof(Object));
        }

        private bool SignatureMatches(ParameterInfo[] parameters)
        {
            ParameterCollection collection = request.Context.InitParameter;

            // Without this guard the empty loop below would report a match for a parameterless
            // method even when init parameters were supplied.
            if ((collection.Count > 0) && (parameters.Length == 0))
                return false;

            bool passes = true;
            foreach (ParameterInfo p in parameters)
            {
                if (!collection.Contains(p.Name)) // first level basis compare
                {
                    passes = false;
                    break;
                }
            }

            return passes;
        }

        /// <summary>
        /// An object parameter is checked against its InitParam attribute, a typed one by
        /// assignability. A null value is refused only for a non-nullable value type, since it cannot
        /// be passed to it.
        /// </summary>
        private void ValidateParamValues(ParameterInfo[] parameters)
        {
            ParameterCollection collection = request.Context.InitParameter;

            foreach (ParameterInfo p in parameters)
            {
                object val = collection.Get(p.Name);
                if ((val != null) && (p.ParameterType == typeof(Object))) // do deeper search for generic parameter type
                {
                    InitParam attrib = (InitParam)p.GetCustomAttributes(typeof(InitParam), true)[0];
                    if (!attrib.Match(val.GetType()))
                        throw new TypeMismatchException(p.Name, attrib.Type, val.GetType());
                }
                else if ((val != null) && (p.ParameterType != typeof(Object))) // do a simple check for typed value
                {
                    if (!p.ParameterType.IsAssignableFrom(val.GetType()))
                        throw new TypeMismatchException(p.Name, p.ParameterType, val.GetType());
                }
                else if ((val == null) && (p.ParameterType != typeof(Object)) && (p.ParameterType.IsValueType) &&
                         (Nullable.GetUnderlyingType(p.ParameterType) == null))
                {
                    // A missing or null value has no runtime type, so Object is reported as the
                    // actual type.
                    throw new TypeMismatchException(p.Name, p.ParameterType, typeof(Object));
                }
            }
        }

        private void ValidateMethodParam(ParameterInfo[] parameters)
        {
            foreach (ParameterInfo p in parameters)
            {
                // Runs on each candidate up to the match, so an untyped object parameter without
                // an InitParam attribute fails the call even if a later overload would match; it
                // also ensures the attribute lookup in ValidateParamValues finds one.
                if ((p.ParameterType == typeof(object)) &&
                    (p.GetCustomAttributes(typeof(InitParam), false).Length == 0))
                {
                    throw new ParameterDefinitionException(p.Name);
                }
            }
        }


    }
}
