/*
 * Translates a LINQ expression tree into an LDAP filter string by recursive descent, appending
 * everything to the caller's StringBuilder. ProcessExpression dispatches on the node kind. Binary
 * nodes become prefix &/| groups or comparisons, and Not becomes !(...). Lambdas and quotes are
 * unwrapped, and string Contains/StartsWith/EndsWith calls become wildcard matches. A member read
 * off a type named User or Group is written as an attribute name, and any other member is
 * evaluated to its value. Constant values are escaped through EscapeFilterValue, and booleans
 * become the fixed codes 544 and 546. No state is kept between calls, and the outermost term gets
 * no enclosing parentheses, so x => x.A == "1" yields a=1.
 */
using System;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using System.Text;

namespace Midetec.ActiveDirectoryAccess.LdapLinqProvider
{
    /// <summary>
    /// Processes a expression tree.
    /// </summary>
    /// <typeparam name="T"></typeparam>
    public class LdapExpressionProcessor<T>
    {
        /// <summary>
        /// Processes a expression.
        /// </summary>
        /// <param name="expression"></param>
        public void Process(Expression expression)
        {
            ProcessExpression(expression);
        }

        /// <summary>
        /// Processes a expression.
        /// </summary>
        /// <param name="expression"></param>
        /// <param name="stringBuilder"></param>
        public void Process(Expression expression, StringBuilder stringBuilder)
        {
            // Output is appended after whatever the builder already holds, so a caller can prefix
            // or wrap the filter.
            ProcessExpression(expression, stringBuilder);
        }

        /// <summary>
        /// Processes a expression.
        /// </summary>
        /// <param name="expression"></param>
        private void ProcessExpression(Expression expression)
        {


        }

        /// <summary>
        /// Processes a expression.
        /// </summary>
        /// <param name="expression"></param>
        /// <param name="stringBuilder"></param>
        private void ProcessExpression(Expression expression, StringBuilder stringBuilder)
        {
            // Each of these tests matches at most one node kind, so at most one branch runs. A
            // node kind not listed here, such as a conditional, appends nothing and raises no
            // error.
            if (expression is BinaryExpression) ProcessBinaryExpression((BinaryExpression)expression, stringBuilder);
            if (expression is UnaryExpression) ProcessUnaryExpression((UnaryExpression)expression, stringBuilder);
            if (expression is LambdaExpression) ProcessLambdaExpression((LambdaExpression)expression, stringBuilder);
            if (expression is ParameterExpression) /*"(x => x.Active == True" x should not be handled.*/ { }
            if (expression is ConstantExpression) ProcessConstantExpression((ConstantExpression)expression, stringBuilder);
            if (expression is MethodCallExpression) ProcessMethodCallExpression((MethodCallExpression)expression, stringBuilder);
            if (expression.NodeType == System.Linq.Expressions.ExpressionType.MemberAccess)
            {
                Type t = ((MemberExpression)expression).Type;                
                // nodeKey is the short type name of the object the member is read from, and it is
                // null for a static member. For x => x.Name with x a User, nodeKey is "User", so
                // Name is written as an attribute. For a captured local, nodeKey is the closure
                // object's type name, so the value is evaluated instead.
                string nodeKey = ((MemberExpression)expression).Expression == null ? null : ProcessParameter(((MemberExpression)expression).Expression);

                // The match is on the short name only, so a type called User or Group in any
                // namespace is treated as a directory entry.
                if (nodeKey != "User" && nodeKey != "Group")
                {
                    // general member access (for example constants)
                    MemberExpression memberExp = (MemberExpression)expression;
                    MemberInfo propInfo = memberExp.Member;

                    // Fields are evaluated, which covers closure fields captured from locals and
                    // static fields. Static properties are read as well, while instance properties
                    // on non-User/Group objects append nothing at all.
                    if (propInfo.MemberType == MemberTypes.Field)
                    {
                        FieldInfo fieldInfo = (FieldInfo)propInfo;
                        // This assumes the field's owner is a constant closure object, or none for a
                        // static field. A nested member chain such as a.b.c would fail this cast
                        // with an InvalidCastException.
                        ConstantExpression constantExpression = (ConstantExpression)memberExp.Expression;
                        // The closure object (or null for a static field) is the target of
                        // GetValue, so the captured local's value at translation time is used. For
                        // example, n = "Jo" in x => x.Name == n gives name=Jo.
                        object value = fieldInfo.GetValue(constantExpression == null ? null : constantExpression.Value);
                        AppendMemberValue(value, stringBuilder);
                    }
                    else if (propInfo.MemberType == MemberTypes.Property && memberExp.Expression == null)
                    {
                        // A static property is read with a null target and appended like a field
                        // value.
                        AppendMemberValue(((PropertyInfo)propInfo).GetValue(null, null), stringBuilder);
                    }
                }
                else
                {
                    // The member name is compared and written in lower case. Active is mapped to
                    // the UserAccountControl attribute name, and every other name is used as is,
                    // so GivenName becomes givenname.
                    if (((MemberExpression)expression).Member.Name.ToLower() == "active")
                        stringBuilder.Append(ActiveDirectoryAttributes.UserAccountControl.ToLower());
                    else
                        stringBuilder.Append(((MemberExpression)expression).Member.Name.ToLower());                    
                }
                
            }
        }

