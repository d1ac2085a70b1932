using System;
using System.Linq.Expressions;

namespace JALDATIX.Standard.Extensions
{
  public static class ExpressionExtensions
  {
    /// <summary>
    /// The name of the property that the expression reads, as in () => Title.
    /// </summary>
    public static string GetPropertyNameFromExpression<T>(this object source, Expression<Func<T>> propertyExpression)
    {
      Expression body = propertyExpression.Body is UnaryExpression unary ? unary.Operand : propertyExpression.Body;
      if (!(body is MemberExpression member))
      {
        throw new ArgumentException("The expression must name a property, as in () => Property.", nameof(propertyExpression));
      }

      return member.Member.Name;
    }
  }
}
