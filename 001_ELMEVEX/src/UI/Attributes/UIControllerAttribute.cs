/*
 * Names a controller type for a class. The parameterless form leaves ControllerType null. The Type
 * form runs Guard.ArgumentNotNull on the type before storing it, and the private setter keeps it
 * fixed afterwards.
 */
using System;
using ELMEVEX.Utils;

namespace ELMEVEX.UI.Attributes {
    [AttributeUsage(AttributeTargets.Class)]
    public class UIControllerAttribute : Attribute {
        public UIControllerAttribute() { }
        public UIControllerAttribute(Type controllerType) {
            Guard.ArgumentNotNull(controllerType, nameof(controllerType));
            ControllerType = controllerType;
        }
        public Type ControllerType { get; private set; }
    }
}
