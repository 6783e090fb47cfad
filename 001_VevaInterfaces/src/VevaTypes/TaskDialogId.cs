/*
 * Identifiers for dialogs, split into bands by explicit values: -1 and 0, then a run from 1 to
 * 110, a second run from 1001 to 1012 after CommandBoxIdNone, and RadioBoxIdNone at 2000.
 * IInteractionService.ShowMessageBox and one ShowCommandBox overload accept these ids. Each member
 * without an explicit value takes the previous value plus one, so an insertion shifts the members
 * after it.
 */
namespace VevaInterfaces.VevaTypes
{
    public enum TaskDialogId
    {
        /// <summary>
        /// Custom is -1, below None, so it is never the default value.
        /// </summary>
        Custom = -1,
        /// <summary>
        /// None is 0 and is therefore default(TaskDialogId).
        /// </summary>
        None = 0,

        AddBoreholePlanFailed,
        AllowDuplicateTargetId,
        ApplyCrsOnAllMaps,
        BoreholeCurveSelectionRequired,
        BoreholesEvaluationRequiresSameLayer,
        CadFileMissing,
        /// <summary>
        /// The explicit 8 leaves 7 unused, since CadFileMissing is 6. Inserting one member above
        /// this line makes CadFileMissing 7. Inserting two makes it 8, silently equal to
        /// CannotFitArea, which C# allows.
        /// </summary>
        CannotFitArea = 8,
        CannotEvaluateTargetInArea,
        CannotHideColumn,
        CannotImportRawData,
        CannotMoveLayer,
        CannotFlipTracks,
        ChangeFieldSensorInfo,
        ColorProfileRequiresSelectedDataLayer,
        DeleteAllBoreholePlans,
        DeleteAllRawData,
        DeleteBoreholePlan,
        DeleteColorProfile,
        DeleteElements,
        DeleteEmptyFilterLayer,
        DeleteMultipleTargets,
        DeleteTargetListLayout,
        DeleteProject,
        DeleteProjectFailed,
        DeleteProjectLayout,
        DeleteRawData,
        DeletingAttachedLayers,
        DeviceDetected,
        DirectoryCopyFailed,
        DirectoryCreateFailed,
        DirectoryDeleteFailed,
        Environment32BitWarning,
        ExportToMobileFailed,
        FileExportFailed,
        FileFormatUnknown,
        FieldsAlreadyUsedInLayer,
        FileAlreadyExistsOverwrite,
        FileCopyFailed,
        FileDeleteFailed,
        FileNotFound,
        FolderAlreadyExists,
        FolderMoveFailed,
        ForceCloseModifiedProject,
        FoundHiddenGridLayer,
        GeoreferenceMissingWarning,
        ImportRawData,
        IncompatibleFieldSelection,
        InvalidFolderChars,
        InvalidImageWarning,
        InvalidShapefile,
        InvalidTargetId,
        LayerHasNoEditableProperties,
        LayerHasNoZoomableContent,
        LayoutDeserializationError,
        LayoutMissingProjectWarning,
        MapElementSelectionRequired,
        MediaCopyInformation,
        MediaExifDataOffset,
        MediaFileMissing,
        MergeRequiresSingleCompatibleLayer,
        MergeFieldAlreadyInSameLayer,
        MergeFieldAlreadyInOtherLayer,
        NoAttachedRawDataFound,
        NoBoreholesTargetFound,
        NoSurfaceTargetsFound,
        OpenFilesOrContainingFolder,
        OpenLockedProject,
        ViewTitleAlreadyUsed,
        OperationRunning,
        OperationSelectionRequired,
        OverwriteExistingLayout,
        OverwriteExistingColorProfile,
        ProjectAlreadyOpen,
        ProjectFolderAlreadyExists,
        ProjectSelectionRequired,
        RawDataFolderInvalid,
        RawDataFolderMissing,
        RawDataFolderRenamed,
        RawDataNoFields,
        ReadingsLayerMissing,
        ReadingsLayerSelectionRequired,
        RemoveCadFile,
        RemoveAllCadFiles,
        RemoveAllCadFilesFailed,
        RemoveShapefile,
        RemoveAllShapefiles,
        RemoveAllShapefilesFailed,
        RemoveGeoiImageFile,
        RenameFailed,
        SaveModifiedProject,
        SelectedTracksRequired,
        ShapefileFolderEmpty,
        ShapefileMissing,
        ShowHiddenFieldType,
        ShowTargetListAfterSearch,
        ShowTargetListAfterSearchSingle,
        TargetFilteredAway,
        TargetFilterStillActive,
        TrackCurveSelectionRequired,
        TrackHasOperationsDuringSplit,
        UniqueDataLayerNameRequired,
        UpdateFailed,
        UsePartialTargetSearchResultSingle,
        UsePartialTargetSearchResultMultiple,
        WarnAboutTargetLinesDrawing,
        CadFileFolderEmpty,
        OperationOnFieldOutsideMap,
        RemoveCompensationContext,
        /// <summary>
        /// This is the last member of the first run, at 110, since each member after CannotFitArea
        /// adds one. Members appended here stay well below 1000.
        /// </summary>
        AddSingleBoreholeWithDialog,

        /// <summary>
        /// Numbering restarts at 1000, so the following ids run from 1001 to 1012 however long the
        /// first run grows, as long as it stays below 1000.
        /// </summary>
        CommandBoxIdNone = 1000,

        ChangeSingleOrMultiple,
        CreateDataLayerOptions,
        DeleteSingleOrMultipleOfSameType,
        RawDataFolderExists,
        ReportRequiresMap,
        FlipSingleOrAllSelectedTracks,
        ShapeFileExists,
        TargetImportOptions,
        TrackOrBoreholeEdit,
        ApplicationFailure,
        SplitArrayTrack,
        /// <summary>
        /// Its value is 1012. It shares its name with the ReadingsLayersBehavior enum, and inside
        /// this enum the bare name refers to this member.
        /// </summary>
        ReadingsLayersBehavior,

        /// <summary>
        /// The explicit 2000 starts a further band, and no member follows it.
        /// </summary>
        RadioBoxIdNone = 2000
    }
}
