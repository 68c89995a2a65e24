namespace ELMEVEX.Data.Filtering
{
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// Node that tests whether one operand equals any of a list of operands.
    /// </summary>
    public class FilterOperatorIn : Filter
    {
        /// <summary>
        /// Gets or sets the operand that is tested.
        /// </summary>
        public Filter OperandTest { get; set; }

        /// <summary>
        /// Gets or sets the operands the tested one is compared with.
        /// </summary>
        public IList<Filter> Operants { get; set; }

        /// <summary>
        /// Hands this node to the visitor's In overload.
        /// </summary>
        public override Object Accept(IFilterVisitor visitor)
        {
            return visitor.Visit(this);
        }
    }
}
