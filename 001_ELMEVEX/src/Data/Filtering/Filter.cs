/*
 * Builds filter expression trees. The static factories wrap raw values as FilterOperand nodes and
 * assemble unary, binary, between, in, cast, function and group nodes, and each concrete node
 * hands itself to an IFilterVisitor through Accept. And and Or go through Combine, which folds a
 * sequence pair by pair, drops null filters and flattens nested groups of the same operator. This
 * lets callers build a condition piece by piece without checking for empty parts.
 */
namespace ELMEVEX.Data.Filtering
{
  using System;
  using System.Collections.Generic;
  using System.Diagnostics.Contracts;
  using System.Linq;

  public abstract class Filter
  {
    public abstract Object Accept(IFilterVisitor visitor);

    // base - helpers

    public static Filter CreateOperand(Object value)
    {
      // A null value has no runtime type to read, so it is typed as Object; any other value keeps
      // its runtime type, so 5 gives an Int32 operand.
      if (value == null)
      {
        return new FilterOperand(typeof(Object), null);
      }
      return new FilterOperand(value.GetType(), value);
    }

    public static Filter Unary(UnaryOperatorType operatorType, Filter operand)
    {
      return new FilterOperatorUnary
      {
        OperatorType = operatorType,
        Operand = operand
      };
    }

    // binary and compare stuff

    public static Filter Binary(Filter operandLeft, BinaryOperatorType operatorType, Object operandRight)
    {
      return Binary(operandLeft, operatorType, Filter.CreateOperand(operandRight));
    }

    public static Filter Binary(Filter operandLeft, BinaryOperatorType operatorType, Filter operandRight)
    {
      return new FilterOperatorBinary
      {
        OperandLeft = operandLeft,
        OperatorType = operatorType,
        OperandRight = operandRight
      };
    }

    // between

    public static Filter Between(Filter operandTest, Object operandBegin, Object operandEnd)
    {
      return Filter.Between(operandTest, CreateOperand(operandBegin), CreateOperand(operandEnd));
    }

    public static Filter Between(Filter operandTest, Filter operandBegin, Filter operandEnd)
    {
      return new FilterOperatorBetween
      {
        OperandTest = operandTest,
        OperandBegin = operandBegin,
        OperandEnd = operandEnd
      };
    }
    
    public static Filter In(Filter operandTest, params int[] operants)
    {
      // Each integer becomes its own Int32 operand; with no integers, the In node gets an empty
      // operand array.
      return Filter.In(operandTest, operants.Select(x => Filter.CreateOperand(x)).ToArray());
    }

    public static Filter In(Filter operandTest, params Filter[] operants)
    {
      return new FilterOperatorIn
      {
        OperandTest = operandTest,
        Operants = operants
      };
    }


    // cast

    public static Filter Cast(Filter operand, Type castType)
    {
      return new FilterOperatorCast(castType, operand);
    }


    // function
    public static Filter Function(String functionName, Filter operand)
    {
      return new FilterFunction(functionName, operand);
    }

    // logic
    public static Filter Not(Filter filter)
    {
      // A missing filter stays missing, so negating no condition yields null rather than a Not
      // node without an operand.
      if (filter == null)
      {
        return null;
      }
      return new FilterOperatorUnary
      {
        Operand = filter,
        OperatorType = UnaryOperatorType.Not
      };
    }

    public static Filter And(params Filter[] filters)
    {
      return Combine(FilterOperatorGroupType.And, filters);
    }

    public static Filter And(IEnumerable<Filter> filters)
    {
      return Combine(FilterOperatorGroupType.And, filters);
    }

    public static Filter Or(params Filter[] filters)
    {
      return Combine(FilterOperatorGroupType.Or, filters);
    }

    public static Filter Or(IEnumerable<Filter> filters)
    {
      return Combine(FilterOperatorGroupType.Or, filters);
    }

    public static Filter Combine(FilterOperatorGroupType operatorType, params Filter[] filters)
    {
      return Filter.Combine(operatorType, (IEnumerable<Filter>)filters);
    }

    public static Filter Combine(FilterOperatorGroupType operatorType, IEnumerable<Filter> filters)
    {
      // Folds left to right: for And over a, b, c the result is a, then group [a, b], then a new
      // group [a, b, c]. Null entries are skipped, a null or empty sequence gives null, and a
      // single non-null filter comes back unwrapped.
      Filter result = null;
      if (filters != null)
      {        
        foreach (var filter in filters)
        {
          result = Combine(operatorType, result, filter);
        }
      }
      return result;
    }

    public static Filter Combine(FilterOperatorGroupType operatorType, Filter left, Filter right)
    {
      // A null side means no condition, so the other side is returned as it is; two nulls give
      // null.
      if (left == null)
      {
        return right;
      }
      if (right == null)
      {
        return left;
      }
      // Only a group with the same operator is flattened; an Or group combined under And stays one
      // nested operand, which keeps its grouping.
      var gl = left as FilterOperatorGroup;
      if (gl != null && gl.OperatorType != operatorType)
      {
        gl = null;
      }
      var gr = right as FilterOperatorGroup;
      if (gr != null && gr.OperatorType != operatorType)
      {
        gr = null;
      }
      // A new group is always built, so neither input group is changed; their operands are added
      // to the new list.
      var result = new FilterOperatorGroup { OperatorType = operatorType };
      if (gl == null)
      {
        result.Operants.Add(left);
      }
      else
      {
        result.Operants.AddRange(gl.Operants);
      }
      if (gr == null)
      {
        result.Operants.Add(right);
      }
      else
      {
        result.Operants.AddRange(gr.Operants);
      }
      return result;
    }
  }
}
