using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Media;
using ELMEVEX.ComponentModel;
using ELMEVEX.Drawing;
using ELMEVEX.UI.Resources;
using ELMEVEX.UI.WPF.Drawing;
using ELMEVEX.Utils;

namespace ELMEVEX.UI.WPF.Controls.ResourceView {
    /// <summary>
    /// Představuje popisovač přístupových vazeb potřebných pro interakci s <see cref="ELMEVEX.UI.Controls.ResourceView.ResourceView"/> hodnotou typu <see cref="Object"/>.
    /// </summary>
    /// <remarks>
    /// 	<para>
    /// Poskytuje také základní přístup k některým dalším strukturám použitým v ObjektovémComponentModel v kontextu <see cref="ELMEVEX.UI.Controls.ResourceView.ResourceView"/>.
    /// </para>
    /// </remarks> 
    public sealed class ResourceViewBucketAccessorDescriptor : AccessorDescriptor {
        #region Konstruktory a destruktory

        /// <summary>
        /// Inicializuje novou instanci třídyELMEVEX.UI.Controls.ResourceView.ObjectModel.ResourceViewBucketAccessorDescriptor za účelem přístupu k vazbám objektu hodnoty typu omezeného třídou System.Object.
        /// </summary>
        /// <param name="rowAccessor">Vazba přístupu k datům definující řádek požadovaného Bucketu</param>
        /// <param name="columnAccessor">Vazba přístupu k datům definující sloupec požadovaného Bucketu</param>
        public ResourceViewBucketAccessorDescriptor(object rowAccessor, object columnAccessor)
            : this(typeof(object), rowAccessor, columnAccessor) {
        }
        /// <summary>
        /// Inicializuje novou instanci třídy ELMEVEX.UI.Controls.ResourceView.ObjectModel.ResourceViewBucketAccessorDescriptor za účelem přístupu k vazbám komponenty poskytující hodnoty typu vnesené parametrem <paramref name="componentType"/>.
        /// </summary>
        /// <param name="componentType">Typ hodnoty konkrétní vazby, kterou chceme používat</param>
        /// <param name="rowAccessor">Vazba přístupu k datům definující řádek požadovaného Bucketu</param>
        /// <param name="columnAccessor">Vazba přístupu k datům definující sloupec požadovaného Bucketu</param>
        public ResourceViewBucketAccessorDescriptor(Type componentType, object rowAccessor, object columnAccessor)
            : base(componentType) {
            // The order matters: both setters reject null, and RefreshColorDelegates runs last so
            // the color delegates start out matching the color accessors, which are null at this
            // point.
            this.RowAccessor = rowAccessor;
            this.ColumnAccessor = columnAccessor;
            this.RefreshColorDelegates();
        }
        #endregion

        #region Owner class properties

        #region Položky

        /// <summary>
        /// Získá nebo nastavuje vazbu přístupu k datům definující řádek požadovaného Bucketu
        /// </summary>
        [DefaultValue("Row")]
        public object RowAccessor {
            // Returns the Accessor wrapper, not the value that was passed to the setter.
            get { return m_rowAccessor; }
            set {
                Guard.ArgumentNotNull(value, "value");
                this.SetAccessor<object>(ref m_rowAccessor, value);
            }
        }
        private Accessor<object> m_rowAccessor;

        /// <summary>
        /// Získá nebo nastavuje vazbu přístupu k datům definující sloupec požadovaného Bucketu
        /// </summary>
        [DefaultValue("Column")]
        public object ColumnAccessor {
            get { return m_columnAccessor; }
            set {
                Guard.ArgumentNotNull(value, "value");
                this.SetAccessor<object>(ref m_columnAccessor, value);
            }
        }
        private Accessor<object> m_columnAccessor;

        /// <summary>
        /// Získá nebo nastavuje vazbu přístupu k datům definující kapacitu požadovaného Bucketu
        /// </summary>
        public object CapacityAccessor {
            // Optional; CapacityDelegate returns null while this accessor is unset.
            get { return m_capacityAccesor; }
            set { this.SetAccessor<double>(ref m_capacityAccesor, value); }
        }
        private Accessor<double> m_capacityAccesor;

        /// <summary>
        /// Defaults to the item's ToString, so TextDelegate always has a value and the setter does
        /// not accept null.
        /// </summary>
        private Accessor<string> m_textAccessor = new Accessor<string>(x => x.ToString());

        /// <summary>
        /// Získá nebo nastavuje vazbu přístupu k textu požadovaného Bucketu
        /// </summary>
        public object TextAccessor {
            get { return m_textAccessor; }
            set {
                Guard.ArgumentNotNull(value, "value");
                this.SetAccessor<string>(ref m_textAccessor, value);

            }
        }

