/*
 * Range test with inclusive bounds that is never visited as itself: each Accept call builds a new
 * And group of two GreaterOrEqual comparisons over the same operand nodes and passes that group to
 * the visitor.
 */
namespace ELMEVEX.Data.Filtering
{
  public class FilterOperatorBetween : Filter
  {
    public Filter OperandTest { get; set; }
    public Filter OperandBegin { get; set; }
    public Filter OperandEnd { get; set; }
    public override object Accept(IFilterVisitor visitor)
    {
      var op = new FilterOperatorGroup();
      op.OperatorType = FilterOperatorGroupType.And;
      op.Operants.Add(
        new FilterOperatorBinary
          {
            OperandLeft = OperandTest,
            OperatorType = BinaryOperatorType.GreaterOrEqual,
            OperandRight = OperandBegin
          });
      // The end is placed on the left, so Between(x, 1, 5) becomes x >= 1 and 5 >= x.
      op.Operants.Add(
        new FilterOperatorBinary
        {
          OperandLeft = OperandEnd,
          OperatorType = BinaryOperatorType.GreaterOrEqual,
          OperandRight = OperandTest
        });

      return visitor.Visit(op);
    }
  }
}
