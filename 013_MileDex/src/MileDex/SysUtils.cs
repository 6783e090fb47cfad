using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using System.Runtime;
using System.Text;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using Microsoft.VisualBasic.Devices;
using Microsoft.Win32;
using VevaCore;
using VevaCore.Attributes;
using VevaInterfaces.VevaTypes;
using MileDex.Interop;
using Interaction = Microsoft.VisualBasic.Interaction;
using Keyboard = System.Windows.Input.Keyboard;
using Mouse = System.Windows.Input.Mouse;

namespace MileDex
{
    public static class SysUtils
    {
        private static bool? _isRunningUnitTest;

        public static bool IsShiftPressed => Keyboard.IsKeyDown(Key.LeftShift) || Keyboard.IsKeyDown(Key.RightShift);
        public static bool IsCtrlPressed => Keyboard.IsKeyDown(Key.LeftCtrl) || Keyboard.IsKeyDown(Key.RightCtrl);
        public static bool IsAltPressed => Keyboard.IsKeyDown(Key.LeftAlt) || Keyboard.IsKeyDown(Key.RightAlt);

        public static void CompactMemory()
        {
            var cpuinfo = new ComputerInfo();
            var gainedMemoryBefore = (cpuinfo.AvailablePhysicalMemory);

            GCSettings.LargeObjectHeapCompactionMode = GCLargeObjectHeapCompactionMode.CompactOnce;
            GC.Collect();
            GC.WaitForPendingFinalizers(); // wait until the running Finalizers finished and released their memory
            GC.Collect(); // run GC again to free the released memory from the Finalizers

            var gainedMemoryAfter = (cpuinfo.AvailablePhysicalMemory);
            var relGain = (gainedMemoryAfter - gainedMemoryBefore) / 1024D / 1024D;
            var gainStr = (relGain > 0) ? string.Format("{0:F0} MB gained", relGain) : "No gain";
            Logger.WriteVerbose(string.Format("Gen. #2 GC-collected, LOH compacted => {0}, now available: {1:F1}GB", gainStr, (gainedMemoryAfter / 1073741824D)));
        }

        #region Desktop Scaling
        private static int GetDpi()
        {
            var dpiXProperty = typeof(SystemParameters).GetProperty("DpiX",
            BindingFlags.NonPublic | BindingFlags.Static);
            var dpiYProperty = typeof(SystemParameters).GetProperty("Dpi",
            BindingFlags.NonPublic | BindingFlags.Static);
            var dpiX = (int)dpiXProperty.GetValue(null, null);
            var dpiY = (int)dpiYProperty.GetValue(null, null);
            if (dpiX != dpiY)
            {
                Logger.WriteWarning(string.Format("Weird: mixed XY system DPI: {0}/{1}", dpiX, dpiY));
            }
            return dpiX;
        }

        public static double GetScale()
        {
            return GetDpi() / 96.0;
        }
        #endregion Desktop Scaling

        public static Process FindProcess(string processName, bool activate = false, string titleName = "")
        {
            var process = Process.GetProcessesByName(processName);

            Process result = null;

            foreach (var p in process)
            {
                if ((result == null) && (p.ProcessName == processName))
                {
                    // The first match is returned, activated or not; the other processes are
                    // disposed.
                    result = p;
                    if (activate)
                    {
                        if (titleName == string.Empty)
                            titleName = processName;

                        try
                        {
                            Interaction.AppActivate(titleName);
                        }
                        catch (Exception ex)
                        {
                            Logger.WriteWarning("FindProcess: Found \"" + processName + "\" but could not activate with title \"" +
                                     titleName + "\"\n\"" + ex.Message + "\"");
                        }
                    }
                }
                if (p != result)
                    p.Dispose();

            }

            return result;
        }

        public static bool SetPinnedApplicationToolTip(string tooltip)
        {
            var module = Assembly.GetCallingAssembly().Location;

            return RegistryHelper.SetCurrentUserValue(@"Software\Classes\Local Settings\Software\Microsoft\Windows\Shell\MuiCache", module, tooltip);
        }

        public static bool IsDebugBuild
        {
            get
            {
#if DEBUG
                return true;
#else
                return false;
#endif
            }
        }

        public static bool IsReleaseBuild => !IsDebugBuild;

        public static bool IsRunningUnitTest()
        {
            if (!_isRunningUnitTest.HasValue)
            {
                var unitTestFrameworks = new[]
                {
                    "Microsoft.VisualStudio.QualityTools.UnitTestFramework", // Visual Studio UnitTest
                    "nunit.framework" // NUnit
                };

#pragma warning disable 728
                var currentAssemblies = AppDomain.CurrentDomain.GetAssemblies();
                foreach (var framework in unitTestFrameworks)
                {
                    if (currentAssemblies.Any((a => a.FullName.StartsWith(framework))))
                    {
                        _isRunningUnitTest = true;
                        break;
                    }
                }
#pragma warning restore 728
            }

            return _isRunningUnitTest.GetValueOrDefault();
        }

        public static bool IsConnectedToInternet()
        {
            int description;
            var connState = NativeMethods.InternetGetConnectedState(out description, 0);
            if (connState)
            {
                Logger.WriteVerbose(string.Format("Internet connection found (description={0})", description));
                return connState;
            }

            Logger.WriteWarning(string.Format("No Internet connection found (description={0})", description));
            return connState;
        }

        public static bool IsMediaPlayerInstalled()
        {
            //HKEY_LOCAL_MACHINE\SOFTWARE\Microsoft\Windows\CurrentVersion\Setup\WindowsFeatures\WindowsMediaVersion
            return Registry.GetValue(@"HKEY_LOCAL_MACHINE\SOFTWARE\Microsoft\Windows\CurrentVersion\Setup\WindowsFeatures\WindowsMediaVersion", "Version", null) != null;
        }

        /// <summary>
        /// Gets the property name from a lambda expression.
        /// </summary>
        /// <typeparam name="T">
        /// The type of the property.
        /// </typeparam>
        /// <param name="propertyLambda">
        /// The lambda expression in the form <code>() => Class.Property</code> or <code>() => object.Property</code>.
        /// </param>
        /// <returns>
        /// The property name in the lambda expression.
        /// </returns>
        public static string GetPropertyName<T>(Expression<Func<T>> propertyLambda, string requiredEnding = null)
        {
            var me = propertyLambda.Body as MemberExpression;
            if (me == null)
            {
                throw new ArgumentException(
                    "You must pass a lambda of the form: '() => Class.Property' or '() => object.Property'");
            }
#pragma warning disable S2589
            var result = me.Member.Name;
#pragma warning restore S2589
            if ((requiredEnding != null) && !result.EndsWith(requiredEnding))
            {
                throw new ArgumentException(
                    "You must pass a lambda for a Property ending  with '" + requiredEnding +
                    "'. Passed was '" + result + "'");
            }

            return result;
        }

        public static string GetEventShortName<T>(Expression<Func<T>> eventLambda)
        {
            var result = GetPropertyName(eventLambda, "Event");
            return result.Substring(0, result.Length - "Event".Length);
        }

        public static string GetDependencyPropertyShortName(string dependencyPropertyName)
        {
            return dependencyPropertyName.Substring(0,
                     dependencyPropertyName.Length - "Property".Length);
        }

        public static string GetDependencyPropertyKeyShortName<T>(Expression<Func<T>> dependencyPropertyKeyLambda)
        {
            var result = GetPropertyName(dependencyPropertyKeyLambda, "PropertyKey");
            return result.Substring(0, result.Length - "PropertyKey".Length);
        }

