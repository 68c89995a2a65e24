/*
 * Builds a UI model descriptor from a model type or a model instance, together with an optional
 * controller.
 */
using System;

namespace ELMEVEX.UI.Design.Models
{
    public interface IUIModelDescriptorResolver
    {
        UIModelDescriptor Create(Type modelType, object controller);
        UIModelDescriptor Create(object model, object controller);
    }
}
