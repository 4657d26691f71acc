// Part of the stand-in for Welletec.Pilot.VisualElements (the maker's library is not available):
// reads the member name out of a property lambda such as () => Title.
using System;
using System.Linq.Expressions;

namespace Welletec.Pilot.VisualElements.Tools
{
    internal static class PropertyNames
    {
        public static string Of<TProperty>(Expression<Func<TProperty>> property)
        {
            if (property == null)
            {
                throw new ArgumentNullException(nameof(property));
            }

            var body = property.Body;
            // Value-type properties arrive wrapped in a conversion when the lambda's type differs.
            if (body is UnaryExpression unary && body.NodeType == ExpressionType.Convert)
            {
                body = unary.Operand;
            }

            if (body is MemberExpression member)
            {
                return member.Member.Name;
            }

            throw new ArgumentException("The expression does not name a property.", nameof(property));
        }
    }
}