        public static string OSVersionReadable
        {
            get
            {
                var result = new StringBuilder();
                var majorVersion = WinMajorVersion;
                var minorVersion = WinMinorVersion;
                var isServer = IsServer;

                if (majorVersion < 5)
                    result.Append("Pre-Win2000");
                else if (majorVersion == 5)
                {
                    if (minorVersion == 0)
                        result.Append("Windows 2000");
                    else if (minorVersion == 1)
                        result.Append("Windows XP");
                    else if (minorVersion == 2)
                        result.Append(isServer ? "Windows Server 2003" : "Windows XP 64 Bit Edition");
                }
                else if (majorVersion == 6)
                {
                    if (minorVersion == 0)
                        result.Append(isServer ? "Windows Server 2008" : "Windows Vista");
                    else if (minorVersion == 1)
                        result.Append(isServer ? "Windows Server 2008R2" : "Windows 7");
                    else if (minorVersion == 2)
                        result.Append(isServer ? "Windows Server 2012" : "Windows 8");
                    else if (minorVersion == 3)
                        result.Append(isServer ? "Windows Server 2012R2" : "Windows 8.1");
                }
                else if (majorVersion == 10)
                    result.Append(isServer ? "Windows Server 2016" : "Windows 10");
                else
                    result.Append($"Unknown OS {majorVersion}.{minorVersion}.{Environment.OSVersion.Version.Build}");

                if (!string.IsNullOrEmpty(Environment.OSVersion.ServicePack))
                    result.Append(string.Format(" {0}", Environment.OSVersion.ServicePack.Replace("Service Pack ", "SP")));

                result.Append(string.Format(" / {0}Bit", Environment.Is64BitOperatingSystem ? "64" : "32"));
                result.Append(string.Format(" (Build {0})", Environment.OSVersion.Version.Build));

                return result.ToString();
            }
        }

        private static uint WinMajorVersion
        {
            get
            {
                if (TryGeRegistryKey(@"SOFTWARE\Microsoft\Windows NT\CurrentVersion", "CurrentMajorVersionNumber", out var major))
                    return (uint)major;

                if (!TryGeRegistryKey(@"SOFTWARE\Microsoft\Windows NT\CurrentVersion", "CurrentVersion", out var versionObject))
                    return 0;

                var version = ((string)versionObject).Split('.');
                if (version.Length != 2)
                    return 0;

                if (!uint.TryParse(version[0], out var majorVersion))
                    return 0;

                return majorVersion;
            }
        }

        private static uint WinMinorVersion
        {
            get
            {
                if (TryGeRegistryKey(@"SOFTWARE\Microsoft\Windows NT\CurrentVersion", "CurrentMinorVersionNumber", out var minor))
                    return (uint)minor;

                if (!TryGeRegistryKey(@"SOFTWARE\Microsoft\Windows NT\CurrentVersion", "CurrentVersion", out var versionObject))
                    return 0;

                var version = ((string)versionObject).Split('.');
                if (version.Length != 2)
                    return 0;

                if (!uint.TryParse(version[1], out var minorVersion))
                    return 0;

                return minorVersion;
            }
        }

        private static bool IsServer => TryGeRegistryKey(@"SOFTWARE\Microsoft\Windows NT\CurrentVersion", "InstallationType", out var installType) && !(installType.Equals("Client"));

        private static bool TryGeRegistryKey(string path, string key, out dynamic value)
        {
            value = null;

            try
            {
                var rk = Registry.LocalMachine.OpenSubKey(path);
                if (rk == null)
                    return false;

                value = rk.GetValue(key);

                // ReSharper disable once CompareNonConstrainedGenericWithNull
                return value != null;
            }
            catch
            {
                return false;
            }
        }

        public static SolidColorBrush CreateFrozenSolidColorBrush(Color color, double opacity = 1)
        {
            var solidBrush = new SolidColorBrush(color)
            {
                Opacity = opacity
            };

            if (solidBrush.CanFreeze)
                solidBrush.Freeze();

            return solidBrush;
        }

        public static VisualBrush CreateFrozenVisualBrush(Visual visual, double opacity = 1)
        {
            var visualBrush = new VisualBrush(visual)
            {
                Opacity = opacity
            };

            if (visualBrush.CanFreeze)
                visualBrush.Freeze();

            return visualBrush;
        }

