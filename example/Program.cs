using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using ELMEVEX.ComponentModel.DataAnnotations;
using ELMEVEX.Data;
using ELMEVEX.UI;
using ELMEVEX.UI.Attributes;

namespace ELMEVEX.Example
{
    /// <summary>
    /// How urgent an order is.
    /// </summary>
    public enum Priority
    {
        Low,
        Normal,
        High
    }

    /// <summary>
    /// One line of an order, shown as a grid row.
    /// </summary>
    public class OrderLine
    {
        [UIListColumn(0)]
        public string Product { get; set; }

        [UIListColumn(1)]
        public int Quantity { get; set; }
    }

    /// <summary>
    /// The sample model: every property gets an editor in the generated window. The version
    /// lets the window ask before unsaved changes are dropped; Validate marks an empty customer.
    /// The window is made tall enough for the list below the two groups.
    /// </summary>
    [UIWindowLayout(MinWidth = 640, MinHeight = 640)]
    public class Order : INotifyPropertyChanged, IObjectVersion, IValidatable
    {
        private string _customer = "Contoso";
        private int _number = 1001;
        private decimal _discount = 2.5m;
        private bool _paid;
        private Priority _priority = Priority.Normal;
        private DateTime _ordered = DateTime.Today;
        private TimeSpan _deliveryTime = TimeSpan.FromHours(2);
        private DateTimeRange _delivery = new DateTimeRange(DateTime.Today, DateTime.Today.AddDays(7));

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Gets the number of changes made to the order.
        /// </summary>
        public int Version { get; private set; }

        [UIGroup("Order")]
        [UILabel(CustomText = "Customer name")]
        [NotNullOrEmpty]
        public string Customer { get => _customer; set => Set(ref _customer, value, nameof(Customer)); }

        [UIGroup("Order")]
        [UINumeric(1, 9999)]
        public int Number { get => _number; set => Set(ref _number, value, nameof(Number)); }

        [UIGroup("Order")]
        [UINumeric(0.0, 100.0, DecimalPlaces = 2, Unit = "%")]
        public decimal Discount { get => _discount; set => Set(ref _discount, value, nameof(Discount)); }

        [UIGroup("Order")]
        public bool Paid { get => _paid; set => Set(ref _paid, value, nameof(Paid)); }

        [UIGroup("Order")]
        public Priority Priority { get => _priority; set => Set(ref _priority, value, nameof(Priority)); }

        [UIGroup("Delivery")]
        [UIDateTime(UIDateTimeType.Date)]
        public DateTime Ordered { get => _ordered; set => Set(ref _ordered, value, nameof(Ordered)); }

        [UIGroup("Delivery")]
        [UITimeSpan(UITimeSpanType.Positive)]
        public TimeSpan DeliveryTime { get => _deliveryTime; set => Set(ref _deliveryTime, value, nameof(DeliveryTime)); }

        [UIGroup("Delivery")]
        public DateTimeRange Delivery { get => _delivery; set => Set(ref _delivery, value, nameof(Delivery)); }

        [UIGroup("Lines")]
        [UIList]
        public List<OrderLine> Lines { get; } = new List<OrderLine>
        {
            new OrderLine { Product = "Bolt", Quantity = 40 },
            new OrderLine { Product = "Nut", Quantity = 40 },
        };

        public ModelState Validate()
        {
            return ValidationHelper.ValidateModelProperties(this);
        }

        /// <summary>
        /// The window title.
        /// </summary>
        public override string ToString()
        {
            return "Order " + Number + " - " + Customer;
        }

        private void Set<T>(ref T field, T value, string propertyName)
        {
            field = value;
            Version++;
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }

    /// <summary>
    /// The sample controller: receives the order once the user accepts it.
    /// </summary>
    public class OrderController
    {
        public void Commit(Order order)
        {
            Console.WriteLine("Accepted: {0}, discount {1}%, paid {2}, priority {3}, ordered {4:d}, delivery time {5}, delivery {6}, {7} lines",
                order, order.Discount, order.Paid, order.Priority, order.Ordered, order.DeliveryTime, order.Delivery, order.Lines.Count);
        }
    }

    internal static class Program
    {
        /// <summary>
        /// Shows the order window and prints the accepted order. With --auto-ok the OK button is
        /// clicked after two seconds, so the example also ends by itself on a screen nobody watches
        /// (xvfb-run).
        /// </summary>
        [STAThread]
        private static int Main(string[] args)
        {
            var order = new Order();
            var controller = new OrderController();
            var window = UIManager.CreateDynamicWindow(order, controller.Commit);

            if (args.Contains("--auto-ok"))
            {
                var timer = new Timer { Interval = 2000 };
                timer.Tick += (s, e) =>
                {
                    timer.Dispose();
                    var form = (Form)window.Target;
                    form.Controls.Find("BottomMenuPanel", true).Single().Controls.OfType<Button>()
                        .Single(x => x.Text == ELMEVEX.Core.Resources.Names.Ok).PerformClick();
                };
                timer.Start();
            }

            var accepted = window.ShowDialog() == true;
            Console.WriteLine(accepted ? "Window closed with OK." : "Window closed without saving.");
            return 0;
        }
    }
}
