namespace ELMEVEX.Data.Filtering
{
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// Node that joins any number of filters with And or Or.
    /// </summary>
    public class FilterOperatorGroup : Filter
    {
        /// <summary>
        /// Gets the joined filters; the list starts empty and is filled by the caller.
        /// </summary>
        public List<Filter> Operants { get; } = new List<Filter>();

        /// <summary>
        /// Gets or sets how the filters are joined.
        /// </summary>
        public FilterOperatorGroupType OperatorType { get; set; }

        /// <summary>
        /// Hands this node to the visitor's group overload.
        /// </summary>
        public override Object Accept(IFilterVisitor visitor)
        {
            return visitor.Visit(this);
        }
    }
}
