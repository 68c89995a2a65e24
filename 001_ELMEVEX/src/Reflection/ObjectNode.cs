namespace ELMEVEX.Reflection
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.ComponentModel;
    using System.Linq;
    using System.Reflection;
    using System.Runtime.CompilerServices;
    using ELMEVEX.UI.Attributes;

    /// <summary>
    /// A node of the object inspector: one object, field, property or collection element, whose
    /// children are worked out on first request. An object's children are its instance fields
    /// and properties (public and non-public), then a "Static members" node when its type has
    /// static ones and a "Results View" node listing the elements when it is a collection.
    /// </summary>
    public class ObjectNode
    {
        #region Constants.

        private const BindingFlags InstanceMembers = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
        private const BindingFlags StaticMembers = BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        #endregion Constants.
        #region Properties.

        /// <summary>
        /// Gets the node name: the member name, "[index]" for elements, or the type name for the
        /// root object.
        /// </summary>
        [UIListColumn(0)]
        public string Name { get; }

        /// <summary>
        /// Gets the inspected value; for a member whose getter threw, the exception.
        /// </summary>
        [UIListColumn(1)]
        public object Value { get; }

        /// <summary>
        /// Gets the name of the value's type, or of the member type when the value is null.
        /// </summary>
        [UIListColumn(2)]
        public string TypeName
        {
            get { return m_type != null ? m_type.Name : null; }
        }

        /// <summary>
        /// Gets the kind of the node.
        /// </summary>
        public ObjectNodeType NodeType { get; }

        /// <summary>
        /// Gets the access level of the member the node stands for; None for objects, elements
        /// and view roots.
        /// </summary>
        public ObjectNodeAccessType AccessType { get; }

        /// <summary>
        /// Gets the parent node; null for the root.
        /// </summary>
        [Browsable(false)]
        public ObjectNode Parent { get; }

        /// <summary>
        /// Gets the child nodes, worked out once on first request.
        /// </summary>
        [Browsable(false)]
        public IList<ObjectNode> Children
        {
            get
            {
                if (m_children == null)
                    m_children = new ReadOnlyCollection<ObjectNode>(CreateChildren());
                return m_children;
            }
        }

        #endregion Properties.
        #region Construction.

        /// <summary>
        /// Initializes a root node for the given object.
        /// </summary>
        /// <param name="value">Object to inspect; may be null.</param>
        public ObjectNode(object value)
            : this(null, value != null ? value.GetType().Name : "null", value, value != null ? value.GetType() : null, ObjectNodeType.Object, ObjectNodeAccessType.None)
        {
        }

        private ObjectNode(ObjectNode parent, string name, object value, Type type, ObjectNodeType nodeType, ObjectNodeAccessType accessType)
        {
            Parent = parent;
            Name = name;
            Value = value;
            NodeType = nodeType;
            AccessType = accessType;
            // The runtime type is more telling than the declared one when there is a value.
            m_type = value != null ? value.GetType() : type;
        }

        #endregion Construction.
        #region Methods.

        /// <summary>
        /// Returns the node name.
        /// </summary>
        public override string ToString()
        {
            return Name;
        }

        private List<ObjectNode> CreateChildren()
        {
            var children = new List<ObjectNode>();
            if (Value == null)
                return children;

            switch (NodeType)
            {
                case ObjectNodeType.StaticMembersViewRoot:
                    AddMembers(children, (Type)Value, null, StaticMembers);
                    break;

                case ObjectNodeType.ResultsViewRoot:
                    AddElements(children, (IEnumerable)Value);
                    break;

                default:
                    Type type = Value.GetType();
                    if (IsLeaf(type))
                        break;

                    AddMembers(children, type, Value, InstanceMembers);

                    if (type.GetFields(StaticMembers).Length != 0 || type.GetProperties(StaticMembers).Length != 0)
                        children.Add(new ObjectNode(this, "Static members", type, typeof(Type), ObjectNodeType.StaticMembersViewRoot, ObjectNodeAccessType.None));

                    if (Value is IEnumerable)
                        children.Add(new ObjectNode(this, "Results View", Value, type, ObjectNodeType.ResultsViewRoot, ObjectNodeAccessType.None));
                    break;
            }

            return children;
        }

        /// <summary>
        /// Adds the readable fields and non-indexed properties of the type, sorted by name.
        /// Compiler-generated fields, such as property backing fields, are left out.
        /// </summary>
        private void AddMembers(List<ObjectNode> children, Type type, object instance, BindingFlags flags)
        {
            var nodes = new List<ObjectNode>();

            foreach (var field in type.GetFields(flags))
            {
                if (field.IsDefined(typeof(CompilerGeneratedAttribute), false))
                    continue;

                object value;
                try
                {
                    value = field.GetValue(instance);
                }
                catch (Exception ex)
                {
                    value = ex;
                }
                nodes.Add(new ObjectNode(this, field.Name, value, field.FieldType, ObjectNodeType.Field, GetAccessType(field.Attributes & FieldAttributes.FieldAccessMask)));
            }

            foreach (var property in type.GetProperties(flags))
            {
                var getter = property.GetGetMethod(true);
                if (getter == null || property.GetIndexParameters().Length != 0)
                    continue;

                object value;
                try
                {
                    value = getter.Invoke(instance, null);
                }
                catch (TargetInvocationException ex)
                {
                    value = ex.InnerException ?? ex;
                }
                catch (Exception ex)
                {
                    value = ex;
                }
                nodes.Add(new ObjectNode(this, property.Name, value, property.PropertyType, ObjectNodeType.Property, GetAccessType((FieldAttributes)(int)(getter.Attributes & MethodAttributes.MemberAccessMask))));
            }

            children.AddRange(nodes.OrderBy(x => x.Name, StringComparer.Ordinal));
        }

        private void AddElements(List<ObjectNode> children, IEnumerable elements)
        {
            int index = 0;
            foreach (var element in elements)
            {
                children.Add(new ObjectNode(this, "[" + index + "]", element, typeof(object), ObjectNodeType.Element, ObjectNodeAccessType.None));
                index++;
            }
        }

        /// <summary>
        /// Maps an access mask to the access level; field and method masks share their values.
        /// </summary>
        private static ObjectNodeAccessType GetAccessType(FieldAttributes access)
        {
            switch (access)
            {
                case FieldAttributes.Public: return ObjectNodeAccessType.Public;
                case FieldAttributes.Private: return ObjectNodeAccessType.Private;
                case FieldAttributes.Family: return ObjectNodeAccessType.Family;
                case FieldAttributes.Assembly: return ObjectNodeAccessType.Assembly;
                case FieldAttributes.FamORAssem: return ObjectNodeAccessType.FamilyOrAssembly;
                case FieldAttributes.FamANDAssem: return ObjectNodeAccessType.FamilyAndAssembly;
                default: return ObjectNodeAccessType.None;
            }
        }

        /// <summary>
        /// Simple values are shown as they are, without members.
        /// </summary>
        private static bool IsLeaf(Type type)
        {
            return type.IsPrimitive || type.IsEnum || type.IsPointer || type == typeof(string) || type == typeof(decimal);
        }

        #endregion Methods.
        #region M:Data.

        private readonly Type m_type;
        private IList<ObjectNode> m_children;

        #endregion M:Data.
    }
}
