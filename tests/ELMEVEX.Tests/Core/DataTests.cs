using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using ELMEVEX.ComponentModel.DataAnnotations;
using ELMEVEX.Core.Resources;
using ELMEVEX.Data;
using ELMEVEX.Data.Filtering;
using Xunit;

namespace ELMEVEX.Tests.Core
{
    public class DataTests
    {
        public class Line
        {
            public string Sku { get; set; }
        }

        public class HeavyLine : Line
        {
            public int Weight { get; set; }
        }

        /// <summary>
        /// Each property covers one serializer rule: Lines starts non-null and empty, Extra is
        /// typed object, and Secret is marked to be skipped.
        /// </summary>
        public class Order
        {
            public string Name { get; set; }
            public int Count { get; set; }
            public List<Line> Lines { get; set; } = new List<Line>();
            public object Extra { get; set; }
            [IgnoreDataMember]
            public string Secret { get; set; }
        }

        [Fact]
        public void ModelManagerSavesAndLoadsJsonFilesKeepingRuntimeTypes()
        {
            // Extra holds a HeavyLine behind an object property, so the saved JSON must carry its
            // runtime type to load back as HeavyLine.
            var order = new Order { Name = "A", Count = 3, Secret = "s", Extra = new HeavyLine { Sku = "h", Weight = 7 } };
            order.Lines.Add(new Line { Sku = "x" });
            string path = Path.GetTempFileName();
            try
            {
                ModelManager<Order>.ToFile(order, path);
                Order loaded = ModelManager<Order>.FromFile(path);

                Assert.Equal("A", loaded.Name);
                Assert.Equal(3, loaded.Count);
                Assert.Equal("x", loaded.Lines.Single().Sku);
                Assert.Equal(7, Assert.IsType<HeavyLine>(loaded.Extra).Weight);
                // IgnoreDataMember keeps Secret out of the file, so it loads as null.
                Assert.Null(loaded.Secret);

                // The non-generic calls take the target Type and overwrite the same file.
                ModelManager.ToCompressedFile(order, path);
                Assert.Equal("A", ((Order)ModelManager.FromCompressedFile(path, typeof(Order))).Name);
            }
            finally
            {
                File.Delete(path);
            }
        }

        [Fact]
        public void ModelManagerLeavesOutDefaultsAndEmptyCollections()
        {
            string json = ModelManager.ToString(new Order { Name = "A" });

            // Count 0, the null Extra and Secret, and the empty Lines list are all left out,
            // leaving only Name.
            Assert.Equal("{\"Name\":\"A\"}", json);
            // Empty objects go both inside arrays and as values: [1,{}] becomes [1], and the Empty
            // key is dropped.
            Assert.Equal("{\"Tags\":[1]}", ModelManager.RemoveEmptyKeys("{\"Tags\":[1,{}],\"Empty\":{}}"));
            Assert.Equal("B", ModelManager<Order>.FromCompressedString(ModelManager<Order>.ToCompressedString(new Order { Name = "B" })).Name);
        }

        /// <summary>
        /// Each property carries one rule under test, and Child is checked through its own
        /// Validate.
        /// </summary>
        public class Person
        {
            [NotNullOrEmpty]
            public string Name { get; set; }

            [NotNullOrEmpty]
            public object Code { get; set; }

            [FileExists]
            public string Photo { get; set; }

            [Unique(InvalidState = DataStateType.Error)]
            public List<string> Tags { get; set; }

            public Child Child { get; set; }
        }

        public class Child : IValidatable
        {
            [NotNull]
            public string Value { get; set; }

            public ModelState Validate()
            {
                return ValidationHelper.ValidateModelProperties(this);
            }
        }

