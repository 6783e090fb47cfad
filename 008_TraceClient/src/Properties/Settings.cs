using System.Configuration;
using System.Windows;

namespace TraceClient.Properties
{
    /// <summary>
    /// The user's settings, kept in user.config under the vendor's folder in the local
    /// application data. The defaults show every kind of trace from Verbose up.
    /// </summary>
    internal sealed class Settings : ApplicationSettingsBase
    {
        public static Settings Default { get; } = (Settings)Synchronized(new Settings());

        /// <summary>
        /// The port this program listens on; a sending process passes it to Logger.Start.
        /// </summary>
        [UserScopedSetting]
        [DefaultSettingValue("12000")]
        public int TcpPort
        {
            get => (int)this[nameof(TcpPort)];
            set => this[nameof(TcpPort)] = value;
        }

        /// <summary>
        /// An empty rectangle makes the window take its default place and size.
        /// </summary>
        [UserScopedSetting]
        [DefaultSettingValue("0,0,0,0")]
        public Rect WindowPosition
        {
            get => (Rect)this[nameof(WindowPosition)];
            set => this[nameof(WindowPosition)] = value;
        }

        [UserScopedSetting]
        [DefaultSettingValue("True")]
        public bool ShowRegularTraces
        {
            get => (bool)this[nameof(ShowRegularTraces)];
            set => this[nameof(ShowRegularTraces)] = value;
        }

        [UserScopedSetting]
        [DefaultSettingValue("True")]
        public bool ShowWPFTraces
        {
            get => (bool)this[nameof(ShowWPFTraces)];
            set => this[nameof(ShowWPFTraces)] = value;
        }

        [UserScopedSetting]
        [DefaultSettingValue("True")]
        public bool ShowSQLTraces
        {
            get => (bool)this[nameof(ShowSQLTraces)];
            set => this[nameof(ShowSQLTraces)] = value;
        }

        [UserScopedSetting]
        [DefaultSettingValue("False")]
        public bool IncludeCallStack
        {
            get => (bool)this[nameof(IncludeCallStack)];
            set => this[nameof(IncludeCallStack)] = value;
        }

        [UserScopedSetting]
        [DefaultSettingValue("")]
        public string FilterText
        {
            get => (string)this[nameof(FilterText)];
            set => this[nameof(FilterText)] = value;
        }

        [UserScopedSetting]
        [DefaultSettingValue("False")]
        public bool OutputCategoryNames
        {
            get => (bool)this[nameof(OutputCategoryNames)];
            set => this[nameof(OutputCategoryNames)] = value;
        }

        [UserScopedSetting]
        [DefaultSettingValue("True")]
        public bool CategoryShowAll
        {
            get => (bool)this[nameof(CategoryShowAll)];
            set => this[nameof(CategoryShowAll)] = value;
        }

        /// <summary>
        /// The index in the level list: 0 Verbose, 1 Info, 2 Warning, 3 Error.
        /// </summary>
        [UserScopedSetting]
        [DefaultSettingValue("0")]
        public int RegularTraceLevelIndex
        {
            get => (int)this[nameof(RegularTraceLevelIndex)];
            set => this[nameof(RegularTraceLevelIndex)] = value;
        }

        [UserScopedSetting]
        [DefaultSettingValue("0")]
        public int WPFTraceLevelIndex
        {
            get => (int)this[nameof(WPFTraceLevelIndex)];
            set => this[nameof(WPFTraceLevelIndex)] = value;
        }

        [UserScopedSetting]
        [DefaultSettingValue("False")]
        public bool GridSplitterCollapsed
        {
            get => (bool)this[nameof(GridSplitterCollapsed)];
            set => this[nameof(GridSplitterCollapsed)] = value;
        }
    }
}
