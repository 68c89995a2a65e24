/*
 * Disposable tool tip registry: a control gets fixed text for a data state or dynamic text from
 * DynamicResolver, and can be removed alone or with all others.
 */
using System;
using ELMEVEX.Data;

namespace ELMEVEX.UI.Desktop.Controls.Features
{
    public interface IToolTipManager : IDisposable
    {
        Func<object, string> DynamicResolver { get; set; }
        void RegisterDynamic(object control);
        void Register(object control, DataStateType stateType, string text);
        void Unregister(object control);
        void UnregisterAll();
    }
}
