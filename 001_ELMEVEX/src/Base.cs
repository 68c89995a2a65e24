/*
 * Declares shared contracts for versioned objects, comparable intervals and exception handling,
 * plus enums of date-time parts and range kinds.
 */
namespace ELMEVEX
{
    using System;
		
    public interface IObjectVersion 
    {
        int Version { get; }
    }

    public interface IInterval<T> 
        where T: IComparable<T>
    {
        T Start { get; }
        T End { get; }
    }

    public interface IExceptionHandler 
    {
        void HandleException(object context, Exception exception);
    }

    [ELMEVEX.UI.Attributes.UIDisplay(typeof(ELMEVEX.Core.Resources.Names))]
    public enum DateTimePart : byte
    {
        Year,
        Month,
        Week,
        Day,
        Hour,
        Minute,
        Second,
        Millisecond
    }

    [Flags]
    public enum DateTimeRangeType : int
    {
        Custom = 0,
        Day = 1,
        /// <summary>
        /// The flag bits nest: Week 3 includes Day 1, Month 7 includes Week, and Year 15 includes
        /// Month. Infinity 49 is InfinityStart 17 and InfinityEnd 33 combined.
        /// </summary>
        Week = 3,
        Month = 7,
        Year = 15,
        InfinityStart = 17,
        InfinityEnd = 33,
        Infinity = 49
    }
}
