namespace Localization.WPF
{
  using System;
  using System.Reflection;
  using System.Windows;
  using System.Windows.Markup;
  using System.Windows.Threading;

  /// <summary>
  /// A markup extension that remembers the property it set, so it can set it again later, e.g.
  /// when the language changes.
  /// </summary>
  public abstract class UpdatableMarkupExtension : MarkupExtension
  {
    private object _targetObject;
    private object _targetProperty;

    public sealed override object ProvideValue(IServiceProvider serviceProvider)
    {
      if (serviceProvider.GetService(typeof(IProvideValueTarget)) is IProvideValueTarget target)
      {
        _targetObject = target.TargetObject;
        _targetProperty = target.TargetProperty;
      }

      return ProvideValueInternal(serviceProvider);
    }

    protected abstract object ProvideValueInternal(IServiceProvider serviceProvider);

    /// <summary>
    /// Sets the remembered dependency property (on its object's dispatcher thread) or CLR
    /// property to the value.
    /// </summary>
    protected void UpdateValue(object value)
    {
      if (_targetObject is DependencyObject dependencyObject && _targetProperty is DependencyProperty dependencyProperty)
      {
        if (dependencyObject.CheckAccess())
          dependencyObject.SetValue(dependencyProperty, value);
        else
          dependencyObject.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() => dependencyObject.SetValue(dependencyProperty, value)));
      }
      else if (_targetProperty is PropertyInfo propertyInfo)
      {
        propertyInfo.SetValue(_targetObject, value, null);
      }
    }
  }
}
