/*
 * Describes a search bar in a view model tree; TextMember holds the data member its text works
 * with. View building reaches it through a visitor, and ToString gives a short label.
 */
using ELMEVEX.ComponentModel;
using ELMEVEX.UI.ComponentModel;
using ELMEVEX.UI.Design.Models;
using ELMEVEX.UI.Design.Views;
using ELMEVEX.UI.Events;
using ELMEVEX.Utils;

namespace ELMEVEX.UI.Design.ViewModels
{
    /// <summary>
    /// Represents a search bar.
    /// </summary>
    public class UISearchBarModel : UIViewModel
    {
        #region Properties.

        /// <summary>
        /// Gets or sets a member definition. [Required]
        /// </summary>
        public virtual IDataMemberDescriptor TextMember { get; set; }

        #endregion Properties.
        #region Overrides.

        /// <inheritdoc />
        protected internal override object Accept(IUIViewBuilder context, IUIViewModelVisitor visitor)
        {
            // Double dispatch: the visitor's search-bar method handles this model, and its result
            // goes back to the builder.
            return visitor.VisitSearchBarModel(context, this);
        }

        /// <inheritdoc />
        public override string ToString()
        {
            // Falls back to the literal "null" when TextMember or its MemberName is null.
            return "SearchBar: [" + (TextMember?.MemberName ?? "null");
        }

        #endregion Overrides.
    }
}
