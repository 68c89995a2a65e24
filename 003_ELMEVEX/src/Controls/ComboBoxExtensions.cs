/*
 * Stores values in a ComboBox wrapped as NamedValue<T> with display text, and unwraps the selected
 * one.
 */
using System.Windows.Forms;

namespace ELMEVEX.Controls
{
    public static class ComboBoxExtensions
    {
        public static void AddNamed<T>(this ComboBox.ObjectCollection collection, T value, string text)
        {
            collection.Add(new NamedValue<T>(value, text));
        }

        public static T GetSelectedItemFromNamedValue<T>(this ComboBox cb)
        {
            // Throws if SelectedItem is null or not a NamedValue of this exact T.
            return ((NamedValue<T>)cb.SelectedItem).Value;
        }
    }
}
