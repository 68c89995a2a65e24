using System;
using System.ComponentModel;
using System.Windows.Media;
using ELMEVEX.ComponentModel;
using ELMEVEX.Drawing;
using ELMEVEX.UI.Resources;
using ELMEVEX.UI.WPF.Drawing;
using ELMEVEX.Utils;

namespace ELMEVEX.UI.WPF.Controls.ResourceView {
    /// <summary>
    /// Poskytuje zpětný přístup k vazbám objektu pro poskytování úsekového charakteru. 
    /// </summary>
    public sealed class ResourceViewTaskAccessorDescriptor : AccessorDescriptor {
        #region Konstruktory a destruktory

        /// <summary>
        /// Inicializuje novou instanci  <see cref="ResourceViewTaskAccessorDescriptor"/>
        /// pro přístup k zadanému BucketAccessoru u objektu omezeného (meze)  <see cref="System.Object"/> typu hodnoty jejich vazeb.
        /// </summary>
        public ResourceViewTaskAccessorDescriptor(object BucketAccessor)
            : this(typeof(object), BucketAccessor) {
        }
        /// <summary>
        /// Text and description both default to ToString; DescriptionDelegate uses the text
        /// delegate only if the description accessor is cleared to null.
        /// </summary>
        private Accessor<string> m_textAccessor = new Accessor<string>(x => x.ToString());
        private Accessor<string> m_descriptionAccessor = new Accessor<string>(x => x.ToString());
        /// <summary>
        /// Inivializuje novou instanci <see cref="ResourceViewTaskAccessorDescriptor"/>  
        /// pro přístup k zadanému BucketAccessoru u typu hodnoty vnesenému jako <see cref="Type"/>.
        /// </summary>
        public ResourceViewTaskAccessorDescriptor(Type componentType, object bucketAccessor)
            : base(componentType) {
            // BucketAccessor rejects null, so BucketDelegate can always be read after
            // construction.
            this.BucketAccessor = bucketAccessor;
            this.RefreshColorDelegates();
        }
        #endregion

        #region Owner class properties

        #region Items
        /// <summary>
        /// získá nebo nastavuje zpětnou vazbu pro přístup k datům srovnávacího Bucketu 
        /// </summary>
        [DefaultValue("Bucket")]
        public object BucketAccessor {
            get { return m_BucketAccessor; }
            set {
                Guard.ArgumentNotNull(value, "value");
                this.SetAccessor<object>(ref m_BucketAccessor, value);
            }
        }
        private Accessor<object> m_BucketAccessor;

        /// <summary>
        /// Získá a nebo nastavuje vazbu přístupu k datům u Bucketu <see cref="ELMEVEX.UI.Controls.ResourceView.ResourceView"/> s kapacitou veškerých vnesených úseků.
        /// </summary>
        public object ConsumptionAccessor {
            get { return m_consumptionAccessor; }
            set { this.SetAccessor<double>(ref m_consumptionAccessor, value); }
        }
        private Accessor<double> m_consumptionAccessor;

        /// <summary>
        /// Získá nebo nastavuje výchozí hodnota pro přístup k datům, z nichž by mělo docházet ke skupinování úseků.
        /// </summary>
        public object GroupAccessor {
            get { return m_groupAccessor; }
            set {
                Guard.ArgumentNotNull(value, "value");
                this.SetAccessor<object>(ref m_groupAccessor, value);
            }
        }
        private Accessor<object> m_groupAccessor;

        /// <summary>
        /// Získá a nebo nastavuje vazbu přístupu k datům u textu <see cref="ELMEVEX.UI.Controls.ResourceView.ResourceView"/> s kapacitou veškerých úseků.
        /// </summary>
        public object TextAccessor {
            get { return m_textAccessor; }
            set {
                Guard.ArgumentNotNull(value, "value");
                this.SetAccessor<string>(ref m_textAccessor, value);
            }
        }

        public object DescriptionAccessor {
            get { return m_descriptionAccessor; }
            set {
                this.SetAccessor<string>(ref m_descriptionAccessor, value);
            }
        }

        /// <summary>
        /// Získá nebo nastavuje vazbu přístupu k datům u dat poskytovatele pro barvě úseků <see cref="ELMEVEX.UI.Controls.ResourceView.ResourceView"/> 
        /// </summary>
        /// 
        /// <remarks>
        ///  Tato vazba je voliteelná : V případě, že není nastavena, Bucket je znázorněn jako průhledný a bez výplně.
        /// </remarks>
        public object ColorAccessor {
            get { return m_colorAccessor; }
            set {
                if (this.SetAccessor<Color>(ref m_colorAccessor, value))
                    this.RefreshColorDelegates();
            }
        }
        private Accessor<Color> m_colorAccessor;