        /// <summary>
        /// Returns only Type.Name, without namespace or generic arguments, and this is the value
        /// the User/Group test compares against.
        /// </summary>
        private string ProcessParameter(Expression expression)
        {
            return expression.Type.Name;
        }

        /// <summary>
        /// Processes a lambda expression.
        /// </summary>
        /// <param name="lambdaExpression"></param>
        /// <param name="stringBuilder"></param>
        private void ProcessLambdaExpression(LambdaExpression lambdaExpression, StringBuilder stringBuilder)
        {
            // Only the body is translated, so the parameter name never appears in the filter.
            ProcessExpression(lambdaExpression.Body, stringBuilder);
        }

        /// <summary>
        /// Processes a methos call expression.
        /// </summary>
        /// <param name="methodCallExpression"></param>
        /// <param name="stringBuilder"></param>
        private void ProcessMethodCallExpression(MethodCallExpression methodCallExpression, StringBuilder stringBuilder)
        {
            // The call target must be a member access such as x.Name, because its member supplies
            // the attribute name. That name keeps its original case, unlike the lowercased names
            // written by ProcessExpression.
            MemberExpression fieldExpression = methodCallExpression.Object as MemberExpression;
            // Only methods declared on string are translated. Every other method call throws
            // NotSupportedException.
            if (methodCallExpression.Method.DeclaringType == typeof(string))
            {
                switch (methodCallExpression.Method.Name)
                {
                    case "Contains":
                        // A non-constant argument, such as a captured variable, is evaluated to its
                        // value first.
                        ConstantExpression constExpression = AsConstant(methodCallExpression.Arguments[0]);
                        // Only Arguments[0] is read, so any extra argument such as a comparison
                        // option is ignored. For example, x.Name.Contains("a*b") appends
                        // Name=*a\2ab*.
                        stringBuilder.AppendFormat("{0}=*{1}*", GetFieldName(fieldExpression.Member), EscapeFilterValue(constExpression.Value));
                        break;

                    case "StartsWith":
                        ConstantExpression constExpressionStart = AsConstant(methodCallExpression.Arguments[0]);
                        // For example, x.Name.StartsWith("Jo") appends Name=Jo*.
                        stringBuilder.AppendFormat("{0}={1}*", GetFieldName(fieldExpression.Member), EscapeFilterValue(constExpressionStart.Value));
                        break;

                    case "EndsWith":
                        ConstantExpression constExpressionEnd = AsConstant(methodCallExpression.Arguments[0]);
                        // For example, x.Name.EndsWith("son") appends Name=*son.
                        stringBuilder.AppendFormat("{0}=*{1}", GetFieldName(fieldExpression.Member), EscapeFilterValue(constExpressionEnd.Value));
                        break;

                    default:
                        // Any other string method, such as Equals or ToUpper, throws here.
                        throw new NotSupportedException("Unsupported string filtering query expression detected.");
                }
            }
            else
            {
                throw new NotSupportedException("Unsupported query expression detected. Cannot translate to LDAP.");
            }
        }

