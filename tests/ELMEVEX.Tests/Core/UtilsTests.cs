using System;
using ELMEVEX.Utils;
using Xunit;

namespace ELMEVEX.Tests.Core
{
    public class UtilsTests
    {
        public class Invoice
        {
            public string Number { get; set; }
            public int NumberOfLines { get; set; }
            public bool Paid { get; set; }
            public bool Overdue { get; set; }

            [TemplateProperty(UseInDependencies = false)]
            public string Internal { get; set; }

            public Customer Customer { get; set; }
        }

        public class Customer
        {
            public string Name { get; set; }
            public string Number { get; set; }
            public string Internal { get; set; }
        }

        [Fact]
        public void TemplateParserFillsValuesAndConditionsFromModelAndParents()
        {
            var customer = new Customer { Name = "ACME", Number = "C-1", Internal = "visible" };
            var invoice = new Invoice { Number = "F/7", NumberOfLines = 3, Paid = true, Internal = "hidden", Customer = customer };
            string template = "@Number (@NumberOfLines) for @Name /*IF(@Paid)*/paid/*ELSE*/due/*ENDIF*/ @Internal";

            // The delegate gives the invoice's customer as its parent and null for anything else.
            // @Name has no match on Invoice, so it comes from the customer. @Number resolves on
            // the invoice ("F/7", not "C-1").
            string text = new TemplateParser().Parse(template, invoice, x => x is Invoice ? ((Invoice)x).Customer : null);

            Assert.Equal("F/7 (3) for ACME paid visible", text);
            // A value holding its own placeholder is written once, not replaced again.
            Assert.Equal("see @Number!", new TemplateParser().Parse("@Number!", new Invoice { Number = "see @Number" }));
        }

        [Fact]
        public void TemplateConditionWithoutElseDropsOnlyItsBlock()
        {
            var parser = new TemplateParser();
            var invoice = new Invoice { Paid = true };

            // Paid is true, so the block is kept. Overdue is false, so only the block is dropped
            // and the text around it stays, also at the end of the template.
            Assert.Equal("a[b]c", parser.Parse("a/*IF(@Paid)*/[b]/*ENDIF*/c", invoice));
            Assert.Equal("ac", parser.Parse("a/*IF(@Overdue)*/[b]/*ENDIF*/c", invoice));
            Assert.Equal("a", parser.Parse("a/*IF(@Overdue)*/[b]/*ENDIF*/", invoice));
        }

        [Fact]
        public void DateTimeIntervalsIntersectUniteAndExclude()
        {
            // day runs from midnight on 1 May to midnight on 2 May. evening runs from 18:00 on 1
            // May to 06:00 on 2 May.
            var day = new DateTimeInterval(new DateTime(2024, 5, 1), TimeSpan.FromDays(1));
            var evening = new DateTimeInterval(new DateTime(2024, 5, 1, 18, 0, 0), new DateTime(2024, 5, 2, 6, 0, 0));
            var lunch = new DateTimeInterval(new DateTime(2024, 5, 1, 12, 0, 0), TimeSpan.FromHours(1));

            // The overlap runs from 18:00 to midnight. The union runs from midnight on 1 May to
            // 06:00 on 2 May.
            Assert.Equal(new DateTimeInterval(evening.Start, day.End), day.Intersect(evening));
            Assert.Equal(new DateTimeInterval(day.Start, evening.End), day.Union(evening));
            // Removing lunch from day splits it into two intervals. Removing day from lunch leaves
            // nothing, because day covers it.
            Assert.Equal(new[] { new DateTimeInterval(day.Start, lunch.Start), new DateTimeInterval(lunch.End, day.End) }, day.Exclude(lunch));
            Assert.Empty(lunch.Exclude(day));
            // End belongs to the interval, yet an interval that starts exactly at End does not
            // intersect it.
            Assert.True(day.Contains(day.End));
            Assert.False(day.IntersectsWith(new DateTimeInterval(day.End, TimeSpan.FromHours(1))));
            Assert.Equal(new DateTimeInterval(day.Start, evening.End), DateTimeInterval.Union(new[] { lunch, evening, day }));
            // Expected 2 for an interval that starts and ends on the midnights of 1 and 2 May.
            Assert.Equal(2, day.IntersectDaysCount);
        }

        [Fact]
        public void DateTimeIntervalRejectsReversedBounds()
        {
            // Both an end before the start and a negative duration throw ArgumentException.
            Assert.Throws<ArgumentException>(() => new DateTimeInterval(new DateTime(2024, 1, 2), new DateTime(2024, 1, 1)));
            Assert.Throws<ArgumentException>(() => new DateTimeInterval(new DateTime(2024, 1, 2), TimeSpan.FromHours(-1)));
        }
    }
}
