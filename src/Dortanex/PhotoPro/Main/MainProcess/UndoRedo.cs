/*
 * Keeps two histories of adjustment parameter snapshots, newest at index 0 and at most ten each,
 * and drops the oldest entry from the end when a list is full. AddHistoy stores a clone of the
 * current settings on the undo list and empties the redo list. Undo and Redo copy the top entry of
 * one list into the caller's settings and push a clone of the replaced settings onto the other
 * list. Field-present flag words are ORed with the undo list's top on every add, so they
 * accumulate, and Undo keeps the current crop, aspect ratio and rotation instead of restoring
 * them.
 */
using System;
using System.Collections.Generic;
using Dortanex.PhotoPro.Manager.ImageProcessingManager;

namespace Dortanex.PhotoPro.Main.MainProcess
{
    ///<summary>
    ///UndoRedo用クラス
    ///</summary> 
    public class UndoRedo
    {
        /// <summary>
        /// Caps both lists at ten entries; the lists are created with this capacity, and the add
        /// paths compare Count with Capacity, so no list holds more than ten.
        /// </summary>
        const int UNDOREDO_MAX = 10;
        /// <summary>
        /// Holds the points Undo returns to, newest first.
        /// </summary>
        private List<ClassAdjustmentParameters> m_undoStackList = new List<ClassAdjustmentParameters>(UNDOREDO_MAX);

        /// <summary>
        /// Holds the states that Undo replaced, newest first; AddHistoy empties it.
        /// </summary>
        private List<ClassAdjustmentParameters> m_redoStackList = new List<ClassAdjustmentParameters>(UNDOREDO_MAX);

        /// <summary>
        /// Records the current settings as a new undo point. Example: with ten entries stored,
        /// index 9, the oldest, is removed first, then the clone goes in at index 0, so Count stays
        /// ten.
        /// </summary>
        public void AddHistoy(ClassAdjustmentParameters clsAdjustmentParameters)
        {

            // A new undo point ends the redo branch, so the redo entries are dropped before the
            // new entry is stored.
            m_redoStackList.Clear();

            // Removing before inserting keeps Count below Capacity at insert time, so the list
            // never grows past its initial capacity of ten.
            if (m_undoStackList.Count == m_undoStackList.Capacity)
            {
                m_undoStackList.RemoveAt(m_undoStackList.Count - 1);
            }

            // The stored entry is the object returned by clone, not the caller's instance.
            ClassAdjustmentParameters param = clsAdjustmentParameters.clone();

            // Runs before the insert, so it overwrites crop size, trimming edges, aspect ratio and
            // rotation in every older entry with the new values.
            UpdateTrimmingPos(param);
            if (m_undoStackList.Count != 0)
            {
                // Merges the field-present flags of the current top entry. Example: a top
                // ulFieldPresents0 of 0x1 and new settings with 0x4 give a stored entry of 0x5, so
                // flags only accumulate along the undo list.
                param.ulFieldPresents0 |= m_undoStackList[0].ulFieldPresents0;
                param.ulFieldPresents1 |= m_undoStackList[0].ulFieldPresents1;
                param.ulFieldPresents2 |= m_undoStackList[0].ulFieldPresents2;
                param.ulFieldPresents3 |= m_undoStackList[0].ulFieldPresents3;
                param.ulFieldPresents4 |= m_undoStackList[0].ulFieldPresents4;
                param.ulFieldPresents5 |= m_undoStackList[0].ulFieldPresents5;
            }

            // Index 0 is the newest entry; popList reads from the same end.
            m_undoStackList.Insert(0, param);

        }

        /// <summary>
        /// Copies the eight geometry fields from clsAdjustParam into every entry on the undo list;
        /// the redo list is left as it is.
        /// </summary>
        public void UpdateTrimmingPos(ClassAdjustmentParameters clsAdjustParam)
        {

            // Example: after a crop to 3000x2000 is recorded, every older entry also reads
            // 3000x2000, so stepping back never brings back an earlier crop.
            foreach (ClassAdjustmentParameters param in m_undoStackList)
            {
                param.usWidth = clsAdjustParam.usWidth;
                param.usHeight = clsAdjustParam.usHeight;
                param.usTrimmingLeft = clsAdjustParam.usTrimmingLeft;
                param.usTrimmingRight = clsAdjustParam.usTrimmingRight;
                param.usTrimmingTop = clsAdjustParam.usTrimmingTop;
                param.usTrimmingBottom = clsAdjustParam.usTrimmingBottom;
                param.eAspectRatio = clsAdjustParam.eAspectRatio;
                param.eRotate = clsAdjustParam.eRotate;

            }

        }

