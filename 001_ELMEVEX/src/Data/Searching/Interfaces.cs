/*
 * Declares search contracts: a titled group that runs a query and returns results directly, and a
 * provider that instead builds an execution plan delivering results through a callback. Also
 * declares the result record itself.
 */
namespace ELMEVEX.Data.Searching
{
    using System;
    using System.Collections.Generic;

    public interface ISearchGroup 
    {
        string Title { get; }
        IList<ISearchResult> Search(string query);
    }

    public interface ISearchPlanProvider 
    {
        ELMEVEX.Threading.ExecutionPlan CreateSearchPlan(string searchQuery, Action<IList<ISearchResult>> resultsFoundCallback);
    }

    public interface ISearchResult
    {
        object Image { get; }
        string Title { get; }
        string Description { get; }
        object Value { get; }
    }
}