        /// <summary>
        /// Získá nebo nastavuje vazbu přístupu k datům u dat poskytovatele pro okraje úseků <see cref="ELMEVEX.UI.Controls.ResourceView.ResourceView"/> 
        /// </summary>
        /// <remarks>
        ///  Tato vazba je voliteelná : V případě, že není nastavena, Bucket je znázorněn jako průhledný a bez výplně.
        /// </remarks>
        public object BorderColorAccessor {
            get { return m_borderColorAccessor; }
            set {
                if (this.SetAccessor<Color>(ref m_borderColorAccessor, value))
                    this.RefreshColorDelegates();
            }
        }
        private Accessor<Color> m_borderColorAccessor;

        /// <summary>
        /// Získá nebo nastavuje vazbu přístupu k datům u dat poskytovatele pro barvu textu úseků <see cref="ELMEVEX.UI.Controls.ResourceView.ResourceView"/> 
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
        /// Odkazuje na vazbu přístupu k datům na přiřazený Bucket 
        /// </summary>
        public Func<object, object> BucketDelegate {
            get { return m_BucketAccessor.Delegate; }
        }
        /// <summary>
        /// Odkazuje na vazebný delegát s kapacitou úseku 
        /// </summary>
        public Func<object, double> ConsumptionDelegate {
            get { return m_consumptionAccessor == null ? null : m_consumptionAccessor.Delegate; }
        }
        /// <summary>
        /// Odkazuje na vazebný delegát skupinování dat 
        /// </summary>
        public Func<object, object> GroupDelegate {
            get { return m_groupAccessor == null ? null : m_groupAccessor.Delegate; }
        }
        /// <summary>
        /// Odkazuje na vazebný delegát pro text úseku 
        /// </summary>
        public Func<object, string> TextDelegate {
            get { return m_textAccessor.Delegate; }
        }
        /// <summary>
        /// Odkazuje na vazebný delegát pro určování popisku úseku 
        /// </summary>
        public Func<object, string> DescriptionDelegate {
            get { return (this.m_descriptionAccessor == null) ? this.m_textAccessor.Delegate : this.m_descriptionAccessor.Delegate; }
        }

        /// <summary>
        /// Odkazuje na vazbu přístupu k barvě úseku.
        /// </summary>
        /// <value>Delegát, který je používán v <see cref="ELMEVEX.UI.Controls.ResourceView.ResourceView"/> k získání barvy výplně úseku.</value>
        /// <seealso cref="ELMEVEX.UI.Controls.ResourceView.ResourceView"/>
        /// <seealso cref="ELMEVEX.UI.Controls.ResourceView.ResourceView.ColorProviderRequired"/>
        /// <seealso cref="ELMEVEX.UI.Controls.ResourceView.ResourceView.ColorAccessorDescriptor"/>
        public Func<object, Color> ColorDelegate {
            get { return m_colorDelegate; }
        }
        private Func<object, Color> m_colorDelegate;

        /// <summary>
        /// Odkazuje na vazebný delegát pro okraj úseku 
        /// </summary>
        public Func<object, Color> BorderColorDelegate {
            get { return m_borderColorDelegate; }
        }
        private Func<object, Color> m_borderColorDelegate;
        /// <summary>
        /// Odkazuje na vazebný delegát pro barvu textu úseku 
        /// </summary>
        public Func<object, Color> FontColorDelegate {
            get { return m_fontColorAccessor == null ? null : m_fontColorAccessor.Delegate; }
        }
        #endregion

        #region Methods

        /// <summary>
        /// Aktualizuje hodnoty vlastností a delegátů barev.
        /// </summary>
        /// <remarks>
        /// Metoda je volána pokaždé při změně vlastnonsti <see cref="ColorAccessor"/> a <see cref="BorderColorAccessor"/>.
        /// </remarks>
        private void RefreshColorDelegates() {
            // Podle implementace okraje je barva vyplnění délána svislou podmínkou
            Color defaultColor = Color.FromRgb(178, 225, 255);
            // The default border is the default fill moved 20 percent toward black.
            Color defaultBorderColor = ColorHelper.Lerp(defaultColor, Colors.Black, 0.2f);

            // Barva výplně
            if (this.m_colorAccessor != null)
                this.m_colorDelegate = m_colorAccessor.Delegate;
            else if (this.m_borderColorAccessor != null) {
                // The delegate is captured now, so reassigning the accessor later needs another
                // refresh, which the setters trigger.
                var del = m_borderColorAccessor.Delegate;

                this.m_colorDelegate = x => { return ColorHelper.Lerp(del(x), Colors.White, 0.2f); };
            }
            else
                this.m_colorDelegate = x => defaultColor;

            // Barva ohraničení
            if (this.m_borderColorAccessor != null)
                this.m_borderColorDelegate = m_borderColorAccessor.Delegate;
            else if (this.m_colorAccessor != null) {
                var del = m_colorAccessor.Delegate;
                this.m_borderColorDelegate = x => { return ColorHelper.Lerp(del(x), Colors.Black, 0.2f); };
            }
            else
                this.m_borderColorDelegate = x => defaultBorderColor;
        }
        #endregion
    }
}
