using System;
using System.Drawing;
using System.Windows.Forms;

namespace ELMEVEX.Forms
{
    /// <summary>
    /// Common data of a Navigator menu entry (top menu and bottom buttons). Every change of a
    /// shown property raises <see cref="DataChanged"/>, which the Navigator uses to update the
    /// control it built for the entry.
    /// </summary>
    public abstract class NavigatorMenuItemBase
    {
        private string _id;
        private string _text;
        private Image _icon;
        private Color _foreColor;
        private bool _enabled = true;
        private bool _visible = true;
        private Keys _shortcut = Keys.None;

        /// <summary>Raised when a property of the entry changes.</summary>
        public event EventHandler DataChanged;

        /// <summary>Identifier of the entry; entries with the same id are merged in the menu.</summary>
        public string Id
        {
            get { return _id; }
            set
            {
                if (_id != value)
                {
                    _id = value;
                    PropertyChanged();
                }
            }
        }

        /// <summary>Text shown on the entry.</summary>
        public string Text
        {
            get { return _text; }
            set
            {
                if (_text != value)
                {
                    _text = value;
                    PropertyChanged();
                }
            }
        }

        /// <summary>Image shown on the entry.</summary>
        public Image Icon
        {
            get { return _icon; }
            set
            {
                if (_icon != value)
                {
                    _icon = value;
                    PropertyChanged();
                }
            }
        }

        /// <summary>Text colour; <see cref="Color.Empty"/> keeps the default colour.</summary>
        public Color ForeColor
        {
            get { return _foreColor; }
            set
            {
                if (_foreColor != value)
                {
                    _foreColor = value;
                    PropertyChanged();
                }
            }
        }

        /// <summary>Whether the entry can be clicked; true by default.</summary>
        public bool Enabled
        {
            get { return _enabled; }
            set
            {
                if (_enabled != value)
                {
                    _enabled = value;
                    PropertyChanged();
                }
            }
        }

        /// <summary>Whether the entry is shown; true by default.</summary>
        public bool Visible
        {
            get { return _visible; }
            set
            {
                if (_visible != value)
                {
                    _visible = value;
                    PropertyChanged();
                }
            }
        }

        /// <summary>Keyboard shortcut of the entry.</summary>
        public Keys Shortcut
        {
            get { return _shortcut; }
            set
            {
                if (_shortcut != value)
                {
                    _shortcut = value;
                    PropertyChanged();
                }
            }
        }

        /// <summary>Handler called when the entry is clicked.</summary>
        public EventHandler MouseClick { get; set; }

        /// <summary>
        /// Called by <see cref="Refresh"/> with this entry, so it can update its own state
        /// (text, enabled, visible...) before the menu is shown.
        /// </summary>
        public Action<NavigatorMenuItemBase> RefreshFunction { get; set; }

        /// <summary>Updates the entry through its <see cref="RefreshFunction"/>, if it has one.</summary>
        public virtual void Refresh()
        {
            if (RefreshFunction != null)
                RefreshFunction(this);
        }

        /// <summary>Raises <see cref="DataChanged"/>.</summary>
        protected void PropertyChanged()
        {
            var handler = DataChanged;
            if (handler != null)
                handler(this, EventArgs.Empty);
        }
    }
}