        public static DrawingBrush CreateFrozenHatchBrush(VevaHatchStyle vevaHatchStyle, Color? foreColor = null, SolidColorBrush backBrush = null, double opacity = 1)
        {
            if (vevaHatchStyle == VevaHatchStyle.None)
                throw new NotSupportedException("HatchStyle.None not supported in drawing. Check in advance and use a SolidColorBrush instead.");

            var foregroundColor = foreColor ?? Colors.Black;
            var backgroundBrush = backBrush ?? Brushes.Transparent;

            var drawingBrush = new DrawingBrush();
            var patchGeometry = new GeometryGroup();
            var patchOverlayGeometry = new GeometryGroup();
            var width = 8;
            var height = 8;
            var opaqueBackground = true;
            var aliasedRendering = true;
            switch ((System.Drawing.Drawing2D.HatchStyle)vevaHatchStyle)
            {
                case System.Drawing.Drawing2D.HatchStyle.Horizontal:
                    patchGeometry.Children.Add(GetLineGeometry(x1: 0, y1: 0, x2: 7, y2: 0));
                    break;
                case System.Drawing.Drawing2D.HatchStyle.Vertical:
                    patchGeometry.Children.Add(GetLineGeometry(x1: 0, y1: 0, x2: 0, y2: 7));
                    break;
                case System.Drawing.Drawing2D.HatchStyle.ForwardDiagonal:
                    width = 16;
                    height = 16;
                    patchGeometry.Children.Add(GetLineGeometry(x1: 0, y1: 12, x2: 3, y2: 15));
                    patchGeometry.Children.Add(GetLineGeometry(x1: 0, y1: 4, x2: 11, y2: 15));
                    patchGeometry.Children.Add(GetLineGeometry(x1: 4, y1: 0, x2: 15, y2: 11));
                    patchGeometry.Children.Add(GetLineGeometry(x1: 12, y1: 0, x2: 15, y2: 3));
                    break;
                case System.Drawing.Drawing2D.HatchStyle.BackwardDiagonal:
                    width = 16;
                    height = 16;
                    patchGeometry.Children.Add(GetLineGeometry(x1: 0, y1: 12, x2: 3, y2: 15));
                    patchGeometry.Children.Add(GetLineGeometry(x1: 0, y1: 4, x2: 11, y2: 15));
                    patchGeometry.Children.Add(GetLineGeometry(x1: 4, y1: 0, x2: 15, y2: 11));
                    patchGeometry.Children.Add(GetLineGeometry(x1: 12, y1: 0, x2: 15, y2: 3));
                    patchGeometry.Transform = new RotateTransform(angle: 90, centerX: 8, centerY: 8);
                    break;
                case System.Drawing.Drawing2D.HatchStyle.Cross:
                    patchGeometry.Children.Add(GetLineGeometry(x1: 0, y1: 0, x2: 7, y2: 0));
                    patchGeometry.Children.Add(GetLineGeometry(x1: 0, y1: 0, x2: 0, y2: 7));
                    break;
                case System.Drawing.Drawing2D.HatchStyle.DiagonalCross:
                    width = 7;
                    height = 7;
                    patchGeometry.Children.Add(GetRectangleGeometry(x: 1, y: 1, width: 5, height: 5));
                    patchGeometry.Transform = new RotateTransform(angle: 45, centerX: 3, centerY: 3);
                    aliasedRendering = false;
                    break;
                case System.Drawing.Drawing2D.HatchStyle.Percent05:
                    patchGeometry.Children.Add(GetPointLineGeometry(x: 0, y: 4));
                    patchGeometry.Children.Add(GetPointLineGeometry(x: 4, y: 0));
                    break;
                case System.Drawing.Drawing2D.HatchStyle.Percent10:
                    patchGeometry.Children.Add(GetPointLineGeometry(x: 0, y: 2));
                    patchGeometry.Children.Add(GetPointLineGeometry(x: 4, y: 0));
                    patchGeometry.Children.Add(GetPointLineGeometry(x: 0, y: 6));
                    patchGeometry.Children.Add(GetPointLineGeometry(x: 4, y: 4));
                    break;
                case System.Drawing.Drawing2D.HatchStyle.Percent20:
                    width = 4;
                    height = 4;
                    patchGeometry.Children.Add(GetPointLineGeometry(x: 0, y: 0));
                    patchGeometry.Children.Add(GetPointLineGeometry(x: 2, y: 2));
                    break;
                case System.Drawing.Drawing2D.HatchStyle.Percent25:
                    width = 4;
                    height = 4;
                    patchGeometry.Children.Add(GetPointLineGeometry(x: 0, y: 0));
                    patchGeometry.Children.Add(GetPointLineGeometry(x: 0, y: 2));
                    patchGeometry.Children.Add(GetPointLineGeometry(x: 2, y: 1));
                    patchGeometry.Children.Add(GetPointLineGeometry(x: 2, y: 3));
                    break;
                case System.Drawing.Drawing2D.HatchStyle.Percent30:
                    width = 4;
                    height = 4;
                    patchGeometry.Children.Add(GetPointLineGeometry(x: 0, y: 0));
                    patchGeometry.Children.Add(GetPointLineGeometry(x: 1, y: 1));
                    patchGeometry.Children.Add(GetPointLineGeometry(x: 2, y: 2));
                    patchGeometry.Children.Add(GetPointLineGeometry(x: 3, y: 3));
                    patchGeometry.Children.Add(GetPointLineGeometry(x: 2, y: 0));
                    patchGeometry.Children.Add(GetPointLineGeometry(x: 0, y: 2));
                    break;
                case System.Drawing.Drawing2D.HatchStyle.Percent40:
                    patchGeometry.Children.Add(GetPointLineGeometry(x: 0, y: 0));
                    patchGeometry.Children.Add(GetPointLineGeometry(x: 2, y: 0));
                    patchGeometry.Children.Add(GetPointLineGeometry(x: 4, y: 0));
                    patchGeometry.Children.Add(GetPointLineGeometry(x: 6, y: 0));
                    patchGeometry.Children.Add(GetPointLineGeometry(x: 3, y: 1));
                    patchGeometry.Children.Add(GetPointLineGeometry(x: 5, y: 1));
                    patchGeometry.Children.Add(GetPointLineGeometry(x: 7, y: 1));
                    patchGeometry.Children.Add(GetPointLineGeometry(x: 0, y: 2));
                    patchGeometry.Children.Add(GetPointLineGeometry(x: 2, y: 2));
                    patchGeometry.Children.Add(GetPointLineGeometry(x: 4, y: 2));
                    patchGeometry.Children.Add(GetPointLineGeometry(x: 6, y: 2));
                    patchGeometry.Children.Add(GetPointLineGeometry(x: 1, y: 3));
                    patchGeometry.Children.Add(GetPointLineGeometry(x: 3, y: 3));
                    patchGeometry.Children.Add(GetPointLineGeometry(x: 5, y: 3));
                    patchGeometry.Children.Add(GetPointLineGeometry(x: 7, y: 3));
                    patchGeometry.Children.Add(GetPointLineGeometry(x: 0, y: 4));
                    patchGeometry.Children.Add(GetPointLineGeometry(x: 2, y: 4));
                    patchGeometry.Children.Add(GetPointLineGeometry(x: 4, y: 4));
                    patchGeometry.Children.Add(GetPointLineGeometry(x: 6, y: 4));
                    patchGeometry.Children.Add(GetPointLineGeometry(x: 1, y: 5));
                    patchGeometry.Children.Add(GetPointLineGeometry(x: 3, y: 5));
                    patchGeometry.Children.Add(GetPointLineGeometry(x: 7, y: 5));
                    patchGeometry.Children.Add(GetPointLineGeometry(x: 0, y: 6));
                    patchGeometry.Children.Add(GetPointLineGeometry(x: 2, y: 6));
                    patchGeometry.Children.Add(GetPointLineGeometry(x: 4, y: 6));
                    patchGeometry.Children.Add(GetPointLineGeometry(x: 6, y: 6));
                    patchGeometry.Children.Add(GetPointLineGeometry(x: 1, y: 7));
                    patchGeometry.Children.Add(GetPointLineGeometry(x: 3, y: 7));
                    patchGeometry.Children.Add(GetPointLineGeometry(x: 5, y: 7));
                    patchGeometry.Children.Add(GetPointLineGeometry(x: 7, y: 7));
                    break;
                case System.Drawing.Drawing2D.HatchStyle.Percent50:
                    width = 2;
                    height = 2;
                    patchGeometry.Children.Add(GetPointLineGeometry(x: 0, y: 0));
                    patchGeometry.Children.Add(GetPointLineGeometry(x: 1, y: 1));
                    break;
                case System.Drawing.Drawing2D.HatchStyle.Percent60:
                    width = 4;
                    height = 4;
                    patchGeometry.Children.Add(GetPointLineGeometry(x: 0, y: 0));
                    patchGeometry.Children.Add(GetPointLineGeometry(x: 2, y: 0));
                    patchGeometry.Children.Add(GetPointLineGeometry(x: 3, y: 0));
                    patchGeometry.Children.Add(GetPointLineGeometry(x: 1, y: 1));
                    patchGeometry.Children.Add(GetPointLineGeometry(x: 3, y: 1));
                    patchGeometry.Children.Add(GetPointLineGeometry(x: 0, y: 2));
                    patchGeometry.Children.Add(GetPointLineGeometry(x: 1, y: 2));
                    patchGeometry.Children.Add(GetPointLineGeometry(x: 2, y: 2));
                    patchGeometry.Children.Add(GetPointLineGeometry(x: 1, y: 3));
                    patchGeometry.Children.Add(GetPointLineGeometry(x: 3, y: 3));
                    break;
                case System.Drawing.Drawing2D.HatchStyle.Percent70:
                    width = 4;
                    height = 4;
                    patchGeometry.Children.Add(GetPointLineGeometry(x: 1, y: 0));
                    patchGeometry.Children.Add(GetPointLineGeometry(x: 2, y: 0));
                    patchGeometry.Children.Add(GetPointLineGeometry(x: 3, y: 0));
                    patchGeometry.Children.Add(GetPointLineGeometry(x: 0, y: 1));
                    patchGeometry.Children.Add(GetPointLineGeometry(x: 1, y: 1));
                    patchGeometry.Children.Add(GetPointLineGeometry(x: 3, y: 1));
                    patchGeometry.Children.Add(GetPointLineGeometry(x: 1, y: 2));
                    patchGeometry.Children.Add(GetPointLineGeometry(x: 2, y: 2));
                    patchGeometry.Children.Add(GetPointLineGeometry(x: 3, y: 2));
                    patchGeometry.Children.Add(GetPointLineGeometry(x: 0, y: 3));
                    patchGeometry.Children.Add(GetPointLineGeometry(x: 1, y: 3));
                    patchGeometry.Children.Add(GetPointLineGeometry(x: 3, y: 3));
                    break;
                case System.Drawing.Drawing2D.HatchStyle.Percent75:
                    width = 4;
                    height = 4;
                    patchGeometry.Children.Add(GetPointLineGeometry(x: 2, y: 0));
                    patchGeometry.Children.Add(GetPointLineGeometry(x: 0, y: 2));
                    InvertColors(ref foregroundColor, ref backgroundBrush);
                    break;
                case System.Drawing.Drawing2D.HatchStyle.Percent80:
                    height = 7;
                    patchGeometry.Children.Add(GetPointLineGeometry(x: 3, y: 0));
                    patchGeometry.Children.Add(GetPointLineGeometry(x: 3, y: 4));
                    patchGeometry.Children.Add(GetPointLineGeometry(x: 7, y: 2));
                    patchGeometry.Children.Add(GetPointLineGeometry(x: 7, y: 6));
                    InvertColors(ref foregroundColor, ref backgroundBrush);
                    break;
                case System.Drawing.Drawing2D.HatchStyle.Percent90:
                    patchGeometry.Children.Add(GetPointLineGeometry(x: 0, y: 5));
                    patchGeometry.Children.Add(GetPointLineGeometry(x: 4, y: 1));
                    InvertColors(ref foregroundColor, ref backgroundBrush);
                    break;
                case System.Drawing.Drawing2D.HatchStyle.LightDownwardDiagonal:
                    width = 4;
                    height = 4;
                    patchGeometry.Children.Add(GetPointLineGeometry(x: 0, y: 0));
                    patchGeometry.Children.Add(GetPointLineGeometry(x: 1, y: 1));
                    patchGeometry.Children.Add(GetPointLineGeometry(x: 2, y: 2));
                    patchGeometry.Children.Add(GetPointLineGeometry(x: 3, y: 3));
                    break;
                case System.Drawing.Drawing2D.HatchStyle.LightUpwardDiagonal:
                    width = 4;
                    height = 4;
                    patchGeometry.Children.Add(GetPointLineGeometry(x: 0, y: 3));
                    patchGeometry.Children.Add(GetPointLineGeometry(x: 1, y: 2));
                    patchGeometry.Children.Add(GetPointLineGeometry(x: 2, y: 1));
                    patchGeometry.Children.Add(GetPointLineGeometry(x: 3, y: 0));
                    break;
                case System.Drawing.Drawing2D.HatchStyle.DarkDownwardDiagonal:
                    width = 4;
                    height = 4;
                    patchGeometry.Children.Add(GetPointLineGeometry(x: 0, y: 3));
                    patchGeometry.Children.Add(GetPointLineGeometry(x: 0, y: 0));
                    patchGeometry.Children.Add(GetPointLineGeometry(x: 1, y: 1));
                    patchGeometry.Children.Add(GetPointLineGeometry(x: 2, y: 2));
                    patchGeometry.Children.Add(GetPointLineGeometry(x: 3, y: 3));
                    patchGeometry.Children.Add(GetPointLineGeometry(x: 1, y: 0));
                    patchGeometry.Children.Add(GetPointLineGeometry(x: 2, y: 1));
                    patchGeometry.Children.Add(GetPointLineGeometry(x: 3, y: 2));
                    break;
                case System.Drawing.Drawing2D.HatchStyle.DarkUpwardDiagonal:
                    width = 4;
                    height = 4;
                    patchGeometry.Children.Add(GetPointLineGeometry(x: 0, y: 0));
                    patchGeometry.Children.Add(GetPointLineGeometry(x: 0, y: 1));
                    patchGeometry.Children.Add(GetPointLineGeometry(x: 1, y: 0));
                    patchGeometry.Children.Add(GetPointLineGeometry(x: 1, y: 3));
                    patchGeometry.Children.Add(GetPointLineGeometry(x: 2, y: 2));
                    patchGeometry.Children.Add(GetPointLineGeometry(x: 3, y: 1));
                    patchGeometry.Children.Add(GetPointLineGeometry(x: 2, y: 3));
                    patchGeometry.Children.Add(GetPointLineGeometry(x: 3, y: 2));
                    break;
                case System.Drawing.Drawing2D.HatchStyle.WideDownwardDiagonal:
                    patchGeometry.Children.Add(GetLineGeometry(x1: 3, y1: 0, x2: 5, y2: 0));
                    patchGeometry.Children.Add(GetLineGeometry(x1: 4, y1: 1, x2: 6, y2: 1));
                    patchGeometry.Children.Add(GetLineGeometry(x1: 5, y1: 2, x2: 7, y2: 2));
                    patchGeometry.Children.Add(GetPointLineGeometry(x: 0, y: 3));
                    patchGeometry.Children.Add(GetLineGeometry(x1: 6, y1: 3, x2: 7, y2: 3));
                    patchGeometry.Children.Add(GetLineGeometry(x1: 0, y1: 4, x2: 1, y2: 4));
                    patchGeometry.Children.Add(GetPointLineGeometry(x: 7, y: 4));
                    patchGeometry.Children.Add(GetLineGeometry(x1: 0, y1: 5, x2: 2, y2: 5));
                    patchGeometry.Children.Add(GetLineGeometry(x1: 1, y1: 6, x2: 3, y2: 6));
                    patchGeometry.Children.Add(GetLineGeometry(x1: 2, y1: 7, x2: 4, y2: 7));
                    patchOverlayGeometry.Children.Add(GetPointLineGeometry(x: 7, y: 7));
                    break;
                case System.Drawing.Drawing2D.HatchStyle.WideUpwardDiagonal:
                    patchGeometry.Children.Add(GetLineGeometry(x1: 4, y1: 0, x2: 6, y2: 0));
                    patchGeometry.Children.Add(GetLineGeometry(x1: 3, y1: 1, x2: 5, y2: 1));
                    patchGeometry.Children.Add(GetLineGeometry(x1: 2, y1: 2, x2: 4, y2: 2));
                    patchGeometry.Children.Add(GetLineGeometry(x1: 1, y1: 3, x2: 3, y2: 3));
                    patchGeometry.Children.Add(GetLineGeometry(x1: 0, y1: 4, x2: 2, y2: 4));
                    patchGeometry.Children.Add(GetLineGeometry(x1: 0, y1: 5, x2: 1, y2: 5));
                    patchGeometry.Children.Add(GetPointLineGeometry(x: 7, y: 5));
                    patchGeometry.Children.Add(GetPointLineGeometry(x: 0, y: 6));
                    patchGeometry.Children.Add(GetLineGeometry(x1: 6, y1: 6, x2: 7, y2: 6));
                    patchGeometry.Children.Add(GetLineGeometry(x1: 5, y1: 7, x2: 7, y2: 7));
                    patchOverlayGeometry.Children.Add(GetLineGeometry(x1: 0, y1: 0, x2: 7, y2: 7));
                    break;
                case System.Drawing.Drawing2D.HatchStyle.LightVertical:
                    width = 4;
                    height = 4;
                    patchGeometry.Children.Add(GetLineGeometry(x1: 0, y1: 0, x2: 0, y2: 3));
                    break;
                case System.Drawing.Drawing2D.HatchStyle.LightHorizontal:
                    width = 4;
                    height = 4;
                    patchGeometry.Children.Add(GetLineGeometry(x1: 0, y1: 0, x2: 3, y2: 0));
                    break;
                case System.Drawing.Drawing2D.HatchStyle.NarrowVertical:
                    width = 2;
                    height = 2;
                    patchGeometry.Children.Add(GetLineGeometry(x1: 1, y1: 0, x2: 1, y2: 1));
                    break;
                case System.Drawing.Drawing2D.HatchStyle.NarrowHorizontal:
                    width = 2;
                    height = 2;
                    patchGeometry.Children.Add(GetLineGeometry(x1: 0, y1: 1, x2: 1, y2: 1));
                    break;
                case System.Drawing.Drawing2D.HatchStyle.DarkVertical:
                    width = 4;
                    height = 4;
                    patchGeometry.Children.Add(GetLineGeometry(x1: 0, y1: 0, x2: 0, y2: 3));
                    patchGeometry.Children.Add(GetLineGeometry(x1: 1, y1: 0, x2: 1, y2: 3));
                    break;
                case System.Drawing.Drawing2D.HatchStyle.DarkHorizontal:
                    width = 4;
                    height = 4;
                    patchGeometry.Children.Add(GetLineGeometry(x1: 0, y1: 0, x2: 3, y2: 0));
                    patchGeometry.Children.Add(GetLineGeometry(x1: 0, y1: 1, x2: 3, y2: 1));
                    break;
                case System.Drawing.Drawing2D.HatchStyle.DashedDownwardDiagonal:
                    patchGeometry.Children.Add(GetPointLineGeometry(x: 0, y: 2));
                    patchGeometry.Children.Add(GetPointLineGeometry(x: 1, y: 3));
                    patchGeometry.Children.Add(GetPointLineGeometry(x: 2, y: 4));
                    patchGeometry.Children.Add(GetPointLineGeometry(x: 3, y: 5));
                    patchGeometry.Children.Add(GetPointLineGeometry(x: 4, y: 2));
                    patchGeometry.Children.Add(GetPointLineGeometry(x: 5, y: 3));
                    patchGeometry.Children.Add(GetPointLineGeometry(x: 6, y: 4));
                    patchGeometry.Children.Add(GetPointLineGeometry(x: 7, y: 5));
                    break;
                case System.Drawing.Drawing2D.HatchStyle.DashedUpwardDiagonal:
                    patchGeometry.Children.Add(GetPointLineGeometry(x: 0, y: 7));
                    patchGeometry.Children.Add(GetPointLineGeometry(x: 1, y: 6));
                    patchGeometry.Children.Add(GetPointLineGeometry(x: 2, y: 5));
                    patchGeometry.Children.Add(GetPointLineGeometry(x: 3, y: 4));
                    patchGeometry.Children.Add(GetPointLineGeometry(x: 4, y: 7));
                    patchGeometry.Children.Add(GetPointLineGeometry(x: 5, y: 6));
                    patchGeometry.Children.Add(GetPointLineGeometry(x: 6, y: 5));
                    patchGeometry.Children.Add(GetPointLineGeometry(x: 7, y: 4));
                    break;
                case System.Drawing.Drawing2D.HatchStyle.DashedHorizontal:
                    patchGeometry.Children.Add(GetLineGeometry(x1: 4, y1: 0, x2: 7, y2: 0));
                    patchGeometry.Children.Add(GetLineGeometry(x1: 0, y1: 4, x2: 3, y2: 4));
                    patchOverlayGeometry.Children.Add(GetPointLineGeometry(x: 7, y: 7));
                    break;
                case System.Drawing.Drawing2D.HatchStyle.DashedVertical:
                    patchGeometry.Children.Add(GetLineGeometry(x1: 0, y1: 0, x2: 0, y2: 1));
                    patchGeometry.Children.Add(GetLineGeometry(x1: 0, y1: 6, x2: 0, y2: 7));
                    patchGeometry.Children.Add(GetLineGeometry(x1: 4, y1: 2, x2: 4, y2: 5));
                    patchOverlayGeometry.Children.Add(GetPointLineGeometry(x: 7, y: 7));
                    break;
                case System.Drawing.Drawing2D.HatchStyle.SmallConfetti:
                    patchGeometry.Children.Add(GetPointLineGeometry(x: 0, y: 0));
                    patchGeometry.Children.Add(GetPointLineGeometry(x: 4, y: 1));
                    patchGeometry.Children.Add(GetPointLineGeometry(x: 1, y: 2));
                    patchGeometry.Children.Add(GetPointLineGeometry(x: 6, y: 3));
                    patchGeometry.Children.Add(GetPointLineGeometry(x: 3, y: 4));
                    patchGeometry.Children.Add(GetPointLineGeometry(x: 7, y: 5));
                    patchGeometry.Children.Add(GetPointLineGeometry(x: 2, y: 6));
                    patchGeometry.Children.Add(GetPointLineGeometry(x: 5, y: 7));
                    patchOverlayGeometry.Children.Add(GetPointLineGeometry(x: 7, y: 7));
                    break;
                case System.Drawing.Drawing2D.HatchStyle.LargeConfetti:
                    patchGeometry.Children.Add(GetLineGeometry(x1: 0, y1: 1, x2: 0, y2: 2));
                    patchGeometry.Children.Add(GetLineGeometry(x1: 0, y1: 6, x2: 0, y2: 7));
                    patchGeometry.Children.Add(GetLineGeometry(x1: 1, y1: 6, x2: 1, y2: 7));
                    patchGeometry.Children.Add(GetLineGeometry(x1: 2, y1: 2, x2: 2, y2: 3));
                    patchGeometry.Children.Add(GetLineGeometry(x1: 3, y1: 2, x2: 3, y2: 3));
                    patchGeometry.Children.Add(GetLineGeometry(x1: 3, y1: 5, x2: 3, y2: 6));
                    patchGeometry.Children.Add(GetLineGeometry(x1: 4, y1: 0, x2: 4, y2: 1));
                    patchGeometry.Children.Add(GetLineGeometry(x1: 4, y1: 5, x2: 4, y2: 6));
                    patchGeometry.Children.Add(GetLineGeometry(x1: 5, y1: 0, x2: 5, y2: 1));
                    patchGeometry.Children.Add(GetLineGeometry(x1: 6, y1: 4, x2: 6, y2: 5));
                    patchGeometry.Children.Add(GetLineGeometry(x1: 7, y1: 1, x2: 7, y2: 2));
                    patchGeometry.Children.Add(GetLineGeometry(x1: 7, y1: 4, x2: 7, y2: 5));
                    patchOverlayGeometry.Children.Add(GetPointLineGeometry(x: 7, y: 7));
                    break;
                case System.Drawing.Drawing2D.HatchStyle.ZigZag:
                    patchGeometry.Children.Add(GetPointLineGeometry(x: 0, y: 0));
                    patchGeometry.Children.Add(GetPointLineGeometry(x: 1, y: 1));
                    patchGeometry.Children.Add(GetPointLineGeometry(x: 2, y: 2));
                    patchGeometry.Children.Add(GetLineGeometry(x1: 3, y1: 3, x2: 4, y2: 3));
                    patchGeometry.Children.Add(GetPointLineGeometry(x: 5, y: 2));
                    patchGeometry.Children.Add(GetPointLineGeometry(x: 6, y: 1));
                    patchGeometry.Children.Add(GetPointLineGeometry(x: 7, y: 0));
                    patchGeometry.Children.Add(GetPointLineGeometry(x: 0, y: 4));
                    patchGeometry.Children.Add(GetPointLineGeometry(x: 1, y: 5));
                    patchGeometry.Children.Add(GetPointLineGeometry(x: 2, y: 6));
                    patchGeometry.Children.Add(GetLineGeometry(x1: 3, y1: 7, x2: 4, y2: 7));
                    patchGeometry.Children.Add(GetPointLineGeometry(x: 5, y: 6));
                    patchGeometry.Children.Add(GetPointLineGeometry(x: 6, y: 5));
                    patchGeometry.Children.Add(GetPointLineGeometry(x: 7, y: 4));
                    break;
                case System.Drawing.Drawing2D.HatchStyle.Wave:
                    patchGeometry.Children.Add(GetPointLineGeometry(x: 2, y: 0));
                    patchGeometry.Children.Add(GetPointLineGeometry(x: 5, y: 0));
                    patchGeometry.Children.Add(GetPointLineGeometry(x: 7, y: 0));
                    patchGeometry.Children.Add(GetLineGeometry(x1: 0, y1: 2, x2: 1, y2: 2));
                    patchGeometry.Children.Add(GetLineGeometry(x1: 3, y1: 4, x2: 4, y2: 4));
                    patchGeometry.Children.Add(GetPointLineGeometry(x: 2, y: 4));
                    patchGeometry.Children.Add(GetPointLineGeometry(x: 5, y: 4));
                    patchGeometry.Children.Add(GetPointLineGeometry(x: 7, y: 4));
                    patchGeometry.Children.Add(GetLineGeometry(x1: 0, y1: 6, x2: 1, y2: 6));
                    patchGeometry.Children.Add(GetLineGeometry(x1: 3, y1: 8, x2: 4, y2: 8));
                    patchOverlayGeometry.Children.Add(GetPointLineGeometry(x: 0, y: 0));
                    patchOverlayGeometry.Children.Add(GetPointLineGeometry(x: 7, y: 7));
                    break;
                case System.Drawing.Drawing2D.HatchStyle.DiagonalBrick:
                    patchGeometry.Children.Add(GetPointLineGeometry(x: 0, y: 7));
                    patchGeometry.Children.Add(GetPointLineGeometry(x: 1, y: 6));
                    patchGeometry.Children.Add(GetPointLineGeometry(x: 2, y: 5));
                    patchGeometry.Children.Add(GetPointLineGeometry(x: 3, y: 4));
                    patchGeometry.Children.Add(GetPointLineGeometry(x: 4, y: 3));
                    patchGeometry.Children.Add(GetPointLineGeometry(x: 5, y: 2));
                    patchGeometry.Children.Add(GetPointLineGeometry(x: 6, y: 1));
                    patchGeometry.Children.Add(GetPointLineGeometry(x: 7, y: 0));
                    patchGeometry.Children.Add(GetPointLineGeometry(x: 4, y: 4));
                    patchGeometry.Children.Add(GetPointLineGeometry(x: 5, y: 5));
                    patchGeometry.Children.Add(GetPointLineGeometry(x: 6, y: 6));
                    patchGeometry.Children.Add(GetPointLineGeometry(x: 7, y: 7));
                    break;
                case System.Drawing.Drawing2D.HatchStyle.HorizontalBrick:
                    patchGeometry.Children.Add(GetPointLineGeometry(x: 4, y: 0));
                    patchGeometry.Children.Add(GetPointLineGeometry(x: 4, y: 1));
                    patchGeometry.Children.Add(GetLineGeometry(x1: 0, y1: 1, x2: 0, y2: 5));
                    patchGeometry.Children.Add(GetPointLineGeometry(x: 4, y: 6));
                    patchGeometry.Children.Add(GetPointLineGeometry(x: 4, y: 7));
                    patchGeometry.Children.Add(GetLineGeometry(x1: 1, y1: 2, x2: 7, y2: 2));
                    patchGeometry.Children.Add(GetLineGeometry(x1: 1, y1: 6, x2: 7, y2: 6));
                    break;
                case System.Drawing.Drawing2D.HatchStyle.Weave:
                    patchGeometry.Children.Add(GetPointLineGeometry(x: 0, y: 0));
                    patchGeometry.Children.Add(GetPointLineGeometry(x: 1, y: 1));
                    patchGeometry.Children.Add(GetPointLineGeometry(x: 2, y: 2));
                    patchGeometry.Children.Add(GetPointLineGeometry(x: 0, y: 4));
                    patchGeometry.Children.Add(GetPointLineGeometry(x: 1, y: 3));
                    patchGeometry.Children.Add(GetPointLineGeometry(x: 3, y: 1));
                    patchGeometry.Children.Add(GetPointLineGeometry(x: 4, y: 0));
                    patchGeometry.Children.Add(GetPointLineGeometry(x: 5, y: 1));
                    patchGeometry.Children.Add(GetPointLineGeometry(x: 6, y: 2));
                    patchGeometry.Children.Add(GetPointLineGeometry(x: 7, y: 3));
                    patchGeometry.Children.Add(GetPointLineGeometry(x: 5, y: 3));
                    patchGeometry.Children.Add(GetPointLineGeometry(x: 4, y: 4));
                    patchGeometry.Children.Add(GetPointLineGeometry(x: 3, y: 5));
                    patchGeometry.Children.Add(GetPointLineGeometry(x: 2, y: 6));
                    patchGeometry.Children.Add(GetPointLineGeometry(x: 1, y: 7));
                    patchGeometry.Children.Add(GetPointLineGeometry(x: 3, y: 7));
                    patchGeometry.Children.Add(GetPointLineGeometry(x: 5, y: 5));
                    patchGeometry.Children.Add(GetPointLineGeometry(x: 6, y: 6));
                    patchGeometry.Children.Add(GetPointLineGeometry(x: 7, y: 7));
                    break;
                case System.Drawing.Drawing2D.HatchStyle.Plaid:
                    patchGeometry.Children.Add(GetLineGeometry(x1: 0, y1: 0, x2: 3, y2: 0));
                    patchGeometry.Children.Add(GetLineGeometry(x1: 0, y1: 1, x2: 3, y2: 1));
                    patchGeometry.Children.Add(GetPointLineGeometry(x: 0, y: 2));
                    patchGeometry.Children.Add(GetPointLineGeometry(x: 2, y: 2));
                    patchGeometry.Children.Add(GetPointLineGeometry(x: 4, y: 2));
                    patchGeometry.Children.Add(GetPointLineGeometry(x: 6, y: 2));
                    patchGeometry.Children.Add(GetPointLineGeometry(x: 1, y: 3));
                    patchGeometry.Children.Add(GetPointLineGeometry(x: 3, y: 3));
                    patchGeometry.Children.Add(GetPointLineGeometry(x: 5, y: 3));
                    patchGeometry.Children.Add(GetPointLineGeometry(x: 7, y: 3));
                    patchGeometry.Children.Add(GetPointLineGeometry(x: 0, y: 4));
                    patchGeometry.Children.Add(GetPointLineGeometry(x: 2, y: 4));
                    patchGeometry.Children.Add(GetPointLineGeometry(x: 4, y: 4));
                    patchGeometry.Children.Add(GetPointLineGeometry(x: 6, y: 4));
                    patchGeometry.Children.Add(GetPointLineGeometry(x: 1, y: 5));
                    patchGeometry.Children.Add(GetPointLineGeometry(x: 3, y: 5));
                    patchGeometry.Children.Add(GetPointLineGeometry(x: 5, y: 5));
                    patchGeometry.Children.Add(GetPointLineGeometry(x: 7, y: 5));
                    patchGeometry.Children.Add(GetLineGeometry(x1: 0, y1: 6, x2: 3, y2: 6));
                    patchGeometry.Children.Add(GetLineGeometry(x1: 0, y1: 7, x2: 3, y2: 7));
                    patchOverlayGeometry.Children.Add(GetPointLineGeometry(x: 7, y: 7));
                    break;
                case System.Drawing.Drawing2D.HatchStyle.Divot:
                    patchGeometry.Children.Add(GetPointLineGeometry(x: 0, y: 1));
                    patchGeometry.Children.Add(GetPointLineGeometry(x: 0, y: 3));
                    patchGeometry.Children.Add(GetPointLineGeometry(x: 3, y: 5));
                    patchGeometry.Children.Add(GetPointLineGeometry(x: 3, y: 7));
                    patchGeometry.Children.Add(GetPointLineGeometry(x: 4, y: 6));
                    patchGeometry.Children.Add(GetPointLineGeometry(x: 7, y: 2));
                    patchOverlayGeometry.Children.Add(GetPointLineGeometry(x: 7, y: 7));
                    break;
                case System.Drawing.Drawing2D.HatchStyle.DottedGrid:
                    patchGeometry.Children.Add(GetPointLineGeometry(x: 1, y: 6));
                    patchGeometry.Children.Add(GetPointLineGeometry(x: 3, y: 6));
                    patchGeometry.Children.Add(GetPointLineGeometry(x: 5, y: 6));
                    patchGeometry.Children.Add(GetPointLineGeometry(x: 7, y: 6));
                    patchGeometry.Children.Add(GetPointLineGeometry(x: 7, y: 4));
                    patchGeometry.Children.Add(GetPointLineGeometry(x: 7, y: 2));
                    patchGeometry.Children.Add(GetPointLineGeometry(x: 7, y: 0));
                    patchOverlayGeometry.Children.Add(GetPointLineGeometry(x: 7, y: 7));
                    break;
                case System.Drawing.Drawing2D.HatchStyle.DottedDiamond:
                    patchGeometry.Children.Add(GetPointLineGeometry(x: 0, y: 0));
                    patchGeometry.Children.Add(GetPointLineGeometry(x: 2, y: 2));
                    patchGeometry.Children.Add(GetPointLineGeometry(x: 4, y: 4));
                    patchGeometry.Children.Add(GetPointLineGeometry(x: 6, y: 6));
                    patchGeometry.Children.Add(GetPointLineGeometry(x: 2, y: 6));
                    patchGeometry.Children.Add(GetPointLineGeometry(x: 6, y: 2));
                    break;
                case System.Drawing.Drawing2D.HatchStyle.Shingle:
                    patchGeometry.Children.Add(GetPointLineGeometry(x: 0, y: 3));
                    patchGeometry.Children.Add(GetPointLineGeometry(x: 1, y: 4));
                    patchGeometry.Children.Add(GetPointLineGeometry(x: 2, y: 5));
                    patchGeometry.Children.Add(GetPointLineGeometry(x: 3, y: 5));
                    patchGeometry.Children.Add(GetPointLineGeometry(x: 4, y: 6));
                    patchGeometry.Children.Add(GetPointLineGeometry(x: 5, y: 6));
                    patchGeometry.Children.Add(GetPointLineGeometry(x: 6, y: 7));
                    patchGeometry.Children.Add(GetPointLineGeometry(x: 4, y: 4));
                    patchGeometry.Children.Add(GetPointLineGeometry(x: 5, y: 3));
                    patchGeometry.Children.Add(GetPointLineGeometry(x: 6, y: 2));
                    patchGeometry.Children.Add(GetPointLineGeometry(x: 7, y: 2));
                    patchGeometry.Children.Add(GetPointLineGeometry(x: 7, y: 0));
                    patchGeometry.Children.Add(GetPointLineGeometry(x: 7, y: 1));
                    break;
                case System.Drawing.Drawing2D.HatchStyle.Trellis:
                    width = 4;
                    height = 4;
                    patchGeometry.Children.Add(GetLineGeometry(x1: 0, y1: 0, x2: 3, y2: 0));
                    patchGeometry.Children.Add(GetLineGeometry(x1: 1, y1: 1, x2: 2, y2: 1));
                    patchGeometry.Children.Add(GetLineGeometry(x1: 0, y1: 2, x2: 3, y2: 2));
                    patchGeometry.Children.Add(GetPointLineGeometry(x: 0, y: 3));
                    patchGeometry.Children.Add(GetPointLineGeometry(x: 3, y: 3));
                    break;
                case System.Drawing.Drawing2D.HatchStyle.Sphere:
                    patchGeometry.Children.Add(GetLineGeometry(x1: 1, y1: 0, x2: 3, y2: 0));
                    patchGeometry.Children.Add(GetLineGeometry(x1: 1, y1: 1, x2: 3, y2: 1));
                    patchGeometry.Children.Add(GetPointLineGeometry(x: 0, y: 2));
                    patchGeometry.Children.Add(GetPointLineGeometry(x: 4, y: 2));
                    patchGeometry.Children.Add(GetLineGeometry(x1: 1, y1: 3, x2: 2, y2: 3));
                    patchGeometry.Children.Add(GetPointLineGeometry(x: 0, y: 6));
                    patchGeometry.Children.Add(GetPointLineGeometry(x: 4, y: 6));
                    patchGeometry.Children.Add(GetLineGeometry(x1: 1, y1: 7, x2: 3, y2: 7));
                    patchGeometry.Children.Add(GetLineGeometry(x1: 5, y1: 7, x2: 6, y2: 7));
                    patchGeometry.Children.Add(GetLineGeometry(x1: 5, y1: 3, x2: 7, y2: 3));
                    patchGeometry.Children.Add(GetLineGeometry(x1: 5, y1: 4, x2: 7, y2: 4));
                    patchGeometry.Children.Add(GetLineGeometry(x1: 5, y1: 5, x2: 7, y2: 5));
                    patchOverlayGeometry.Children.Add(GetPointLineGeometry(x: 7, y: 7));
                    InvertColors(ref foregroundColor, ref backgroundBrush);
                    break;
                case System.Drawing.Drawing2D.HatchStyle.SmallGrid:
                    width = 4;
                    height = 4;
                    patchGeometry.Children.Add(GetLineGeometry(x1: 0, y1: 0, x2: 3, y2: 0));
                    patchGeometry.Children.Add(GetLineGeometry(x1: 0, y1: 0, x2: 0, y2: 3));
                    break;
                case System.Drawing.Drawing2D.HatchStyle.SmallCheckerBoard:
                    width = 4;
                    height = 4;
                    patchGeometry.Children.Add(GetRectangleGeometry(x: 0, y: 0, width: 2, height: 2));
                    patchGeometry.Children.Add(GetRectangleGeometry(x: 2, y: 2, width: 2, height: 2));
                    opaqueBackground = false;
                    break;
                case System.Drawing.Drawing2D.HatchStyle.LargeCheckerBoard:
                    patchGeometry.Children.Add(GetRectangleGeometry(x: 0, y: 0, width: 4, height: 4));
                    patchGeometry.Children.Add(GetRectangleGeometry(x: 4, y: 4, width: 4, height: 4));
                    opaqueBackground = false;
                    break;
                case System.Drawing.Drawing2D.HatchStyle.OutlinedDiamond:
                    patchGeometry.Children.Add(GetPointLineGeometry(x: 0, y: 4));
                    patchGeometry.Children.Add(GetPointLineGeometry(x: 1, y: 3));
                    patchGeometry.Children.Add(GetPointLineGeometry(x: 2, y: 2));
                    patchGeometry.Children.Add(GetPointLineGeometry(x: 3, y: 1));
                    patchGeometry.Children.Add(GetPointLineGeometry(x: 4, y: 0));
                    patchGeometry.Children.Add(GetPointLineGeometry(x: 5, y: 1));
                    patchGeometry.Children.Add(GetPointLineGeometry(x: 6, y: 2));
                    patchGeometry.Children.Add(GetPointLineGeometry(x: 7, y: 3));
                    patchGeometry.Children.Add(GetPointLineGeometry(x: 7, y: 5));
                    patchGeometry.Children.Add(GetPointLineGeometry(x: 6, y: 6));
                    patchGeometry.Children.Add(GetPointLineGeometry(x: 5, y: 7));
                    patchGeometry.Children.Add(GetPointLineGeometry(x: 3, y: 7));
                    patchGeometry.Children.Add(GetPointLineGeometry(x: 2, y: 6));
                    patchGeometry.Children.Add(GetPointLineGeometry(x: 1, y: 5));
                    break;
                case System.Drawing.Drawing2D.HatchStyle.SolidDiamond:
                    width = 7;
                    height = 7;
                    patchGeometry.Children.Add(GetRectangleGeometry(x: 1, y: 1, width: 5, height: 5));
                    patchGeometry.Transform = new RotateTransform(angle: 45, centerX: 3, centerY: 3);
                    opaqueBackground = false;
                    break;
            }

            var backgroundDrawing = new GeometryDrawing(backgroundBrush, null, new RectangleGeometry(new Rect(0, 0, width, height)));

            // A linegeometry in XAML is rendered by antialiasing the line.
            // So a line from point x0y0 to x3y2 creates a semi-transparent line into a row beyond the patch's size,
            // which is why the drawing is rendered with aliased edges.

            var foregroundBrush = CreateFrozenSolidColorBrush(foregroundColor, opacity);
            var foregroundPen = CreateFrozenPen(foregroundBrush, 1);

            // The overlay lies under the background and only keeps the tile's extent: it is never
            // seen, whether the background covers it or is transparent.
            var overlayBrush = CreateFrozenSolidColorBrush(Colors.Transparent, opacity);
            var overlayPen = CreateFrozenPen(overlayBrush, 1);

            GeometryDrawing foregroundDrawing;
            GeometryDrawing overlayDrawing = null;

            if (opaqueBackground)
            {
                foregroundDrawing = new GeometryDrawing(null, foregroundPen, patchGeometry);
                if (patchOverlayGeometry.Children.Count > 0)
                    overlayDrawing = new GeometryDrawing(null, overlayPen, patchOverlayGeometry);
            }
            else
            {
                foregroundDrawing = new GeometryDrawing(foregroundBrush, null, patchGeometry);
                if (patchOverlayGeometry.Children.Count > 0)
                    overlayDrawing = new GeometryDrawing(overlayBrush, null, patchOverlayGeometry);
            }

            var group = new DrawingGroup();

            if (aliasedRendering)
                group.SetValue(RenderOptions.EdgeModeProperty, EdgeMode.Aliased);
            
            if (overlayDrawing != null)
                group.Children.Add(overlayDrawing);
            
            group.Children.Add(backgroundDrawing);
            group.Children.Add(foregroundDrawing);

            drawingBrush.Drawing = group;
            drawingBrush.Stretch = Stretch.None;
            drawingBrush.ViewportUnits = BrushMappingMode.Absolute;
            drawingBrush.Viewport = new Rect(0, 0, width, height);
            drawingBrush.TileMode = TileMode.Tile;
            drawingBrush.Freeze();

            return drawingBrush;
        }

