using System;
using System.Collections.Generic;
using System.Reflection;
using System.Windows.Forms;

namespace ELMEVEX.Controls
{
    /// <summary>
    /// Provides a convenient way of automatically grouping RadioButtons,
    /// and setting their value to the object and property which is to
    /// be represented by a group of radiobuttons.
    /// </summary>
    public class RadioButtonGroup
    {
        private readonly Dictionary<RadioButton, object> m_values = new Dictionary<RadioButton, object>();
        private object m_object;
        private PropertyInfo m_property;

        /// <summary>
        /// Sets the object which has the property that will be represented
        /// and controlled by a group of RadioButtons.
        /// </summary>
        /// <param name="obj">The object which ownes the property to control.</param>
        /// <param name="propertyName">The name of the property.</param>
        public void SetObject(object obj, string propertyName)
        {
            foreach (var item in m_values)
            {
                // Handlers are removed from the old buttons so they no longer write to the
                // previous object when their state changes.
                item.Key.CheckedChanged -= RadioButton_CheckedChanged;
            }
            m_values.Clear();
            m_object = obj;
            // GetProperty returns null for an unknown name, and a null obj throws here.
            m_property = m_object.GetType().GetProperty(propertyName);
        }

        /// <summary>
        /// Adds and registers a RadioButton with the control.
        /// </summary>
        /// <param name="rb">The RadioButton to add.</param>
        /// <param name="valueOnChecked">The value the property should have when the RadioButton is checked.</param> 
        public void Add(RadioButton rb, object valueOnChecked)
        {
            rb.CheckedChanged += RadioButton_CheckedChanged;
            m_values.Add(rb, valueOnChecked);
            object temp = m_property.GetValue(m_object, null);
            // The static Equals compares the current property value, which may be null, with
            // the button's value.
            rb.Checked = Equals(temp, valueOnChecked);
            // Called directly because setting Checked raises CheckedChanged only when the value
            // actually changes; this makes sure a checked button writes its value to the property.
            RadioButton_CheckedChanged(rb, null);
        }

        private void RadioButton_CheckedChanged(object sender, EventArgs e)
        {
            var radiobutton = sender as RadioButton;
            if (radiobutton.Checked)
            {
                // Writes the mapped value; unchecked buttons do nothing, since the button that was
                // checked does the write.
                m_property.SetValue(m_object, m_values[radiobutton], null);
            }
        }
    }
}