        /// <summary>
        /// Získá nebo nastavuje barvu Bucketu v grafickém zobrazení <see cref="ResourceView"/>u
        /// </summary>
        /// 
        /// <remarks>
        ///  Tato vazba je voliteelná : V případě, že není nastavena, Bucket je znázorněn jako průhledný a bez výplně.
        /// </remarks>
        public object ColorAccessor {
            get { return m_colorAccessor; }
            set {
                // The delegates are rebuilt only when SetAccessor reports a change.
                if (this.SetAccessor<Color>(ref m_colorAccessor, value))
                    this.RefreshColorDelegates();
            }
        }
        private Accessor<Color> m_colorAccessor;

        /// <summary>
        /// Získá nebo nastavuje barvu ohraničení Bucketu v grafickém zobrazení <see cref="ResourceView"/>u 
        /// </summary>
        /// <remarks>
        ///  Tato vazba je voliteelná : V případě, že není nastavena, Bucket je znázorněn jako průhledný a bez výplně.
        /// </remarks>
        public object BarColorAccessor {
            get { return m_barColorAccessor; }
            set {
                if (this.SetAccessor<Color>(ref m_barColorAccessor, value))
                    this.RefreshColorDelegates();
            }
        }
        private Accessor<Color> m_barColorAccessor;

        /// <summary>
        /// Získá nebo nastavuje barvu ohraničení Bucketu v grafickém zobrazení <see cref="ResourceView"/>u 
        /// </summary>
        /// <remarks>
        ///  Tato vazba je voliteelná : V případě, že není nastavena, Bucket je znázorněn jako průhledný a bez výplně.
        /// </remarks>
        public object FontColorAccessor {
            get { return m_fontColorAccessor; }
            set {
                if (this.SetAccessor<Color>(ref m_fontColorAccessor, value))
                    this.RefreshColorDelegates();
            }
        }
        private Accessor<Color> m_fontColorAccessor;
        #endregion
        #endregion

        #region Delegáty
        /// <summary>
        /// Získá delegát pro vazbu přístupu k datům na přiřazené řádky  
        /// </summary>
        public Func<object, object> RowDelegate {
            // Throws if RowAccessor was never set; the constructors always set it.
            get { return m_rowAccessor.Delegate; }
        }

        /// <summary>
        /// Získá delegát pro vazbu přístupu k datům na přiřazené sloupce 
        /// </summary>
        public Func<object, object> ColumnDelegate {
            get { return m_columnAccessor.Delegate; }
        }

        /// <summary>
        /// Získá delegát pro vazbu přístupu k datům na přiřazené kapaciity 
        /// </summary>
        public Func<object, double> CapacityDelegate {
            get { return m_capacityAccesor == null ? null : m_capacityAccesor.Delegate; }
        }

        /// <summary>
        /// Získá delegát pro vazbu k textu Bucketu
        /// </summary>
        /// <value>Delegát, který je používán v <see cref="ELMEVEX.UI.Controls.ResourceView.ResourceView"/> k získání textu Bucketu</value>
        /// <seealso cref="ELMEVEX.UI.Controls.ResourceView.ResourceView"/>
        /// <seealso cref="ELMEVEX.UI.Controls.ResourceView.ResourceView.TextRequired"/>
        /// <seealso cref="ELMEVEX.UI.Controls.ResourceView.ResourceView.TextAccessorDescriptor"/>
        public Func<object, string> TextDelegate {
            get { return m_textAccessor.Delegate; }
        }

        /// <summary>
        /// Získá delegát pro vazbu k barvě Bucketu 
        /// </summary>
        public Func<object, Color> ColorDelegate {
            get { return m_colorDelegate; }
        }
        private Func<object, Color> m_colorDelegate;

        /// <summary>
        /// Získá delegát pro vazbu k barvě ohraničení Bucketu 
        /// </summary>
        public Func<object, Color> BarColorDelegate {
            get { return m_barColorDelegate; }
        }
        private Func<object, Color> m_barColorDelegate;

        /// <summary>
        /// Získá delegát pro vazbu k barvě textu Bucketu 
        /// </summary>
        public Func<object, Color> FontColorDelegate {
            // Unlike the fill and bar colors, this is read from the accessor directly and not
            // cached, so no refresh is needed for it.
            get { return m_fontColorAccessor == null ? null : m_fontColorAccessor.Delegate; }
        }
        #endregion

        #region Methods

        /// <summary>
        /// Aktualizuje hodnoty vlastností a delegátů barev
        /// </summary>
        private void RefreshColorDelegates() {
            // No default color is substituted here: an unset accessor leaves the delegate null,
            // and callers have to allow for that.
            m_colorDelegate = m_colorAccessor == null ? null : m_colorAccessor.Delegate;
            m_barColorDelegate = m_barColorAccessor == null ? null : m_barColorAccessor.Delegate;
        }
        #endregion
    }
}