        private static LineGeometry GetLineGeometry(int x1, int y1, int x2, int y2)
        {
            if (x1 != x2)
                x2++;
            if (y1 != y2)
                y2++;

            return new LineGeometry(new Point(x1, y1), new Point(x2, y2));
        }

        private static LineGeometry GetPointLineGeometry(int x, int y)
        {
            return new LineGeometry(new Point(x, y), new Point(x + 1, y + 1));
        }

        private static RectangleGeometry GetRectangleGeometry(int x, int y, int width, int height)
        {
            return new RectangleGeometry(new Rect(x, y, width, height));
        }

        private static void InvertColors(ref Color foregroundColor, ref SolidColorBrush backgroundBrush)
        {
            var currentForegroundColor = backgroundBrush.Color;
            backgroundBrush = CreateFrozenSolidColorBrush(foregroundColor, backgroundBrush.Opacity);
            foregroundColor = currentForegroundColor;
        }

        public static Pen CreateFrozenPen(Brush brush, double thickness, DashStyle dashStyle = null)
        {
            var pen = new Pen(brush, thickness)
            {
                DashStyle = dashStyle ?? DashStyles.Solid
            };
            if (pen.CanFreeze)
                pen.Freeze();

            return pen;
        }

        public static Pen CreateFrozenPen(Color color, double thickness, DashStyle dashStyle = null)
        {
            return CreateFrozenPen(CreateFrozenSolidColorBrush(color), thickness, dashStyle);
        }

