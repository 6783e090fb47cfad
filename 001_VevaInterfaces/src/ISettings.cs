namespace VevaInterfaces
{
    public interface ISettings
    {
        /* key is the name of the dependency property and can be accessed in the similar way with storyboards and bindings etc.) */
        object this[string propertyName] { get; set; }

        /// <summary>
        /// Saves the indexed values.
        /// </summary>
        void Save();
    }
}