        /// <summary>
        /// Processes a constant expression.
        /// </summary>
        /// <param name="expression"></param>
        /// <param name="stringBuilder"></param>
        private void ProcessConstantExpression(ConstantExpression expression, StringBuilder stringBuilder)
        {
            bool isBool;
            // Any constant whose text parses as a bool, including the string "false", becomes 544
            // for true or 546 for false. Other constants are appended unescaped, which is how the
            // "*" passed in by Select and OrderBy becomes the filter *.
            if (bool.TryParse(expression.Value.ToString(), out isBool))
            {
                if (isBool) stringBuilder.Append("544"); else stringBuilder.Append("546");
            }
            else
                stringBuilder.Append(String.Format("{0}", expression.Value));
        }

        /// <summary>
        /// Processes a binary expression.
        /// </summary>
        /// <param name="expression"></param>
        /// <param name="stringBuilder"></param>
        private void ProcessBinaryExpression(BinaryExpression expression, StringBuilder stringBuilder)
        {
            switch (expression.NodeType)
            {
                // The operator comes first and each side is wrapped in parentheses. a == "1" && b
                // == "2" gives &(a=1)(b=2), and nesting gives &(&(a=1)(b=2))(c=3). Node types
                // without a case, such as And, Or or Add, append nothing.
                case ExpressionType.AndAlso:
                    stringBuilder.Append("&");
                    stringBuilder.Append("(");
                    ProcessExpression(expression.Left, stringBuilder);
                    stringBuilder.Append(")");
                    stringBuilder.Append("(");
                    ProcessExpression(expression.Right, stringBuilder);
                    stringBuilder.Append(")");
                    break;

                case ExpressionType.OrElse:
                    stringBuilder.Append("|");
                    stringBuilder.Append("(");
                    ProcessExpression(expression.Left, stringBuilder);
                    stringBuilder.Append(")");
                    stringBuilder.Append("(");
                    ProcessExpression(expression.Right, stringBuilder);
                    stringBuilder.Append(")");
                    break;

                // x.Active == true traces as follows. The left side is a member of User and
                // becomes the lowercased UserAccountControl name. The right side parses as a bool,
                // so ProcessOperand hands it to ProcessConstantExpression, which writes 544.
                case ExpressionType.Equal:
                    ProcessOperand(expression.Left, stringBuilder);
                    stringBuilder.Append("=");
                    ProcessOperand(expression.Right, stringBuilder);
                    break;

                // Inequality is written as the negated equality !(a=b).
                case ExpressionType.NotEqual:
                    stringBuilder.Append("!");
                    stringBuilder.Append("(");
                    ProcessOperand(expression.Left, stringBuilder);
                    stringBuilder.Append("=");
                    ProcessOperand(expression.Right, stringBuilder);
                    stringBuilder.Append(")");
                    break;

                case ExpressionType.LessThan:
                    // LDAP has no strict comparison, so less-than is written as the negation of
                    // greater-or-equal, for example !(attr>=value).
                    stringBuilder.Append("!");
                    stringBuilder.Append("(");
                    ProcessOperand(expression.Left, stringBuilder);
                    stringBuilder.Append(">=");
                    ProcessOperand(expression.Right, stringBuilder);
                    stringBuilder.Append(")");
                    break;

                // The LDAP <= and >= operators are inclusive, so these two cases map directly.
                case ExpressionType.LessThanOrEqual:
                    ProcessOperand(expression.Left, stringBuilder);
                    stringBuilder.Append("<=");
                    ProcessOperand(expression.Right, stringBuilder);
                    break;

                // Mirrors LessThan: greater-than is written as the negation of <=, so x.Count > 5
                // gives !(count<=5).
                case ExpressionType.GreaterThan:
                    stringBuilder.Append("!");
                    stringBuilder.Append("(");
                    ProcessOperand(expression.Left, stringBuilder);
                    stringBuilder.Append("<=");
                    ProcessOperand(expression.Right, stringBuilder);
                    stringBuilder.Append(")");
                    break;

                case ExpressionType.GreaterThanOrEqual:
                    ProcessOperand(expression.Left, stringBuilder);
                    stringBuilder.Append(">=");
                    ProcessOperand(expression.Right, stringBuilder);
                    break;
            }
        }

