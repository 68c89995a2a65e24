using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using ELMEVEX.UI;
using ELMEVEX.UI.Attributes;
using ELMEVEX.UI.Design;
using ELMEVEX.UI.Design.Models;
using ELMEVEX.UI.Design.Views;
using Xunit;

namespace ELMEVEX.Tests.UI
{
    /// <summary>
    /// The design layer without a window: a model type described for the UI, a view generated
    /// from the description, and the display metadata of members and enum values.
    /// </summary>
    public class DesignTests
    {
        /// <summary>
        /// Read through the descriptor's GetControllerAttribute, not from the model.
        /// </summary>
        [UINavigationMenu("Pay", "@Cancel")]
        public class InvoiceController
        {
            public void Pay(Invoice invoice) { invoice.Paid = true; }
        }

        /// <summary>
        /// GetDefaultController creates an InvoiceController for an Invoice.
        /// </summary>
        [UIController(typeof(InvoiceController))]
        public class Invoice
        {
            /// <summary>
            /// The Description becomes the Number editor's tooltip.
            /// </summary>
            [UIDescription(Show = true), Description("Printed on the invoice")]
            public string Number { get; set; }
            public bool Paid { get; set; }
            public int Quantity { get; set; }
            public DateTime Date { get; set; }
            public DayOfWeek Day { get; set; }
        }

        /// <summary>
        /// No type given, so the model acts as its own controller.
        /// </summary>
        [UIController]
        public class SelfControlled
        {
            public void Reset() { }
        }

        /// <summary>A model whose property set is chosen at run time.</summary>
        public class Bag : CustomTypeDescriptor
        {
            /// <summary>
            /// GetProperties reads Names on each call, so changing it leaves a descriptor's
            /// snapshot stale.
            /// </summary>
            public string[] Names = { "Number" };

            public override PropertyDescriptorCollection GetProperties()
            {
                var all = TypeDescriptor.GetProperties(typeof(Invoice));
                return new PropertyDescriptorCollection(Names.Select(x => all[x]).ToArray());
            }
        }

        [Fact]
        public void Descriptor_gives_properties_attributes_commands_and_the_default_controller()
        {
            var invoice = new Invoice();
            var controller = UIModelDescriptor.GetDefaultController(invoice);
            Assert.IsType<InvoiceController>(controller);
            var self = new SelfControlled();
            Assert.Same(self, UIModelDescriptor.GetDefaultController(self));
            // A type without UIController has no default controller.
            Assert.Null(UIModelDescriptor.GetDefaultController(new InvoiceController()));

            var descriptor = new UIModelDescriptorProvider().Create((object)invoice, controller);

            Assert.Equal(typeof(Invoice), descriptor.ModelType);
            // Properties come in declaration order.
            Assert.Equal(new[] { "Number", "Paid", "Quantity", "Date", "Day" }, descriptor.Properties.Select(x => x.Name));
            Assert.NotNull(descriptor.GetProperty("Number", typeof(string)));
            // The lookup checks the type too: a mismatch gives null.
            Assert.Null(descriptor.GetProperty("Number", typeof(int)));
            // CheckProperty returns the name or throws; CheckCommand below does the same for
            // commands.
            Assert.Equal("Quantity", descriptor.CheckProperty("Quantity", typeof(int)));
            Assert.ThrowsAny<Exception>(() => descriptor.CheckProperty("Missing", null));
            Assert.NotNull(descriptor.GetAttribute<UIControllerAttribute>());
            Assert.Equal(new[] { "Pay", "@Cancel" }, descriptor.GetControllerAttribute<UINavigationMenuAttribute>().Actions);
            Assert.Equal("Pay", descriptor.CheckCommand("Pay"));
            Assert.ThrowsAny<Exception>(() => descriptor.CheckCommand("Delete"));
            Assert.True(descriptor.IsUpToDate());

            var byType = new UIModelDescriptorProvider().Create(typeof(Invoice), null);
            Assert.Empty(byType.Commands.Commands);
            // Built by type, the descriptor has no commands, yet it is still compatible with the
            // controller-bound one.
            Assert.True(descriptor.IsCompatibleWith(byType));
        }

        [Fact]
        public void Descriptor_of_a_custom_type_descriptor_notices_when_its_properties_change()
        {
            var bag = new Bag();
            var descriptor = new UIModelDescriptorProvider().Create(bag, null);
            Assert.Equal(new[] { "Number" }, descriptor.Properties.Select(x => x.Name));
            Assert.True(descriptor.IsUpToDate());

            bag.Names = new[] { "Number", "Paid" };
            Assert.False(descriptor.IsUpToDate());
            Assert.False(descriptor.IsCompatibleWith(new UIModelDescriptorProvider().Create(bag, null)));
        }

