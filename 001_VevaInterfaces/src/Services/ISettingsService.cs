using System;

namespace VevaInterfaces.Services
{
    /// <summary>
    /// Interface to look up settings.
    /// </summary>
    public interface ISettingsService
    {
        /// <summary>
        /// Checks if a specific setting already exists.
        /// </summary>
        /// <param name="settingName">Name of the setting.</param>
        /// <returns>Returns boolean if the setting is present in the collection of settings.</returns>
        bool HasSetting(string settingName);

        /// <summary>
        /// Gets a stored setting value.
        /// </summary>
        /// <typeparam name="T">Generic type of the setting.</typeparam>
        /// <param name="settingName">The setting name.</param>
        /// <returns>the setting object or null if not available.</returns>
        T Get<T>(string settingName);

        /// <summary>
        /// Sets a stored setting value.
        /// </summary>
        /// <param name="settingName">The setting name.</param>
        /// <param name="value">The new value of the setting.</param>
        /// <returns>True if successful, otherwise false</returns>
        bool Set(string settingName, object value);

        /// <summary>
        /// Saves the current settings.
        /// </summary>
        void Save();

        /// <summary>
        /// Determines whether settings will not saved when Set is called.
        /// 
        /// This allows large portions of code to change settings without being forced to save them and trigger an update
        /// of dependent component visibilities, menu item texts etc. This setting is only honoured while the SettingsService
        /// remains active -- closing and reopening the application or removing existing dependencies needs to save the settings.
        /// </summary>
        bool IgnoreSave { get; set; }

        /// <summary>
        /// Register a rule for adjusting settings when changed
        /// </summary>
        /// <remarks>Each settings service must load these settings which it is responsible for ajdusting onto itself</remarks>
        /// <param name="autoTransformRule"></param>
        void RegisterRule(IAutoTransformRule autoTransformRule);

        /// <summary>
        /// Requests to subscribe for setting changes. Challenges settings service before deciding whether to expose the setting to the caller.
        /// This schelag is necessary so that only one component manages the setting.
        /// </summary>
        /// <param name="settingName">The setting name.</param>
        /// <param name="onSettingChangedAction">On setting changed, invokes this action.</param>
        /// <returns>
        /// A IDisposable class that unsubscribes from the setting as soon as it is disposed.
        /// Will return null if this service doesn't permit subscribing to the setting.
        /// </returns>
        IDisposable SubscribeForSettingChanges(string settingName, Action<object> onSettingChangedAction);
    }
}
