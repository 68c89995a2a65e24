namespace ELMEVEX.Collections.ObjectModel
{
    using System;
    using System.Collections;
    using System.ComponentModel;
    using Utils;

    /// <summary>
    ///     Provides a dynamic source that updates the list content if one specified model property has changed.
    ///     The source contains a certain model, a collection provider and a set of model properties to detect changes.
    ///     Whenever a the model's property changes, the properties are checked for differences. If one has changed, then the
    ///     content is refreshed from the provider function.
    /// </summary>
    /// <typeparam name="T">a type that supports property changed notifications</typeparam>
    public class DynamicListSource<T> : IListSource, IDisposable where T : INotifyPropertyChanged
    {
        #region Constructor

        /// <summary>
        ///     Initializes a new instance of the <see cref="DynamicListSource{T}" /> class.
        /// </summary>
        /// <param name="model">the model whose properties are monitored</param>
        /// <param name="listProvider">a function to build the list</param>
        /// <param name="listRefreshProperties">
        ///     a number of properties whose result values are compared if a model changed event
        ///     occurred. If on changes on the results, the list is reloaded into the cache.
        /// </param>
        public DynamicListSource(T model, Func<T, IEnumerable> listProvider, Func<T, object>[] listRefreshProperties)
        {
            Guard.ArgumentNotNull(model, "model");
            Guard.ArgumentNotNull(listProvider, "listProvider");
            Guard.ArgumentIsNotNullOrEmpty_WithNotNullItems(listRefreshProperties, "listRefreshProperties");

            m_model = model;
            m_listProvider = listProvider;
            m_listRefreshProperties = listRefreshProperties;

            // The list gets a delegate rather than the content itself, so nothing is read from the
            // model until the first bound access.
            m_list = new LateUpdateList(new Func<IEnumerable>(GetListContent));
        }

        #endregion

        #region IListSource

        /// <summary>
        ///     Gets a value indicating whether this source contains a collection of lists.
        /// </summary>
        public bool ContainsListCollection
        {
            get { return false; }
        }

        /// <summary>
        ///     Gets an IList to bind to.
        /// </summary>
        /// <returns></returns>
        public IList GetList()
        {
            return m_list;
        }

        #endregion

        #region Implementation

        /// <summary>
        /// Runs on every reload: it snapshots the current refresh values and only then builds the
        /// list, so later changes are compared against what the list was built from.
        /// </summary>
        private IEnumerable GetListContent()
        {
            // The cache length equals the number of refresh functions and is allocated once, then
            // overwritten on each reload.
            if (m_cache == null)
            {
                m_cache = new object[m_listRefreshProperties.Length];
            }

            for (var i = 0; i < m_listRefreshProperties.Length; i++)
            {
                m_cache[i] = m_listRefreshProperties[i](m_model);
            }

            // bind to model's property changed event if not already bound (may be re-bound after model's property change)
            if (!m_bindToModel)
            {
                m_model.PropertyChanged += Model_PropertyChanged;
                m_bindToModel = true;
            }

            return m_listProvider(m_model);
        }

        private void Model_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Skips comparison while a reload is pending, because the next reload takes a fresh
            // snapshot anyway; before the first load there is nothing to compare.
            if (m_list.UpdatePending || m_cache == null)
            {
                return;
            }

            for (var i = 0; i < m_listRefreshProperties.Length; i++)
            {
                // Object.Equals is used, so boxed value types compare by value and two nulls count
                // as equal.
                if (!Equals(m_cache[i], m_listRefreshProperties[i](m_model)))
                {
                    m_list.Update();    // the list must be refreshed as the result of one specified result changed
                    break;
                }
            }
        }

        /// <summary>
        ///     Disposes the resources
        /// </summary>
        public void Dispose()
        {
            if (m_bindToModel)
            {
                m_model.PropertyChanged -= Model_PropertyChanged;
                m_bindToModel = false;
            }
        }

        #endregion

        #region Members

        private bool m_bindToModel;
        private object[] m_cache;
        private readonly T m_model;
        private readonly Func<T, IEnumerable> m_listProvider;
        private readonly Func<T, object>[] m_listRefreshProperties;
        private readonly LateUpdateList m_list;

        #endregion
    }
}
