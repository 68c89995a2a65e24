namespace ELMEVEX.Reflection
{
    using System;

    /// <summary>
    /// Типы узлов инспектора объектов
    /// </summary>
    public enum ObjectNodeType: int
    {
        /// <summary>
        /// Kinds of node shown by the object inspector.
        /// </summary>
        Object,
        Element,
        Field,
        Property,
        TypesViewRoot,
        StaticMembersViewRoot,
        ResultsViewRoot
    }
}
