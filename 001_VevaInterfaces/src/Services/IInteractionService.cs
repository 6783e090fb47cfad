using System;
using System.Windows;

namespace VevaInterfaces.Services
{
    /// <summary>
    /// Central UI service for message bars, docked views, map zooming, tree selection and dialogs.
    /// Several dialog members return bool?, so callers must handle null as a third outcome,
    /// separate from false. For FileExistsOverwriteInteraction, null means the target may be
    /// written. SaveFileDialog writes the chosen filter back through its ref filterIndex.
    /// ShowMessageBarOnceOneOf takes untyped params, so wrong argument kinds are not caught at
    /// compile time.
    /// </summary>
    public interface IInteractionService
    {
        // Overlay & Informational
        /// <summary>
        /// Shows the given message in a bar at the top of the app. The scope of the messages is associated to the currently activated view.
        /// Some message bars contain hypertext links that may trigger additional actions.
        /// </summary>
        /// <param name="id">The id of the message to be shown</param>
        /// <param name="showOnce">True to show this message at most once in this session</param>
        /// <param name="ownImage">The image to be used instead of any pre-assigned one</param>
        /// <param name="buttonCallbackOrCommand">The optional callback or command to be used when an optional button is pressed</param>
        /// <param name="forceVisible">True to ignore the visible setting and show the messages anyway, for example during initialisation of a reporting.</param>
        void ShowMessageBar(VevaInterfaces.VevaTypes.MessageBarId id, bool showOnce = false, System.Windows.Media.Imaging.BitmapImage ownImage = null, object buttonCallbackOrCommand = null, bool forceVisible = false);

        /// <summary>
        /// Shows the first of the given message ids that has not been shown at all in this session,
        /// this is equivalent to "Show only once" for a number of message bars.
        /// The last message to show must be flagged as "show always" in the message bars list,
        /// messages could not be shown in the scope of the currently active window.
        /// </summary>
        /// <param name="idsAndOptionalCallbacksOrCommands">The ordered list of messages to try.</param>
        void ShowMessageBarOnceOneOf(params object[] idsAndOptionalCallbacksOrCommands);

        /// <summary>
        /// Hides the message bar from the current view.
        /// </summary>
        void HideMessageBar();

        /// <summary>
        /// Updates the user interface to the given culture info
        /// </summary>
        /// <param name="cultureInfo"></param>
        void SwitchLanguage(System.Globalization.CultureInfo cultureInfo);

        // Docking
        /// <summary>
        /// Adds document windows to display the content given by the given view model, returns the document window if an existing view model has to be converted
        /// </summary>
        /// <param name="viewModel">The view model to display</param>
        /// <param name="name">The given name, if not set the fully qualified type name of the view model is used</param>
        /// <param name="title">The given title to be shown in the window tabs, if omitted the content is tested for ILocalizableTitle or ITitle container</param>
        ActiproSoftware.Windows.Controls.Docking.DocumentWindow AddDockingView(object viewModel, string name = null, string title = null);

        /// <summary>
        /// Activates the docking view that displays the given view model
        /// </summary>
        /// <param name="viewModel"></param>
        void ActivateDockingView(object viewModel);

        /// <summary>
        /// Closes the given document title
        /// </summary>
        /// <param name="viewModel"></param>
        void CloseDockingView(object viewModel);

        /// <summary>
        /// Closes all document titles but the ones marked as permanent
        /// </summary>
        void CloseChildDockingViews();

        /// <summary>
        /// Shows all the hidden tool windows and shuffles one window to the right.
        /// </summary>
        void ResetToolWindows();

        /// <summary>
        /// Shows or hides a dockable tool window
        /// </summary>
        /// <param name="dataContext"></param>
        void ToggleToolWindow(object dataContext);

        /// <summary>
        /// RestoreProjectLayout needs an XML string and a layout name. This getter returns only the
        /// string, so the caller must keep the name alongside it.
        /// </summary>
        string GetProjectLayout();
        void RestoreProjectLayout(string layoutName, string xml);

