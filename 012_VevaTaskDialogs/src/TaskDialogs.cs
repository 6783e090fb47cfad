/*
 * Builds and shows the application's task dialogs through the TaskDialogInterop library in
 * emulation mode, either from a TaskDialogId selector that picks localized resource texts, icons
 * and buttons, or from texts the caller passes in. Every show path starts from Options.Default as
 * set up by Init, assigns its own fields, and then goes through one helper that clears the cursor
 * override and tracks whether a dialog is open. A static table maps each selector the user chose
 * to hide, via the verification check box, to the answer returned in its place on later calls.
 * That table can be written to and restored from a semicolon-separated string, and reset for one
 * selector or as a whole.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Input;
using TaskDialogInterop;
using VevaInterfaces.VevaTypes;
using Button = TaskDialogInterop.TaskDialogCommonButtons;
using Icon = TaskDialogInterop.VistaTaskDialogIcon;
using Options = TaskDialogInterop.TaskDialogOptions;
using Px = VevaTaskDialogs.Properties.Resources;
using Result = TaskDialogInterop.TaskDialogSimpleResult;

namespace VevaTaskDialogs
{
    /// <summary>
    /// Implements the predefined dialogs of the application. Some of them can be hidden by the user with the verification check box.
    /// 
    /// This library <b>must</b> be initialized. It must not be initialized more than once.
    /// Initialization sets static parameters of TaskDialog as necessary for Eveeta.
    /// 
    /// If for some reason it is needed to set the parameters one by one instead of calling all at once, parent window must be the first.
    /// </summary>
    /// <remarks>
    /// ASSUMES this class is not used while mother for the dialogs is closed (currently this cannot happen since mother is maximized).
    /// </remarks>
    public static class TaskDialogs
    {
        /// <summary>
        /// Initializes static properties of this class and options that will be used in dialog defaults. Must be initialized before ShowMessageBox and ShowCommandBox methods are used.
        /// </summary>
        /// <param name="owner">Optional. Available for the owner before it is created.</param>
        /// <param name="title">Optional.</param>
        /// <remarks>Should be called once from Eveeta. There should be no need to call this after external TaskDialog.Show's (e.g. unit tests) because static initialization is not modified based on TaskDialog.Show parameters.</remarks>
        public static void Init(Window owner = null, string title = "")
        {
            // Emulation mode is switched on at every call, including repeated calls that the guard
            // below rejects, so every later Show call uses the library's emulated dialog.
            TaskDialog.ForceEmulationMode = true;
            // Only the first call installs the defaults. The flag is never cleared in this class,
            // so an owner or title passed to a later call is ignored and only logged.
            if (!_initialized)
            {
				// These values are the base that every show method reads through Options.Default.
				// Owner and title apply unless a caller overrides them, instruction and content
				// start empty, the header icon is Information, and cancellation is allowed. The
				// show methods overwrite most of these fields for each dialog, so what Init really
				// fixes is the owner, the title and the cancellation setting.
				TaskDialogOptions.Default = new Options
                {
                    Owner = owner,
                    Title = title,
                    MainInstruction = null,
                    Content = null,
                    MainIcon = Icon.Information,
                    AllowDialogCancellation = true,
                };
                // Set only after the defaults are assigned. The show methods check this flag but
                // only log a warning when it is false; they still show the dialog.
                _initialized = true;
                Logger.WriteInfo("TaskDialogs initialized (owner={0}, title={1})", owner, title);
            }
            else
            {
                Logger.WriteWarning("Initialization ignored - TaskDialogs were already initialized");
            }
        }

        /// <summary>
        /// Every show method in this class displays its dialog through this helper, so the cursor
        /// reset and the open flag apply to all of them.
        /// </summary>
        private static TaskDialogResult TaskDialogShowHelper(Options options)
        {
            /* This method solves problem where during dialog show mouse does not change to default arrow when moved away from input field.
             * This may be caused by EditValueDialog's setting mouse cursor to input when finger is moved from the button.
             */
            Mouse.OverrideCursor = null;
            // The try/finally sets IsTaskDialogOpen back to false even when TaskDialog.Show
            // throws, so a failed show does not leave the flag stuck at true.
            try
            {
                // Set just before the call, so code that runs while the dialog is up can query
                // IsTaskDialogOpen and see true.
                IsTaskDialogOpen = true;
                return TaskDialog.Show(options);
            }
            finally 
            {
                IsTaskDialogOpen = false;
            }
        }

        /// <summary>
        /// Translates a WPF MessageBoxImage into the TaskDialog icon used for the header or footer.
        /// WPF defines Information, Warning, Error and Stop as aliases of Asterisk, Exclamation and
        /// Hand. So the default MessageBoxImage.Information of ShowCommandBox hits the Asterisk
        /// case and yields Icon.Information, and MessageBoxImage.Stop yields Icon.Error.
        /// </summary>
        private static Icon MapToIcon(MessageBoxImage image)
        {
            switch (image)
            {
                case MessageBoxImage.None:
                    return Icon.None;
                case MessageBoxImage.Asterisk:
                    return Icon.Information;
                case MessageBoxImage.Exclamation:
                    return Icon.Warning;
                case MessageBoxImage.Hand:
                    return Icon.Error;
                case MessageBoxImage.Question:
                    // The question mark icon, as the predefined Yes/No dialogs use.
                    return Icon.SecurityQuestion;
                // Only a value outside the WPF enumeration, such as an integer cast to
                // MessageBoxImage, reaches this branch. It is logged, and the dialog is shown
                // without an icon instead of failing.
                default:
                    Logger.WriteWarning("Specified image ({0}) can not be converted to TaskDialog icon", image.ToString());
                    return Icon.None;
            }
        }

        /// <summary>
        /// Shows a predefined command-link dialog chosen by the selector and returns the zero-based
        /// index of the clicked command button, or -1 when the dialog closes without one.
        /// Predefined buttons come first and caller buttons are appended after them, so with the
        /// three TargetImportOptions buttons the first dynamic button is index 3. When the user
        /// ticks the verification box and picks a button, that index is stored and returned on
        /// later calls without showing anything. A selector with no case here shows a question
        /// dialog built only from the caller's content and buttons.
        /// </summary>
        public static int ShowCommandBox(TaskDialogId selector, string localizedDynamicContent = null,
            IEnumerable<string> localizedDynamicCommandButtons = null, Window owner = null, int? defaultButtonIndex = null)
        {
            // None means no dialog. The -1 returned here is the same value a cancelled dialog
            // returns, so the caller sees the same result as a cancel.
            if (selector == TaskDialogId.None)
            {
                return -1;
            }
            // Missing initialization is only logged. The dialog is still shown, using whatever
            // Options.Default currently holds.
            if (!_initialized)
            {
                Logger.WriteWarning("Forgot to call TaskDialog initialization");
            }
            // A hidden dialog is answered from the stored action, which is the command index saved
            // when the user ticked the verification box. Nothing is shown.
            if (HiddenTaskDialogs.ContainsKey(selector))
            {
                return GetDefaultAction(selector);
            }

            // Starts from the options prepared by Init. Every field this dialog needs is assigned
            // below before it is shown.
            var options = Options.Default;
            // An explicit owner wins. Otherwise the owner from Init is kept, and that owner may be
            // null.
            options.Owner = owner ?? options.Owner;
            string mainInstruction = null;
            // Command boxes default to the question mark icon. Only the ApplicationFailure case
            // replaces it, with the warning icon.
            Icon mainIcon = Icon.SecurityQuestion;
            string expandedInfo = null;
            string footer = null;
            Icon footerIcon = Icon.None;
            // Caller content is the starting value. Most cases overwrite it with a resource text,
            // but the final assignment after the switch still prefers caller content whenever it
            // is not null.
            string content = localizedDynamicContent;
            List<string> commandButtons = new List<string>();
            // Read from the defaults and written back unchanged after the switch, because no case
            // here alters it.
            bool allowCancellation = options.AllowDialogCancellation;

            // Each case fills the local variables with resource texts and with predefined buttons
            // in display order. The order of the Add calls fixes the indices the caller receives
            // and the indices stored for hidden dialogs, so reordering them changes the meaning of
            // any saved state that holds those indices. A case that assigns defaultButtonIndex
            // replaces whatever value the caller passed.
            switch (selector)
            {
                // The only command dialog here with expanded info and an information footer. It
                // also replaces the question icon with the warning icon and forces index 0 as the
                // default button.
                case TaskDialogId.ApplicationFailure:
                    mainIcon = Icon.Warning;
                    mainInstruction = Px.ApplicationError;
                    content = Px.ApplicationNotShutDownProperly;
                    commandButtons.Add(Px.IgnoreAndRunNormally);
                    commandButtons.Add(Px.RemoveProjectSettings);
                    commandButtons.Add(Px.RemoveProgramSettings);
                    expandedInfo = Px.ApplicationFailureInfo;
                    footer = Px.ApplicationFailureFooter;
                    footerIcon = Icon.Information;
                    defaultButtonIndex = 0;
                    break;
                case TaskDialogId.CreateDataLayerOptions:
                    mainInstruction = Px.CreateReadingsLayers;
                    // Button2 is added before Button1, so the resource named Button2 becomes index
                    // 0 and Button1 becomes index 1.
                    commandButtons.Add(Px.CreateReadingsLayerOptionsButton2);
                    commandButtons.Add(Px.CreateReadingsLayerOptionsButton1);
                    footerIcon = Icon.Information;
                    break;
                case TaskDialogId.ChangeSingleOrMultiple:
                    mainInstruction = Px.ChangeSingleOrMultipleInstruction;
                    content = Px.ChangeSingleOrMultipleContent;
                    commandButtons.Add(Px.ChangeSingleOrMultipleButton1);
                    commandButtons.Add(Px.ChangeSingleOrMultipleButton2);
                    break;
                case TaskDialogId.DeleteSingleOrMultipleOfSameType:
                    mainInstruction = Px.DeleteSingleOrMultipleOfSameTypeInstruction;
                    content = Px.DeleteSingleOrMultipleOfSameTypeContent;
                    commandButtons.Add(Px.DeleteSingleOrMultipleOfSameTypeButton1);
                    commandButtons.Add(Px.DeleteSingleOrMultipleOfSameTypeButton2);
                    break;
                // Four buttons with indices 0 to 3, plus a footer text shown without a footer
                // icon.
                case TaskDialogId.RawDataFolderExists:
                    mainInstruction = Px.RawDataFolderExistsInstruction;
                    content = Px.RawDataFolderExistsContent;
                    commandButtons.Add(Px.RawDataFolderExistsButton1);
                    commandButtons.Add(Px.RawDataFolderExistsButton2);
                    commandButtons.Add(Px.RawDataFolderExistsButton3);
                    commandButtons.Add(Px.RawDataFolderExistsButton4);
                    footer = Px.RawDataFolderExistsFooter;
                    break;
                case TaskDialogId.ReportRequiresMap:
                    mainInstruction = Px.ReportRequiresMapInstruction;
                    content = Px.ReportRequiresMapContent;
                    commandButtons.Add(Px.ReportRequiresMapButton1);
                    commandButtons.Add(Px.ReportRequiresMapButton2);
                    commandButtons.Add(Px.ReportRequiresMapButton3);
                    defaultButtonIndex = 0;
                    break;
                case TaskDialogId.FlipSingleOrAllSelectedTracks:
                    mainInstruction = Px.FlipSingleOrAllSelectedTracksInstruction;
                    content = Px.FlipSingleOrAllSelectedTracksContent;
                    commandButtons.Add(Px.FlipSingleOrAllSelectedTracksButton1);
                    commandButtons.Add(Px.FlipSingleOrAllSelectedTracksButton2);
                    commandButtons.Add(Px.FlipSingleOrAllSelectedTracksButton3);
                    // Preselects the second of the three buttons, index 1, whatever the caller
                    // passed.
                    defaultButtonIndex = 1;
                    break;
                case TaskDialogId.SplitArrayTrack:
                    mainInstruction = Px.SplitArrayTrackInstruction;
                    content = Px.SplitArrayTrackContent;
                    commandButtons.Add(Px.SplitArrayTrackButton1);
                    commandButtons.Add(Px.SplitArrayTrackButton2);
                    footer = Px.SplitArrayTrackContentFooter;
                    defaultButtonIndex = 0;
                    break;
                case TaskDialogId.TrackOrBoreholeEdit:
                    mainInstruction = Px.TrackOrBoreholeEditInstruction;
                    content = Px.TrackOrBoreholeEditContent;
                    commandButtons.Add(Px.TrackOrBoreholeEditButton1);
                    commandButtons.Add(Px.TrackOrBoreholeEditButton2);
                    defaultButtonIndex = 0;
                    break;
                // No content is assigned, so the dialog shows the caller's content, if any, under
                // the instruction.
                case TaskDialogId.ShapeFileExists:
                    mainInstruction = Px.ShapeFileExistsInstruction;
                    commandButtons.Add(Px.ShapeFileExistsButton1);
                    commandButtons.Add(Px.ShapeFileExistsButton2);
                    commandButtons.Add(Px.ShapeFileExistsButton3);
                    break;
                case TaskDialogId.TargetImportOptions:
                    mainInstruction = Px.TargetImportOptionsInstruction;
                    // Only this case keeps caller content as the fallback base; in the other cases
                    // caller content still wins below, where options.Content is set.
                    if (string.IsNullOrEmpty(content))
                    {
                        content = Px.TargetImportOptionsContent;
                    }
                    commandButtons.Add(Px.TargetImportOptionsButton1);
                    commandButtons.Add(Px.TargetImportOptionsButton2);
                    commandButtons.Add(Px.TargetImportOptionsButton3);
                    // Giving a verification text makes the dialog show the check box. Ticking it
                    // together with a button choice hides this selector and remembers that
                    // button's index.
                    options.VerificationText = Px.HideVerificationRememberChoice;
                    break;
                // No main instruction is set, so the dialog shows only caller content, if any,
                // above the four buttons and the remember-choice check box.
                case TaskDialogId.ReadingsLayersBehavior:
                    commandButtons.Add(Px.ReadingsLayersCreateNoReading);
                    commandButtons.Add(Px.ReadingsLayersByField);
                    commandButtons.Add(Px.ReadingsLayersSensorAndHeight);
                    commandButtons.Add(Px.ReadingsLayersOpenManagerDialog);
                    options.VerificationText = Px.HideVerificationRememberChoice;
                    break;
            }

            options.MainInstruction = mainInstruction;
            // Caller content that is not null replaces the resource text the case chose.
            options.Content = localizedDynamicContent ?? content;
            options.ExpandedInfo = expandedInfo;
            options.FooterText = footer;
            // Caller buttons follow the predefined ones. For example, SplitArrayTrack has two
            // predefined buttons, so two dynamic buttons get indices 2 and 3.
            if (localizedDynamicCommandButtons != null)
            {
                commandButtons.AddRange(localizedDynamicCommandButtons);
            }
            // Every case above adds at least one button, so this throws only for a selector with
            // no case here when the caller passes no buttons, or passes an empty sequence.
            if (commandButtons.Count < 1)
            {
                throw new Exception("Need command button texts (or using dynamic content)!");
            }
            options.MainIcon = mainIcon;
            options.FooterIcon = footerIcon;
            options.CommandButtons = commandButtons.ToArray();
            // Null when neither the caller nor the case chose a default button.
            options.DefaultButtonIndex = defaultButtonIndex;
            options.AllowDialogCancellation = allowCancellation;
            int buttonIndex = -1;

            // Show the dialog
            var result = TaskDialogShowHelper(options);
            // No value means the dialog closed without a command button, for example when it was
            // cancelled. Then -1 is returned and the verification box is not looked at, so nothing
            // gets hidden.
            if (result.CommandButtonResult.HasValue)
            {
                // Only a ticked box hides the dialog. The stored index is the one returned now, so
                // later hidden calls return this same button.
                if (result.VerificationChecked == true)
                {
                    Hide(selector, result.CommandButtonResult.Value);
                }
                buttonIndex = result.CommandButtonResult.Value;
            }
            return buttonIndex;
        }

        /// <summary>
        /// Shows command options dialog based on given parameters. Buttons are identified by their order
        /// as if reading text (left to right, top to bottom). Optional information icon can be shown in the header and footer areas. Optional instruction and extra content,
        /// which is collapsed by default, can be used to show detailed information. At the header area mainInstruction text is shown below caption area. It is common to use
        /// the main instruction to provide a summary of the dialog.
        /// 
        /// Dialog may contain an expand/collapse button, which expands app-defined content that is below the main content. This content must be simple text
        /// (and can't contain HTML markup), and can be longer than the primary dialog content. Best practice is to limit this text to one sentence.
        /// Avoid using large chunks of expanded text if possible.
        /// 
        /// Footer area may contain footer text and icon. USE THIS ONLY FOR RED AND ORANGE ATTENTION BAR.
        /// </summary>
        /// <param name="mainInstruction">The header command which is shown bolded in the header area of the dialog. The header command should be a clear description of the action or actions required for the user to proceed.</param>
        /// <param name="content">Primary content of the dialog. It can contain hypertext links.</param>
        /// <param name="commandButtons">Collection of text which are shown at command buttons by given order.</param>
        /// <param name="caption">Not used.</param>
        /// <param name="image">Image for the header area.</param>
        /// <param name="defaultButtonIndex">Index of the default button. Default button is enabled by pressing Enter.</param>
        /// <param name="expandedInfo">Expanded info text writable in the expanding area. Collapsed info can not be set interactively.</param>
        /// <param name="footer">Footer text.</param>
        /// <param name="footerImage">Image for the footer.</param>
        /// <param name="allowCancellation">Indicates if dialog be closed or can only be closed using commands.</param>
        /// <param name="owner">Owner of the dialog. If not specified set previously using Init method.</param>
        /// <returns>Returns the index of the pressed button. If cancelled returns -1.</returns>
        /// <remarks>The VerificationText is not used with this command box.</remarks>
        public static int ShowCommandBox(string mainInstruction, string content, string[] commandButtons,
            string caption = null, MessageBoxImage image = MessageBoxImage.Information, uint defaultButtonIndex = 0,
            string expandedInfo = null, string footer = null, MessageBoxImage footerImage = MessageBoxImage.None,
            bool allowCancellation = true, Window owner = null)
        {
            // An empty button list is rejected before anything is shown. This overload has no
            // selector, no hiding and no verification box.
            if (commandButtons.Length == 0)
            {
                throw new Exception("Need command button texts!");
            }

            var options = Options.Default;
            options.Owner = owner ?? options.Owner;
            options.MainInstruction = mainInstruction;
            options.Content = content;
            options.ExpandedInfo = expandedInfo;
            // Cleared explicitly, so this overload never shows a verification check box, whatever
            // the defaults hold.
            options.VerificationText = null;
            options.FooterText = footer;
            // The caption parameter is never read, so the window title stays the one given to
            // Init.
            options.MainIcon = MapToIcon(image);
            options.FooterIcon = MapToIcon(footerImage);
            options.CommandButtons = commandButtons;
            // The uint is cast to int. The default value 0 preselects the first button.
            options.DefaultButtonIndex = (int)defaultButtonIndex;
            options.AllowDialogCancellation = allowCancellation;

            int buttonIndex = -1;
            var result = TaskDialogShowHelper(options);
            // Same convention as the selector overload: the clicked button's index, or -1 when the
            // dialog closes without one.
            if (result.CommandButtonResult.HasValue)
            {
                buttonIndex = result.CommandButtonResult.Value;
            }
            return buttonIndex;
        }

        /// <summary>
        /// Shows predefined dialog identified by the selector. Optional icon can be shown in the header area. Optional instruction and extra content,
        /// which is collapsed by default, can be used to show detailed information. At the header area mainInstruction text is shown below caption area. It is common to use
        /// the main instruction to provide a summary of the dialog.
        /// </summary>
        /// <param name="owner">Optional.</param>
        /// <param name="selector">Identifies the type and content of the dialog.</param>
        /// <param name="args">Optional array of strings or objects. Placeholders {0}, {1}, ... in the instruction and content fields are replaced by the provided values.</param>
        /// <returns>Returns true for Yes or OK, false for No, and null otherwise.</returns>
        /// <remarks>
        /// Initialization happens by calling 'TaskDialogs.Init(...)' once.
        /// Do not call several show methods simultaneously (no 'separate threads' unless the dialog's Owner property is assigned).
        /// </remarks>
        public static bool? ShowMessageBox(TaskDialogId selector, Window owner = null, params object[] args)
        {
            // None shows nothing and answers neither yes nor no, the same result as a cancel.
            if (selector == TaskDialogId.None)
            {
                return null;
            }
            if (!_initialized)
            {
                Logger.WriteWarning("Forgot to call TaskDialogs initialization");
            }
            // For a hidden dialog the stored value is the raw Result of the Yes or No click, or -1
            // for dialogs without Yes and No buttons. Comparing it with the Result values turns it
            // back into true, false or null, and nothing is shown.
            if (HiddenTaskDialogs.ContainsKey(selector))
            {
                int defaultAction = GetDefaultAction(selector);
                if (defaultAction == (int)Result.Yes)
                {
                    return true;
                }
                if (defaultAction == (int)Result.No)
                {
                    return false;
                }
                return null;
            }

            var options = Options.Default;
            // Owner resolution works as in ShowCommandBox: the explicit argument first, then the
            // owner from Init.
            options.Owner = owner ?? options.Owner;

            Icon mainIcon = Icon.Information;
            // Unless a case changes them, a dialog is informational: information icon, a single
            // Close button, and no verification box, footer or expanded text.
            Button commonButtons = Button.Close;
            string mainInstruction = null;
            string content = null;
            string footer = null;
            string verificationText = null;
            string expandedInfo = null;
            Icon footerIcon = Icon.None;
            // Null means no preselected button. Delete and remove confirmations set 1, and some
            // prompts set 0.
            int? defaultButtonIndex = null;
            bool allowCancellation = options.AllowDialogCancellation;

            // Form all dialogs
            switch (selector)
            {
                // Each case only assigns locals: instruction and content resource texts that may
                // hold {n} placeholders, an icon, the button set and, for hideable dialogs, a
                // verification text. Do-not-show-again texts go with Close dialogs, whose hidden
                // answer is null. Remember-choice texts go with Yes/No prompts, whose answer is
                // replayed when the dialog is hidden.
                case TaskDialogId.AddBoreholePlanFailed:
                    mainInstruction = Px.AddBoreholePlanFailedInstruction;
                    content = Px.AddBoreholePlanFailedContent;
                    break;
                case TaskDialogId.AllowDuplicateTargetId:
                    mainInstruction = Px.AllowDuplicateTargetIdInstruction;
                    content = Px.AllowDuplicateTargetIdContent;
                    // With YesNoCancel, a Cancel click returns null and is never remembered, even
                    // if the verification box were ticked.
                    commonButtons = Button.YesNoCancel;
                    break;
                case TaskDialogId.ApplyCrsOnAllMaps:
                    mainInstruction = Px.ApplyCrsOnAllMapsInstruction;
                    content = Px.ApplyCrsOnAllMapsContent;
                    commonButtons = Button.YesNoCancel;
                    break;
                case TaskDialogId.BoreholeCurveSelectionRequired:
                    mainInstruction = Px.BoreholeCurveSelectionRequiredInstruction;
                    // The warning icon stays because the button set remains Close. Only Yes/No
                    // button sets force the question icon after the switch.
                    mainIcon = Icon.Warning;
                    content = Px.BoreholeCurveSelectionRequiredContent;
                    break;
                case TaskDialogId.BoreholesEvaluationRequiresSameLayer:
                    mainInstruction = Px.BoreholesEvaluationRequiresSameLayerInstruction;
                    mainIcon = Icon.Error;
                    content = Px.BoreholesEvaluationRequiresSameLayerContent;
                    break;
                case TaskDialogId.CadFileFolderEmpty:
                    mainInstruction = Px.CadFileFolderEmptyInstruction;
                    content = Px.CadFileFolderEmptyContent;
                    verificationText = Px.HideVerificationDoNotShowAgain;
                    break;
                case TaskDialogId.CadFileMissing:
                    mainInstruction = Px.CadFileMissingInstruction;
                    content = Px.CadFileMissingContent;
                    verificationText = Px.HideVerificationDoNotShowAgain;
                    break;
                case TaskDialogId.CannotEvaluateTargetInArea:
                    mainInstruction = Px.CannotEvaluateTargetInAreaInstruction;
                    content = Px.CannotEvaluateTargetInAreaContent;
                    mainIcon = Icon.Warning;
                    verificationText = Px.HideVerificationDoNotShowAgain;
                    break;
                case TaskDialogId.CannotImportRawData:
                    mainInstruction = Px.CannotImportRawDataInstruction;
                    content = Px.CannotImportRawDataContent;
                    mainIcon = Icon.Warning;
                    break;
                case TaskDialogId.CannotFitArea:
                    mainInstruction = Px.CannotFitAreaInstruction;
                    content = Px.CannotFitAreaContent;
                    mainIcon = Icon.Warning;
                    verificationText = Px.HideVerificationDoNotShowAgain;
                    break;
                case TaskDialogId.CannotHideColumn:
                    mainInstruction = Px.CannotHideColumnInstructions;
                    content = Px.CannotHideColumnContent;
                    mainIcon = Icon.Warning;
                    verificationText = Px.HideVerificationDoNotShowAgain;
                    break;
                case TaskDialogId.CannotMoveLayer:
                    mainInstruction = Px.CannotMoveLayerInstruction;
                    content = Px.CannotMoveLayerContent;
                    expandedInfo = Px.CannotMoveLayerInfo;
                    mainIcon = Icon.Warning;
                    verificationText = Px.HideVerificationDoNotShowAgain;
                    break;
                case TaskDialogId.CannotFlipTracks:
                    mainInstruction = Px.CannotFlipTracksInstruction;
                    content = Px.CannotFlipTracksContent;
                    mainIcon = Icon.Warning;
                    break;
                case TaskDialogId.ColorProfileRequiresSelectedDataLayer:
                    mainInstruction = Px.ColorProfileRequiresSelectedReadingsLayerInstruction;
                    content = Px.ColorProfileRequiresSelectedReadingsLayerContent;
                    verificationText = Px.HideVerificationDoNotShowAgain;
                    break;
                case TaskDialogId.ChangeFieldSensorInfo:
                    mainInstruction = Px.ChangeFieldSensorInfoInstruction;
                    content = Px.ChangeFieldSensorInfoContent;
                    expandedInfo = Px.ChangeFieldSensorInfoInfo;
                    // The only OKCancel dialog in this switch: OK gives true and Cancel gives
                    // null.
                    commonButtons = Button.OKCancel;
                    break;
                case TaskDialogId.DeleteAllBoreholePlans:
                    mainInstruction = Px.DeleteAllBoreholePlansInstruction;
                    content = Px.DeleteAllBoreholePlansContent;
                    commonButtons = Button.YesNo;
                    // Preselects button index 1 rather than 0. The same value is used by the
                    // delete and remove confirmations further down.
                    defaultButtonIndex = 1;
                    break;
                case TaskDialogId.DeleteAllRawData:
                    mainInstruction = Px.DeleteAllRawDataInstruction;
                    content = Px.DeleteAllRawDataContent;
                    commonButtons = Button.YesNo;
                    defaultButtonIndex = 1;
                    break;
                case TaskDialogId.DeleteBoreholePlan:
                    mainInstruction = Px.DeleteBoreholePlanInstruction;
                    content = Px.DeleteBoreholePlanContent;
                    commonButtons = Button.YesNo;
                    defaultButtonIndex = 1;
                    break;
                case TaskDialogId.DeleteColorProfile:
                    mainInstruction = Px.DeleteColorProfileInstruction;
                    content = Px.DeleteColorProfileContent;
                    commonButtons = Button.YesNo;
                    defaultButtonIndex = 1;
                    break;
                case TaskDialogId.DeleteElements:
                    mainInstruction = Px.DeleteElementsInstruction;
                    content = Px.DeleteElementsContent;
                    commonButtons = Button.YesNo;
                    defaultButtonIndex = 1;
                    break;
                case TaskDialogId.DeleteEmptyFilterLayer:
                    mainInstruction = Px.DeleteEmptyFilterLayerInstruction;
                    content = Px.DeleteEmptyFilterLayerContent;
                    verificationText = Px.HideVerificationDoNotShowAgain;
                    break;
                case TaskDialogId.DeleteMultipleTargets:
                    mainInstruction = Px.DeleteMultipleTargetsInstruction;
                    content = Px.DeleteMultipleTargetsContent;
                    commonButtons = Button.YesNo;
                    defaultButtonIndex = 1;
                    // The only case that sets a footer icon. Every other footer in this switch is
                    // shown with Icon.None.
                    footerIcon = Icon.Information;
                    footer = Px.DeleteMultipleTargetsFooter;
                    break;
                case TaskDialogId.DeleteTargetListLayout:
                    mainInstruction = Px.DeleteTargetListLayoutInstruction;
                    content = Px.DeleteTargetListLayoutContent;
                    commonButtons = Button.YesNo;
                    defaultButtonIndex = 1;
                    break;
                case TaskDialogId.DeleteProject:
                    mainInstruction = Px.DeleteProjectInstruction;
                    content = Px.DeleteProjectContent;
                    footer = Px.DeleteProjectFooter;
                    commonButtons = Button.YesNo;
                    defaultButtonIndex = 1;
                    break;
                case TaskDialogId.DeleteProjectFailed:
                    mainInstruction = Px.DeleteProjectFailedInstruction;
                    content = Px.DeleteProjectFailedContent;
                    footer = Px.DeleteProjectFailedFooter;
                    break;
                case TaskDialogId.DeleteProjectLayout:
                    mainInstruction = Px.DeleteProjectLayoutInstruction;
                    content = Px.DeleteProjectLayoutContent;
                    commonButtons = Button.YesNo;
                    defaultButtonIndex = 1;
                    break;
                case TaskDialogId.DeleteRawData:
                    mainInstruction = Px.DeleteRawDataInstruction;
                    content = Px.DeleteRawDataContent;
                    footer = Px.DeleteRawDataFooter;
                    commonButtons = Button.YesNo;
                    defaultButtonIndex = 1;
                    break;
                case TaskDialogId.DeletingAttachedLayers:
                    mainInstruction = Px.DeletingAttachedLayersInstruction;
                    content = Px.DeletingAttachedLayersContent;
                    footer = Px.DeletingAttachedLayersFooter;
                    verificationText = Px.HideVerificationDoNotShowAgain;
                    break;
                case TaskDialogId.DeviceDetected:
                    mainInstruction = Px.DeviceDetectedInstruction;
                    content = Px.DeviceDetectedContent;
                    commonButtons = Button.YesNo;
                    // Yes/No with remember-choice: a ticked box stores the Yes or No result, and
                    // later calls return it as true or false without showing the dialog.
                    verificationText = Px.HideVerificationRememberChoice;
                    break;
                case TaskDialogId.DirectoryCopyFailed:
                    mainInstruction = Px.DirectoryCopyFailedInstruction;
                    mainIcon = Icon.Error;
                    content = Px.DirectoryCopyFailedContent;
                    break;
                case TaskDialogId.DirectoryCreateFailed:
                    mainInstruction = Px.DirectoryCreateFailedInstruction;
                    mainIcon = Icon.Error;
                    content = Px.DirectoryCreateFailedContent;
                    break;
                case TaskDialogId.DirectoryDeleteFailed:
                    mainInstruction = Px.DirectoryDeleteFailedInstruction;
                    mainIcon = Icon.Warning;
                    content = Px.DirectoryDeleteFailedContent;
                    break;
                case TaskDialogId.Environment32BitWarning:
                    mainInstruction = Px.Environment32BitWarningInstruction;
                    content = Px.Environment32BitWarningContent;
                    mainIcon = Icon.Warning;
                    verificationText = Px.HideVerificationDoNotShowAgain;
                    break;
                case TaskDialogId.ExportToMobileFailed:
                    mainInstruction = Px.ExportToMobileFailedInstruction;
                    mainIcon = Icon.Error;
                    content = Px.ExportToMobileFailedContent;
                    break;
                case TaskDialogId.FieldsAlreadyUsedInLayer:
                    mainInstruction = Px.FieldsAlreadyUsedInLayerInstruction;
                    commonButtons = Button.YesNo;
                    content = Px.FieldsAlreadyUsedInLayerContent;
                    break;
                case TaskDialogId.FileAlreadyExistsOverwrite:
                    mainInstruction = Px.FileAlreadyExistsOverwriteInstruction;
                    commonButtons = Button.YesNoCancel;
                    content = Px.FileAlreadyExistsOverwriteContent;
                    break;
                case TaskDialogId.FileCopyFailed:
                    mainInstruction = Px.FileCopyFailedInstruction;
                    mainIcon = Icon.Error;
                    content = Px.FileCopyFailedContent;
                    break;
                case TaskDialogId.FileDeleteFailed:
                    mainInstruction = Px.FileDeleteFailedInstruction;
                    mainIcon = Icon.Warning;
                    content = Px.FileDeleteFailedContent;
                    break;
                case TaskDialogId.FileExportFailed:
                    mainInstruction = Px.FileExportFailedInstruction;
                    mainIcon = Icon.Error;
                    content = Px.FileExportFailedContent;
                    break;
                case TaskDialogId.FileFormatUnknown:
                    mainInstruction = Px.FileFormatUnknownInstruction;
                    mainIcon = Icon.Warning;
                    content = Px.FileFormatUnknownContent;
                    break;
                case TaskDialogId.FileNotFound:
                    mainInstruction = Px.FileNotFoundInstruction;
                    mainIcon = Icon.Warning;
                    content = Px.FileNotFoundContent;
                    break;
                case TaskDialogId.FolderAlreadyExists:
                    mainInstruction = Px.FolderAlreadyExistsInstruction;
                    mainIcon = Icon.Warning;
                    content = Px.FolderAlreadyExistsContent;
                    break;
                case TaskDialogId.FolderMoveFailed:
                    mainInstruction = Px.FolderMoveFailedInstruction;
                    mainIcon = Icon.Error;
                    content = Px.FolderMoveFailedContent;
                    footer = Px.FolderMoveFailedFooter;
                    break;
                case TaskDialogId.ForceCloseModifiedProject:
                    mainInstruction = Px.ForceCloseModifiedProjectInstruction;
                    content = Px.ForceCloseModifiedProjectContent;
                    commonButtons = Button.YesNo;
                    break;
                case TaskDialogId.FoundHiddenGridLayer:
                    mainInstruction = Px.FoundHiddenGridLayerInstruction;
                    content = Px.FoundHiddenGridLayerContent;
                    commonButtons = Button.YesNo;
                    break;
                case TaskDialogId.GeoreferenceMissingWarning:
                    mainInstruction = Px.GeoreferenceMissingWarningInstruction;
                    content = Px.GeoreferenceMissingWarningContent;
                    verificationText = Px.HideVerificationDoNotShowAgain;
                    break;
                case TaskDialogId.InvalidFolderChars:
                    mainInstruction = Px.InvalidFolderCharsInstruction;
                    mainIcon = Icon.Warning;
                    content = Px.InvalidFolderCharsContent;
                    break;
                case TaskDialogId.ImportRawData:
                    mainInstruction = Px.ImportRawDataInstruction;
                    content = Px.ImportRawDataContent;
                    footer = Px.ImportRawDataFooter;
                    commonButtons = Button.YesNo;
                    break;
                case TaskDialogId.IncompatibleFieldSelection:
                    mainInstruction = Px.IncompatibleFieldSelectionInstruction;
                    mainIcon = Icon.Warning;
                    // The same button set as the default, assigned explicitly.
                    commonButtons = Button.Close;
                    content = Px.IncompatibleFieldSelectionContent;
                    footer = Px.IncompatibleFieldSelectionFooter;
                    break;
                case TaskDialogId.InvalidImageWarning:
                    mainInstruction = Px.InvalidImageWarningInstruction;
                    mainIcon = Icon.Warning;
                    content = Px.InvalidImageWarningContent;
                    break;
                case TaskDialogId.InvalidShapefile:
                    mainInstruction = Px.InvalidShapefileInstruction;
                    mainIcon = Icon.Warning;
                    content = Px.InvalidShapefileContent;
                    verificationText = Px.HideVerificationDoNotShowAgain;
                    break;
                case TaskDialogId.InvalidTargetId:
                    mainInstruction = Px.InvalidTargetIdInstruction;
                    content = Px.InvalidTargetIdContent;
                    mainIcon = Icon.Error;
                    break;
                case TaskDialogId.LayerHasNoEditableProperties:
                    mainInstruction = Px.LayerHasNoEditablePropertiesInstruction;
                    content = Px.LayerHasNoEditablePropertiesContent;
                    footer = Px.LayerHasNoEditablePropertiesFooter;
                    mainIcon = Icon.Warning;
                    break;
                case TaskDialogId.LayerHasNoZoomableContent:
                    mainInstruction = Px.LayerHasNoZoomableContentInstruction;
                    content = Px.LayerHasNoZoomableContentContent;
                    footer = Px.LayerHasNoZoomableContentFooter;
                    mainIcon = Icon.Warning;
                    break;
                case TaskDialogId.LayoutDeserializationError:
                    mainInstruction = Px.LayoutDeserializationErrorInstruction;
                    content = Px.LayoutDeserializationErrorContent;
                    footer = Px.LayoutDeserializationErrorFooter;
                    mainIcon = Icon.Error;
                    break;
                case TaskDialogId.LayoutMissingProjectWarning:
                    mainInstruction = Px.LayoutMissingProjectWarningInstruction;
                    content = Px.LayoutMissingProjectWarningContent;
                    mainIcon = Icon.Warning;
                    verificationText = Px.HideVerificationDoNotShowAgain;
                    break;
                case TaskDialogId.MapElementSelectionRequired:
                    mainInstruction = Px.MapElementSelectionRequiredInstruction;
                    content = Px.MapElementSelectionRequiredContent;
                    break;
                case TaskDialogId.MediaCopyInformation:
                    mainInstruction = Px.MediaCopyInformationInstruction;
                    content = Px.MediaCopyInformationContent;
                    expandedInfo = Px.MediaCopyInformationInfo;
                    verificationText = Px.HideVerificationDoNotShowAgain;
                    // The only dialog whose verification box starts ticked, so closing it with the
                    // box still ticked hides it from then on.
                    options.VerificationByDefault = true;
                    break;
                case TaskDialogId.MediaExifDataOffset:
                    mainInstruction = Px.MediaExifDataOffsetInstruction;
                    content = Px.MediaExifDataOffsetContent;
                    commonButtons = Button.YesNo;
                    defaultButtonIndex = 1;
                    verificationText = Px.HideVerificationRememberChoice;
                    break;
                case TaskDialogId.MediaFileMissing:
                    mainInstruction = Px.MediaFileMissingInstruction;
                    content = Px.MediaFileMissingContent;
                    commonButtons = Button.YesNo;
                    defaultButtonIndex = 0;
                    break;
                case TaskDialogId.MergeRequiresSingleCompatibleLayer:
                    mainInstruction = Px.MergeRequiresSingleCompatibleLayerInstruction;
                    content = Px.MergeRequiresSingleCompatibleLayerContent;
                    break;
                case TaskDialogId.MergeFieldAlreadyInSameLayer:
                    mainInstruction = Px.MergeFieldAlreadyInSameLayerInstruction;
                    content = Px.MergeFieldAlreadyInSameLayerContent;
                    break;
                case TaskDialogId.MergeFieldAlreadyInOtherLayer:
                    mainInstruction = Px.MergeFieldAlreadyInOtherLayerInstruction;
                    content = Px.MergeFieldAlreadyInOtherLayerContent;
                    commonButtons = Button.YesNo;
                    defaultButtonIndex = 0;
                    break;
                case TaskDialogId.NoAttachedRawDataFound:
                    mainInstruction = Px.NoAttachedRawDataFoundInstruction;
                    content = Px.NoAttachedRawDataFoundContent;
                    mainIcon = Icon.Warning;
                    break;
                case TaskDialogId.NoBoreholesTargetFound:
                    mainInstruction = Px.NoBoreholesTargetFoundInstruction;
                    content = Px.NoBoreholesTargetFoundContent;
                    mainIcon = Icon.Warning;
                    verificationText = Px.HideVerificationDoNotShowAgain;
                    break;
                case TaskDialogId.NoSurfaceTargetsFound:
                    mainInstruction = Px.NoSurfaceTargetsFoundInstruction;
                    content = Px.NoSurfaceTargetsFoundContent;
                    mainIcon = Icon.Warning;
                    verificationText = Px.HideVerificationDoNotShowAgain;
                    break;
                case TaskDialogId.OpenFilesOrContainingFolder:
                    mainInstruction = Px.OpenFilesOrContainingFolderInstruction;
                    content = Px.OpenFilesOrContainingFolderContent;
                    commonButtons = Button.YesNo;
                    defaultButtonIndex = 0;
                    verificationText = Px.HideVerificationRememberChoice;
                    break;
                case TaskDialogId.OpenLockedProject:
                    mainInstruction = Px.OpenLockedProjectInstruction;
                    content = Px.OpenLockedProjectContent;
                    expandedInfo = Px.OpenLockedProjectInfo;
                    commonButtons = Button.YesNo;
                    defaultButtonIndex = 0;
                    break;
                case TaskDialogId.OperationOnFieldOutsideMap:
                    mainInstruction = Px.OperationOnFieldOutsideMapInstruction;
                    content = Px.OperationOnFieldOutsideMapContent;
                    commonButtons = Button.YesNo;
                    break;
                case TaskDialogId.OperationRunning:
                    mainInstruction = Px.OperationRunningInstruction;
                    content = Px.OperationRunningContent;
                    mainIcon = Icon.Warning;
                    break;
                case TaskDialogId.OperationSelectionRequired:
                    mainInstruction = Px.OperationSelectionRequiredInstruction;
                    content = Px.OperationSelectionRequiredContent;
                    mainIcon = Icon.Warning;
                    break;
                case TaskDialogId.OverwriteExistingLayout:
                    mainInstruction = Px.OverwriteExistingLayoutInstruction;
                    content = Px.OverwriteExistingLayoutContent;
                    commonButtons = Button.YesNoCancel;
                    break;
                case TaskDialogId.OverwriteExistingColorProfile:
                    mainInstruction = Px.OverwriteExistingColorProfileInstruction;
                    content = Px.OverwriteExistingColorProfileContent;
                    commonButtons = Button.YesNoCancel;
                    break;
                case TaskDialogId.ProjectFolderAlreadyExists:
                    mainInstruction = Px.ProjectFolderAlreadyExistsInstruction;
                    content = Px.ProjectFolderAlreadyExistsContent;
                    commonButtons = Button.YesNoCancel;
                    defaultButtonIndex = 1;
                    break;
                case TaskDialogId.ProjectAlreadyOpen:
                    mainInstruction = Px.ProjectAlreadyOpenInstruction;
                    content = Px.ProjectAlreadyOpenContent;
                    verificationText = Px.HideVerificationDoNotShowAgain;
                    break;
                case TaskDialogId.ProjectSelectionRequired:
                    mainInstruction = Px.ProjectSelectionRequiredInstruction;
                    content = Px.ProjectSelectionRequiredContent;
                    mainIcon = Icon.Warning;
                    break;
                case TaskDialogId.RawDataFolderInvalid:
                    mainInstruction = Px.RawDataFolderInvalidInstruction;
                    content = Px.RawDataFolderInvalidContent;
                    mainIcon = Icon.Error;
                    break;
                case TaskDialogId.RawDataFolderMissing:
                    mainInstruction = Px.RawDataFolderMissingInstruction;
                    content = Px.RawDataFolderMissingContent;
                    mainIcon = Icon.Error;
                    break;
                case TaskDialogId.RawDataFolderRenamed:
                    mainInstruction = Px.RawDataFolderRenamedInstruction;
                    content = Px.RawDataFolderRenamedContent;
                    verificationText = Px.HideVerificationDoNotShowAgain;
                    break;
                case TaskDialogId.RawDataNoFields:
                    mainInstruction = Px.RawDataNoFieldsInstruction;
                    content = Px.RawDataNoFieldsContent;
                    mainIcon = Icon.Warning;
                    break;
                case TaskDialogId.ReadingsLayerMissing:
                    mainInstruction = Px.ReadingsLayerMissingInstruction;
                    content = Px.ReadingsLayerMissingContent;
                    mainIcon = Icon.Warning;
                    break;
                case TaskDialogId.ReadingsLayerSelectionRequired:
                    mainInstruction = Px.ReadingsLayerSelectionRequiredInstruction;
                    content = Px.ReadingsLayerSelectionRequiredContent;
                    mainIcon = Icon.Warning;
                    break;
                case TaskDialogId.RemoveCadFile:
                    mainInstruction = Px.RemoveCadFileInstruction;
                    content = Px.RemoveCadFileContent;
                    commonButtons = Button.YesNo;
                    expandedInfo = Px.RemoveCadFileInfo;
                    defaultButtonIndex = 1;
                    break;
                case TaskDialogId.RemoveAllCadFiles:
                    mainInstruction = Px.RemoveAllCadFilesInstruction;
                    content = Px.RemoveAllCadFilesContent;
                    commonButtons = Button.YesNo;
                    defaultButtonIndex = 1;
                    break;
                case TaskDialogId.RemoveAllCadFilesFailed:
                    mainInstruction = Px.RemoveAllCadFilesFailedInstruction;
                    content = Px.RemoveAllCadFilesFailedContent;
                    mainIcon = Icon.Error;
                    break;
                case TaskDialogId.RemoveShapefile:
                    mainInstruction = Px.RemoveShapefileInstruction;
                    content = Px.RemoveShapefileContent;
                    commonButtons = Button.YesNo;
                    expandedInfo = Px.RemoveShapefileInfo;
                    defaultButtonIndex = 1;
                    break;
                case TaskDialogId.RemoveAllShapefiles:
                    mainInstruction = Px.RemoveAllShapefilesInstruction;
                    content = Px.RemoveAllShapefilesContent;
                    commonButtons = Button.YesNo;
                    defaultButtonIndex = 1;
                    break;
                case TaskDialogId.RemoveAllShapefilesFailed:
                    mainInstruction = Px.RemoveAllShapefilesFailedInstruction;
                    content = Px.RemoveAllShapefilesFailedContent;
                    mainIcon = Icon.Error;
                    break;
                case TaskDialogId.RemoveCompensationContext:
                    mainInstruction = Px.RemoveCompensationContextInstruction;
                    content = Px.RemoveCompensationContextContent;
                    footer = Px.RemoveCompensationContextFooter;
                    commonButtons = Button.YesNo;
                    break;
                case TaskDialogId.RemoveGeoiImageFile:
                    mainInstruction = Px.RemoveGeoiImageFileInstruction;
                    content = Px.RemoveGeoiImageFileContent;
                    commonButtons = Button.YesNo;
                    expandedInfo = Px.RemoveGeoiImageFileInfo;
                    defaultButtonIndex = 1;
                    break;
                case TaskDialogId.RenameFailed:
                    mainInstruction = Px.RenameFailedInstruction;
                    content = Px.RenameFailedContent;
                    mainIcon = Icon.Error;
                    break;
                case TaskDialogId.SaveModifiedProject:
                    mainInstruction = Px.SaveModifiedProjectInstruction;
                    content = Px.SaveModifiedProjectContent;
                    // Overridden after the switch: YesNoCancel forces the question mark icon, so
                    // this warning icon is never shown.
                    mainIcon = Icon.Warning;
                    commonButtons = Button.YesNoCancel;
                    defaultButtonIndex = 0;
                    break;
                case TaskDialogId.SelectedTracksRequired:
                    mainInstruction = Px.SelectedTracksRequiredInstruction;
                    content = Px.SelectedTracksRequiredContent;
                    break;
                case TaskDialogId.ShapefileFolderEmpty:
                    mainInstruction = Px.ShapefileFolderEmptyInstruction;
                    content = Px.ShapefileFolderEmptyContent;
                    verificationText = Px.HideVerificationDoNotShowAgain;
                    break;
                case TaskDialogId.ShapefileMissing:
                    mainInstruction = Px.ShapefileMissingInstruction;
                    content = Px.ShapefileMissingContent;
                    verificationText = Px.HideVerificationDoNotShowAgain;
                    break;
                case TaskDialogId.ShowHiddenFieldType:
                    mainInstruction = Px.ShowHiddenFieldTypeInstruction;
                    content = Px.ShowHiddenFieldTypeContent;
                    commonButtons = Button.YesNo;
                    verificationText = Px.HideVerificationRememberChoice;
                    break;
                case TaskDialogId.ShowTargetListAfterSearch:
                    mainInstruction = Px.ShowTargetListAfterSearchInstruction;
                    content = Px.ShowTargetListAfterSearchContent;
                    commonButtons = Button.YesNo;
                    verificationText = Px.HideVerificationRememberChoice;
                    break;
                case TaskDialogId.ShowTargetListAfterSearchSingle:
                    mainInstruction = Px.ShowTargetListAfterSearchSingleInstruction;
                    content = Px.ShowTargetListAfterSearchSingleContent;
                    commonButtons = Button.YesNo;
                    verificationText = Px.HideVerificationRememberChoice;
                    break;
                case TaskDialogId.TargetFilteredAway:
                    mainInstruction = Px.TargetFilteredAwayInstruction;
                    content = Px.TargetFilteredAwayContent;
                    verificationText = Px.HideVerificationDoNotShowAgain;
                    break;
                case TaskDialogId.TargetFilterStillActive:
                    mainInstruction = Px.TargetFilterStillActiveInstruction;
                    content = Px.TargetFilterStillActiveContent;
                    verificationText = Px.HideVerificationDoNotShowAgain;
                    break;
                case TaskDialogId.TrackCurveSelectionRequired:
                    mainInstruction = Px.TrackCurveSelectionRequiredInstruction;
                    mainIcon = Icon.Warning;
                    content = Px.TrackCurveSelectionRequiredContent;
                    break;
                case TaskDialogId.TrackHasOperationsDuringSplit:
                    mainInstruction = Px.TrackHasOperationsDuringSplitInstruction;
                    content = Px.TrackHasOperationsDuringSplitContent;
                    expandedInfo = Px.TrackHasOperationsDuringSplitInfo;
                    verificationText = Px.HideVerificationDoNotShowAgain;
                    break;
                case TaskDialogId.UniqueDataLayerNameRequired:
                    mainInstruction = Px.UniqueReadingsLayerNameRequiredInstruction;
                    content = Px.UniqueReadingsLayerNameRequiredContent;
                    expandedInfo = Px.UniqueReadingsLayerNameRequiredInfo;
                    mainIcon = Icon.Warning;
                    break;
                case TaskDialogId.UpdateFailed:
                    mainInstruction = Px.UpdateFailedInstruction;
                    content = Px.UpdateFailedContent;
                    mainIcon = Icon.Warning;
                    break;
                case TaskDialogId.UsePartialTargetSearchResultSingle:
                    mainInstruction = Px.UsePartialTargetSearchResultSingleInstruction;
                    content = Px.UsePartialTargetSearchResultSingleContent;
                    commonButtons = Button.YesNo;
                    break;
                case TaskDialogId.UsePartialTargetSearchResultMultiple:
                    mainInstruction = Px.UsePartialTargetSearchResultMultipleInstruction;
                    content = Px.UsePartialTargetSearchResultMultipleContent;
                    commonButtons = Button.YesNo;
                    break;
                case TaskDialogId.ViewTitleAlreadyUsed:
                    mainInstruction = Px.ViewTitleAlreadyUsedInstruction;
                    content = Px.ViewTitleAlreadyUsedContent;
                    footer = Px.ViewTitleAlreadyUsedFooter;
                    mainIcon = Icon.Warning;
                    break;
                case TaskDialogId.WarnAboutTargetLinesDrawing:
                    mainInstruction = Px.WarnAboutTargetLinesDrawingInstruction;
                    content = Px.WarnAboutTargetLinesDrawingContent;
                    footer = Px.WarnAboutTargetLinesDrawingFooter;
                    mainIcon = Icon.Warning;
                    verificationText = Px.HideVerificationDoNotShowAgain;
                    break;
                case TaskDialogId.AddSingleBoreholeWithDialog:
                    mainInstruction = Px.AddSingleBorehole;
                    content = Px.ShowDialogAddSingleBorehole;
                    commonButtons = Button.YesNo;
                    verificationText = Px.HideVerificationRememberChoice;
                    break;
                default:
                    // Logged as an error instead of thrown, so a selector with no case never
                    // reaches the show code below.
                    Logger.WriteError("Illegal TaskDialogId {0}",selector.ToString());
                    // An unknown selector shows nothing and answers neither Yes nor No.
                    return null; 
            }

            // Runs after every case, so the question mark icon replaces any icon a case set when
            // Yes and No are shown, for example the warning icon of SaveModifiedProject.
            if ((commonButtons == Button.YesNo || commonButtons == Button.YesNoCancel))
            {
                mainIcon = Icon.SecurityQuestion; // Set "question mark" icon if Yes and No are used.
            }
            // Every field is assigned, even when null, so these values come only from the case
            // above and the defaults declared before the switch.
            options.MainInstruction = mainInstruction;
            options.Content = content;
            options.ExpandedInfo = expandedInfo;
            options.VerificationText = verificationText;
            options.FooterText = footer;
            options.CommonButtons = commonButtons;
            options.DefaultButtonIndex = defaultButtonIndex;
            options.MainIcon = mainIcon;
            options.FooterIcon = footerIcon;
            options.AllowDialogCancellation = allowCancellation;

            // Replacing strings can be used to show app specific information.
            if (args != null)
            {
                // This is plain text replacement, not string.Format: "{0}" in the instruction and
                // the content becomes args[0].ToString(), "{1}" becomes args[1], and so on. With
                // args holding "a.shp" and content "File {0} missing", the content becomes "File
                // a.shp missing". Format specifiers such as "{0:N2}" are not matched, and footer
                // and expanded texts are never substituted.
                for (int i = 0; i < args.Length; ++i)
                {
                    string pattern = "{" + i + "}";
                    string replacement = args[i].ToString();
                    options.MainInstruction = options.MainInstruction.Replace(pattern, replacement); 
                    options.Content = options.Content.Replace(pattern, replacement);
                }
            }

            // Check are there any unused formatting parameters? Maximum length for the substitution string is 8: 0x7B + 1 digit + 0x7D + '\0' = 8.
            for (int formattingParameterCount = 0; formattingParameterCount < 9; ++formattingParameterCount) // Accept number of formatting parameters from zero to eight
            {
                // Scans for placeholders {0} to {8} left after substitution. Each one found is
                // logged as an error naming the selector, but the dialog is still shown with the
                // literal placeholder. Example: content with {0} and {1} and only one argument
                // leaves {1}, so parameter #1 is logged. Placeholders {9} and higher are not
                // checked.
                string param = "{" + formattingParameterCount + "}";
                if (options.MainInstruction.Contains(param) || options.Content.Contains(param)) // If formatting parameter missing (i.e. more round brackets than than strings) it does not cause error in String - just leaves it as is.
                {
                    Logger.WriteError(string.Format("Formatting parameter #{0} was not provided by caller for TaskDialogId.{1}!", formattingParameterCount, selector));
                }
            }

            // Show the dialog
            bool? userAnswer = null;
            // The answer handling below depends only on the common buttons set for this dialog and
            // on the result returned here.
            var result = TaskDialogShowHelper(options);

            // Tested on the same two button sets that chose the question icon. The flag is reused
            // below to decide what value to store when the dialog is hidden.
            bool yesNoButtons = options.CommonButtons == Button.YesNo || options.CommonButtons == Button.YesNoCancel;
            if (yesNoButtons)
            {
                if (result.Result == Result.Yes)
                {
                    userAnswer = true;
                }
                else if (result.Result == Result.No)
                {
                    userAnswer = false;
                }
                else
                {
                    // Any result other than Yes or No, such as Cancel or closing the dialog,
                    // returns null at once. That also skips the verification step, so a cancelled
                    // prompt is never remembered.
                    return null;
                }
            }
            else if (options.CommonButtons == Button.OKCancel)
            {
                // OK gives true, and Cancel returns null at once. Any other result falls through
                // with null and still reaches the verification step.
                if (result.Result == Result.Ok)
                {
                    userAnswer = true;
                }
                else if (result.Result == Result.Cancel)
                {
                    return null;
                }
            }

            // Save the setting that the dialog should not be shown again - except when result was "cancel" i.e. user did not confirmed anything.
            if (!string.IsNullOrEmpty(verificationText))
            {
                // For Yes/No dialogs the stored value is the Result of the click, which can only
                // be Yes or No because other results returned above. For all other dialogs -1 is
                // stored, which the hidden path later turns into null.
                if (result.VerificationChecked == true)
                {
                    if (yesNoButtons)
                    {
                        Hide(selector, (int)result.Result);
                    }
                    else
                    {
                        Hide(selector, -1);
                    }
                }
            }

            // Close-only dialogs always end here with null, because neither branch above sets an
            // answer for their button set.
            return userAnswer;
        }

        /// <summary>
        /// Shows dialog based on the given parameters. The caption parameter sets the window title if given.
        /// Message box image, if not set to MessageBoxImage.None, is represented by an icon in the header area.
        /// Message box button is used to set a common button to the dialog. CancelButton alias is not used and defaultButtonIndex does not exists.
        /// </summary>
        /// <param name="icon">Specifies the icon shown in the header area.</param>
        /// <remarks>
        /// You might more conveniently implicitly initialize the dialog as
        /// using TaskDialogInterop; TaskDialog.ForceEmulationMode = true; TaskDialog.Show(options);
        /// </remarks>
        public static MessageBoxResult ShowMessageBox(string mainInstruction, string content,
            string caption = null, MessageBoxButton button = MessageBoxButton.OKCancel,
            MessageBoxImage icon = MessageBoxImage.Asterisk, Window owner = null)
        {
            // Builds a dialog directly from the caller's texts, with MessageBox-style buttons and
            // results. There is no selector, hiding or placeholder substitution in this overload.
            var options = Options.Default;
            options.Owner = owner ?? options.Owner;
            options.MainInstruction = mainInstruction;
            options.Content = content;
            // Unlike the command box overload, this one uses the caption as the window title,
            // falling back to the title from Init when the caption is null.
            options.Title = caption ?? options.Title;

            // Each of the four WPF MessageBoxButton values has a case. DefaultButtonIndex, footer,
            // expanded and verification fields are not assigned in this overload.
            switch (button)
            {
                case MessageBoxButton.OK:
                    // OK is shown as a Close button, whose Close is returned as OK below.
                    options.CommonButtons = Button.Close;
                    break;
                case MessageBoxButton.OKCancel:
                    options.CommonButtons = Button.OKCancel;
                    break;
                case MessageBoxButton.YesNo:
                    options.CommonButtons = Button.YesNo;
                    break;
                case MessageBoxButton.YesNoCancel:
                    options.CommonButtons = Button.YesNoCancel;
                    break;
            }
            // The default Asterisk icon maps to Icon.Information through MapToIcon.
            options.MainIcon = MapToIcon(icon);
            var result = TaskDialogShowHelper(options);
            // Maps TaskDialog results back to MessageBoxResult. Close maps to OK only for the OK
            // button set, where the dialog showed Close in place of OK. A Close from any other
            // button set, or any unlisted result, gives MessageBoxResult.None.
            switch (result.Result)
            {
                case Result.Ok:
                    return MessageBoxResult.OK;
                case Result.Cancel:
                    return MessageBoxResult.Cancel;
                case Result.Yes:
                    return MessageBoxResult.Yes;
                case Result.No:
                    return MessageBoxResult.No;
                case Result.Close when button == MessageBoxButton.OK:
                    return MessageBoxResult.OK;
                default:
                    return MessageBoxResult.None;
            }
        }

        /// <summary>
        /// Returns string which can be stored to PI6 file or used as command line argument to e.g. open project.
        /// </summary>
        public static string SerializedState
        {
            // Writes each hidden selector as its enum name followed by its stored action,
            // separated by semicolons and formatted with the invariant culture so the text does
            // not depend on the current culture. Example: TargetImportOptions hidden with button 2
            // and CadFileMissing hidden with -1 gives "TargetImportOptions;2;CadFileMissing;-1",
            // with the pair order following the dictionary's enumeration. An empty table gives an
            // empty string.
            get
            {
                StringBuilder serialization = new StringBuilder();
                if (HiddenTaskDialogs.Count > 0)
                {
                    foreach (TaskDialogId key in HiddenTaskDialogs.Keys)
                    {
                        serialization.Append(string.Format(System.Globalization.CultureInfo.InvariantCulture, "{0};{1};", key, HiddenTaskDialogs[key]));
                    }
                    // Reached only when at least one "name;action;" pair was written, so there is
                    // always a final separator to drop.
                    serialization.Remove(serialization.Length - 1, 1); // Remove last ';'
                }
                return serialization.ToString();
            }
            /// <summary>
            /// Sets the state of VevaTaskDialog from stored string which can be stored to PI6 file or used as command line argument to e.g. import data.
            /// </summary>
            set
            {
                // Null or empty input leaves the current hidden set untouched. Any other text
                // replaces the set completely.
                if (!string.IsNullOrEmpty(value))
                {
                    Logger.WriteInfo("Some TaskDialogs are set to be hidden");
                    if (HiddenTaskDialogs.Count != 0)
                    {
                        HiddenTaskDialogs.Clear();
                    }

                    // Splits the text into alternating name and action fields and reads Length/2
                    // pairs, so a trailing unpaired field is ignored. Example:
                    // "CadFileMissing;-1;TargetImportOptions" splits into three parts and yields
                    // one pair.
                    var serialization = value.Split(';');
                    for (int i = 0; i < (serialization.Length/2); ++i)
                    {
                        string keyName = serialization[2*i];
                        // Parsed with the invariant culture to match the getter. A field that is
                        // not an integer makes int.Parse throw, and that exception leaves the
                        // setter.
                        int defaultAction = int.Parse(serialization[2*i + 1], System.Globalization.CultureInfo.InvariantCulture);

                        TaskDialogId key = TaskDialogId.None;
                        try
                        {
                            // Enum.Parse throws for a name the enumeration does not define. The
                            // exception is logged, the key stays None, and that pair is skipped
                            // while the remaining pairs still load.
                            key = (TaskDialogId)Enum.Parse(typeof(TaskDialogId), keyName);
                        }
                        catch (Exception e)
                        {
                            Logger.WriteWarning(string.Format("Unknown TaskDialogId '{0}'\n{1}", keyName, e.Message));
                        }

                        if (key != TaskDialogId.None)
                        {
                            // Pairs whose name parses to None, or fails to parse, never reach the
                            // table, because None is the "no dialog" selector.
                            HiddenTaskDialogs.Add(key, defaultAction);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Resets state of a certain or all VevaTaskDialogs. All dialogs will be shown again if initial state is reset.
        /// </summary>
        /// <param name="id">Identifies the certain dialog to reset. When not defined all dialogs will be reset.</param>
        public static void Reset(TaskDialogId id = TaskDialogId.None)
        {
            // None stands for every selector, so Reset() with no argument clears the whole table.
            // A specific id that is not hidden is left as it is, with no error.
            if (id == TaskDialogId.None)
            {
                HiddenTaskDialogs.Clear();
            }
            else if (HiddenTaskDialogs.ContainsKey(id))
            {
                HiddenTaskDialogs.Remove(id);
            }
        }

        public static bool IsHidden(TaskDialogId id)
        {
            // True exactly when a stored action exists, which is also exactly when the show
            // methods skip the UI and return the stored answer.
            return HiddenTaskDialogs.ContainsKey(id);
        }
        #region Utility

        /// <summary>
        /// True only while TaskDialogShowHelper is inside TaskDialog.Show. The private setter keeps
        /// code outside this class from changing it.
        /// </summary>
        public static bool IsTaskDialogOpen { get; private set; }

        /// <summary>
        /// Dialog will be hidden from user and set to result / return here.
        /// This functionality might be changed in the future, in that case revise also SerializedState.
        /// </summary>
        /// <param name="id">Identifies which dialog to hide from the user.</param>
        /// <param name="defaultAction">Command button index, dialog result value (e.g. 6 = Yes, 7 = No) or -1.</param>
        private static void Hide(TaskDialogId id, int defaultAction)
        {
            // The first stored action wins: a second Hide for the same id does not overwrite it.
            // The show methods return early for an id that is already hidden, so they call Hide
            // only for ids not yet stored.
            if (!HiddenTaskDialogs.ContainsKey(id))
            {
                HiddenTaskDialogs.Add(id, defaultAction);
            }
        }

        /// <summary>
        /// Retrieve the default action of the dialog, if any.
        /// There is no (easy) way to retrieve the information which button has caused the dialog to finish.
        /// Keep in mind if the method InitializeCommandLinks is modified as the indexes may not refers to the same link anymore.
        /// </summary>
        /// <param name="id">TaskDialogId of the dialog. Dialog visibility should have been verified.</param>
        /// <returns>Stored command button index or dialog result value (e.g. 6 = Yes, 7 = No), or -1 if nothing is stored.</returns>
        private static int GetDefaultAction(TaskDialogId id)
        {
            int defaultAction = -1; // Must be initialized, since optional dialogs might not always be shown.
            // An id that is not stored gives -1, which ShowCommandBox returns as it is and
            // ShowMessageBox turns into null.
            if (HiddenTaskDialogs.ContainsKey(id))
            {
                defaultAction = HiddenTaskDialogs[id];
            }
            return defaultAction;
        }

        #endregion Utility

        /// <summary>
        /// State shared by all methods: each hidden selector mapped to its stored action, which is
        /// a command index, a Yes/No result value or -1. Hide fills it, the show methods, IsHidden
        /// and SerializedState read it, and Reset or the SerializedState setter clears it. Being
        /// static, it lasts for the whole process and is shared by all callers.
        /// </summary>
        private static readonly Dictionary<TaskDialogId, int> HiddenTaskDialogs = new Dictionary<TaskDialogId, int>();
        /// <summary>
        /// Set only by the first Init call and never cleared. The show methods only log a warning
        /// when it is false.
        /// </summary>
        private static bool _initialized;
    }
}
