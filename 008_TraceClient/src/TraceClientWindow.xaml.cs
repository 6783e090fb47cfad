/*
 * Receives trace entries from a TCP receiver, sorts them into WPF binding messages, SQL statements
 * and regular traces, filters them, and shows each kept entry as a coloured paragraph in the rich
 * text box's flow document. Each filter step drops an entry by returning early: the type
 * checkboxes, the two trace-level combos, the text filter, the selected categories and, for
 * display only, the selected client address. Every kept paragraph is also stored in
 * _listTraceLines with its owning client, so the document can be rebuilt when the address filter
 * changes. Settings are restored in the constructor and on load, and saved on closing. Defining
 * TRACE here makes the Trace.WriteLine call in this file compile in.
 */
#define TRACE

using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Markup;
using System.Windows.Media;
using System.Windows.Threading;

using Microsoft.Win32;

using NetFwTypeLib;

using UserControls;
using TraceClient.Utility;
using MileDex;

namespace TraceClient
{
	public partial class TraceClientWindow : Window
	{
		private static readonly Thickness ParagraphMargin = new Thickness(1);
		/// <summary>
		/// Prefixes of trimmed WPF binding-error fragments that OutputWPFTrace indents with a tab,
		/// for example "Path=Observer" or "DataItem='ViewModel' (HashCode=6041382)"; matching is
		/// ordinal and case-sensitive.
		/// </summary>
		private static readonly List<string> ListWpfIndentKeys = new List<string>
		{
			"Path=", "DataItem=", "target element is", "target property is",
			"Action=", "Storyboard=", "Storyboard.HashCode=", "Storyboard.Type=",
			"TargetElement=", "TargetElement.HashCode=", "TargetElement.Type=",
			"Freezable=", "Freezable.HashCode=", "Freezable.Type=",
			"DP=", "DpOwnerType=",
		};

		/// <summary>
		/// Kept in step with the filter text box by OnFilterTextChanged; an entry passes if its
		/// category contains this text (case-insensitive) or CheckLogicalFilter accepts its
		/// message.
		/// </summary>
		private string _currentFilterText;
		private ScrollViewer _scrollViewer;
		/// <summary>
		/// Keyed by the same "public (local)" string that is shown in IPAddresses; LastActivity is
		/// refreshed for every entry that gets past the filters.
		/// </summary>
		private readonly Dictionary<string, ClientInfo> _dictClientInfo;
		private readonly DispatcherTimer _clientActiveTimer;
		/// <summary>
		/// Every paragraph added since the last clear, including ones hidden by the address filter,
		/// so OnIPConnectionsSelectionChanged can rebuild the document; the 10,000-block trim
		/// removes blocks from the document only, not from this list.
		/// </summary>
		private readonly List<TraceLine> _listTraceLines;
		/// <summary>
		/// Either the "All Addresses" entry or one client's display string, taken from the address
		/// list selection.
		/// </summary>
		private string _currentIPFilter;
		/// <summary>
		/// TraceLevel values rise as severity falls (Off 0, Error 1, Warning 2, Info 3, Verbose 4),
		/// so an entry is dropped when its level is greater than the chosen one.
		/// </summary>
		private TraceLevel _wpfOutputLevel;
		private TraceLevel _traceOutputLevel;
		private readonly FileVersionInfo _assemblyVersionInfo;
		private bool _autoScroll = true;
		/// <summary>
		/// Snapshot of the selected categories; when empty, no category filtering happens even with
		/// "show all" unchecked.
		/// </summary>
		private readonly List<string> _currentCategories = new List<string>();

		public ObservableCollection<string> Categories { get; private set; }
		public ObservableCollection<string> IPAddresses { get; private set; }
		public string TitleText => $"Trace Client V.{Version.ToString(2)}";
		private Version Version => new Version(_assemblyVersionInfo.ProductVersion);

		/// <summary>
		/// Dependency property so the bound status text updates when the background lookup sets it;
		/// "???" stays until a lookup returns an address.
		/// </summary>
		public static readonly DependencyProperty PublicIPProperty = DependencyProperty.Register("PublicIP", typeof(string),
			typeof(TraceClientWindow), new UIPropertyMetadata("???"));

