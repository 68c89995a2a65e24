/*
 * Filter node that converts its operand's result to CastType; unlike the function and operand
 * nodes, its constructor checks neither argument.
 */
namespace ELMEVEX.Data.Filtering
{
  using System;

  public class FilterOperatorCast : Filter
  {
    public Type CastType { get; set; }
    public Filter Operand { get; set; }

    public FilterOperatorCast(Type castType, Filter operand)
    {
      CastType = castType;
      Operand = operand;
    }

    public override Object Accept(IFilterVisitor visitor)
    {
      return visitor.Visit(this);
    }
  }
}
