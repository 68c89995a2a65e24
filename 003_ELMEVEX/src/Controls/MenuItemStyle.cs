/*
 * Holds the colours, fonts and dimensions a menu uses to draw its items, and announces colour and
 * dimension changes through StyleChanged. MenuItem reads these values while painting and uses
 * MinimumWidth as a floor for its measured width. The ExpandableObjectConverter lets a property
 * grid show the style as an expandable node.
 */
using System;
using System.Drawing;
using System.ComponentModel;

namespace ELMEVEX.Controls {

    [TypeConverter(typeof(ExpandableObjectConverter))]
    public class MenuItemStyle {

        /// <summary>
        /// Raised only through SendInvalidate. Nothing in this class listens to it; subscribers
        /// decide how to refresh.
        /// </summary>
        [Browsable(false)]
        public event EventHandler StyleChanged;

        private Color _textColor = Color.Black;
        [DefaultValue(typeof(Color), "Black")]
        public Color TextColor {
            get { return _textColor; }
            set {
                // Every colour and dimension setter compares first, so assigning the current value
                // raises no StyleChanged.
                if (_textColor != value) {
                    _textColor = value;
                    SendInvalidate();
                }
            }
        }

        private Font _textFont = new Font("Verdana", 8.25f, FontStyle.Bold);
        [DefaultValue(typeof(Font), "Verdana; 8.25F; FontStyle.Bold")]
        public Font TextFont {
            get { return _textFont; }
            // Font setters store the value without calling SendInvalidate, so StyleChanged is not
            // raised for font changes.
            set { _textFont = value; }
        }

        private Color _subTextColor = Color.Black;
        [DefaultValue(typeof(Color), "Black")]
        public Color SubTextColor {
            get { return _subTextColor; }
            set {
                if (_subTextColor != value) {
                    _subTextColor = value;
                    SendInvalidate();
                }
            }
        }

        private Font _subTextFont = new Font("Verdana", 8.25f, FontStyle.Regular);
        [DefaultValue(typeof(Color), "Verdana; 8.25F; FontStyle.Bold")]
        public Font SubTextFont {
            get { return _subTextFont; }
            set { _subTextFont = value; }
        }

        /// <summary>
        /// Each A/B pair is the top and bottom colour of the vertical gradient in MenuItem paint.
        /// The Selected pair is used when the item is selected or pressed, the Focus pair on focus
        /// or hover, and ColorA/ColorB otherwise.
        /// </summary>
        private Color _selectedColorA = Color.FromArgb(255, 206, 158);
        [DefaultValue(typeof(Color), "255, 206, 158")]
        public Color SelectedColorA {
            get { return _selectedColorA; }
            set {
                if (_selectedColorA != value) {
                    _selectedColorA = value;
                    SendInvalidate();
                }
            }
        }

        private Color _selectedColorB = Color.FromArgb(255, 227, 199);
        [DefaultValue(typeof(Color), "255, 227, 199")]
        public Color SelectedColorB {
            get { return _selectedColorB; }
            set {
                if (_selectedColorB != value) {
                    _selectedColorB = value;
                    SendInvalidate();
                }
            }
        }

        private Color _focusColorA = Color.FromArgb(163, 227, 254);
        [DefaultValue(typeof(Color), "163, 227, 254")]
        public Color FocusColorA {
            get { return _focusColorA; }
            set {
                if (_focusColorA != value) {
                    _focusColorA = value;
                    SendInvalidate();
                }
            }
        }

        private Color _focusColorB = Color.FromArgb(204, 235, 254);
        [DefaultValue(typeof(Color), "204, 235, 254")]
        public Color FocusColorB {
            get { return _focusColorB; }
            set {
                if (_focusColorB != value) {
                    _focusColorB = value;
                    SendInvalidate();
                }
            }
        }

        private Color _colorA = Color.FromArgb(246, 246, 246);
        [DefaultValue(typeof(Color), "246, 246, 246")]
        public Color ColorA {
            get { return _colorA; }
            set {
                if (_colorA != value) {
                    _colorA = value;
                    SendInvalidate();
                }
            }
        }

        private Color _colorB = Color.FromArgb(241, 241, 241);
        [DefaultValue(typeof(Color), "241, 241, 241")]
        public Color ColorB {
            get { return _colorB; }
            set {
                if (_colorB != value) {
                    _colorB = value;
                    SendInvalidate();
                }
            }
        }        

        private int _height = 50;
        [DefaultValue(50)]
        public int Height {
            get { return _height; }
            set {
                if (_height != value) {
                    _height = value;
                    SendInvalidate();
                }
            }
        }

        /// <summary>
        /// MenuItem.GetMiniumumSize raises any narrower measured width to this value. The field
        /// starts at 80.
        /// </summary>
        private int _minimumWidth = 80;
        [DefaultValue(100)]
        public int MinimumWidth {
            get { return _minimumWidth; }
            set {
                if (_minimumWidth != value) {
                    _minimumWidth = value;
                    SendInvalidate();
                }
            }
        }

        /// <summary>
        /// Public, so callers can force a refresh notification without changing a value. When
        /// nobody has subscribed, it does nothing.
        /// </summary>
        public void SendInvalidate() {
            if (StyleChanged != null) {
                StyleChanged(this, EventArgs.Empty);
            }
        }
    }
}
