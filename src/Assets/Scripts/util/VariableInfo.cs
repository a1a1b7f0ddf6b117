using System;
using System.Linq.Expressions;

namespace Assets.Scripts
{
    /// <summary>
    /// Reads a member's name from a lambda, so renames are caught by the compiler.
    /// </summary>
    internal class VariableInfo
    {
        // это защита от опечаток в строках для имени переменной. 
        public static string GetMemberName<T>(Expression<Func<T>> memberExpression)
        {
            // The body must be a plain member access, such as () => someField, which gives
            // "someField". Any other body throws InvalidCastException.
            var expressionBody = (MemberExpression) memberExpression.Body;
            return expressionBody.Member.Name;
        }
    }
}
