/*
 * Contract for assembling a view from a model descriptor. The builder exposes the view, its
 * generator, descriptor, settings and a shared object cache, and records controls along with data,
 * action, variant and tooltip bindings on them. Template resolvers create a control for a data
 * member, and a resolver provider looks one up per control type.
 */
using ELMEVEX.UI.Design.Models;
using ELMEVEX.UI.Desktop.Controls;
using System.Collections.Generic;
using ELMEVEX.UI.Design.ViewModels.Layout;
using ELMEVEX.UI.Desktop.Controls.Common;

namespace ELMEVEX.UI.Design.Views {
    public interface IUITemplateResolver {

        object CreateControl(IUIViewBuilder context, string dataMember);
    }

    public interface IUITemplateResolverProvider {

        /// <summary>
        /// The control type is a generic argument limited to reference types, not a runtime Type.
        /// </summary>
        IUITemplateResolver GetResolver<TControl>() where TControl : class;
    }

    public interface IUIViewBuilder {

        UIView View { get; }

        UIViewGenerator Generator { get; }

        UIModelDescriptor ModelDescriptor { get; }

        UIViewBuilderSettings Settings { get; }

        /// <summary>
        /// Keys and values are both object, so any part of the build can store shared items here.
        /// </summary>
        IDictionary<object, object> Cache { get; }

        void RegisterControl(object control);

        void RegisterControlWithLayoutState(IControlWithLayoutState control, string layoutStateKey);

        void AddDataBinding(object control, string controlPropertyName, string relatedProperty, string dataMember, bool hasAffectOnControl, bool oneWayBinding);

        /// <summary>
        /// Same as the overload above plus a rootControl argument.
        /// </summary>
        void AddDataBinding(object rootControl, object control, string controlPropertyName, string relatedProperty, string dataMember, bool hasAffectOnControl, bool oneWayBinding);

        void AddActionBinding(object control, string controlEventName, string actionName, bool actionStatusToControlStatus);

        void AddVariantBinding(object control, string readProperty, object readValue, string writeProperty, object writeValue);

        /// <summary>
        /// textMember and displayProvider are optional and default to null.
        /// </summary>
        void AddToolTip(object control, string relatedProperty, string text, string textMember = null, IDisplayProvider displayProvider = null);

        void Finish();
    }
}
