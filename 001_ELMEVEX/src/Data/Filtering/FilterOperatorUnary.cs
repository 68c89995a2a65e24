namespace ELMEVEX.Data.Filtering
{
    using System;

    /// <summary>
    /// Node that applies a unary operator (Not, IsNull, IsNotNull, sign or bitwise not) to one
    /// operand.
    /// </summary>
    public class FilterOperatorUnary : Filter
    {
        /// <summary>
        /// Gets or sets the operand.
        /// </summary>
        public Filter Operand { get; set; }

        /// <summary>
        /// Gets or sets the operator applied to the operand.
        /// </summary>
        public UnaryOperatorType OperatorType { get; set; }

        /// <summary>
        /// Hands this node to the visitor's unary overload.
        /// </summary>
        public override Object Accept(IFilterVisitor visitor)
        {
            return visitor.Visit(this);
        }
    }
}
