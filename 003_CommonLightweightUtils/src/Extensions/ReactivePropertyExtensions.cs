/*
 * Builds ReadOnlyReactivePropertySlim values from properties of an INotifyPropertyChanged object
 * using ReactiveProperty's ObserveProperty. One overload passes a single property through, and the
 * others project one property or combine two or three with a selector. Each overload turns change
 * notifications into an observable stream, transforms it, and wraps the result in a read-only slim
 * property.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using JetBrains.Annotations;
using Reactive.Bindings;
using Reactive.Bindings.Extensions;

namespace CommonLightweightUtils.Extensions
{
    public static class ReactivePropertyExtensions
    {
        public static ReadOnlyReactivePropertySlim<TProperty> ToReadOnlyReactivePropertySlim<TSubject, TProperty>(
            [NotNull] this TSubject subject, [NotNull] System.Linq.Expressions.Expression<Func<TSubject, TProperty>> propertySelector,
            bool isPushCurrentValueAtFirst = true)
            where TSubject : INotifyPropertyChanged
        {
            // isPushCurrentValueAtFirst is forwarded to ObserveProperty. When it is true, the
            // current value is emitted immediately, so the result starts populated rather than at
            // default.
            return subject
                .ObserveProperty(propertySelector, isPushCurrentValueAtFirst)
                .ToReadOnlyReactivePropertySlim();
        }

        public static ReadOnlyReactivePropertySlim<TResult> ToReadOnlyReactivePropertySlim<TSubject, TResult, TProperty1>(
            [NotNull] this TSubject subject, [NotNull] System.Linq.Expressions.Expression<Func<TSubject, TProperty1>> propertySelector1,
            [NotNull] Func<TProperty1, TResult> resultSelector)
            where TSubject : INotifyPropertyChanged
        {
            // This overload uses ObserveProperty's default push setting, and resultSelector runs
            // once for each emitted property value.
            return subject
                .ObserveProperty(propertySelector1)
                .Select(resultSelector)
                .ToReadOnlyReactivePropertySlim();
        }

        public static ReadOnlyReactivePropertySlim<TResult> ToReadOnlyReactivePropertySlim<TSubject, TResult, TProperty1, TProperty2>(
            [NotNull] this TSubject subject,
            [NotNull] System.Linq.Expressions.Expression<Func<TSubject, TProperty1>> propertySelector1,
            [NotNull] System.Linq.Expressions.Expression<Func<TSubject, TProperty2>> propertySelector2,
            [NotNull] Func<TProperty1, TProperty2, TResult> resultSelector)
            where TSubject : INotifyPropertyChanged
        {
            // CombineLatest emits only after both properties have produced a value, then
            // recomputes whenever either one changes. For example, with A = 2, B = 3 and selector
            // a * b, the property holds 6, and setting B to 4 makes it 8.
            return subject
                .ObserveProperty(propertySelector1)
                .CombineLatest(subject.ObserveProperty(propertySelector2), resultSelector)
                .ToReadOnlyReactivePropertySlim();
        }

        public static ReadOnlyReactivePropertySlim<TResult> ToReadOnlyReactivePropertySlim<TSubject, TResult,
            TProperty1, TProperty2, TProperty3>([NotNull] this TSubject subject,
            [NotNull] System.Linq.Expressions.Expression<Func<TSubject, TProperty1>> propertySelector1,
            [NotNull] System.Linq.Expressions.Expression<Func<TSubject, TProperty2>> propertySelector2,
            [NotNull] System.Linq.Expressions.Expression<Func<TSubject, TProperty3>> propertySelector3,
            [NotNull] Func<TProperty1, TProperty2, TProperty3, TResult> resultSelector)
            where TSubject : INotifyPropertyChanged
        {
            // Works like the two-property case, except that all three streams must produce a first
            // value before the selector runs.
            return subject
                .ObserveProperty(propertySelector1)
                .CombineLatest(subject.ObserveProperty(propertySelector2),
                    subject.ObserveProperty(propertySelector3), resultSelector)
                .ToReadOnlyReactivePropertySlim();
        }
    }
}
