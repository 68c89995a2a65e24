/*
 * Builds a UIModelDescriptor from either a model type or a model instance, with optional
 * controller information. The model part comes from UIModelDescriptorProvider.Default, built from
 * the type or from the object. When a controller is given, the controller part combines a member
 * descriptor of the controller with the commands its command manager lists for the model type.
 */
using System;
using System.Linq;
using System.Reflection;
using ELMEVEX.ComponentModel;
using ELMEVEX.UI.ComponentModel;
using ELMEVEX.Utils;

namespace ELMEVEX.UI.Design.Models
{
    public class UIModelDescriptorResolver : IUIModelDescriptorResolver
    {
        public UIModelDescriptor Create(Type modelType, object controller)
        {
            // The cast to object makes this call bind to the object overload instead of recursing
            // here, and that overload treats a Type argument as a type model.
            return Create((object)modelType, controller);
        }

        public UIModelDescriptor Create(object model, object controller)
        {
            Guard.ArgumentNotNull(model, nameof(model));
            var type = (model as Type) ?? model.GetType();
            var modelDescriptor = model is Type
                ? UIModelDescriptorProvider.Default.CreateFromType(type)
                : UIModelDescriptorProvider.Default.CreateFromObject(model);
            IUIControllerDescriptor controllerDescriptor = null;
            if (controller != null)
            {
                // When the controller is the very same object as the model, the model's component
                // descriptor is reused; otherwise the controller's runtime type is reflected.
                var controllerComponent = model == controller ? modelDescriptor.Component : ReflectionMemberDescriptor.Create(controller.GetType().GetTypeInfo());
                // The resolved type is used, since model.GetType() gives System.Type-derived when a
                // Type was passed, not the model type.
                var commandManager = UICommandManagerProvider.GetUICommandManager(controller, type);
                controllerDescriptor = new UIControllerDescriptor(controllerComponent, commandManager.Commands.ToList());
            }
            return new UIModelDescriptor(modelDescriptor, controllerDescriptor);
        }
    }
}
