namespace ELMEVEX.Data.Filtering
{
    using System;

    /// <summary>
    /// Node that applies a binary operator (arithmetic, bitwise, comparison or Like) to two
    /// operands.
    /// </summary>
    public class FilterOperatorBinary : Filter
    {
        /// <summary>
        /// Gets or sets the left operand.
        /// </summary>
        public Filter OperandLeft { get; set; }

        /// <summary>
        /// Gets or sets the right operand.
        /// </summary>
        public Filter OperandRight { get; set; }

        /// <summary>
        /// Gets or sets the operator applied to both operands.
        /// </summary>
        public BinaryOperatorType OperatorType { get; set; }

        /// <summary>
        /// Hands this node to the visitor's binary overload.
        /// </summary>
        public override Object Accept(IFilterVisitor visitor)
        {
            return visitor.Visit(this);
        }
    }
}
