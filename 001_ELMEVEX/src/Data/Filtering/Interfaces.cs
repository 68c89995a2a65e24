/*
 * Declares a visitor over filter expression nodes, with one Visit overload per node kind, plus
 * enums of the binary, group and unary operators.
 */
namespace ELMEVEX.Data.Filtering
{
    /// <summary>
    /// Each overload returns object, so callers cast the result to whatever type a given visitor
    /// builds from the nodes.
    /// </summary>
    public interface IFilterVisitor
    {
        object Visit(FilterOperand value);
        object Visit(FilterOperatorBinary value);
        object Visit(FilterOperatorGroup value);
        object Visit(FilterOperatorIn value);
        object Visit(FilterOperatorUnary value);
        object Visit(FilterOperatorCast value);
        object Visit(FilterFunction value);
    }

    public enum BinaryOperatorType : int
    {
        Plus,
        Minus,
        Divide,
        Modulo,
        Multiply,
        BitwiseAnd,
        BitwiseOr,
        BitwiseXor,
        Equal,
        NotEqual,
        Greater,
        GreaterOrEqual,
        Less,
        LessOrEqual,
        Like
    }

    public enum FilterOperatorGroupType : int
    {
        And,
        Or
    }

    public enum UnaryOperatorType : int
    {
        IsNull,
        IsNotNull,
        Not,
        Plus,
        Minus,
        BitwiseNot
    }
}