		public static readonly DependencyProperty LocalIPProperty = DependencyProperty.Register("LocalIP", typeof(string),
			typeof(TraceClientWindow), new UIPropertyMetadata("???"));

		public string PublicIP
		{
			get { return (string)GetValue(PublicIPProperty); }
			private set { SetValue(PublicIPProperty, value); }
		}

		public string LocalIP
		{
			get { return (string)GetValue(LocalIPProperty); }
			private set { SetValue(LocalIPProperty, value); }
		}

		/// <summary>
		/// The lookup runs on the thread pool; the await resumes on the calling dispatcher context,
		/// so LocalIP is set on the window's thread. When IPAddress.None comes back, the
		/// placeholder is left unchanged.
		/// </summary>
		private async void UpdateLocalIPAsync()
		{
			IPAddress address = await Task.Run(() => TraceEntry.GetLocalIP());

			if (!address.Equals(IPAddress.None))
			{
				LocalIP = $"Local IP: {address}";
			}
		}

		private async void UpdatePublicIPAsync()
		{
			IPAddress address = await Task.Run(() => TraceEntry.GetPublicIP());

			if (!address.Equals(IPAddress.None))
			{
				PublicIP = $"Public IP: {address}";
			}
		}

		#region Constructor

		public TraceClientWindow()
		{
			_assemblyVersionInfo = GetAssemblyFileVersionInfo();
			UpdatePublicIPAsync();
			UpdateLocalIPAsync();

			Categories = new ObservableCollection<string>();
			IPAddresses = new ObservableCollection<string> { "All Addresses" };
			_dictClientInfo = new Dictionary<string, ClientInfo>();
			_currentIPFilter = "All Addresses";

			// Checks for idle clients every ten minutes at background priority.
			_clientActiveTimer = new DispatcherTimer(TimeSpan.FromMinutes(10), DispatcherPriority.Background, OnTimerCheckClients, Dispatcher);
			_clientActiveTimer.Start();

			// Not stored in a field; the dispatcher keeps a running DispatcherTimer alive, and it
			// ticks every second.
			var timer = new DispatcherTimer(TimeSpan.FromSeconds(1), DispatcherPriority.Normal, OnPushMessage, Dispatcher);
			timer.Start();

			_listTraceLines = new List<TraceLine>();

			InitializeComponent();

			_sbiStarted.Content = "Started: " + DateTime.Now.ToShortDateString() + " " + DateTime.Now.ToShortTimeString();

			textBoxFilter.Focus();

			// Called without arguments to initialise _currentFilterText and the delete button's
			// enabled state.
			OnFilterTextChanged();
			listBoxCategories.SelectedIndex = 0;
			// Index 0 is the "All Addresses" entry inserted above.
			listBoxIPConnections.SelectedIndex = 0;

			Rect windowRestoreRect = App.Settings.WindowPosition;
			try
			{
				// Saved bounds count as missing when empty or when width or height truncates to
				// zero, e.g. Left 100.4 and Right 100.9 both give 100; the window then opens at
				// 0,0 with size 800x600.
				if (windowRestoreRect == Rect.Empty || (int)windowRestoreRect.Left == (int)windowRestoreRect.Right || (int)windowRestoreRect.Top == (int)windowRestoreRect.Bottom)
				{
					Left = 0;
					Top = 0;
					Width = 800;
					Height = 600;
				}
				else
				{
					Left = windowRestoreRect.Left;
					Top = windowRestoreRect.Top;
					// The size is only restored when the window is not sizing itself to its
					// content.
					if (SizeToContent == SizeToContent.Manual)
					{
						Width = windowRestoreRect.Width;
						Height = windowRestoreRect.Height;
					}
				}
			}
			catch (Exception) { }
		}

		/// <summary>
		/// Does nothing until Logger.Start has run in OnWindowLoaded.
		/// </summary>
		private static void OnPushMessage(object sender, EventArgs e)
		{
			if (Logger.IsStarted)
			{
				Logger.PushMessage();
			}
		}

