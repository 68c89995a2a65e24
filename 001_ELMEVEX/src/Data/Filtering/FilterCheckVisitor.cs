/*
 * Walks a filter tree depth first as a base for checking visitors. Group and In nodes visit every
 * child. Binary, unary and cast nodes throw a plain Exception when an operand is missing. Unary,
 * cast and function visits pass up their operand's result, and the others return null. Between
 * nodes arrive as And groups, because their Accept rewrites them.
 */
namespace ELMEVEX.Data.Filtering
{
  using System;

  public abstract class FilterCheckVisitor : IFilterVisitor
  {
    public virtual Object Visit(FilterOperand value)
    {
      return null;
    }

    public virtual Object Visit(FilterOperatorBinary value)
    {
      if (value.OperandLeft == null || value.OperandRight == null)
      {
        throw new Exception();
      }
      value.OperandLeft.Accept(this);
      value.OperandRight.Accept(this);

      return null;
    }

    public virtual Object Visit(FilterOperatorGroup value)
    {
      foreach (var operand in value.Operants)
      {
        operand.Accept(this);
      }

      return null;
    }

    public virtual Object Visit(FilterOperatorIn value)
    {
      value.OperandTest.Accept(this);
      foreach (var operand in value.Operants)
      {
        operand.Accept(this);
      }

      return null;
    }

    public virtual Object Visit(FilterOperatorUnary value)
    {
      if (value.Operand == null)
      {
        throw new Exception();
      }
      return value.Operand.Accept(this);
    }

    /// <summary>
    /// This visit and the function visit are not virtual, so derived checkers cannot override them.
    /// </summary>
    public Object Visit(FilterOperatorCast value)
    {
      if (value.Operand == null)
      {
        throw new Exception();
      }
      return value.Operand.Accept(this);
    }

    public Object Visit(FilterFunction value)
    {
      return value.Operand.Accept(this);
    }
  }
}