        /// <summary>
        /// RestoreTargetListLayout takes an object named as a layout view model, not a string. A
        /// string still compiles there, so nothing checks the argument kind at build time.
        /// </summary>
        string GetTargetListLayout();
        void RestoreTargetListLayout(object targetListLayoutViewModel);
        /// <summary>
        /// Takes no column and no amount, so the implementation decides which columns change and by
        /// how much. DecreaseTargetListColumnWidth mirrors this with the same signature.
        /// </summary>
        void IncreaseTargetListColumnWidth();
        void DecreaseTargetListColumnWidth();

        // Data Zooming
        /// <summary>
        /// Returns whether all of the given map points are inside the map window
        /// </summary>
        /// <param name="points">The points in zoomed project coordinates</param>
        /// <returns></returns>
        bool IsPointVisibleOnMap(System.Collections.Generic.IEnumerable<Point> points);

        /// <summary>
        /// Returns whether all of the given map points are inside the bounds of any map visible
        /// </summary>
        /// <param name="zoomable">The zoomable object in project coordinates</param>
        /// <returns></returns>
        bool IsVisibleOnAnyMap(IZoomable zoomable);

        /// <summary>
        /// Determines the geometry bounds and calls the zoom function of all visible mappanes
        /// </summary>
        /// <param name="viewModel">The view model template to get the geometry from</param>
        /// <param name="activateMap">Activate (scroll to) the map depending on the view model template if set to true, default is true</param>
        void ZoomData(IZoomable viewModel, bool activateMap = true);

        /// <summary>
        /// Zoom to the area covered by the given polygon
        /// </summary>
        /// <param name="polygon">A polygon whose outline vertices are used as zoom extent</param>
        /// <param name="height">An optionally determined height of the 3D situation, defaults to 0 if unknown</param>
        /// <param name="activateMap">Activate (scroll to) the map depending on the view model template if set to true, default is true</param>
        void ZoomData(IPolygon polygon, double height = 0d, bool activateMap = true);

        /// <summary>
        /// Zoom to the extent of the given project points (2D)
        /// </summary>
        /// <param name="points">The points whose extent is used as zoom extent</param>
        /// <param name="height">An optionally determined height of the 3D situation, defaults to 0 if unknown</param>
        /// <param name="activateMap">Activate (scroll to) the map depending on the view model template if set to true, default is true</param>
        void ZoomData(System.Collections.Generic.IEnumerable<Point> points, double height = 0d, bool activateMap = true);

        /// <summary>
        /// Scale and pan the given project points (2D) to screen and forward to the screen controls
        /// </summary>
        /// <param name="points">The points in project coordinates</param>
        /// <param name="zoomOutIfNeeded">Enlarge the scaled bounds so that they fit into the map viewport</param>
        /// <param name="activateMap">Activate (scroll to) the map depending on the view model template if set to true, default is true</param>
        void CenterData(System.Collections.Generic.IList<Point> points, bool zoomOutIfNeeded = false, bool activateMap = true);

        // Selections
        /// <summary>
        /// Returns the tag of the currently selected data source tree item.
        /// </summary>
        /// <returns></returns>
        object GetSelectedTreeItem();

        /// <summary>
        /// Locates the element with the given tag in the data source tree
        /// and marks the element with the given tag as selected.
        /// </summary>
        /// <param name="tag">the tag of the element to select</param>
        void SelectTreeItem(object tag, Type rootNodeTypeToSearch = null);

        /// <summary>
        /// Expands all nodes of the currently selected data source tree item.
        /// All ancestors will be expanded, too.
        /// </summary>
        void ExpandSelectedTreeItem();

        /// <summary>
        /// Expands all contained instances of the given type
        /// </summary>
        /// <typeparam name="T"></typeparam>
        void ExpandTreeItemByType<T>();

        // Dialogs & MessageBoxes
        /// <summary>
        /// Shows an asynchronous save file dialog.
        /// </summary>
        /// <param name="title">The title to be used for the save file dialog system dialog window</param>
        /// <param name="fileName">The default file name</param>
        /// <param name="filters">A collection of file filters in the format e.g. "Textfile|*.txt"</param>
        /// <param name="defaultExt">A default extension without dot (e.g. "txt")</param>
        /// <param name="filterIndex">The index of the filter to be selected.
        /// The interface will set this value to the index of the selected filter.
        /// </param>
        /// <param name="overwritePrompt">True to prompt user for overwriting existing files</param>
        /// <param name="initialDirectory">The initial directory on opening</param>
        /// <param name="customPlaces">A collection of custom paths to be offered</param>
        /// <returns></returns>
        string SaveFileDialog(string title, string fileName, System.Collections.Generic.IEnumerable<string> filters, string defaultExt, ref int filterIndex, bool overwritePrompt = true, string initialDirectory = null, System.Collections.Generic.IEnumerable<string> customPlaces = null);

