using System;
using System.ComponentModel;
using System.Windows;
using ELMEVEX.ComponentModel;
using ELMEVEX.UI.Resources;
using ELMEVEX.UI.WPF.Drawing;
using ELMEVEX.Utils;

namespace ELMEVEX.UI.WPF.Controls.ResourceView {
    /// <summary>
    /// Représente un descripteur d'accesseurs permettant d'interagir avec un <see cref="ELMEVEX.UI.Controls.ResourceView.ResourceView"/> manipulant des objets de type <see cref="System.Object"/>.
    /// </summary>
    /// <remarks>
    /// 	<para>
    /// Il permet également d'accéder simplement à d'autre structures utilisées par ObjectComponentModel dans le cadre d'un <see cref="ELMEVEX.UI.Controls.ResourceView.ResourceView"/>.
    /// </para>
    /// </remarks> 
    public class ResourceViewRowColumnAccessorDescriptor : AccessorDescriptor {
        #region Constructors

        /// <summary>
        /// Puis instancier un nouveau descripteur permettant d'accéder aux accesseurs d'un composant fournissant des éléments de type <see cref="System.Object"/>,
        ///  pour le montrer dans Header d'Rows/Columns.
        /// </summary>
        public ResourceViewRowColumnAccessorDescriptor()
            : this(typeof(object)) {
        }
       
        /// <summary>
        /// Defaults to ToString, so TextDelegate works before any accessor is assigned, even though
        /// DefaultValue declares null.
        /// </summary>
        private Accessor<string> m_textAccessor = new Accessor<string>(x => x.ToString());
        /// <summary>
        /// Puis instancier un nouveau descripteur permettant d'accéder aux accesseurs d'un composant fournissant des éléments d'un type défini par <paramref name="componentType"/>, 
        /// pour le montrer dans Header d'Rows/Columns.
        /// </summary>
        /// <param name="componentType">Type d'élément fourni par le composant que l'on veut utiliser avec ce descripteur.</param>
        public ResourceViewRowColumnAccessorDescriptor(Type componentType)
            : base(componentType) {        
        }
        #endregion

        #region Owner class properties

        #region Items

        /// <summary>
        /// Gets or sets the accessor corresponding to the text of the element.
        /// </summary>
        [DefaultValue(null)]
        public object TextAccessor {
            get { return m_textAccessor; }
            set {
                Guard.ArgumentNotNull(value, "value");
                this.SetAccessor<string>(ref m_textAccessor, value);
                
            }
        }
        #endregion
        #endregion

        #region Delegates
        /// <summary>
        /// Gets the delegate corresponding to the text of the element.
        /// </summary>
        public Func<object, string> TextDelegate {
            get { return m_textAccessor.Delegate; }
        }
        #endregion

    }
}