        [Fact]
        public void ValidationReportsRequiredFieldWithResourceMessage()
        {
            // An all-null Person fails NotNullOrEmpty on Name, which makes the whole state Error.
            ModelState state = ValidationHelper.ValidateModelProperties(new Person());

            Assert.Equal(DataStateType.Error, state.State);
            IDataState name = state.DataStates.Single(x => x.DataMembers != null && x.DataMembers.Contains("Name"));
            Assert.Equal(ExceptionNames.ValueRequiredException, name.Message);
            Assert.False(string.IsNullOrEmpty(name.Message));
        }

        [Fact]
        public void ValidationAttributesFormatTheirArgumentsAndCheckChildren()
        {
            // A fresh GUID file name surely names no existing file.
            string missing = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".png");
            var person = new Person { Name = "n", Code = 5, Photo = missing, Tags = new List<string> { "a", "b", "a" }, Child = new Child() };

            ModelState state = ValidationHelper.ValidateModelProperties(person);
            // Picks the one state of person itself for a member, skipping the child's states and
            // those with an empty message.
            Func<string, IDataState> of = member => state.DataStates.Single(x => x.Data == person && x.DataMembers != null && x.DataMembers.Contains(member) && x.Message != string.Empty);

            Assert.DoesNotContain(state.DataStates, x => x.DataMembers != null && x.DataMembers.Contains("Name"));
            Assert.Equal(string.Format(ExceptionNames.FileNotExistsExceptionF, missing), of("Photo").Message);
            // An int in Code is not a string, so NotNullOrEmpty reports an invalid type instead of
            // passing.
            Assert.Equal(string.Format(ExceptionNames.InvalidTypeExceptionF, "String", "Int32"), of("Code").Message);
            // The duplicate "a" appears as a child state under the Tags state.
            Assert.Equal("a", state.GetChildStates(of("Tags")).Single().Data);
            // Child's own Validate runs inside the parent's check, so its null Value is reported.
            Assert.Contains(state.DataStates, x => x.Data == person.Child && x.DataMembers.Contains("Value"));
        }

        /// <summary>
        /// Records each operand value in visit order and returns null. The base visitor walks the
        /// rest of the tree.
        /// </summary>
        private class CountingVisitor : FilterCheckVisitor
        {
            public readonly List<object> Values = new List<object>();

            public override object Visit(FilterOperand value)
            {
                Values.Add(value.Value);
                return null;
            }
        }

        [Fact]
        public void FilterBuildersMakeATreeTheVisitorWalks()
        {
            Filter filter = Filter.And(
                Filter.Binary(Filter.CreateOperand("age"), BinaryOperatorType.Greater, 18),
                null,
                Filter.Not(Filter.In(Filter.CreateOperand("id"), 1, 2)),
                Filter.Between(Filter.Function("Year", Filter.CreateOperand("born")), 1990, 2000));

            var group = Assert.IsType<FilterOperatorGroup>(filter);
            // The null argument is dropped, leaving three parts.
            Assert.Equal(3, group.Operants.Count);

            var visitor = new CountingVisitor();
            filter.Accept(visitor);
            // Between yields born, then its two bounds, then born again.
            Assert.Equal(new object[] { "age", 18, "id", 1, 2, "born", 1990, 2000, "born" }, visitor.Values);
        }

        [Fact]
        public void FilterCombineFlattensSameOperatorAndVisitorRejectsMissingOperands()
        {
            Filter a = Filter.CreateOperand(1), b = Filter.CreateOperand(2), c = Filter.CreateOperand(3);

            // And over an And merges into one flat group, while Or over an And keeps the inner
            // group nested.
            var flat = (FilterOperatorGroup)Filter.And(Filter.And(a, b), c);
            Assert.Equal(new[] { a, b, c }, flat.Operants);
            var nested = (FilterOperatorGroup)Filter.Or(Filter.And(a, b), c);
            Assert.IsType<FilterOperatorGroup>(nested.Operants[0]);
            // And with no operands gives null.
            Assert.Null(Filter.And());

            // A binary filter missing its right operand throws when visited.
            Assert.ThrowsAny<Exception>(() => new FilterOperatorBinary { OperandLeft = a }.Accept(new CountingVisitor()));
        }
    }
}