        public static StreamGeometry CreateFrozenPolyline(IEnumerable<Point> points, bool isSmoothJoin = true)
        {
            return CreateFrozenPolygon(points, false, false, true, isSmoothJoin);
        }

        public static StreamGeometry CreateFrozenPolygon(IEnumerable<Point> points, bool isFilled = true,
            bool isClosed = true, bool isStroked = true, bool isSmoothJoin = true)
        {
            if (points == null)
                throw new ArgumentNullException(nameof(points), "Need points to create polygon geometry");

            var pointsList = points.ToList();
            if (pointsList.Count < 2)
                throw new ArgumentException("Need at least 2 points to create polygon geometry");

            var startPoint = pointsList.First();
            pointsList.RemoveAt(0);

            var sg = new StreamGeometry();
            using (var context = sg.Open())
            {
                context.BeginFigure(startPoint, isFilled, isClosed);
                context.PolyLineTo(pointsList, isStroked, isSmoothJoin);
            }

            if (sg.CanFreeze)
                sg.Freeze();

            return sg;
        }

        public static List<string> GetEnumFileFilters<T>(bool? allFilesFilterEntryAtTopOrBottom = null) where T : struct
        {
            if (!typeof(T).IsEnum)
                throw new NotSupportedException("This method is only intended for use with enumerations!");


            var enums = new List<T>(Enum.GetValues(typeof(T)).Cast<T>());

            var fileFilters = new List<string>();
            foreach (var @enum in enums)
            {
                var enumValue = @enum as Enum;
                var entryName = enumValue.GetLocalizedEnumDescription();
                var extension = enumValue.GetAttributeOfType<FileExtensionAttribute>().FileExtension;
                fileFilters.Add(GetFileFilter(entryName, extension.Split(',')));
            }

            if (allFilesFilterEntryAtTopOrBottom.HasValue)
            {
                var allFilesFilterEntry = GetFileFilter("All files");
                if (allFilesFilterEntryAtTopOrBottom == true)
                    fileFilters.Insert(0, allFilesFilterEntry);
                else
                    fileFilters.Add(allFilesFilterEntry);
            }

            return fileFilters;
        }