        /// <summary>
        /// Writes the eight geometry fields of the first argument into the second; Undo uses it to
        /// keep the geometry that was in place before undoing.
        /// </summary>
        public void UpdateTrimingRotateInfo(ClassAdjustmentParameters clsOldAdjustmentParameters, ref ClassAdjustmentParameters clsAdjustmentParameters)
        {
            clsAdjustmentParameters.usWidth = clsOldAdjustmentParameters.usWidth;
            clsAdjustmentParameters.usHeight = clsOldAdjustmentParameters.usHeight;
            clsAdjustmentParameters.usTrimmingLeft = clsOldAdjustmentParameters.usTrimmingLeft;
            clsAdjustmentParameters.usTrimmingRight = clsOldAdjustmentParameters.usTrimmingRight;
            clsAdjustmentParameters.usTrimmingTop = clsOldAdjustmentParameters.usTrimmingTop;
            clsAdjustmentParameters.usTrimmingBottom = clsOldAdjustmentParameters.usTrimmingBottom;
            clsAdjustmentParameters.eAspectRatio = clsOldAdjustmentParameters.eAspectRatio;
            clsAdjustmentParameters.eRotate = clsOldAdjustmentParameters.eRotate;

        }


        /// <summary>
        /// Restores the newest undo entry into clsAdjustmentParameters and puts the replaced
        /// settings on the redo list.
        /// </summary>
        public void Undo(ref ClassAdjustmentParameters clsAdjustmentParameters)
        {
            // An empty undo list makes the call do nothing; the upper bound always holds because
            // AddHistoy and pushList trim each list to ten.
            if (m_undoStackList.Count >= 1 && m_undoStackList.Count <= UNDOREDO_MAX)
            {
                // The clone is taken before popList overwrites the caller's settings, so tmp is
                // the state being undone.
                ClassAdjustmentParameters tmp = clsAdjustmentParameters.clone();
                popList(m_undoStackList, ref clsAdjustmentParameters);
                // tmp takes the restored entry's flag words, so the snapshot sent to redo carries
                // the same accumulated flags as the restored state.
                tmp.ulFieldPresents0 = clsAdjustmentParameters.ulFieldPresents0;
                tmp.ulFieldPresents1 = clsAdjustmentParameters.ulFieldPresents1;
                tmp.ulFieldPresents2 = clsAdjustmentParameters.ulFieldPresents2;
                tmp.ulFieldPresents3 = clsAdjustmentParameters.ulFieldPresents3;
                tmp.ulFieldPresents4 = clsAdjustmentParameters.ulFieldPresents4;
                tmp.ulFieldPresents5 = clsAdjustmentParameters.ulFieldPresents5;

                // UNDO時はトリミング系の情報を更新しない
                UpdateTrimingRotateInfo(tmp, ref clsAdjustmentParameters);

                // pushList ORs in the flags of the undo list's new top, then inserts tmp at index
                // 0 of the redo list.
                pushList(m_redoStackList, tmp);
            }

        }



        /// <summary>
        /// Zero means Undo does nothing.
        /// </summary>
        public int getUndoStackListCount()
        {
            return m_undoStackList.Count;
        }

        /// <summary>
        /// Zero means Redo does nothing.
        /// </summary>
        public int getRedoStackListCount()
        {
            return m_redoStackList.Count;
        }

