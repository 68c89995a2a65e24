/*
 * A container picks its layout engine through a settable LayoutType, and a provider builds a
 * UIModelDescriptor either from a model type or from a model instance, each with a controller
 * object.
 */
using System;
using ELMEVEX.UI.Attributes;
using ELMEVEX.UI.Commands;
using ELMEVEX.UI.Design.Models.Controls;
using ELMEVEX.UI.Desktop.Controls.Editors;
using ELMEVEX.UI.Desktop.Controls.Grids;

namespace ELMEVEX.UI.Design.Models {
    public interface IUIElementContainer {

        UILayoutEngineType LayoutType { get; set; }
    }
    public interface IUIModelDescriptorProvider {

        UIModelDescriptor Create(Type modelType, object controller);

        UIModelDescriptor Create(object model, object controller);
    }
}