        public static string GetFileFilter(string fileTypeText, params string[] fileTypeExtensions)
        {
            if (fileTypeExtensions.None())
                fileTypeExtensions = new string[1] { ".*" };

            if (fileTypeExtensions.Any(f => !f.StartsWith(".")))
                throw new ArgumentException("All extensions must start with a period, e.g '.xyz'", nameof(fileTypeExtensions));

            return fileTypeText.Capitalize() + "|*" + string.Join(";*", fileTypeExtensions);
        }

        /// <summary>
        /// Gets longitude and latitude data from a file's Exif container.
        /// </summary>
        /// <param name="filePath">
        /// The path of the file to inspect.
        /// </param>
        /// <param name="longitude">
        /// The image's longitude in degrees, negative for Western.
        /// </param>
        /// <param name="latitude">
        /// The image's latitude in degrees, negative for Southern.
        /// </param>
        /// <param name="gpsAltitude">
        /// The image's altitude in meters.
        /// </param>
        /// <returns>
        /// True if the file contains longitude and latitude information.
        /// </returns>
        public static bool GetExifGps(string filePath, out double longitude, out double latitude, out double gpsAltitude)
        {
            gpsAltitude = 0;
            latitude = 0;
            longitude = 0;

            var pathInfo = new ProjectPathParser();
            pathInfo.Parse(filePath);

            string latHemi, lonHemi;
            double[] lat, lon;
            try
            {
                // ReSharper disable once InvertIf
                using (var reader = pathInfo.ProjectIsArchive == true ?
                    new ExifLib.ExifReader(VevaCore.IO.ProjectSerializer.ReadMemoryStreamFromZipFileEntry(pathInfo.PathToProject, pathInfo.PathToResource) ?? new MemoryStream())
                    : new ExifLib.ExifReader(filePath))
                {
                    if (!reader.GetTagValue(ExifLib.ExifTags.GPSLatitude, out lat))
                        return false;

                    if (!reader.GetTagValue(ExifLib.ExifTags.GPSLongitude, out lon))
                        return false;

                    if (!reader.GetTagValue(ExifLib.ExifTags.GPSLatitudeRef, out latHemi))
                        return false;

                    if (!reader.GetTagValue(ExifLib.ExifTags.GPSLongitudeRef, out lonHemi))
                        return false;

                    try
                    {
                        reader.GetTagValue(ExifLib.ExifTags.GPSAltitude, out gpsAltitude);
                    }
                    catch
                    {
                        // no value
                    }
                }
            }
            catch (Exception)
            {
                Logger.WriteVerbose("'{0}' does not contain Exif data", filePath);
                return false;
            }

            if ((lat.Length != 3) || (lon.Length != 3))
                throw new InvalidOperationException("Exif GPS data array has wrong length");

            latitude = CalculateLatLon(lat[0], lat[1], lat[2], latHemi);
            longitude = CalculateLatLon(lon[0], lon[1], lon[2], lonHemi);

            return true;
        }

