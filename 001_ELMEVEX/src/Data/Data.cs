/*
 * Declares data contracts: commit and rollback, and a state record with a settable parent that
 * carries a severity, data, member names and a message. It also declares two validation styles,
 * one that fills a ModelStateBuilder and one that returns a ModelState.
 */
namespace ELMEVEX.Data
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Reflection;
    using ELMEVEX.Runtime.Caching;

    public interface ICommitRollback
    {
        void Commit();
        void Rollback();
    }

    /// <summary>
    /// Severities run from None up to Error in member order, so Weak ranks above Warning and below
    /// Error.
    /// </summary>
    public enum DataStateType : int
    {
        None,
        Success,
        Information,
        Warning,
        /// <summary>
        /// Between Warning and Error; tooltips show it with the warning icon.
        /// </summary>
        Weak,
        Error
    }

    public interface IDataState
    {
        IDataState Parent { get; set; }

        DataStateType State { get; }
        object Data { get; }
        IEnumerable<string> DataMembers { get; }
        string Message { get; }
    }

    /// <summary>
    /// The error flag is set to true, so any use of this delegate fails to compile.
    /// </summary>
    [Obsolete(null, true)]
    public delegate void CustomPropertDelegate(object from, object to, PropertyInfo fromProperty);

    /// <summary>
    /// Likewise obsolete as an error, so any reference to it stops the build.
    /// </summary>
    [Obsolete(null, true)]
    public interface IFilter<T>
    {
        IQueryable<T> ApplayToQuery(IQueryable<T> query);
        IEnumerable<T> ApplayToCollection(IEnumerable<T> collection);
    }

    public interface IModelStateBuilder
    {
        void Validate(ModelStateBuilder stateBuilder);
    }

    public interface IValidatable
    {
        ModelState Validate();
    }
}
