using System.Collections.Generic;
using System.Collections.Immutable;
using System.ComponentModel;
using CommonLightweightUtils.Extensions;
using CommonLightweightUtils.Memento;
using CommonLightweightUtils.PropertyAccessor;
using CommonLightweightUtils.PropertyChanged;
using Xunit;

namespace Tests.CommonLightweightUtils
{
    public class PropertyChangedTests
    {
        [Fact]
        public void Value_notifications_carry_old_and_new_value_and_skip_equal_sets()
        {
            var item = new TestItem { Value = 1 };
            var args = new List<PropertyChangedEventArgs>();
            item.PropertyChanged += (s, e) => args.Add(e);

            item.Value = 2;
            item.Value = 2;

            var change = Assert.IsType<PropertyValueChangedEventArgs<int>>(Assert.Single(args));
            Assert.Equal((1, 2), (change.OldValue, change.NewValue));
            Assert.Equal(1, ((IPropertyValueChangedEventArgs)change).OldValue);
        }

        [Fact]
        public void A_set_made_without_listeners_is_kept()
        {
            var item = new TestItem { Value = 5 };

            Assert.Equal(5, item.Value);
        }

        [Fact]
        public void Property_subscriptions_read_values_from_value_args_or_from_the_instance()
        {
            var item = new TestItem();
            var values = new List<object>();
            var names = new List<string>();
            var valueSubscription = item.SubscribeForPropertyValueChange<int>(v => values.Add(v), nameof(TestItem.Value));
            item.SubscribeForPropertyValueChange<string>(v => values.Add(v), nameof(TestItem.Name));
            item.SubscribeForPropertyChanges(names.Add, nameof(TestItem.Name));

            item.Value = 3;
            item.Name = "read back";
            valueSubscription.Dispose();
            item.Value = 4;

            Assert.Equal(new object[] { 3, "read back" }, values);
            Assert.Equal(new[] { "Name" }, names);
            Assert.Throws<PropertyNotFoundException>(() => item.SubscribeForPropertyValueChange<int>(v => { }, "Missing"));
        }

        [Fact]
        public void Reactive_property_helpers_follow_one_or_several_properties()
        {
            var item = new TestItem { Value = 1, Name = "a" };
            var value = item.ToReadOnlyReactivePropertySlim(x => x.Value);
            var combined = item.ToReadOnlyReactivePropertySlim(x => x.Value, x => x.Name, (v, n) => n + v);

            item.Value = 2;
            item.Name = "b";

            Assert.Equal(2, value.Value);
            Assert.Equal("b2", combined.Value);
        }

        [Fact]
        public void Memento_over_property_accessors_restores_the_saved_values()
        {
            var first = new TestItem { Value = 1 };
            var second = new TestItem { Value = 2 };
            IOriginator<IImmutableList<int>> originator = new PropertyAccessorsOriginator<int>(ImmutableList.Create(
                new PropertyAccessor<int>(() => first.Value, v => first.Value = v),
                new PropertyAccessor<int>(() => second.Value, v => second.Value = v)));
            var memento = originator.GetMemento();
            first.Value = 10;
            second.Value = 20;

            originator.RestoreFromMemento(memento);

            Assert.Equal((1, 2), (first.Value, second.Value));
        }
    }
}