        /// <summary>
        /// Processes an operand of a comparison, escaping constant values.
        /// </summary>
        /// <param name="operand"></param>
        /// <param name="stringBuilder"></param>
        private void ProcessOperand(Expression operand, StringBuilder stringBuilder)
        {
            // Non-null, non-boolean constants are escaped here. Boolean constants and every other
            // node go through ProcessExpression, so booleans still get their codes and members
            // still get names or values. For example, "a(b)" becomes a\28b\29.
            ConstantExpression constantExpression = operand as ConstantExpression;
            bool isBool;
            if (constantExpression != null && constantExpression.Value != null && !bool.TryParse(constantExpression.Value.ToString(), out isBool))
                stringBuilder.Append(EscapeFilterValue(constantExpression.Value));
            else
                ProcessExpression(operand, stringBuilder);
        }

        /// <summary>
        /// Processes a unary expression.
        /// </summary>
        /// <param name="expression"></param>
        /// <param name="stringBuilder"></param>
        private void ProcessUnaryExpression(UnaryExpression expression, StringBuilder stringBuilder)
        {
            // Only Not and Quote are handled. Any other unary node, such as Convert, appends
            // nothing and its operand is not visited.
            switch (expression.NodeType)
            {
                // Not is written as "!" followed by the operand in parentheses.
                case ExpressionType.Not:
                    stringBuilder.Append("!");
                    stringBuilder.Append("(");
                    ProcessExpression(expression.Operand, stringBuilder);
                    stringBuilder.Append(")");
                    break;

                // Lambdas passed to Queryable methods arrive wrapped in a Quote, as in the Where
                // call's Arguments[1], so unwrapping it reaches the lambda.
                case ExpressionType.Quote:
                    ProcessExpression(expression.Operand, stringBuilder);
                    break;
            }
        }

        /// <summary>
        /// Processes a expression.
        /// </summary>
        /// <param name="expression"></param>
        private void ProcessEqualResult(BinaryExpression expression)
        {
            if (expression.Right.NodeType == ExpressionType.Constant)
            {
                if (((System.Linq.Expressions.ConstantExpression)(expression.Right)).Value is Int32)
                {
                    int value = (Int32)((System.Linq.Expressions.ConstantExpression)(expression.Right)).Value;
                }
                else
                {
                    string value = (string)((System.Linq.Expressions.ConstantExpression)(expression.Right)).Value;
                }
            }
        }

        /// <summary>
        /// Gets the field name.
        /// </summary>
        /// <param name="memberInfo"></param>
        /// <returns></returns>
        private string GetFieldName(MemberInfo memberInfo)
        {
            // Returns the declared member name with its case unchanged.
            return memberInfo.Name;
        }

        private void AppendMemberValue(object value, StringBuilder stringBuilder)
        {
            // Booleans read from fields or properties get the same 544/546 codes as boolean
            // constants. For a null value EscapeFilterValue returns null, so nothing is appended
            // and a filter like name= results.
            if (value is bool) stringBuilder.Append((bool)value ? "544" : "546");
            else stringBuilder.Append(EscapeFilterValue(value));
        }

        private ConstantExpression AsConstant(Expression argument)
        {
            ConstantExpression constant = argument as ConstantExpression;
            if (constant != null) return constant;
            // A non-constant argument is wrapped in a parameterless lambda, compiled and invoked
            // once, so captured locals or calls are evaluated at translation time. The argument
            // must not refer to the query parameter, because the parameterless lambda cannot bind
            // it. The result keeps the argument's static type.
            return Expression.Constant(Expression.Lambda(argument).Compile().DynamicInvoke(), argument.Type);
        }

        /// <summary>
        /// Escapes the special characters of a LDAP filter value.
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        private string EscapeFilterValue(object value)
        {
            // A null value yields null, so StringBuilder.Append adds nothing.
            if (value == null) return null;
            StringBuilder escaped = new StringBuilder();
            // The five filter-special characters become a backslash plus their two-digit hex code,
            // so "a*(b)" becomes a\2a\28b\29. The result is written to a separate builder in a
            // single pass, so backslashes added here are not escaped a second time.
            foreach (char c in value.ToString())
            {
                switch (c)
                {
                    case '\\': escaped.Append("\\5c"); break;
                    case '*': escaped.Append("\\2a"); break;
                    case '(': escaped.Append("\\28"); break;
                    case ')': escaped.Append("\\29"); break;
                    case '\0': escaped.Append("\\00"); break;
                    default: escaped.Append(c); break;
                }
            }
            return escaped.ToString();
        }

    }
}