        /// <summary>
        /// Gets date data from a file's Exif container.
        /// </summary>
        /// <param name="filePath">
        /// The path of the file to inspect.
        /// </param>
        /// <param name="dateTime">
        /// The date of the image from exif data.
        /// </param>
        /// <returns>
        /// True if the file contains date information.
        /// </returns>
        public static bool GetExifDateTime(string filePath, out DateTime dateTime)
        {
            try
            {
                using (var reader = new ExifLib.ExifReader(filePath))
                {
                    if (!reader.GetTagValue(ExifLib.ExifTags.DateTime, out dateTime))
                        return false;
                }
            }
            catch (Exception)
            {
                Logger.WriteVerbose("'{0}' does not contain Exif DateTime", filePath);
                dateTime = DateTime.Now;
                return false;
            }

            return true;
        }

        private static double CalculateLatLon(double degrees, double minutes, double seconds, string hemisphere)
        {
            hemisphere = hemisphere.ToUpper();

            if ((hemisphere == "E") || (hemisphere == "W"))
            {
                if (!degrees.IsBetween(0, 179.999999999999))
                    throw new ArgumentOutOfRangeException(nameof(degrees), "Exif longitude degrees need to be between 0 and 179.999");
            }
            else if ((hemisphere == "N") || (hemisphere == "S"))
            {
                if (!degrees.IsBetween(0, 89.999999999999))
                    throw new ArgumentOutOfRangeException(nameof(degrees), "Exif latitude degrees need to be between 0 and 89.999");
            }
            else
                throw new ArgumentOutOfRangeException(nameof(hemisphere), "Exif hemisphere needs to be a single letter from N E S W");

            if (!minutes.IsBetween(0, 59.999999999999))
                throw new ArgumentOutOfRangeException(nameof(minutes), "Exif minutes need to be between 0 and 59.999");

            if (!seconds.IsBetween(0, 59.999999999999))
                throw new ArgumentOutOfRangeException(nameof(seconds), "Exif seconds need to be between 0 and 59.999");

            var value = degrees + minutes / 60.0 + seconds / 3600.0;

            if ((hemisphere == "W") || (hemisphere == "S"))
                value = -value;

            return value;
        }