        /// <summary>
        /// Mirrors Undo with the lists swapped, except that the geometry fields of the popped entry
        /// are applied as stored instead of being kept from the current settings.
        /// </summary>
        public void Redo(ref ClassAdjustmentParameters clsAdjustmentParameters)
        {
            if (m_redoStackList.Count >= 1 && m_redoStackList.Count <= UNDOREDO_MAX)
            {

                // Snapshot of the state being redone from, taken before the pop overwrites the
                // caller's settings.
                ClassAdjustmentParameters tmp = clsAdjustmentParameters.clone();
                popList(m_redoStackList, ref clsAdjustmentParameters);
                tmp.ulFieldPresents0 = clsAdjustmentParameters.ulFieldPresents0;
                tmp.ulFieldPresents1 = clsAdjustmentParameters.ulFieldPresents1;
                tmp.ulFieldPresents2 = clsAdjustmentParameters.ulFieldPresents2;
                tmp.ulFieldPresents3 = clsAdjustmentParameters.ulFieldPresents3;
                tmp.ulFieldPresents4 = clsAdjustmentParameters.ulFieldPresents4;
                tmp.ulFieldPresents5 = clsAdjustmentParameters.ulFieldPresents5;
                // The replaced settings return to the undo list, where pushList merges them with
                // the flags of the undo top.
                pushList(m_undoStackList, tmp);
            }

        }
        /// <summary>
        /// Inserts at index 0 of stackList after dropping its last entry when full; the flag words
        /// merged in always come from the undo list's top, whichever list is the target.
        /// </summary>
        public void pushList(List<ClassAdjustmentParameters> stackList, ClassAdjustmentParameters clsAdjustmentParameters)
        {
            if (stackList.Count == stackList.Capacity)
            {
                stackList.RemoveAt(stackList.Count - 1);
            }

            // Example: in Redo the target is the undo list itself, so the new entry's flags are
            // ORed with those of the entry it will sit above.
            if (m_undoStackList.Count != 0)
            {
                clsAdjustmentParameters.ulFieldPresents0 |= m_undoStackList[0].ulFieldPresents0;
                clsAdjustmentParameters.ulFieldPresents1 |= m_undoStackList[0].ulFieldPresents1;
                clsAdjustmentParameters.ulFieldPresents2 |= m_undoStackList[0].ulFieldPresents2;
                clsAdjustmentParameters.ulFieldPresents3 |= m_undoStackList[0].ulFieldPresents3;
                clsAdjustmentParameters.ulFieldPresents4 |= m_undoStackList[0].ulFieldPresents4;
                clsAdjustmentParameters.ulFieldPresents5 |= m_undoStackList[0].ulFieldPresents5;
            }
            stackList.Insert(0, clsAdjustmentParameters);
        }

        /// <summary>
        /// Precondition: stackList is not empty, since index 0 is read; Undo and Redo check the
        /// count first. The top entry is written into the caller's variable through its copy method
        /// and then removed.
        /// </summary>
        public void popList(List<ClassAdjustmentParameters> stackList, ref ClassAdjustmentParameters parameter)
        {
            stackList[0].copy(ref parameter);
            stackList.RemoveAt(0);

        }

        /// <summary>
        /// Empties both lists; Undo and Redo then do nothing until AddHistoy records a point.
        /// </summary>
        public void ClearHistoy()
        {
            m_undoStackList.Clear();
            m_redoStackList.Clear();
        }

