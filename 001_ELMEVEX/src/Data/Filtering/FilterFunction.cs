/*
 * Filter node that applies a named function to one operand; the constructor rejects an invalid
 * name or a null operand through Guard, and Accept hands the node to the visitor.
 */
namespace ELMEVEX.Data.Filtering
{
  using System;
  using Utils;
  public class FilterFunction : Filter
  {
    public String FunctionName { get; set; }
    public Filter Operand { get; set; }

    public FilterFunction(String functionName, Filter operand)
    {
      Guard.ArgumentIsValidPropertyName(functionName, "functionName");
      Guard.ArgumentNotNull(operand, "operand");
      FunctionName = functionName;
      Operand = operand;
    }

    public override Object Accept(IFilterVisitor visitor)
    {
      return visitor.Visit(this);
    }
  }
}