		/// <summary>
		/// The timer is stopped during the scan and restarted after it, which begins a fresh
		/// ten-minute interval. A client idle for more than 24 hours leaves IPAddresses but stays
		/// in _dictClientInfo. Its next entry is inserted again with a new connection notice,
		/// because that check looks at IPAddresses.
		/// </summary>
		private void OnTimerCheckClients(object sender, EventArgs e)
		{
			_clientActiveTimer.Stop();

			foreach (ClientInfo clientInfo in _dictClientInfo.Values)
			{
				if ((DateTime.Now.Subtract(clientInfo.LastActivity).TotalHours > 24) && IPAddresses.Contains(clientInfo.ToString()))
				{
					IPAddresses.Remove(clientInfo.ToString());
				}
			}

			_clientActiveTimer.Start();
		}

		#endregion Constructor

		#region Private Method

		private void OnWindowLoaded(object sender, RoutedEventArgs ev)
		{
			FirewallHelper.GrantAuthorization(Assembly.GetExecutingAssembly().Location, "TCP TraceClient", NET_FW_SCOPE_.NET_FW_SCOPE_ALL, NET_FW_IP_VERSION_.NET_FW_IP_VERSION_ANY);
			// The template's content host ScrollViewer exists only once the template is applied,
			// so it is looked up here rather than in the constructor; it is used for auto-scroll.
			_scrollViewer = richTextBox.Template.FindName("PART_ContentHost", richTextBox) as ScrollViewer;
			checkBoxShowRegularTraces.IsChecked = App.Settings.ShowRegularTraces;
			checkBoxShowWPFTraces.IsChecked = App.Settings.ShowWPFTraces;
			checkBoxShowSQLTraces.IsChecked = App.Settings.ShowSQLTraces;
			checkBoxCallStack.IsChecked = App.Settings.IncludeCallStack;
			textBoxFilter.Text = App.Settings.FilterText;
			checkBoxOutputCategory.IsChecked = App.Settings.OutputCategoryNames;
			checkBoxShowAll.IsChecked = App.Settings.CategoryShowAll;
			// The output level fields are only set by the combo selection handlers, so the
			// selections restored here decide which levels pass.
			comboTraceLevel.SelectedIndex = App.Settings.RegularTraceLevelIndex;
			comboWPFTraceLevel.SelectedIndex = App.Settings.WPFTraceLevelIndex;

			if (App.Settings.GridSplitterCollapsed)
			{
				// Passing nulls collapses the splitter the same way its button click would.
				gridSplitter.GridSplitterButtonChecked(null, null);
			}

			TcpTraceReceiver.Create(App.TcpPort);
			TcpTraceReceiver.Instance.TraceEntryReceived += OnTraceEntryReceived;

			// Gives Logger the restored call-stack choice before it starts.
			OnCallStackCheckChanged();

			Logger.Start(null, App.TcpPort, false);

			string buildType = SysUtils.IsDebugBuild ? "Debug" : "Release";
			// The lines below write one message at each level, which shows the colour used for
			// each.
			Logger.WriteLine($"TCP TraceClient ({(Environment.Is64BitProcess ? "64" : "32")}bit) started. Listening on port {App.TcpPort}. ({buildType} build)");
			Logger.WriteLine($@"To change the TCP port edit user.config under \Users\<UserName>\AppData\Local\Example.Vendor\TraceClient...\<Version>\");
			Trace.WriteLine("Regular .NET Trace output with optional sub-category", "Trace category");
			Logger.WriteVerbose("Test WriteVerbose level");
			Logger.WriteInfo("Test WriteInfo level");
			Logger.WriteWarning("Test WriteWarning level");
			Logger.WriteError("Test WriteError level");
		}

		/// <summary>
		/// Shuts down the logger, and also the receiver unless local mode is on. It removes the
		/// firewall rule and ignores any failure, then saves the settings.
		/// </summary>
		private void OnWindowClosing(object sender, CancelEventArgs e)
		{
			Logger.Stop(null);
			if ((!App.UseLocalMode) && TcpTraceReceiver.Instance != null)
			{
				TcpTraceReceiver.Instance.Stop();
			}

			try
			{
				FirewallHelper.RemoveAuthorization(Assembly.GetExecutingAssembly().Location);
			}
			catch (Exception) { }

			// RestoreBounds gives the normal-state bounds even when the window is maximized or
			// minimized.
			App.Settings.WindowPosition = RestoreBounds;
			App.Settings.GridSplitterCollapsed = gridSplitter.IsCollapsed;
			// A checkbox in its indeterminate state (null) leaves the saved value unchanged.
			if (checkBoxShowRegularTraces.IsChecked.HasValue)
			{
				App.Settings.ShowRegularTraces = checkBoxShowRegularTraces.IsChecked.Value;
			}

			if (checkBoxShowWPFTraces.IsChecked.HasValue)
			{
				App.Settings.ShowWPFTraces = checkBoxShowWPFTraces.IsChecked.Value;
			}

			if (checkBoxShowSQLTraces.IsChecked.HasValue)
			{
				App.Settings.ShowSQLTraces = checkBoxShowSQLTraces.IsChecked.Value;
			}

			if (checkBoxCallStack.IsChecked.HasValue)
			{
				App.Settings.IncludeCallStack = checkBoxCallStack.IsChecked.Value;
			}

			App.Settings.FilterText = textBoxFilter.Text;

			if (checkBoxOutputCategory.IsChecked.HasValue)
			{
				App.Settings.OutputCategoryNames = checkBoxOutputCategory.IsChecked.Value;
			}

			if (checkBoxShowAll.IsChecked.HasValue)
			{
				App.Settings.CategoryShowAll = checkBoxShowAll.IsChecked.Value;
			}

			App.Settings.WPFTraceLevelIndex = comboWPFTraceLevel.SelectedIndex;
			App.Settings.RegularTraceLevelIndex = comboTraceLevel.SelectedIndex;
			App.Settings.TcpPort = App.TcpPort;
			App.Settings.Save();
		}

		/// <summary>
		/// Classifies the entry, applies each filter in turn, and then builds a paragraph of
		/// timestamp, optional category, coloured message and optional call stack. Any exception is
		/// swallowed, so a failing entry is simply not shown.
		/// </summary>
		private void OnTraceEntryReceived(IPEndPoint sender, TraceEntry entry)
		{
			string message = entry.Value.ToString();
			string category = entry.Category;
			TraceLevel entryTraceLevel = entry.Level;

			// A message of exactly "CLEAR" empties the whole view and is itself not shown.
			if (message == "CLEAR")
			{
				OnButtonClearClick(this);
				return;
			}

			try
			{
				bool wpfTrace = false;

				// Plain Trace output arrives as category "Trace" with level Off and is relabelled
				// Debug/Verbose. Example: "System.Windows.Data Error: 40 : BindingExpression path
				// error: ..." splits into at least 3 parts on ':'. Its first part
				// "System.Windows.Data Error" splits on spaces into exactly two words, so the
				// entry is a WPF trace at level Error. The message becomes
				// "System.Windows.Data\n40 : BindingExpression path error: ...".
				if (category == "Trace" && entryTraceLevel == TraceLevel.Off)
				{
					category = "Debug";
					entryTraceLevel = TraceLevel.Verbose;

					// "System.Windows.Data Error: 40 : BindingExpression path error: 'Observer' property not found on 'object' ''ViewModel'
					// (HashCode=6041382)'. BindingExpression:Path=Observer; DataItem='ViewModel' (HashCode=6041382); target element is 'TextBox' (Name='');
					// target property is 'Text' (type 'String')"

					string[] wpfEntries = message.Split(':');
					if (wpfEntries.Length >= 3)
					{
						string[] wpfCategoryAndLevel = wpfEntries[0].Split(' ');
						if (wpfCategoryAndLevel.Length == 2)
						{
							wpfTrace = true;
							if (checkBoxShowWPFTraces.IsChecked == false)
							{
								return;
							}

							string wpfCategory = wpfCategoryAndLevel[0];
							category = "WPF";
							entryTraceLevel = GetTraceLevel(wpfCategoryAndLevel[1]);
							// WPF traces must pass this level and, further down, the regular level
							// as well.
							if (entryTraceLevel > _wpfOutputLevel)
							{
								return;
							}

							message = $"{wpfCategory}\n{message.Substring(message.IndexOf(':') + 2)}";
						}
					}
				}

				bool sqlTrace = false;
				// The SQL prefix checks apply only to category TextWriter and are case-sensitive,
				// but "CREATE TABLE" anywhere in any message marks it as SQL.
				if (category == "SqlProvider" ||
						(category == "TextWriter" && (
						message.StartsWith("--", StringComparison.InvariantCulture) ||
						message.StartsWith("INSERT INTO", StringComparison.InvariantCulture) ||
						message.StartsWith("SELECT", StringComparison.InvariantCulture) ||
						message.StartsWith("UPDATE", StringComparison.InvariantCulture)
						)) ||
						message.Contains("CREATE TABLE", StringComparison.InvariantCulture)
						)
				{
					if (checkBoxShowSQLTraces.IsChecked == false)
					{
						return;
					}

					category = "SQL";
					sqlTrace = true;
				}

				// The regular-traces checkbox hides only entries that are neither WPF nor SQL.
				if (checkBoxShowRegularTraces.IsChecked == false && !wpfTrace & !sqlTrace)
				{
					return;
				}

				// Plain Trace output was already mapped to Verbose above, so this drops entries
				// that arrive at level Off under other categories.
				if (entryTraceLevel == TraceLevel.Off && !wpfTrace)
				{
					return;
				}

				// Example: with the combo at Warning (2), Info (3) and Verbose (4) are dropped and
				// Error (1) is kept.
				if (entryTraceLevel > _traceOutputLevel)
				{
					return;
				}

				if (!String.IsNullOrWhiteSpace(_currentFilterText))
				{
					if (!category.Contains(_currentFilterText, StringComparison.CurrentCultureIgnoreCase) && !CheckLogicalFilter(message))
					{
						return;
					}
				}

				if (checkBoxShowAll.IsChecked == false)
				{
					if (_currentCategories.Count != 0)
					{
						// WPF and SQL entries use the categories "WPF" and "SQL", which are never
						// added to Categories, so they are dropped whenever categories are
						// selected, unless a regular category has the same name.
						if (!_currentCategories.Any(cat => cat == category))
						{
							return;
						}
					}
				}

				DateTime timeStamp = DateTime.Now.ToLocalTime();
				string ipAddress = $"{entry.PublicIPAddress} ({entry.LocalIPAddress})";

				// The first entry from a new address inserts it just below "All Addresses" and
				// adds a red connection notice. That notice has a null owner, so it shows under
				// every address filter.
				if (!IPAddresses.Contains(ipAddress))
				{
					IPAddresses.Insert(1, ipAddress);
					if (!_dictClientInfo.ContainsKey(ipAddress))
					{
						_dictClientInfo.Add(ipAddress, new ClientInfo(entry.PublicIPAddress, entry.LocalIPAddress));
					}

					Paragraph p = new Paragraph
					{
						TextAlignment = TextAlignment.Left
					};
					// Invariant format with a two-digit year (Year - 2000), then month, day, time
					// and milliseconds, each zero-padded.
					Run r = new Run(string.Format(CultureInfo.InvariantCulture, "{0:D2}-{1:D2}-{2:D2} {3:D2}:{4:D2}:{5:D2}.{6:D3} ",
						timeStamp.Year - 2000, timeStamp.Month, timeStamp.Day, timeStamp.Hour, timeStamp.Minute, timeStamp.Second, timeStamp.Millisecond));
					p.Inlines.Add(r);
					r = new Run(string.Format(System.Globalization.CultureInfo.InvariantCulture, " {0} connected to this application!", ipAddress))
					{
						Foreground = Brushes.DarkRed
					};
					p.Inlines.Add(r);
					TraceLine connectTraceLine = new TraceLine(p, null);
					_listTraceLines.Add(connectTraceLine);
					if (_currentIPFilter == "All Addresses" || connectTraceLine.Owner == null || _currentIPFilter == connectTraceLine.Owner.ToString())
					{
						flowDocument.Blocks.Add(connectTraceLine.Paragraph);
					}
				}

				// The key exists here: it was added on first contact, and idle pruning never
				// removes dictionary entries.
				_dictClientInfo[ipAddress].LastActivity = DateTime.Now;

				if (!wpfTrace && !sqlTrace)
				{
					Categories.AddUnique(category);
				}

				Paragraph paragraph = new Paragraph
				{
					TextAlignment = TextAlignment.Left
				};

				Run run = new Run(string.Format(CultureInfo.InvariantCulture, "{0:D2}-{1:D2}-{2:D2} {3:D2}:{4:D2}:{5:D2}.{6:D3} ",
					timeStamp.Year - 2000, timeStamp.Month, timeStamp.Day, timeStamp.Hour, timeStamp.Minute, timeStamp.Second, timeStamp.Millisecond));
				paragraph.Inlines.Add(run);

				if (checkBoxOutputCategory.IsChecked == true)
				{
					run = new Run(string.Format(CultureInfo.InvariantCulture, "{0}: ", category))
					{
						Foreground = Brushes.MediumPurple
					};
					paragraph.Inlines.Add(run);
				}

				SolidColorBrush brush;
				// SQL statements at Verbose are dark grey to set them apart from light blue
				// regular verbose lines.
				if (entryTraceLevel == TraceLevel.Verbose)
				{
					brush = sqlTrace ? Brushes.DarkGray : Brushes.LightBlue;
				}
				else if (entryTraceLevel == TraceLevel.Info)
				{
					brush = Brushes.LightGreen;
				}
				else if (entryTraceLevel == TraceLevel.Warning)
				{
					brush = Brushes.Yellow;
				}
				else if (entryTraceLevel == TraceLevel.Error)
				{
					brush = Brushes.Red;
				}
				else
				{
					brush = Brushes.Gray;
				}

				if (wpfTrace)
				{
					// WPF messages are broken into separate, indented lines by OutputWPFTrace.
					OutputWPFTrace(paragraph, message, brush);
				}
				else
				{
					run = new Run(message)
					{
						Foreground = brush ?? Brushes.Gray
					};
					paragraph.Inlines.Add(run);
				}

				if (checkBoxCallStack.IsChecked == true && !wpfTrace)
				{
					// The message run is in the paragraph already; the stack's frames each begin on a new line.
					run = new Run(entry.CallStack)
					{
						Foreground = Brushes.DarkGray
					};
					paragraph.Inlines.Add(run);
				}

				paragraph.Margin = ParagraphMargin;

				// Once the document holds more than 10,000 blocks, the oldest 500 are removed
				// before the new paragraph is added.
				if (flowDocument.Blocks.Count > 10000)
				{
					Logger.WriteInfo("Limit of 10.000 entries reached - Cleaning up first 500!");
					for (int i = 0; i < 500; ++i)
					{
						flowDocument.Blocks.Remove(flowDocument.Blocks.FirstBlock);
					}
				}

				TraceLine traceLine = new TraceLine(paragraph, _dictClientInfo[ipAddress]);
				_listTraceLines.Add(traceLine);
				// The count is taken from _listTraceLines, so it includes entries hidden by the
				// address filter or trimmed from the document.
				textBoxCount.Text = _listTraceLines.Count.ToString(System.Globalization.CultureInfo.InvariantCulture);
				if (_currentIPFilter == "All Addresses" || traceLine.Owner == null || _currentIPFilter == traceLine.Owner.ToString())
				{
					flowDocument.Blocks.Add(traceLine.Paragraph);
				}

				if (_autoScroll)
				{
					// _scrollViewer is null until OnWindowLoaded has run.
					_scrollViewer?.ScrollToEnd();
				}
			}
			catch (Exception)
			{
			}
		}

		/// <summary>
		/// Splits the message at every ':', ';' and newline and adds one run per trimmed fragment.
		/// Traced on the example: "System.Windows.Data" is a line; "40" becomes a purple "40: ";
		/// "BindingExpression path error" is a line. The fragment ending in "BindingExpression"
		/// becomes its leading text line followed by a purple "BindingExpression:" line.
		/// "Path=Observer", "DataItem=...", "target element is ..." and "target property is ..."
		/// are tab-indented. The last fragment gets no trailing newline.
		/// </summary>
		private void OutputWPFTrace(Paragraph paragraph, string message, SolidColorBrush colorBrush)
		{
			char[] splitChars = { ':', ';', '\n' };
			string[] stringLinesArray = message.Split(splitChars);

			for (int i = 0; i < stringLinesArray.Length; ++i)
			{
				string trim = stringLinesArray[i].Trim();
				Run run;
				if (int.TryParse(trim, out _))
				{
					trim += ": ";
					run = new Run(trim)
					{
						Foreground = Brushes.MediumPurple
					};
					paragraph.Inlines.Add(run);
					continue;
				}

				if (trim.EndsWith("BindingExpression", StringComparison.InvariantCulture))
				{
					if (trim != "BindingExpression")
					{
						// Replace removes every occurrence of the word, not just the trailing one.
						run = new Run(trim.Replace("BindingExpression", "") + Environment.NewLine)
						{
							Foreground = colorBrush ?? Brushes.Gray
						};
						paragraph.Inlines.Add(run);
					}

					run = new Run("BindingExpression" + ":" + Environment.NewLine)
					{
						Foreground = Brushes.MediumPurple
					};
					paragraph.Inlines.Add(run);
				}
				else
				{
					string indentTrace = string.Empty;
					string carriageReturn = string.Empty;

					foreach (string wpfIndentKeys in ListWpfIndentKeys)
					{
						if (trim.StartsWith(wpfIndentKeys, StringComparison.InvariantCulture))
						{
							indentTrace = "\t";
						}
					}

					if (i < (stringLinesArray.Length - 1))
					{
						carriageReturn = Environment.NewLine;
					}

					run = new Run(indentTrace + trim + carriageReturn)
					{
						Foreground = colorBrush ?? Brushes.Gray
					};
					paragraph.Inlines.Add(run);
				}
			}
		}

		/// <summary>
		/// Empties the stored lines, the document and the count. Two full collections with
		/// finalizers run in between release the dropped paragraphs. The optional argument lets
		/// OnTraceEntryReceived call this handler directly.
		/// </summary>
		private void OnButtonClearClick(object sender, RoutedEventArgs e = null)
		{
			_listTraceLines.Clear();
			richTextBox.Document.Blocks.Clear();
			textBoxCount.Text = _listTraceLines.Count.ToString(System.Globalization.CultureInfo.InvariantCulture);

			GC.Collect();
			GC.WaitForPendingFinalizers();
			GC.Collect();
		}

		private void OnButtonAutoScrollClick(object sender, RoutedEventArgs e)
		{
			// An indeterminate button state leaves auto-scroll as it was.
			if (buttonAutoScroll.IsChecked.HasValue)
			{
				_autoScroll = buttonAutoScroll.IsChecked.Value;
			}
		}

		private void OnComboBoxTraceOutputSelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			if (!(sender is ComboBox comboBox))
			{
				return;
			}

			if (!(comboBox.SelectedItem is ComboBoxItem item))
			{
				return;
			}

			// The item's displayed text, not a tag, picks the level; non-string content gives
			// null, which maps to Verbose.
			string tag = item.Content as string;
			_traceOutputLevel = GetTraceLevel(tag);
		}

		private void OnComboBoxWpfOutputSelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			if (!(sender is ComboBox comboBox))
			{
				return;
			}

			if (!(comboBox.SelectedItem is ComboBoxItem item))
			{
				return;
			}

			string tag = item.Content as string;
			_wpfOutputLevel = GetTraceLevel(tag);
		}

		/// <summary>
		/// Maps level words from the combos and from WPF trace prefixes. "Critical" counts as
		/// Error. Any other word, including null, maps to Verbose, the least severe level, so such
		/// entries show only when the chosen level is Verbose.
		/// </summary>
		private TraceLevel GetTraceLevel(string text)
		{
			TraceLevel traceLevel;
			// WPF trace sources name the level "Information".
			if (text == "Info" || text == "Information")
			{
				traceLevel = TraceLevel.Info;
			}
			else if (text == "Warning")
			{
				traceLevel = TraceLevel.Warning;
			}
			else
			{
				traceLevel = text == "Error" || text == "Critical" ? TraceLevel.Error : TraceLevel.Verbose;
			}

			return traceLevel;
		}

		/// <summary>
		/// Only affects entries received from now on; paragraphs already in the document are not
		/// refiltered.
		/// </summary>
		private void OnCategorySelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			_currentCategories.Clear();
			foreach (string currentCategory in listBoxCategories.SelectedItems)
			{
				_currentCategories.Add(currentCategory);
			}
		}

		private void OnFilterDelete(object sender, RoutedEventArgs e)
		{
			textBoxFilter.Text = string.Empty;
		}

		private void OnFilterTextChanged(object sender = null, TextChangedEventArgs e = null)
		{
			_currentFilterText = textBoxFilter.Text;

			bool enable = !string.IsNullOrWhiteSpace(_currentFilterText);
			buttonFilterDelete.IsEnabled = enable;
		}

		private void OnCheckBoxShowAllChanged(object sender, RoutedEventArgs e)
		{
			// A null (indeterminate) checkbox leaves the list enabled.
			listBoxCategories.IsEnabled = checkBoxShowAll.IsChecked != true;
		}

		private void OnSave(object sender, RoutedEventArgs e)
		{
			SaveFileDialog saveDialog = new SaveFileDialog
			{
				Title = "Save trace messages"
			};

			DateTime now = DateTime.Now;
			// Proposes a name such as "yyyy-MM-dd TraceReport" built from today's date.
			saveDialog.FileName = string.Format(CultureInfo.InvariantCulture, "{0}-{1:D2}-{2:D2} TraceReport", now.Year, now.Month, now.Day);
			saveDialog.Filter = "RTF Trace report|*.rtf|Text document|*.txt";
			// FilterIndex is 1-based, so 2 preselects the text format; the same index later picks
			// Text or Rtf for saving.
			saveDialog.FilterIndex = 2;
			saveDialog.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Desktop);
			if (saveDialog.ShowDialog() != true)
			{
				return;
			}

			// Saves the document as shown, so only paragraphs visible under the current address
			// filter are written.
			TextRange textRange = new TextRange(flowDocument.ContentStart, flowDocument.ContentEnd);
			FileStream fStream = null;
			try
			{
				fStream = new FileStream(saveDialog.FileName, FileMode.Create);
				textRange.Save(fStream, saveDialog.FilterIndex == 2 ? DataFormats.Text : DataFormats.Rtf);
			}
			catch (Exception)
			{
				MessageBox.Show("Unknown error. Could not save report.", "Trace Client");
			}
			finally
			{
				if (fStream != null)
				{
					fStream.Close();
				}
			}
		}

		/// <summary>
		/// Splits the filter on " OR " into groups, then each group on " AND ". A group matches
		/// when every term occurs in the message, case-insensitively. Example: "error AND db OR
		/// timeout" accepts "DB error" through the first group and "timeout in pool" through the
		/// second. The separators are case-sensitive and need the surrounding spaces, so "a or b"
		/// is a single term.
		/// </summary>
		private bool CheckLogicalFilter(string traceMessage)
		{
			string[] orArray = { " OR " };
			string[] andArray = { " AND " };

			bool filterOk = false;

			string[] filterEntries = _currentFilterText.Split(orArray, StringSplitOptions.RemoveEmptyEntries);
			foreach (string filterText in filterEntries)
			{
				var logicalEntries = filterText.Split(andArray, StringSplitOptions.RemoveEmptyEntries);
				bool andOk = true;
				foreach (var traceFilter in logicalEntries)
				{
					if (!traceMessage.ToLowerInvariant().Contains(traceFilter.ToLowerInvariant()))
					{
						andOk = false;
					}
				}

				if (andOk)
				{
					filterOk = true;
				}
			}

			return filterOk;
		}

		/// <summary>
		/// Rebuilds the document from _listTraceLines, so paragraphs trimmed by the 10,000-block
		/// limit come back. If the selection is null, for example after its address was pruned,
		/// only the ownerless connection notices remain.
		/// </summary>
		private void OnIPConnectionsSelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			_currentIPFilter = (string)listBoxIPConnections.SelectedItem;

			flowDocument.Blocks.Clear();

			foreach (TraceLine traceLine in _listTraceLines)
			{
				if (_currentIPFilter == "All Addresses" || traceLine.Owner == null || _currentIPFilter == traceLine.Owner.ToString())
				{
					flowDocument.Blocks.Add(traceLine.Paragraph);
				}
			}
		}

		private void OnCallStackCheckChanged(object sender = null, RoutedEventArgs e = null)
		{
			// An indeterminate checkbox turns call stacks off.
			Logger.CallStackEnabled = checkBoxCallStack.IsChecked ?? false;
		}

		private FileVersionInfo GetAssemblyFileVersionInfo()
		{
			// Reads version details from the file of the entry assembly's first module; Version
			// parses ProductVersion from here.
			return FileVersionInfo.GetVersionInfo(Assembly.GetEntryAssembly().GetModules()[0].FullyQualifiedName);
		}

		#endregion Private Method
	}
}