        /// <summary>
        ///  入力パラメータに変更がなかったかチェックする
        /// </summary>
        public bool checkOldAdjustmentParameters(ClassAdjustmentParameters oldParam, ClassAdjustmentParameters newParam)
        {
            // Returns true when nothing changed and false at the first difference found. Both
            // arguments are dereferenced at once, so a null argument throws
            // NullReferenceException.
            if (oldParam.usGCRemovalColor != newParam.usGCRemovalColor){
                return false;
            }
            if (oldParam.bColorHPCorrectionSwitch != newParam.bColorHPCorrectionSwitch){
                return false;
            }
            if (oldParam.bFilmGrainSwitch != newParam.bFilmGrainSwitch){
                return false;
            }
            if (oldParam.bFlash != newParam.bFlash){
                return false;
            }
            if (oldParam.bMonochromeHPCorrectionSwitch != newParam.bMonochromeHPCorrectionSwitch){
                return false;
            }
            if (oldParam.bVignettingEffectSwitch != newParam.bVignettingEffectSwitch){
                return false;
            }
            if (oldParam.eColorAberrationSwitch != newParam.eColorAberrationSwitch){
                return false;
            }
            if (oldParam.eColorMode != newParam.eColorMode){
                return false;
            }
            if (oldParam.eDefringeSwitch != newParam.eDefringeSwitch){
                return false;
            }
            if (oldParam.eProcessMode != newParam.eProcessMode){
                return false;
            }
            if (oldParam.eProcessVersion != newParam.eProcessVersion){
                return false;
            }
            if (oldParam.eSensorModel != newParam.eSensorModel){
                return false;
            }
            if (oldParam.eWhiteBalancePreset != newParam.eWhiteBalancePreset){
                return false;
            }
            // The loupe lock rectangle counts as changed when any of its four edges differs.
            if ((oldParam.rcLoupeLockImagePixel.top != newParam.rcLoupeLockImagePixel.top) ||
                (oldParam.rcLoupeLockImagePixel.left != newParam.rcLoupeLockImagePixel.left) ||
                (oldParam.rcLoupeLockImagePixel.bottom != newParam.rcLoupeLockImagePixel.bottom) ||
                (oldParam.rcLoupeLockImagePixel.right != newParam.rcLoupeLockImagePixel.right)){
                return false;
            }
            // Each rational value is compared by numerator and denominator separately, so 1/2 and
            // 2/4 count as different though their values are equal.
            if ((oldParam.srBandingNoiseColor.slDen != newParam.srBandingNoiseColor.slDen) ||
                (oldParam.srBandingNoiseColor.slNum != newParam.srBandingNoiseColor.slNum)){
                return false;
            }
            if ((oldParam.srBandingNoiseMonochrome.slDen != newParam.srBandingNoiseMonochrome.slDen) ||
                (oldParam.srBandingNoiseMonochrome.slNum != newParam.srBandingNoiseMonochrome.slNum)){
                return false;
            }
            if ((oldParam.srResidualColor.slDen != newParam.srResidualColor.slDen) ||
                (oldParam.srResidualColor.slNum != newParam.srResidualColor.slNum)){
                return false;
            }
            if ((oldParam.srResidualMonochrome.slDen != newParam.srResidualMonochrome.slDen) ||
                (oldParam.srResidualMonochrome.slNum != newParam.srResidualMonochrome.slNum)){
                return false;
            }
            if ((oldParam.srChromaNoiseColor.slDen != newParam.srChromaNoiseColor.slDen) ||
                (oldParam.srChromaNoiseColor.slNum != newParam.srChromaNoiseColor.slNum)){
                return false;
            }
            if ((oldParam.srColorAberrationBlue.slDen != newParam.srColorAberrationBlue.slDen) ||
                (oldParam.srColorAberrationBlue.slNum != newParam.srColorAberrationBlue.slNum)){
                return false;
            }
            if ((oldParam.srColorAberrationProfile.slDen != newParam.srColorAberrationProfile.slDen) ||
                (oldParam.srColorAberrationProfile.slNum != newParam.srColorAberrationProfile.slNum)){
                return false;
            }
            if ((oldParam.srColorAberrationRed.slDen != newParam.srColorAberrationRed.slDen) ||
                (oldParam.srColorAberrationRed.slNum != newParam.srColorAberrationRed.slNum)){
                return false;
            }
            if ((oldParam.srContrastColor.slDen != newParam.srContrastColor.slDen) ||
                (oldParam.srContrastColor.slNum != newParam.srContrastColor.slNum)){
                return false;
            }
            if ((oldParam.srContrastMonochrome.slDen != newParam.srContrastMonochrome.slDen) ||
                (oldParam.srContrastMonochrome.slNum != newParam.srContrastMonochrome.slNum)){
                return false;
            }
            if ((oldParam.srDefringeGreenFuzziness.slDen != newParam.srDefringeGreenFuzziness.slDen) ||
                (oldParam.srDefringeGreenFuzziness.slNum != newParam.srDefringeGreenFuzziness.slNum)){
                return false;
            }
            if ((oldParam.srDefringeGreenRange.slDen != newParam.srDefringeGreenRange.slDen) ||
                (oldParam.srDefringeGreenRange.slNum != newParam.srDefringeGreenRange.slNum)){
                return false;
            }
            if ((oldParam.srDefringeMagentaFuzziness.slDen != newParam.srDefringeMagentaFuzziness.slDen) ||
                (oldParam.srDefringeMagentaFuzziness.slNum != newParam.srDefringeMagentaFuzziness.slNum)){
                return false;
            }
            if ((oldParam.srDefringeMagentaRange.slDen != newParam.srDefringeMagentaRange.slDen) ||
                (oldParam.srDefringeMagentaRange.slNum != newParam.srDefringeMagentaRange.slNum)){
                return false;
            }
            if ((oldParam.srExposureCamera.slDen != newParam.srExposureCamera.slDen) ||
                (oldParam.srExposureCamera.slNum != newParam.srExposureCamera.slNum)){
                return false;
            }
            if ((oldParam.srExposureColor.slDen != newParam.srExposureColor.slDen) ||
                (oldParam.srExposureColor.slNum != newParam.srExposureColor.slNum)){
                return false;
            }
            if ((oldParam.srExposureMonochrome.slDen != newParam.srExposureMonochrome.slDen) ||
                (oldParam.srExposureMonochrome.slNum != newParam.srExposureMonochrome.slNum)){
                return false;
            }
            if ((oldParam.srFilmGrainRoughness.slDen != newParam.srFilmGrainRoughness.slDen) ||
                (oldParam.srFilmGrainRoughness.slNum != newParam.srFilmGrainRoughness.slNum)){
                return false;
            }
            if ((oldParam.srFilmGrainSize.slDen != newParam.srFilmGrainSize.slDen) ||
                (oldParam.srFilmGrainSize.slNum != newParam.srFilmGrainSize.slNum)){
                return false;
            }
            if ((oldParam.srHighlightColor.slDen != newParam.srHighlightColor.slDen) ||
                (oldParam.srHighlightColor.slNum != newParam.srHighlightColor.slNum)){
                return false;
            }
            if ((oldParam.srHighlightCorrection.slDen != newParam.srHighlightCorrection.slDen) ||
                (oldParam.srHighlightCorrection.slNum != newParam.srHighlightCorrection.slNum)){
                return false;
            }
            if ((oldParam.srHighlightMonochrome.slDen != newParam.srHighlightMonochrome.slDen) ||
                (oldParam.srHighlightMonochrome.slNum != newParam.srHighlightMonochrome.slNum)){
                return false;
            }
            if ((oldParam.srLumaNoiseColor.slDen != newParam.srLumaNoiseColor.slDen) ||
                (oldParam.srLumaNoiseColor.slNum != newParam.srLumaNoiseColor.slNum)){
                return false;
            }
            if ((oldParam.srLumaNoiseMonochrome.slDen != newParam.srLumaNoiseMonochrome.slDen) ||
                (oldParam.srLumaNoiseMonochrome.slNum != newParam.srLumaNoiseMonochrome.slNum)){
                return false;
            }
            
            if ((oldParam.srSaturationColor.slDen != newParam.srSaturationColor.slDen) ||
                (oldParam.srSaturationColor.slNum != newParam.srSaturationColor.slNum)){
                return false;
            }
            if ((oldParam.srShadowColor.slDen != newParam.srShadowColor.slDen) ||
                (oldParam.srShadowColor.slNum != newParam.srShadowColor.slNum)){
                return false;
            }
            if ((oldParam.srShadowMonochrome.slDen != newParam.srShadowMonochrome.slDen) ||
                (oldParam.srShadowMonochrome.slNum != newParam.srShadowMonochrome.slNum)){
                return false;
            }
            if ((oldParam.srSharpnessColor.slDen != newParam.srSharpnessColor.slDen) ||
                (oldParam.srSharpnessColor.slNum != newParam.srSharpnessColor.slNum)){
                return false;
            }
            if ((oldParam.srSharpnessMonochrome.slDen != newParam.srSharpnessMonochrome.slDen) ||
                (oldParam.srSharpnessMonochrome.slNum != newParam.srSharpnessMonochrome.slNum)){
                return false;
            }
            if ((oldParam.srVignettingEffectAmount.slDen != newParam.srVignettingEffectAmount.slDen) ||
                (oldParam.srVignettingEffectAmount.slNum != newParam.srVignettingEffectAmount.slNum)){
                return false;
            }
            if ((oldParam.srVignettingEffectMidpoint.slDen != newParam.srVignettingEffectMidpoint.slDen) ||
                (oldParam.srVignettingEffectMidpoint.slNum != newParam.srVignettingEffectMidpoint.slNum)){
                return false;
            }
            if ((oldParam.srX3FillLightColor.slDen != newParam.srX3FillLightColor.slDen) ||
                (oldParam.srX3FillLightColor.slNum != newParam.srX3FillLightColor.slNum)){
                return false;
            }
            if ((oldParam.srX3FillLightMonochrome.slDen != newParam.srX3FillLightMonochrome.slDen) ||
                (oldParam.srX3FillLightMonochrome.slNum != newParam.srX3FillLightMonochrome.slNum)){
                return false;
            }
            if ((oldParam.srWhiteBalanceTemperature.slDen != newParam.srWhiteBalanceTemperature.slDen) ||
                (oldParam.srWhiteBalanceTemperature.slNum != newParam.srWhiteBalanceTemperature.slNum)){
                return false;
            }
            if (oldParam.ssDefringeGreenHue != newParam.ssDefringeGreenHue){
                return false;
            }
            if (oldParam.ssDefringeMagentaHue != newParam.ssDefringeMagentaHue){
                return false;
            }
            if (oldParam.uiDevelopingDesignation != newParam.uiDevelopingDesignation){
                return false;
            }
            if (oldParam.usColorAdjustBlue != newParam.usColorAdjustBlue){
                return false;
            }
            if (oldParam.usColorAdjustGreen != newParam.usColorAdjustGreen){
                return false;
            }
            if (oldParam.usColorAdjustRed != newParam.usColorAdjustRed){
                return false;
            }
            if (oldParam.usColorMixingBlue != newParam.usColorMixingBlue){
                return false;
            }
            if (oldParam.usColorMixingGreen != newParam.usColorMixingGreen){
                return false;
            }
            if (oldParam.usColorMixingRed != newParam.usColorMixingRed){
                return false;
            }
            if (oldParam.usMonochromeToneBlue != newParam.usMonochromeToneBlue){
                return false;
            }
            if (oldParam.usMonochromeToneGreen != newParam.usMonochromeToneGreen){
                return false;
            }
            if (oldParam.usMonochromeToneRed != newParam.usMonochromeToneRed){
                return false;
            }
            if ((oldParam.srShadowCurve.slDen != newParam.srShadowCurve.slDen) ||
                (oldParam.srShadowCurve.slNum != newParam.srShadowCurve.slNum)){
                return false;
            }
            if ((oldParam.srDarkCurve.slDen != newParam.srDarkCurve.slDen) ||
                (oldParam.srDarkCurve.slNum != newParam.srDarkCurve.slNum)){
                return false;
            }
            if ((oldParam.srHighlightCurve.slDen != newParam.srHighlightCurve.slDen) ||
                (oldParam.srHighlightCurve.slNum != newParam.srHighlightCurve.slNum)){
                return false;
            }
            if ((oldParam.srLightCurve.slDen != newParam.srLightCurve.slDen) ||
                (oldParam.srLightCurve.slNum != newParam.srLightCurve.slNum)){
                return false;
            }
            // The five tone curve range slider positions are compared one by one.
            if (oldParam.usToneCurveEditorRangeSlider1st != newParam.usToneCurveEditorRangeSlider1st){
                return false;
            }
            if (oldParam.usToneCurveEditorRangeSlider2nd != newParam.usToneCurveEditorRangeSlider2nd){
                return false;
            }
            if (oldParam.usToneCurveEditorRangeSlider3rd != newParam.usToneCurveEditorRangeSlider3rd){
                return false;
            }
            if (oldParam.usToneCurveEditorRangeSlider4th != newParam.usToneCurveEditorRangeSlider4th){
                return false;
            }
            if (oldParam.usToneCurveEditorRangeSlider5th != newParam.usToneCurveEditorRangeSlider5th){
                return false;
            }
            
            // When every field checked above matches, the result comes from
            // ClassAdjustmentParametersUtil.Equals, which has the last word on equality.
            return ClassAdjustmentParametersUtil.Equals(oldParam, newParam);
        }



    }
}