        /// <summary>
        /// Shows an asynchronous open file dialog.
        /// </summary>
        /// <param name="title">The title to be used for the open files system dialog window</param>
        /// <param name="filters">A collection of file filters in the format e.g. "Textfile|*.txt"</param>
        /// <param name="defaultExt">A default extension without dot (e.g. "txt")</param>
        /// <param name="initialDirectory">The initial directory on opening</param>
        /// <param name="customPlaces">A collection of custom paths to be offered</param>
        /// <param name="multiSelect">True to all selection of multiple files</param>
        /// <param name="filterIndex">The index of the filter, defaults to 1.
        /// </param>
        /// <returns></returns>
        string[] OpenFileDialog(string title, System.Collections.Generic.IEnumerable<string> filters, string defaultExt, string initialDirectory = null, System.Collections.Generic.IEnumerable<string> customPlaces = null, bool multiSelect = false, int filterIndex = 1);

        /// <summary>
        /// Opens a folder select dialog.
        /// </summary>
        /// <param name="title"></param>
        /// <param name="ownerWindow">The window to be used or null</param>
        /// <param name="initialFolder">The folder to be initially navigated to or null</param>
        /// <returns></returns>
        string BrowseFolderDialog(string title, object ownerWindow = null, string initialFolder = null);

        /// <summary>
        /// Copies a file and asks for permission in case of overwriting.
        /// </summary>
        /// <param name="sourceFilePath"></param>
        /// <param name="targetDirectory"></param>
        /// <param name="overwrite">Doesn't ask, if true and existing file will be set read-write and overwritten</param>
        /// <param name="silentFail">If true and overwrite disabled will not asks in case of existing file and just returns false</param>
        /// <returns></returns>
        bool CopyFile(string sourceFilePath, string targetDirectory, bool overwrite = false, bool silentFail = false);

        /// <summary>
        /// Asks the user whether to overwrite the given file on disk,
        /// if the file does not exist or the use opted to overwrite, null is returned.
        /// </summary>
        /// <param name="sourceFilePath"></param>
        /// <param name="targetDirectory"></param>
        /// <returns></returns>
        bool? FileExistsOverwriteInteraction(string sourceFilePath, string targetDirectory);

        /// <summary>
        /// Opens either a file (UTF8 text or any extension) or the folder containing the given file.
        /// </summary>
        /// <param name="fileName"></param>
        /// <param name="isText">Loads the file as a UTF-8 text file</param>
        /// <param name="startDefaultProgramIfAvailable">Runs the default application based on the registry if available</param>
        void OpenFileOrContainingFolder(string fileName, bool isText, bool startDefaultProgramIfAvailable);

        /// <summary>
        /// Shows a modal dialog for the given viewmodel.
        /// </summary>
        /// <param name="viewModel">The viewmodel</param>
        /// <param name="owner">The window to be used or null</param>
        /// <returns></returns>
        bool? ShowModalDialog(object viewModel, System.Windows.Window owner = null);

        /// <summary>
        /// Shows a windows task dialog with the given information
        /// </summary>
        /// <param name="selector">The id of the task dialog to show</param>
        /// <param name="owner">The window to be used or null</param>
        /// <param name="args">Additional arguments for the task dialog</param>
        /// <returns></returns>
        bool? ShowMessageBox(VevaInterfaces.VevaTypes.TaskDialogId selector, System.Windows.Window owner = null, params object[] args);

