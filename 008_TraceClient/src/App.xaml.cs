/*
 * Sets up the WPF application: at type load it makes every element use the current culture, and at
 * startup it allows only one running instance by holding a machine-wide named mutex. A second
 * launch looks for the running instance's window, clears StartupUri and shuts down. The first
 * instance then scans its arguments for the "local" switch, which other code reads through
 * UseLocalMode.
 */
using MileDex;
using System;
using System.Diagnostics;
using System.Globalization;
using System.Threading;
using System.Windows;
using System.Windows.Markup;

namespace TraceClient {
    /// <summary>
    /// App.xaml の相互作用ロジック
    /// </summary>
    public partial class App:Application {
        public App()
            :base() {
        }

        /// <summary>
        /// Forms part of the mutex name, so changing it lets a new build run beside an older one.
        /// </summary>
        private static String ProgramName {
            get {
                return "TraceClient";
            }
        }

        internal static TraceClient.Properties.Settings Settings {
            get {
                return TraceClient.Properties.Settings.Default;
            }
        }

        internal static bool UseLocalMode {
            get;
            private set;
        } = false;

        /// <summary>
        /// Read once from the saved settings when the type initializes; later changes to
        /// Settings.TcpPort are not picked up.
        /// </summary>
        internal static int TcpPort {
            get;
            private set;
        } = Settings.TcpPort;

        internal static bool UseEncryption {
            get;
            private set;
        } = true;

        /// <summary>
        /// Overriding the Language metadata must happen before any FrameworkElement exists;
        /// otherwise WPF formats dates and numbers as en-US instead of the user's culture.
        /// </summary>
        static App() {
            //すべてのコントロールの共通の属性'Language'を指定します。
            var language = System.Windows.Markup.XmlLanguage.GetLanguage(System.Globalization.CultureInfo.CurrentCulture.IetfLanguageTag);
            System.Windows.FrameworkElement.LanguageProperty.OverrideMetadata(typeof(System.Windows.FrameworkElement), new System.Windows.FrameworkPropertyMetadata(language));
        }
        /// <summary>
        /// Held in a static field so the mutex stays alive, and owned, for the whole process.
        /// </summary>
        private static Mutex _mutex;
        protected override void OnStartup(System.Windows.StartupEventArgs e) {
            base.OnStartup(e);
            //多重起動を防止
            var mutexstr = String.Format(CultureInfo.InvariantCulture,
                        "Global\\{0}.[A3B428BB-969D-42B2-219E-8DD5E5AC9AE1]",
                        ProgramName);
            // The "Global\" prefix makes the name visible across all user sessions, not just the
            // current one.
            _mutex = new System.Threading.Mutex(false, mutexstr);
            //Mutexの所有権を要求する
            if (_mutex.WaitOne(0, false) == false) {                
                // The first instance's window title starts with "Trace Client" (TraceClientWindow.TitleText).
                SysUtils.FindProcess(System.Diagnostics.Process.GetCurrentProcess().ProcessName, true, "Trace Client")?.Dispose();
                //すでに起動していると判断して終了
                // No window is made for this instance, so it neither touches the first
                // instance's firewall entry nor saves settings over the user's.
                StartupUri = null;
                // Returning right away skips the argument scan, so a rejected instance never
                // changes UseLocalMode.
                App.Current.Shutdown();
                return;
            }
            // "local" matches in any case and position.
            if (e != null && e.Args.Length != 0) {
                foreach (string x in e.Args) {
                    if (String.Compare(x, "local", true, CultureInfo.InvariantCulture) == 0) {
                        UseLocalMode = true;
                    }
                }
            }

        }
    }
}
