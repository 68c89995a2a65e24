namespace ELMEVEX.UI.ComponentModel
{
    using System;
    using ELMEVEX.Collections;
    using ELMEVEX.Data;
    using ELMEVEX.UI.Design;
    using ELMEVEX.Settings;
    using ELMEVEX.UI.Attributes;

    /// <summary>
    /// Provides settings storage for layout state.
    /// </summary>
    public interface IViewModelWithLayoutState
    {
        ISettingsContext GetLayoutStateContainer();
    }

    /// <summary>
    /// Индикатор того, что поддерживается локальная колонобразующая
    /// подсистема. Это означает что в модели применяется атрибут <see cref="ELMEVEX.UI.Attributes.UIListColumnAttribute"/>
    /// </summary>
    public interface IListWithLayout
    {
        /// <summary>
        /// Raised when Layout changes.
        /// </summary>
        event EventHandler LayoutChanged;
        ListLayoutModel Layout { get; set; }
    }
}