        /// <summary>
        /// Shows a windows message box with the given information
        /// </summary>
        /// <param name="mainInstruction">The main instruction</param>
        /// <param name="content">The message</param>
        /// <param name="caption">The caption to be displayed or null</param>
        /// <param name="button">The message box button if applicable or null</param>
        /// <param name="icon">The message box icon if applicable or null</param>
        /// <param name="owner">The window to be used or null</param>
        /// <returns></returns>
        System.Windows.MessageBoxResult ShowMessageBox(string mainInstruction, string content, string caption = null, System.Windows.MessageBoxButton button = System.Windows.MessageBoxButton.OKCancel, System.Windows.MessageBoxImage icon = System.Windows.MessageBoxImage.Information, System.Windows.Window owner = null);

        /// <summary>
        /// Shows a command box with buttons.
        /// </summary>
        /// <param name="mainInstruction"></param>
        /// <param name="content"></param>
        /// <param name="commandButtons"></param>
        /// <param name="caption"></param>
        /// <param name="image"></param>
        /// <param name="defaultButtonIndex">If the caller wishes to specify a default button, this may be set to the desired value.
        /// If the value specified is outside of the range of the number of buttons, then the first button is set as the default.</param>
        /// <param name="expandedInfo">The exanded additional info or null</param>
        /// <param name="footer">The footer text or null</param>
        /// <param name="footerImage">The footer image or null</param>
        /// <param name="allowCancellation">Enables an additional cancel button</param>
        /// <param name="owner">The window to be used or null</param>
        /// <returns></returns>
        int ShowCommandBox(VevaInterfaces.VevaTypes.TaskDialogId selector, string dynamicContent = null, System.Collections.Generic.IEnumerable<string> dynamicCommandButtons = null, System.Windows.Window owner = null, int? defaultButtonIndex = null);
        /// <summary>
        /// This overload takes the texts directly. Its defaultButtonIndex is a uint defaulting to
        /// 0, while the TaskDialogId overload uses int? defaulting to null. Per the documentation
        /// above, an index outside the button range falls back to the first button: with three
        /// buttons, 5 selects button 0. allowCancellation adds an extra cancel button.
        /// </summary>
        int ShowCommandBox(string mainInstruction, string content, string[] commandButtons, string caption = null, System.Windows.MessageBoxImage image = System.Windows.MessageBoxImage.Information, uint defaultButtonIndex = 0, string expandedInfo = null, string footer = null, System.Windows.MessageBoxImage footerImage = System.Windows.MessageBoxImage.Information, bool allowCancellation = true, System.Windows.Window owner = null);

        /// <summary>
        /// Shows an inputbox with a title, a message, a prefilled content and a unit.
        /// </summary>
        /// <param name="title"></param>
        /// <param name="message"></param>
        /// <param name="value"></param>
        /// <param name="unit"></param>
        /// <param name="alignment"></param>
        /// <param name="maxLength"></param>
        /// <returns></returns>
        string ShowInputBox(string title, string message, string value = "", string unit = "", System.Windows.TextAlignment alignment = System.Windows.TextAlignment.Left, int maxLength = int.MaxValue);

        /// <summary>
        /// Accepts every AnnotationType member, including Placemark. AddPlacemark and AddAnnotation
        /// below create an element at a given point instead of activating a tool.
        /// </summary>
        void ActivateCreateTool(VevaInterfaces.VevaTypes.AnnotationType annotationType);
        void RemoveRecentFile(string filePath);

        /// <summary>
        /// Only Light (0) and Dark (1) are defined, but the enum type does not reject other
        /// integers cast to it.
        /// </summary>
        void SetTheme(VevaInterfaces.VevaTypes.VevaColorTheme colorTheme);

        /// <summary>
        /// CopyView and SaveView take no view or target, so what they act on depends on which view
        /// is current when they are called.
        /// </summary>
        void CopyView();
        void SaveView();

        /// <summary>
        /// Adds a placemark at position of current mouse point.
        /// </summary>
        /// <returns>returns added annotation element.</returns>
        IExtensible AddPlacemark(System.Windows.Point position);
        /// <summary>
        /// Adds an annotation based on the provided annotation type at position of current mouse point.
        /// </summary>
        /// <returns>returns added annotation element.</returns>
        IExtensible AddAnnotation(System.Windows.Point position, VevaInterfaces.VevaTypes.AnnotationType type);

        /// <summary>
        /// Try to update the target data layout columns and projection property
        /// </summary>
        void TryUpdateTargetListLayoutProperties();
    }
}
