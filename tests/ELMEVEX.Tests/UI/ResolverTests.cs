using System.Linq;
using System.Windows.Forms;
using ELMEVEX.UI.Forms.Controls.Editors;
using Xunit;
using BuiltView = ELMEVEX.Tests.UI.ControlTemplateTests.BuiltView;
using EditorModel = ELMEVEX.Tests.UI.ControlTemplateTests.EditorModel;

namespace ELMEVEX.Tests.UI
{
    /// <summary>
    /// The branches UIModelResolver, UIViewModelResolver and UIViewResolver take by property type.
    /// </summary>
    public class ResolverTests
    {
        [Fact]
        public void EnumBecomesAComboOfItsValuesAndANullableEnumAddsAnEmptyEntry()
        {
            using (var view = new BuiltView(new EditorModel()))
            {
                // Editors are found by the name of the property they edit.
                var plain = view.Control<NullableComboBox>(nameof(EditorModel.Shade));
                var optional = view.Control<NullableComboBox>(nameof(EditorModel.OptionalShade));

                // Sorted by display name.
                Assert.Equal(new[] { "Dark", "Light", "Pastel" }, plain.Items.Cast<object>().Select(plain.GetItemText));
                // The nullable enum puts the empty entry first, so every value moves down by one
                // index.
                Assert.Equal(new[] { "", "Dark", "Light", "Pastel" }, optional.Items.Cast<object>().Select(optional.GetItemText));
                Assert.False(plain.AllowNull);
                Assert.Null(optional.Value);

                // Index 1 is Dark, the entry right after the empty one.
                view.Edit(() => optional.SelectedIndex = 1);
                Assert.Equal(ControlTemplateTests.Shade.Dark, ((EditorModel)view.Model).OptionalShade);
            }
        }

        [Fact]
        public void BoolBecomesACheckBoxAndANullableBoolAThreeStateOne()
        {
            var model = new EditorModel { Flag = true, Maybe = true };
            using (var view = new BuiltView(model))
            {
                var flag = view.Control<CheckEditControl>(nameof(model.Flag));
                var maybe = view.Control<CheckEditControl>(nameof(model.Maybe));
                // Only bool? gets three states.
                Assert.False(flag.ThreeState);
                Assert.True(flag.Checked);
                Assert.True(maybe.ThreeState);

                view.Edit(() => flag.Checked = false);
                Assert.False(model.Flag);

                // The indeterminate state is written to the model as null.
                view.Edit(() => maybe.CheckState = CheckState.Indeterminate);
                Assert.Null(model.Maybe);
            }
        }

        [Fact]
        public void NullableNumberCanBeClearedToNullAndAPlainOneKeepsItsValue()
        {
            var model = new EditorModel { Count = 5, Limit = 5 };
            using (var view = new BuiltView(model))
            {
                var count = view.Control<NumericEditControl>(nameof(model.Count));
                var limit = view.Control<NumericEditControl>(nameof(model.Limit));
                Assert.False(count.AllowNull);
                Assert.True(limit.AllowNull);

                // The user empties each field; reading the value, as leaving the field does, takes the text.
                view.Edit(() => { count.Text = ""; _ = count.Value; });
                view.Edit(() => { limit.Text = ""; _ = limit.Value; });

                // A plain int rejects the empty text: the text goes back to "5" and the model
                // keeps 5.
                Assert.Equal("5", count.Text);
                Assert.Equal(5, model.Count);
                // The nullable int takes the empty text as null.
                Assert.Null(model.Limit);

                // Negative values go through without a limit.
                view.Edit(() => count.Value = -3);
                Assert.Equal(-3, model.Count);
            }
        }
    }
}
