using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using CommonLightweightUtils.Collections;
using CommonLightweightUtils.Comparer;
using CommonLightweightUtils.Dynamic;
using CommonLightweightUtils.Execution;
using CommonLightweightUtils.Extensions;
using CommonLightweightUtils.Factories;
using CommonLightweightUtils.Payload;
using Xunit;

namespace Tests.CommonLightweightUtils
{
    public class HelperTests
    {
        private sealed class Carrier : IHavePayload<string>
        {
            public string Payload => "carried";
        }

        private sealed class UntypedCarrier : IHavePayload
        {
            public object Payload => "untyped";
        }

        [Fact]
        public void Dynamic_invoker_calls_methods_by_name_and_declines_unknown_names()
        {
            var list = new List<int>();
            var invoker = new OptimizedDynamicMethodInvoker<List<int>>(list);

            Assert.True(invoker.TryInvoke("Add", new object[] { 7 }, out var voidResult));
            Assert.True(invoker.TryInvoke("Contains", new object[] { 7 }, out var contains));
            Assert.False(invoker.TryInvoke("NoSuchMethod", new object[0], out var unknown));

            Assert.Equal(new[] { 7 }, list);
            Assert.Null(voidResult);
            Assert.Equal(true, contains);
            Assert.Null(unknown);
        }

        [Fact]
        public void Payload_lookup_takes_the_object_or_its_typed_or_untyped_payload()
        {
            var sources = new object[] { "self", new Carrier(), new UntypedCarrier(), 5 };

            Assert.Equal(new[] { "self", "carried", "untyped" }, sources.SelfOrPayloadOfType<string>());
        }

        [Fact]
        public void Preview_action_and_post_run_in_order_and_may_be_set_once()
        {
            var log = new List<string>();
            var builder = new PreviewPostActionBuilder<string>()
                .WithPostAction(s => log.Add("post " + s))
                .WithAction(s => log.Add("action " + s))
                .WithPreviewAction(s => log.Add("preview " + s));

            builder.Build()("x");
            new PreviewPostActionBuilder<string>().Build()("nothing");

            Assert.Equal(new[] { "preview x", "action x", "post x" }, log);
            Assert.Throws<ArgumentException>(() => builder.WithAction(s => { }));
        }

        [Fact]
        public void Type_keyed_factories_create_by_registered_type()
        {
            var factory = new GenericFactory().RegisterFactoryRule<IList<int>, List<int>>(() => new List<int> { 1 });
            var parameterized = new ParameterizedGenericFactory().RegisterFactoryRule<int, string>(i => "n" + i);

            Assert.Equal(new[] { 1 }, factory.CreateOfType<IList<int>, List<int>>());
            Assert.Null(factory.TryCreateOfType<string>());
            Assert.Throws<InvalidOperationException>(() => factory.RegisterFactoryRule<IList<int>, List<int>>(() => null));
            Assert.Equal("n3", parameterized.Create<int, string>(3));
            Assert.Null(parameterized.TryCreate<string, string>("unregistered"));
        }

        [Fact]
        public void Unique_names_get_the_first_free_suffix()
        {
            var existing = new[] { "Layer", "Layer 0" };
            UniqueElementIdGenerator.UniqueNameGeneratorFunc<string> suffix = (name, i) => $"{name} {i}";

            var single = existing.GenerateUniqueName(x => x, string.Equals, suffix, "Layer");
            var several = existing.GenerateUniqueNames(x => x, string.Equals, suffix, "Layer", "Layer", "Other")
                .Select(pair => pair.Value);

            Assert.Equal("Layer 1", single);
            Assert.Equal(new[] { "Layer 1", "Layer 2", "Other" }, several);
        }

        [Fact]
        public void Equality_helpers_compare_by_lambda_and_by_value()
        {
            var byLength = new LambdaEqualityComparer<string>((a, b) => a.Length == b.Length);

            Assert.Equal(new[] { "a", "bb" }, new[] { "a", "c", "bb" }.Distinct(byLength));
            Assert.True(ObjectCompare.AreObjectsEqual(null, null));
            Assert.True(ObjectCompare.AreObjectsEqual(2.5, 2.5));
            Assert.False(ObjectCompare.AreObjectsEqual("a", null));
        }

        [Fact]
        public void Values_of_different_types_are_not_equal()
        {
            Assert.False(ObjectCompare.AreObjectsEqual(1, 1L));
            Assert.False(ObjectCompare.AreObjectsEqual("a", 5));
        }

        [Fact]
        public void Linq_object_and_list_helpers()
        {
            var list = new List<string> { "a", "b", "c" };
            list.Move("a", "c");
            var observable = new ObservableCollection<string> { "a", "b", "c" };
            observable.Move("a", "c");

            Assert.Equal(new[] { "c", "b", "a" }, list);
            Assert.Equal(new[] { "b", "c", "a" }, observable);
            Assert.Null(new[] { "x", "y" }.SingleOrDefaultIfMultiple());
            Assert.Equal("y", new[] { "x", "y" }.SingleOrDefaultIfMultiple(s => s == "y"));
            Assert.Equal(new[] { 1, 2 }, new[] { 1, 2, 3 }.SkipLast(1));
            Assert.True(2.In(1, 2));
            Assert.True("b".In(null, "b"));
            Assert.Equal(new[] { 4 }, 4.ToEnumerable());
        }
    }
}
