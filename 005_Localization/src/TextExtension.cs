/*
 * Supplies localized text directly as a markup value and keeps it current when the language
 * changes. Setting Source, or passing a key to the constructor, registers the key with Localizer.
 * German, Hint and Origin then register a German text, a hint or an origin for that key.
 * ProvideValueInternal returns the text and, the first time it finds a FrameworkElement root,
 * subscribes weakly to Localizer's LanguageChanged event. Each new text goes through UpdateValue,
 * and the root's Unloaded and Loaded events pause and resume that subscription.
 */
namespace Localization
{
  using System;
  using System.Windows;
  using System.Windows.Markup;
  using Localization.WPF;

  [MarkupExtensionReturnType(typeof(string))]
  public class TextExtension : UpdatableMarkupExtension
  {
    #region Constants and Fields

    /// <summary>
    /// Origin recorded for keys and texts declared in markup, unless Origin names another.
    /// </summary>
    private const string DefaultOrigin = "XAML";
    private string _key;
    /// <summary>
    /// Passed to Localizer.GetText as given; null when never set.
    /// </summary>
    private bool? _isTitle;
    private bool _subscribedForLanguageChange;
    /// <summary>
    /// Null when never set, and passed on unchanged to each GetText call.
    /// </summary>
    private bool? _hyphenate;
    private bool _keepHyphens;

    #endregion Constants and Fields

    #region Properties

    /// <summary>
    /// The setter uses _key as it stands when it runs, so the key must already be set by the
    /// constructor or an earlier Source.
    /// </summary>
    public string German
    {
      set
      {
        // The German text is registered with DefaultOrigin and no hint.
        Localizer.SetValue(
          _key,
          new System.Globalization.CultureInfo("DE"),
          value,
          null,
          DefaultOrigin,
          true);
      }
    }

    public string Hint
    {
      set
      {
        // Only the hint is passed; culture and text stay null.
        Localizer.SetValue(
          _key,
          null,
          null,
          value,
          DefaultOrigin,
          true);
      }
    }

    public string Origin
    {
      set
      {
        // Records the origin only; the hint is left as it is.
        Localizer.SetValue(
          _key,
          null,
          null,
          null,
          value,
          true);
      }
    }

    public string Source
    {
      set
      {
        // Stored before registering so later German, Hint and Origin setters and both GetText
        // calls use this key.
        _key = value;
        Localizer.SetValue(
          _key,
          null,
          null,
          null,
          DefaultOrigin,
          true);
      }
    }

    /// <summary>
    /// Write-only options read by the GetText calls in ProvideValueInternal and OnLanguageChanged,
    /// so the first value and later updates use the same form.
    /// </summary>
    public bool? Hyphenate
    {
      set
      {
        _hyphenate = value;
      }
    }

    public bool KeepHyphens
    {
      set
      {
        _keepHyphens = value;
      }
    }

    /// <summary>
    /// Protected so derived extensions such as TitleExtension can fix the title form in their
    /// constructor.
    /// </summary>
    protected bool? IsTitle
    {
      set
      {
        _isTitle = value;
      }
    }

    #endregion Properties

    #region Constructors and Destructors

    public TextExtension()
    {
    }

    public TextExtension(string defaultTextKey)
      : this()
    {
      // An empty or null key is ignored, leaving _key null until Source sets it.
      if (!string.IsNullOrEmpty(defaultTextKey))
      {
        _key = defaultTextKey;
        Localizer.SetValue(defaultTextKey, null, null, null, DefaultOrigin, true);
      }
    }

    #endregion Constructors and Destructors

    #region Methods

    protected override object ProvideValueInternal(IServiceProvider serviceProvider)
    {
      // Subscribes once per extension instance; Unloaded suspends the subscription and the next
      // Loaded of the same element resumes it.
      if (!_subscribedForLanguageChange)
      {
        // Without a root object provider, or with a root that is not a FrameworkElement, the text
        // is returned once and never updated.
        var rootObjectProvider =
          serviceProvider.GetService(typeof(System.Xaml.IRootObjectProvider)) as System.Xaml.IRootObjectProvider;
        if (rootObjectProvider != null)
        {
          var parentControl = rootObjectProvider.RootObject as FrameworkElement;
          if (parentControl != null)
          {
            parentControl.Unloaded += OnParentControlUnloaded;
            // The weak event manager keeps Localizer from holding this extension alive through the
            // handler.
            WeakEventManager<Localizer, EventArgs>.AddHandler(
              Localizer.Instance,
              "LanguageChanged",
              OnLanguageChanged);
            _subscribedForLanguageChange = true;
          }
        }
      }

      return Localizer.GetText(_key, hyphenate: _hyphenate, isTitle: _isTitle, keepHyphens: _keepHyphens);
    }

    private void OnLanguageChanged(
      object sender,
      EventArgs e)
    {
      string newValue = Localizer.GetText(_key, hyphenate: _hyphenate, isTitle: _isTitle, keepHyphens: _keepHyphens);
      // Hands the new text to the base class's UpdateValue.
      UpdateValue(newValue);
    }

    private void OnParentControlUnloaded(
      object sender,
      RoutedEventArgs e)
    {
      // The sender is the root element that the handler was attached to in ProvideValueInternal.
      var element = sender as FrameworkElement;
      if (element != null)
      {
        // Both handlers are removed together until the element is loaded again, which need not
        // parse the markup again (a tab switched back to, say).
        element.Unloaded -= OnParentControlUnloaded;
        WeakEventManager<Localizer, EventArgs>.RemoveHandler(Localizer.Instance, "LanguageChanged", OnLanguageChanged);
        _subscribedForLanguageChange = false;
        // Listening for Loaded lets the same instance resume later without the markup being
        // processed again.
        element.Loaded += OnParentControlLoaded;
      }
    }

    private void OnParentControlLoaded(
      object sender,
      RoutedEventArgs e)
    {
      var element = (FrameworkElement)sender;
      // Removing itself first makes this a one-shot handler; the next unload attaches it again.
      element.Loaded -= OnParentControlLoaded;
      // Skips when already subscribed, so the LanguageChanged handler is never added twice.
      if (!_subscribedForLanguageChange)
      {
        element.Unloaded += OnParentControlUnloaded;
        WeakEventManager<Localizer, EventArgs>.AddHandler(Localizer.Instance, "LanguageChanged", OnLanguageChanged);
        _subscribedForLanguageChange = true;
        // The language may have changed while the element was unloaded.
        OnLanguageChanged(sender, e);
      }
    }

    #endregion Methods
  }
}