        public static Point? GetScreenMousePos()
        {
            var result = new Point();
            var control = Application.Current.Dispatcher.Invoke(() => Application.Current.MainWindow);
            
            if (control == null)
                return null;
            
            var source = Application.Current.Dispatcher.Invoke(() => PresentationSource.FromVisual(control));
            if (source == null)
                return null;

            var currentPos = Application.Current.Dispatcher.Invoke(() => Mouse.GetPosition(control));
            result = Application.Current.Dispatcher.Invoke(() => control.PointToScreen(currentPos));

            return result;
        }

        public static Color? GetWindowTitleAccentColor()
        {
            try
            {
                string valueString;
                using (var key = Registry.CurrentUser.OpenSubKey(@"Software\Microsoft\Windows\DWM"))
                    valueString = key?.GetValue("AccentColor", null)?.ToString();

                if (string.IsNullOrEmpty(valueString))
                    return null;

                var value = Convert.ToInt32(valueString);

                var a = (byte)((value >> 24) & 0xFF);
                var b = (byte)((value >> 16) & 0xFF);
                var g = (byte)((value >> 8) & 0xFF);
                var r = (byte)( value        & 0xFF);

                return Color.FromArgb(a, r, g, b);
            }
            catch(Exception e)
            {
                Logger.WriteErrorOnce(e);
                return null;
            }
        }

        public static T GetApplicationResource<T>(object resourceKey) where T : class
        {
            var result = Application.Current.TryFindResource(resourceKey);

            if (result == null)
                throw new Exception("Missing resource");

            var obj = result as T;

            if (obj == null)
                throw new Exception("Wrong resource type");

            return obj;
        }
    }
}
