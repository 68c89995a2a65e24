/*
 * Leaf node of a filter tree holding a constant value and its type; the type must not be null, the
 * value may be, and Accept dispatches to the visitor.
 */
namespace ELMEVEX.Data.Filtering
{
  using System;
  using Utils;

  public class FilterOperand : Filter
  {
    public System.Type OperandType { get; set; }
    public Object Value { get; set; }

    public FilterOperand(System.Type operandType, Object value)
    {
      Guard.ArgumentNotNull(operandType, "operandType");
      OperandType = operandType;
      Value = value;
    }

    public override Object Accept(IFilterVisitor visitor)
    {
      return visitor.Visit(this);
    }
  }
}
