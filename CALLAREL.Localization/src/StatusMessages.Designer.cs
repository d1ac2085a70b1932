namespace CALLAREL.Localization {
    /// <summary>
    ///   Eine stark typisierte Ressourcenklasse, um lokalisierte Zeichenfolgen usw. nachzuschlagen.
    /// </summary>
    // Diese Klasse wurde von der StronglyTypedResourceBuilder automatisch generiert
    // -Klasse über ein Tool wie ResGen oder Visual Studio automatisch generiert.
    // Um add oder remove auszuführen, bearbeiten Sie die .ResX-Datei und führen dann ResGen
    // mit der /str-Option erneut aus, oder Sie erstellen Ihr VS-Projekt neu.
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "17.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public class StatusMessages {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal StatusMessages() {
        }
        
        /// <summary>
        ///   Gibt die zwischengespeicherte ResourceManager-Instanz zurück, die von dieser Klasse verwendet wird.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("CALLAREL.Localization.StatusMessages.StatusMessages", typeof(StatusMessages).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   Überschreibt die CurrentUICulture-Eigenschaft des aktuellen Threads für alle
        ///   Ressourcenzuordnungen, die diese stark typisierte Ressourcenklasse verwenden.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        public static string FormatText_AtLeastNumberActivated {
            get {
                return ResourceManager.GetString("FormatText_AtLeastNumberActivated", resourceCulture);
            }
        }
        
        public static string FormatText_CopyError {
            get {
                return ResourceManager.GetString("FormatText_CopyError", resourceCulture);
            }
        }
        
        public static string FormatText_DeactivateProductsBrand {
            get {
                return ResourceManager.GetString("FormatText_DeactivateProductsBrand", resourceCulture);
            }
        }
        
        public static string FormatText_DeleteError {
            get {
                return ResourceManager.GetString("FormatText_DeleteError", resourceCulture);
            }
        }
        
        public static string FormatText_DeleteQuestion {
            get {
                return ResourceManager.GetString("FormatText_DeleteQuestion", resourceCulture);
            }
        }
        
        public static string FormatText_DeleteSelectedQuestion {
            get {
                return ResourceManager.GetString("FormatText_DeleteSelectedQuestion", resourceCulture);
            }
        }
        
        public static string FormatText_DeleteSuccess {
            get {
                return ResourceManager.GetString("FormatText_DeleteSuccess", resourceCulture);
            }
        }
        
        public static string FormatText_DeviceConnected {
            get {
                return ResourceManager.GetString("FormatText_DeviceConnected", resourceCulture);
            }
        }
        
        public static string FormatText_DeviceConnectionLost {
            get {
                return ResourceManager.GetString("FormatText_DeviceConnectionLost", resourceCulture);
            }
        }
        
        public static string FormatText_ExportSuccess {
            get {
                return ResourceManager.GetString("FormatText_ExportSuccess", resourceCulture);
            }
        }
        
        public static string FormatText_ImportSuccess {
            get {
                return ResourceManager.GetString("FormatText_ImportSuccess", resourceCulture);
            }
        }
        
        public static string FormatText_InUseElsewhere {
            get {
                return ResourceManager.GetString("FormatText_InUseElsewhere", resourceCulture);
            }
        }
        
        public static string FormatText_MoveError {
            get {
                return ResourceManager.GetString("FormatText_MoveError", resourceCulture);
            }
        }
        
        public static string FormatText_NoHistoriesInAnalysisAvailable {
            get {
                return ResourceManager.GetString("FormatText_NoHistoriesInAnalysisAvailable", resourceCulture);
            }
        }
        
        public static string FormatText_NoImagesInAnalysisAvailable {
            get {
                return ResourceManager.GetString("FormatText_NoImagesInAnalysisAvailable", resourceCulture);
            }
        }
        
        public static string FormatText_NumberCustomersCreated {
            get {
                return ResourceManager.GetString("FormatText_NumberCustomersCreated", resourceCulture);
            }
        }
        
        public static string FormatText_NumberIdenticalCustomersImport {
            get {
                return ResourceManager.GetString("FormatText_NumberIdenticalCustomersImport", resourceCulture);
            }
        }
        
        public static string FormatText_NumberItemsDeleteSuccess {
            get {
                return ResourceManager.GetString("FormatText_NumberItemsDeleteSuccess", resourceCulture);
            }
        }
        
        public static string FormatText_NumberItemsForDeleted {
            get {
                return ResourceManager.GetString("FormatText_NumberItemsForDeleted", resourceCulture);
            }
        }
        
        public static string FormatText_NumberNewCustomersImport {
            get {
                return ResourceManager.GetString("FormatText_NumberNewCustomersImport", resourceCulture);
            }
        }
        
        public static string FormatText_NumberProductsInBrand {
            get {
                return ResourceManager.GetString("FormatText_NumberProductsInBrand", resourceCulture);
            }
        }
        
        public static string FormatText_PleaseCheck {
            get {
                return ResourceManager.GetString("FormatText_PleaseCheck", resourceCulture);
            }
        }
        
        public static string FormatText_PleaseProvide {
            get {
                return ResourceManager.GetString("FormatText_PleaseProvide", resourceCulture);
            }
        }
        
        public static string FormatText_ReachedMaxNumber {
            get {
                return ResourceManager.GetString("FormatText_ReachedMaxNumber", resourceCulture);
            }
        }
        
        public static string FormatText_SaveError {
            get {
                return ResourceManager.GetString("FormatText_SaveError", resourceCulture);
            }
        }
        
        public static string FormatText_SaveSuccess {
            get {
                return ResourceManager.GetString("FormatText_SaveSuccess", resourceCulture);
            }
        }
        
        public static string FormatText_SecondsRemaining {
            get {
                return ResourceManager.GetString("FormatText_SecondsRemaining", resourceCulture);
            }
        }
        
        public static string FormatText_SendingTo {
            get {
                return ResourceManager.GetString("FormatText_SendingTo", resourceCulture);
            }
        }
        
        public static string FormatText_UpdateSuccess {
            get {
                return ResourceManager.GetString("FormatText_UpdateSuccess", resourceCulture);
            }
        }
        
        public static string ProbeDoesntSupportContinuousMeasurement {
            get {
                return ResourceManager.GetString("ProbeDoesntSupportContinuousMeasurement", resourceCulture);
            }
        }
        
        public static string ProbeDoesntSupportSingleMeasurement {
            get {
                return ResourceManager.GetString("ProbeDoesntSupportSingleMeasurement", resourceCulture);
            }
        }
        
        public static string Text_AcceptPrivacyPolicyContinue {
            get {
                return ResourceManager.GetString("Text_AcceptPrivacyPolicyContinue", resourceCulture);
            }
        }
        
        public static string Text_AccessCodeError {
            get {
                return ResourceManager.GetString("Text_AccessCodeError", resourceCulture);
            }
        }
        
        public static string Text_AnalysisNotPossible {
            get {
                return ResourceManager.GetString("Text_AnalysisNotPossible", resourceCulture);
            }
        }
        
        public static string Text_ApiNotConfigured {
            get {
                return ResourceManager.GetString("Text_ApiNotConfigured", resourceCulture);
            }
        }
        
        public static string Text_ApplicationAlreadyExecuted {
            get {
                return ResourceManager.GetString("Text_ApplicationAlreadyExecuted", resourceCulture);
            }
        }
        
        public static string Text_CannotBeUndone {
            get {
                return ResourceManager.GetString("Text_CannotBeUndone", resourceCulture);
            }
        }
        
        public static string Text_CannotContinueNoImages {
            get {
                return ResourceManager.GetString("Text_CannotContinueNoImages", resourceCulture);
            }
        }
        
        public static string Text_CheckLogDetails {
            get {
                return ResourceManager.GetString("Text_CheckLogDetails", resourceCulture);
            }
        }
        
        public static string Text_CheckProductUpdates {
            get {
                return ResourceManager.GetString("Text_CheckProductUpdates", resourceCulture);
            }
        }
        
        public static string Text_ColorChangeRestart {
            get {
                return ResourceManager.GetString("Text_ColorChangeRestart", resourceCulture);
            }
        }
        
        public static string Text_ContinueQuestion {
            get {
                return ResourceManager.GetString("Text_ContinueQuestion", resourceCulture);
            }
        }
        
        public static string Text_CopiedToClipboard {
            get {
                return ResourceManager.GetString("Text_CopiedToClipboard", resourceCulture);
            }
        }
        
        public static string Text_CopyParametersSkinAreasQuestion {
            get {
                return ResourceManager.GetString("Text_CopyParametersSkinAreasQuestion", resourceCulture);
            }
        }
        
        public static string Text_CountdownTimedOut {
            get {
                return ResourceManager.GetString("Text_CountdownTimedOut", resourceCulture);
            }
        }
        
        public static string Text_CustomerImagesInactiveQuestion {
            get {
                return ResourceManager.GetString("Text_CustomerImagesInactiveQuestion", resourceCulture);
            }
        }
        
        public static string Text_DeleteServerProductsError {
            get {
                return ResourceManager.GetString("Text_DeleteServerProductsError", resourceCulture);
            }
        }
        
        public static string Text_DiscardProductRecommendationQuestion {
            get {
                return ResourceManager.GetString("Text_DiscardProductRecommendationQuestion", resourceCulture);
            }
        }
        
        public static string Text_DownloadingProductsServer {
            get {
                return ResourceManager.GetString("Text_DownloadingProductsServer", resourceCulture);
            }
        }
        
        public static string Text_Error {
            get {
                return ResourceManager.GetString("Text_Error", resourceCulture);
            }
        }
        
        public static string Text_ErrorCameraFocus {
            get {
                return ResourceManager.GetString("Text_ErrorCameraFocus", resourceCulture);
            }
        }
        
        public static string Text_ErrorFaceLandmarkDetect {
            get {
                return ResourceManager.GetString("Text_ErrorFaceLandmarkDetect", resourceCulture);
            }
        }
        
        public static string Text_ErrorInvalidFile {
            get {
                return ResourceManager.GetString("Text_ErrorInvalidFile", resourceCulture);
            }
        }
        
        public static string Text_ExportError {
            get {
                return ResourceManager.GetString("Text_ExportError", resourceCulture);
            }
        }
        
        public static string Text_ExportSuccess {
            get {
                return ResourceManager.GetString("Text_ExportSuccess", resourceCulture);
            }
        }
        
        public static string Text_FeatureIsLockedInConfigs {
            get {
                return ResourceManager.GetString("Text_FeatureIsLockedInConfigs", resourceCulture);
            }
        }
        
        public static string Text_FinalizeSessionWarning {
            get {
                return ResourceManager.GetString("Text_FinalizeSessionWarning", resourceCulture);
            }
        }
        
        public static string Text_ImportError {
            get {
                return ResourceManager.GetString("Text_ImportError", resourceCulture);
            }
        }
        
        public static string Text_ImportSuccess {
            get {
                return ResourceManager.GetString("Text_ImportSuccess", resourceCulture);
            }
        }
        
        public static string Text_LanguageChangeRestart {
            get {
                return ResourceManager.GetString("Text_LanguageChangeRestart", resourceCulture);
            }
        }
        
        public static string Text_LeaveSessionQuestion {
            get {
                return ResourceManager.GetString("Text_LeaveSessionQuestion", resourceCulture);
            }
        }
        
        public static string Text_MeasurementEndedPrematurely {
            get {
                return ResourceManager.GetString("Text_MeasurementEndedPrematurely", resourceCulture);
            }
        }
        
        public static string Text_NoAnalysisPossible {
            get {
                return ResourceManager.GetString("Text_NoAnalysisPossible", resourceCulture);
            }
        }
        
        public static string Text_NoBrandForProduct {
            get {
                return ResourceManager.GetString("Text_NoBrandForProduct", resourceCulture);
            }
        }
        
        public static string Text_NoCompatibleCameraConnected {
            get {
                return ResourceManager.GetString("Text_NoCompatibleCameraConnected", resourceCulture);
            }
        }
        
        public static string Text_NoCustomersImport {
            get {
                return ResourceManager.GetString("Text_NoCustomersImport", resourceCulture);
            }
        }
        
        public static string Text_NoDeviceFound {
            get {
                return ResourceManager.GetString("Text_NoDeviceFound", resourceCulture);
            }
        }
        
        public static string Text_NoImageAvailable {
            get {
                return ResourceManager.GetString("Text_NoImageAvailable", resourceCulture);
            }
        }
        
        public static string Text_NoMatchingProducts {
            get {
                return ResourceManager.GetString("Text_NoMatchingProducts", resourceCulture);
            }
        }
        
        public static string Text_NoProductUpdates {
            get {
                return ResourceManager.GetString("Text_NoProductUpdates", resourceCulture);
            }
        }
        
        public static string Text_NoRoiExistsAtLeastOne {
            get {
                return ResourceManager.GetString("Text_NoRoiExistsAtLeastOne", resourceCulture);
            }
        }
        
        public static string Text_NoRoiSelectedAtLeastOne {
            get {
                return ResourceManager.GetString("Text_NoRoiSelectedAtLeastOne", resourceCulture);
            }
        }
        
        public static string Text_NoSessionsFound {
            get {
                return ResourceManager.GetString("Text_NoSessionsFound", resourceCulture);
            }
        }
        
        public static string Text_NotSelectedAnyProducts {
            get {
                return ResourceManager.GetString("Text_NotSelectedAnyProducts", resourceCulture);
            }
        }
        
        public static string Text_OverwriteQuestion {
            get {
                return ResourceManager.GetString("Text_OverwriteQuestion", resourceCulture);
            }
        }
        
        public static string Text_PleaseTryAgain {
            get {
                return ResourceManager.GetString("Text_PleaseTryAgain", resourceCulture);
            }
        }
        
        public static string Text_PrintOnPrintDocumentFail {
            get {
                return ResourceManager.GetString("Text_PrintOnPrintDocumentFail", resourceCulture);
            }
        }
        
        public static string Text_ProbeErrorAmbientLight {
            get {
                return ResourceManager.GetString("Text_ProbeErrorAmbientLight", resourceCulture);
            }
        }
        
        public static string Text_ProbeErrorHandling {
            get {
                return ResourceManager.GetString("Text_ProbeErrorHandling", resourceCulture);
            }
        }
        
        public static string Text_ProbeErrorTape {
            get {
                return ResourceManager.GetString("Text_ProbeErrorTape", resourceCulture);
            }
        }
        
        public static string Text_ProductSameId {
            get {
                return ResourceManager.GetString("Text_ProductSameId", resourceCulture);
            }
        }
        
        public static string Text_ProductUpdatedAvailable {
            get {
                return ResourceManager.GetString("Text_ProductUpdatedAvailable", resourceCulture);
            }
        }
        
        public static string Text_ProductUpdateError {
            get {
                return ResourceManager.GetString("Text_ProductUpdateError", resourceCulture);
            }
        }
        
        public static string Text_QuestionResetSettingsDefault {
            get {
                return ResourceManager.GetString("Text_QuestionResetSettingsDefault", resourceCulture);
            }
        }
        
        public static string Text_SebumMeasurementEnd {
            get {
                return ResourceManager.GetString("Text_SebumMeasurementEnd", resourceCulture);
            }
        }
        
        public static string Text_SebumMeasurementInSession {
            get {
                return ResourceManager.GetString("Text_SebumMeasurementInSession", resourceCulture);
            }
        }
        
        public static string Text_SebumMeasurementPerform {
            get {
                return ResourceManager.GetString("Text_SebumMeasurementPerform", resourceCulture);
            }
        }
        
        public static string Text_SelectCategoryAddManually {
            get {
                return ResourceManager.GetString("Text_SelectCategoryAddManually", resourceCulture);
            }
        }
        
        public static string Text_SelectCopyDestination {
            get {
                return ResourceManager.GetString("Text_SelectCopyDestination", resourceCulture);
            }
        }
        
        public static string Text_SelectedAnalysisElementAtLeastOne {
            get {
                return ResourceManager.GetString("Text_SelectedAnalysisElementAtLeastOne", resourceCulture);
            }
        }
        
        public static string Text_SelectPigmentationScale {
            get {
                return ResourceManager.GetString("Text_SelectPigmentationScale", resourceCulture);
            }
        }
        
        public static string Text_SelectSkinAreasMeasure {
            get {
                return ResourceManager.GetString("Text_SelectSkinAreasMeasure", resourceCulture);
            }
        }
        
        public static string Text_ServerProductUpdateSuccess {
            get {
                return ResourceManager.GetString("Text_ServerProductUpdateSuccess", resourceCulture);
            }
        }
        
        public static string Text_SkinConcernsSelect {
            get {
                return ResourceManager.GetString("Text_SkinConcernsSelect", resourceCulture);
            }
        }
        
        public static string Text_TakeAWhile {
            get {
                return ResourceManager.GetString("Text_TakeAWhile", resourceCulture);
            }
        }
        
        public static string Text_TakeSomeMinutes {
            get {
                return ResourceManager.GetString("Text_TakeSomeMinutes", resourceCulture);
            }
        }
        
        public static string Text_UndoChangesQuestion {
            get {
                return ResourceManager.GetString("Text_UndoChangesQuestion", resourceCulture);
            }
        }
        
        public static string Text_UnsavedChanges {
            get {
                return ResourceManager.GetString("Text_UnsavedChanges", resourceCulture);
            }
        }
        
        public static string Text_UpdateProductsQuestion {
            get {
                return ResourceManager.GetString("Text_UpdateProductsQuestion", resourceCulture);
            }
        }
        
        public static string Text_WarningOnlyDeactivate {
            get {
                return ResourceManager.GetString("Text_WarningOnlyDeactivate", resourceCulture);
            }
        }
        
        public static string Text_WillBeDeleted {
            get {
                return ResourceManager.GetString("Text_WillBeDeleted", resourceCulture);
            }
        }
    }
}