        [Fact]
        public void View_binds_an_editor_to_each_property_and_buttons_to_the_navigation_commands()
        {
            var invoice = new Invoice();
            var descriptor = new UIModelDescriptorProvider().Create((object)invoice, UIModelDescriptor.GetDefaultController(invoice));

            var view = new UIViewGenerator().CreateView(descriptor, new UIViewBuilderSettings());

            var root = Assert.IsAssignableFrom<Control>(view.Content);
            var bindings = view.DataBindings.ToDictionary(x => x.SourceMember.MemberName, x => x.Control.GetType().Name + "." + x.TargetMember.MemberName);
            Assert.Equal("TextEditControl.Value", bindings["Number"]);
            Assert.Equal("CheckEditControl.Checked", bindings["Paid"]);
            Assert.Equal("NumericEditControl.Value", bindings["Quantity"]);
            Assert.Equal("DateTimeEditControl.Value", bindings["Date"]);
            Assert.Equal("NullableComboBox.Value", bindings["Day"]);
            Assert.All(view.DataBindings, x => Assert.Contains((Control)x.Control, Descendants(root)));

            var buttons = view.ActionBindings.Where(x => x.ControlEventName == "Click").Select(x => x.ActionName);
            // The footer puts "@Cancel" before "Pay", whatever the declared order, and adds
            // "@Functions" last.
            Assert.Equal(new[] { "@Cancel", "Pay", "@Functions" }, buttons);
            Assert.Equal("Printed on the invoice", view.ToolTips.Single(x => x.RelatedProperty == "Number").Text);
            // Each editor's label is its display name followed by a colon.
            Assert.Contains(Descendants(root), x => x.Text == "Quantity:");

            // Without a footer, no command buttons are made, but all five editors are.
            var bare = new UIViewGenerator().CreateView(descriptor, new UIViewBuilderSettings { CreateFooter = false });
            Assert.DoesNotContain(bare.ActionBindings, x => x.ActionName == "Pay");
            Assert.Equal(5, bare.DataBindings.Count);
        }

        static IEnumerable<Control> Descendants(Control control)
        {
            foreach (Control child in control.Controls)
            {
                yield return child;
                foreach (var inner in Descendants(child))
                    yield return inner;
            }
        }

        /// <summary>A resource class as a .resx designer would generate it.</summary>
        public static class Texts
        {
            /// <summary>
            /// Keys follow the patterns tested below. Parcel_Weight is the display name and
            /// Weight_Description the description. Shipping names the group, ParcelController_Send
            /// the method and Send_16x16 its 16-pixel image. Priority_Low names the enum value, and
            /// Urgent gives Urgent its image.
            /// </summary>
            public static string Parcel_Weight { get { return "Weight (kg)"; } }
            public static string Weight_Description { get { return "Gross weight"; } }
            public static string Shipping { get { return "Shipping data"; } }
            public static string ParcelController_Send { get { return "Send now"; } }
            public static Bitmap Send_16x16 { get { return new Bitmap(16, 16); } }
            public static string Priority_Low { get { return "Can wait"; } }
            public static Bitmap Urgent { get { return new Bitmap(16, 16); } }
        }

        [UIDisplay(typeof(Texts))]
        public class Parcel
        {
            /// <summary>
            /// The path splits on "/" into the groups "Shipping" and "Extra".
            /// </summary>
            [UIGroup("Shipping/Extra")]
            public double Weight { get; set; }
            [DisplayName("Recipient name")]
            public string Recipient { get; set; }
            public string TrackingCode { get; set; }
        }

        [UIDisplay(typeof(Texts))]
        public class ParcelController
        {
            [UIImage(typeof(Texts))]
            public void Send() { }
        }

        [UIDisplay(typeof(Texts)), Flags]
        public enum Priority
        {
            Low = 1,
            [Description("Needs action today")]
            High = 2,
            [UIImage(typeof(Texts))]
            Urgent = 4
        }

        [Fact]
        public void Member_metadata_comes_from_the_resource_type_then_attributes_then_the_name()
        {
            var weight = UIMemberDescriptor.Create(TypeDescriptor.GetProperties(typeof(Parcel))["Weight"]);
            Assert.Equal("Weight (kg)", weight.DisplayName);
            Assert.Equal("Gross weight", weight.Description);
            Assert.Equal(new[] { "Shipping", "Extra" }, weight.Group);
            Assert.Equal(new[] { "Shipping data", "Extra" }, weight.GroupDisplayName);
            // Descriptors are cached: the same property gives the same instance.
            Assert.Same(weight, UIMemberDescriptor.Create(TypeDescriptor.GetProperties(typeof(Parcel))["Weight"]));

            Assert.Equal("Recipient name", UIMemberDescriptor.Create(typeof(Parcel).GetProperty("Recipient")).DisplayName);
            // With neither a resource nor an attribute, the name is split into words.
            Assert.Equal("Tracking Code", UIMemberDescriptor.Create(typeof(Parcel).GetProperty("TrackingCode")).DisplayName);
            Assert.Empty(UIMemberDescriptor.Create(typeof(Parcel).GetProperty("TrackingCode")).Group);

            var send = UIMemberDescriptor.Create(typeof(ParcelController).GetMethod("Send"));
            Assert.Equal("Send now", send.DisplayName);
            Assert.Equal(new Size(16, 16), send.GetImage(16).Size);
            // No 32-pixel resource exists, so the image is null.
            Assert.Null(send.GetImage(32));

            Assert.Equal("Can wait", UIMemberDescriptor.Create(Priority.Low).DisplayName);
            Assert.Equal("Needs action today", UIMemberDescriptor.Create(Priority.High).DisplayName);
            // Urgent has no text resource or Description, so its name is used.
            Assert.Equal("Urgent", UIMemberDescriptor.Create(Priority.Urgent).DisplayName);
            Assert.NotNull(UIMemberDescriptor.Create(Priority.Urgent).GetImage());
            // A combined flag value is not a declared member and gets no descriptor.
            Assert.Null(UIMemberDescriptor.Create(Priority.Low | Priority.High));
            // A value that is neither an enum value nor a member throws.
            Assert.Throws<ArgumentException>(() => UIMemberDescriptor.Create((object)42));
        }
    }
}
