/*
 * Static text item of a node line whose text is either stored in the item or read from a bound
 * object. ToString returns that text, which the base layout measures to get the item's width.
 */
namespace ELMEVEX.UI.Forms.Controls.TreeDesigner
{
    public class TreeDesignerNodeLineItemText : TreeDesignerNodeLineItem
    {
        private string _text;
        private object _dataSource;
        private string _dataMember;

        public override bool IsStatic { get { return true; } }

        /// <summary>
        /// With no source, the stored text is returned. With a source but no member, the source's
        /// ToString is used. Otherwise the named public property is read by reflection, and a null
        /// value becomes an empty string. DataMember must name a property of the source's runtime
        /// type.
        /// </summary>
        public string Text
        {
            get
            {
                if (DataSource == null)
                {
                    return _text;
                }
                if (string.IsNullOrEmpty(DataMember))
                {
                    return DataSource.ToString();
                }
                var value = DataSource.GetType().GetProperty(DataMember).GetValue(DataSource, null);
                return value != null ? value.ToString() : string.Empty;
            }
            set
            {
                // While a source is bound, assigning Text is silently ignored.
                if (DataSource != null)
                {
                    return;
                }
                SetValue("Text", ref _text, value);
            }
        }
        public object DataSource { get { return _dataSource; } set { SetValue("DataSource", ref _dataSource, value); } }
        public string DataMember { get { return _dataMember; } set { SetValue("DataMember", ref _dataMember, value); } }

        public TreeDesignerNodeLineItemText()
        {
        }
        /// <summary>
        /// These constructors set the fields directly rather than through SetValue.
        /// </summary>
        public TreeDesignerNodeLineItemText(string text)
        {
            _text = text;
        }
        public TreeDesignerNodeLineItemText(object dataSource, string dataMember)
        {
            _dataSource = dataSource;
            _dataMember = dataMember;
        }

        public override string ToString()
        {
            return Text;
        }

    }
}
