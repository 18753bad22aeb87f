/*
 * Keeps a two-slot order queue, m_stRpOrder[0] for the earlier order and m_stRpOrder[1] for the
 * newest, and uses it to answer each incoming image-processing request with RP_EXECUTE or
 * RP_NOT_EXECUTE and to arrange a retry while a lock or retry is pending. getRequestProcessExecute
 * and getRequestProcessExecuteDlgFirstRetry record the order through setNewOrder.
 * getRequestProcessExecuteMain then reads m_eProcessID from m_eRpEventTable using the newest and
 * older order, and one of two switch methods acts on it, mostly by raising m_bReRequestProcess and
 * firing CancelManager callbacks. endRequestProcess sets m_bEndProcess, moves slot 1 into slot 0
 * and dispatches the retry by order type; delRequestProcessExecuteInfo empties the queue. The rest
 * of the file wraps thumbnail reading and writing and the per-window undo, redo and history reset.
 */
using SkiaSharp;
using System;
using System.IO;
using Dortanex.PhotoPro.Common;
using static Dortanex.PhotoPro.Common.Const;
using Dortanex.PhotoPro.Manager.FileIOManager;
using Dortanex.PhotoPro.Manager.ImageProcessingManager;
using Dortanex.PhotoPro.Manager.ParameterManager;

namespace Dortanex.PhotoPro.Main.MainProcess
{
    public partial class MainProcess
    {
        /// <summary>
        /// One shared instance, built by the static initializer the first time the class is
        /// touched.
        /// </summary>
        private static MainProcess m_mainProcess = new MainProcess();
        /// <summary>Lock操作用のオブジェクト</summary>
        private static object m_preliminaryLock = new object();

        /// <summary>処理順更新 今の見込みでは2以上必要なし</summary>
        /// <parma name="order">依頼された処理のタイプ</parma>
        /// <parma name="sourceParam">処理条件情報</parma>
        private void setNewOrder(E_RPEventID order, FuncImagePram sourceParam)
        {
            // The parked dialog order is cleared on every call, so it stays set only when this
            // very call parks a print or save. m_eRpOrder and m_OrderParam are always read and
            // written through the array element, so each change lands in the stored slot.
            m_eRpFirstRetryDlgOrder = E_RPEventID.RP_EVE_NONE;
            // While the image-save dialog sits in slot 0 under the lock, slot 0 is frozen so that
            // the dialog order stays the older order for the cancel table.
            if (m_stRpOrder[0].m_eRpOrder == E_RPEventID.RP_EVE_OPENIMAGESAVEDIALOG && m_lockTaken)
            {
                if (order == E_RPEventID.RP_EVE_PRINT || order == E_RPEventID.RP_EVE_SAVE)
                {
                    // A print or save that arrives during the dialog is only remembered here and
                    // not queued. getRequestProcessExecute then sees this value and returns
                    // RP_NOT_EXECUTE.
                    m_eRpFirstRetryDlgOrder = order;
                }
                else
                {
                    // Any other order replaces the newest slot in place, so with the dialog in
                    // slot 0 only the latest follow-up is kept; earlier follow-ups are
                    // overwritten.
                    m_stRpOrder[1].m_eRpOrder = order;
                    if (null != sourceParam && null != m_stRpOrder[1].m_OrderParam)
                    {
                        m_stRpOrder[1].m_OrderParam.Copy(sourceParam);
                    }
                }
            }
            else
            {
                // Normal case: the queue shifts by one. The newest order becomes the older one and
                // the incoming order goes into slot 1.
                m_stRpOrder[0].m_eRpOrder = m_stRpOrder[1].m_eRpOrder;
                // Parameters are promoted only when the promoted order is not NONE and both
                // parameter objects exist. For example, if slot 1 held NONE, slot 0 becomes NONE
                // and keeps its old parameter contents.
                if (m_stRpOrder[0].m_eRpOrder != E_RPEventID.RP_EVE_NONE && null != m_stRpOrder[0].m_OrderParam && null != m_stRpOrder[1].m_OrderParam)
                {
                    m_stRpOrder[0].m_OrderParam.Copy(m_stRpOrder[1].m_OrderParam);
                }
                m_stRpOrder[1].m_eRpOrder = order;
                // A null sourceParam leaves slot 1 with the parameters of whatever order was there
                // before, now paired with the new order id.
                if (null != sourceParam && null != m_stRpOrder[1].m_OrderParam)
                {
                    m_stRpOrder[1].m_OrderParam.Copy(sourceParam);
                }
            }
        }

        /// <summary>
        /// 処理順とパラメーターセットの結果次第で、前回使用結果をキャンセルし、再処理するか
        /// 呼び出し直前の処理を判定して実施を行う
        /// </summary>
        /// <param name="order">処理試行しているイベント</param>
        /// <param name="sourceParam">処理試行しているイベントの内容</param>
        /// <returns>処理試行したイベントに対して \n0：実施　1：待ち、停止ケース</returns>
        public EReturnStatus getRequestProcessExecute(E_RPEventID order, FuncImagePram sourceParam)
        {
            // Snapshot of the newest slot taken before setNewOrder shifts the queue. In the dialog
            // branch below it serves as the older order, so the table compares the request against
            // what was newest before this call.
            MainProcess.stRpOrder old_stRpOrder = m_stRpOrder[1];

            DortanexPhotoProUtility.Log("Cancel Logic : New Order[" + order.ToString() + "]");
            DortanexPhotoProUtility.Log("Cancel Logic : Order Stac New[" + m_stRpOrder[1].m_eRpOrder.ToString() + "]");
            DortanexPhotoProUtility.Log("Cancel Logic : Order Stac Old[" + m_stRpOrder[0].m_eRpOrder.ToString() + "]");

            // Opening the save dialog clears m_bEndProcess. Until endRequestProcess sets it again,
            // chkCancelFirstRetry routes orders other than close and dialog to
            // caseFirstRetryCancelProcessEvent.
            if (order == E_RPEventID.RP_EVE_OPENIMAGESAVEDIALOG)
            {
                m_bEndProcess = false;
            }

            //LOckがない、リトライフラグがOFFならば、普通にオーダーを更新して終了
            if (m_lockTaken == false && m_bReRequestProcess == false)
            {
                //処理順更新
                setNewOrder(order, sourceParam);
                // Idle path: with no lock and no pending retry the order is only recorded and the
                // caller may run it at once; the cancel table is not consulted. Unlike the
                // branches below, the tone-curve update is called without the third argument.
                setNeedToneCurveHistogramUpdate(order, sourceParam);
                return EReturnStatus.RP_EXECUTE;
            }

            //現像指定が重要かどうか。重要ならbcheckがtrue（中身の判定は今は動的パラメータ全体に設定）
            bool bcheck = false;
            // Checked before setNewOrder, so "previous" inside checkDevelopingDesignation means
            // the order recorded before this request. A false result drops the request without
            // recording it.
            bcheck = checkDevelopingDesignation(sourceParam, order);
            if (bcheck)
            {
                //処理順更新
                setNewOrder(order, sourceParam);
                setNeedToneCurveHistogramUpdate(order, sourceParam, true);

                MainProcess.stRpOrder new_stRpOrder;

                //LOCK解除していい処理かどうかチェック。イメージ保存ダイアログ中か、レビューウィンドウクローズ中ならLOCK解除しちゃだめ
                if (m_stRpOrder[0].m_eRpOrder == E_RPEventID.RP_EVE_OPENIMAGESAVEDIALOG &&
                    m_stRpOrder[1].m_eRpOrder != E_RPEventID.RP_EVE_OPENIMAGESAVEDIALOG &&
                    m_stRpOrder[1].m_eRpOrder != E_RPEventID.RP_EVE_NEXT_REV_CLOSE)
                {

                    //LOCK解除しちゃいけない処理のときにまた、ロック解除しちゃいけない処理が発生した場合、前オーダー（ダイアログ）状態で未決だった場合、処理せず終了
                    if (m_eRpFirstRetryDlgOrder != E_RPEventID.RP_EVE_NONE)
                    {
                        // A print or save was just parked by setNewOrder while the dialog still
                        // holds slot 0, so nothing is evaluated and the caller must wait.
                        return EReturnStatus.RP_NOT_EXECUTE;
                    }
                    else
                    {
                        //ここまで来れば、LOCK解除してもいい処理なので、最終依頼と前回依頼を見て終了判定させる
                        new_stRpOrder = default(MainProcess.stRpOrder);
                        // The newest order is built from the request itself, with its own new
                        // parameter object. The RP_CANSEL merge in caseCancelProcessEvent
                        // therefore writes into this detached object and not into a queue slot.
                        new_stRpOrder.m_eRpOrder = order;
                        new_stRpOrder.m_OrderParam = new FuncImagePram();
                        if (sourceParam != null) new_stRpOrder.m_OrderParam.Copy(sourceParam);
                    }
                }
                else
                {
                    // In every other case both sides come from the queue as setNewOrder left it.
                    // Their m_OrderParam references point at the slots' own parameter objects, so
                    // changes made to them land in the queue.
                    old_stRpOrder = m_stRpOrder[0];
                    new_stRpOrder = m_stRpOrder[1];
                }
                DortanexPhotoProUtility.Log("getRequestProcessExecute()：old_stRpOrder.m_eRpOrder = [" + old_stRpOrder.m_eRpOrder
                    +"] new_stRpOrder.m_eRpOrder = [" + new_stRpOrder.m_eRpOrder+"]");

                // Because getRequestProcessExecuteMain returns RP_NOT_EXECUTE, a locked or
                // retrying request never gets RP_EXECUTE here; its effect is the flags and
                // callbacks set on the way.
                return getRequestProcessExecuteMain(old_stRpOrder, new_stRpOrder);
            }
            else
            {
                // The request is neither recorded nor evaluated.
                return EReturnStatus.RP_NOT_EXECUTE;
            }
        }
        /// <summary>
        /// オーダー内容処理　処理の結果、次処理試行した場合はLOCKが立っているので本当は不要のはず
        /// </summary>
        /// <param name="old_stRpOrder">前回の依頼情報が入った、stRpOrder構造体</param>
        /// <param name="new_stRpOrder">最新の依頼情報が入った、stRpOrder構造体</param>
        private EReturnStatus getRequestProcessExecuteMain(MainProcess.stRpOrder old_stRpOrder, MainProcess.stRpOrder new_stRpOrder)
        {
            // hr is never reassigned, so this method always returns RP_NOT_EXECUTE and reports its
            // effect through m_eProcessID, m_bReRequestProcess and the callbacks.
            EReturnStatus hr = EReturnStatus.RP_NOT_EXECUTE;

            byte old_order = (byte)old_stRpOrder.m_eRpOrder;
            byte new_order = (byte)new_stRpOrder.m_eRpOrder;

           // The order ids are narrowed to byte and used as indexes: the row is the newest order
           // and the column is the older one. The table entry chosen becomes the shared
           // m_eProcessID that both switch methods read.
           m_eProcessID = m_eRpEventTable[(int)new_order, (int)old_order];

            // chkCancelFirstRetry is false only when no end has been signalled and the newest
            // order is neither review close nor save dialog. Those cases take the variant that
            // stores into m_clRetryAdjustParam and fires no callbacks.
            if (chkCancelFirstRetry())
            {
                caseCancelProcessEvent(old_stRpOrder, new_stRpOrder);
            }
            else
            {
                caseFirstRetryCancelProcessEvent(old_stRpOrder, new_stRpOrder);
            }
            return hr;
        }

        /// <summary>
        /// 分岐による中身記述 RP_CANSEL以下処理実行直前で使われる
        /// </summary>
        /// <param name="old_stRpOrder">現在処理オーダー情報</param>
        /// <param name="new_stRpOrder">次オーダー情報</param>
        private void caseCancelProcessEvent(MainProcess.stRpOrder old_stRpOrder, MainProcess.stRpOrder new_stRpOrder)
        {
            // Acts on m_eProcessID. Every non-default case raises m_bReRequestProcess, so
            // endRequestProcess will promote the newest order and retry it.
            switch (m_eProcessID)
            {
                case E_RPEventProcessID.RP_CANSEL:
                    {
                        // The cancel callback is told there is no retry yet. The actual retry kind
                        // is sent later from endRequestProcess.
                        CancelManager.funcCancelCallBack?.Invoke(E_AppCtrlID.E_RETRY_NONE);
                        m_bReRequestProcess = true;

                        // The retry parameters start from a fresh object. When the older order is
                        // NONE its parameters are not read, so the merge starts from defaults.
                        ClassAdjustmentParameters clAdjustparamRetry = new ClassAdjustmentParameters();
                        if (old_stRpOrder.m_eRpOrder != E_RPEventID.RP_EVE_NONE)
                        {
                            old_stRpOrder.m_OrderParam.m_clsAdjustmentParameters.copy(ref clAdjustparamRetry);
                        }
                        // Synthesize folds the newest adjustments onto the older ones. The fields
                        // below are then copied straight from the newest order so that trimming,
                        // size, developing designation, zoom, display area and display ratio
                        // follow the latest request and not the merge.
                        clAdjustparamRetry.Synthesize(new_stRpOrder.m_OrderParam.m_clsAdjustmentParameters);
                        clAdjustparamRetry.usTrimmingBottom = new_stRpOrder.m_OrderParam.m_clsAdjustmentParameters.usTrimmingBottom;
                        clAdjustparamRetry.usTrimmingLeft = new_stRpOrder.m_OrderParam.m_clsAdjustmentParameters.usTrimmingLeft;
                        clAdjustparamRetry.usTrimmingTop = new_stRpOrder.m_OrderParam.m_clsAdjustmentParameters.usTrimmingTop;
                        clAdjustparamRetry.usTrimmingRight = new_stRpOrder.m_OrderParam.m_clsAdjustmentParameters.usTrimmingRight;
                        clAdjustparamRetry.usWidth = new_stRpOrder.m_OrderParam.m_clsAdjustmentParameters.usWidth;
                        clAdjustparamRetry.usHeight = new_stRpOrder.m_OrderParam.m_clsAdjustmentParameters.usHeight;
                        clAdjustparamRetry.uiDevelopingDesignation = new_stRpOrder.m_OrderParam.m_clsAdjustmentParameters.uiDevelopingDesignation;
                        clAdjustparamRetry.usZoomBottom = new_stRpOrder.m_OrderParam.m_clsAdjustmentParameters.usZoomBottom;
                        clAdjustparamRetry.usZoomLeft = new_stRpOrder.m_OrderParam.m_clsAdjustmentParameters.usZoomLeft;
                        clAdjustparamRetry.usZoomRight = new_stRpOrder.m_OrderParam.m_clsAdjustmentParameters.usZoomRight;
                        clAdjustparamRetry.usZoomTop = new_stRpOrder.m_OrderParam.m_clsAdjustmentParameters.usZoomTop;
                        clAdjustparamRetry.usZoomDisplayBottom = new_stRpOrder.m_OrderParam.m_clsAdjustmentParameters.usZoomDisplayBottom;
                        clAdjustparamRetry.usZoomDisplayLeft = new_stRpOrder.m_OrderParam.m_clsAdjustmentParameters.usZoomDisplayLeft;
                        clAdjustparamRetry.usZoomDisplayRight = new_stRpOrder.m_OrderParam.m_clsAdjustmentParameters.usZoomDisplayRight;
                        clAdjustparamRetry.usZoomDisplayTop = new_stRpOrder.m_OrderParam.m_clsAdjustmentParameters.usZoomDisplayTop;
                        clAdjustparamRetry.srDisplayRatio = new_stRpOrder.m_OrderParam.m_clsAdjustmentParameters.srDisplayRatio;

                        // The merged object replaces the newest order's adjustments through the
                        // clsAdjustmentParameters property. Depending on the branch in
                        // getRequestProcessExecute, that is either queue slot 1 or the detached
                        // copy.
                        new_stRpOrder.m_OrderParam.clsAdjustmentParameters = clAdjustparamRetry;
                    }
                    break;

                case E_RPEventProcessID.RP_POS_REV_CLOSE_RETRY:
                    {
                        DortanexPhotoProUtility.Log("+++MainProcess : Review Window Close wait set");
                        // Same notification as RP_CANSEL, but the parameters are left as they are;
                        // endRequestProcess later sends E_RETRY_CLOSE when slot 1 holds the
                        // review-close order.
                        CancelManager.funcCancelCallBack?.Invoke(E_AppCtrlID.E_RETRY_NONE);
                        m_bReRequestProcess = true;
                    }
                    break;

                case E_RPEventProcessID.RP_POS_REV_CLOSE:
                    // Only the retry is requested; no callback fires here.
                    m_bReRequestProcess = true;
                    break;

                case E_RPEventProcessID.RP_POS_REV_RELOAD_RETRY:
                    {
                        CancelManager.funcCancelCallBack?.Invoke(E_AppCtrlID.E_RETRY_NONE);
                        m_bReRequestProcess = true;  
                        // bNewEditImage is raised only when the reload is for the save dialog.
                        // endRequestProcess clears it again.
                        if(new_stRpOrder.m_eRpOrder == E_RPEventID.RP_EVE_OPENIMAGESAVEDIALOG) bNewEditImage = true;  
                    }
                    break;

                case E_RPEventProcessID.RP_POS_REV_RELOAD:
                    // Reload and print only mark a retry; the print retry is dispatched by order
                    // type in endRequestProcess.
                    m_bReRequestProcess = true; 
                    break;

                case E_RPEventProcessID.RP_POS_REV_PRINT:
                    m_bReRequestProcess = true;
                    break;

                default:
                    break;
            }
        }

        /// <summary>
        /// 分岐による中身記述　処理終了時のリトライ時に使われる
        /// </summary>
        private void caseFirstRetryCancelProcessEvent(MainProcess.stRpOrder old_stRpOrder, MainProcess.stRpOrder new_stRpOrder)
        {
            // Counterpart of caseCancelProcessEvent for the path chosen when chkCancelFirstRetry
            // is false. It fires no cancel callbacks and keeps merged parameters in the field
            // m_clRetryAdjustParam instead of writing them back into the order.
            switch (m_eProcessID)
            {
                case E_RPEventProcessID.RP_CANSEL:
                    m_bReRequestProcess = true;
                    if (old_stRpOrder.m_eRpOrder != E_RPEventID.RP_EVE_NONE)
                    {
                        // When the older order is NONE nothing is copied, so m_clRetryAdjustParam
                        // keeps whatever it held from an earlier retry and the newest adjustments
                        // are synthesized onto that.
                        old_stRpOrder.m_OrderParam.m_clsAdjustmentParameters.copy(ref m_clRetryAdjustParam);
                    }
                    m_clRetryAdjustParam.Synthesize(new_stRpOrder.m_OrderParam.m_clsAdjustmentParameters);
                    break;

                case E_RPEventProcessID.RP_POS_REV_CLOSE_RETRY:
                    {
                        DortanexPhotoProUtility.Log("+++MainProcess : Review Window Close wait set");
                        m_bReRequestProcess = true;
                    }
                    break;

                case E_RPEventProcessID.RP_POS_REV_CLOSE:
                   m_bReRequestProcess = true;
                   break;

                case E_RPEventProcessID.RP_POS_REV_RELOAD_RETRY:
                    {
                        // The reload retry takes the newest adjustments as they are, with no
                        // merge.
                        new_stRpOrder.m_OrderParam.m_clsAdjustmentParameters.copy(ref m_clRetryAdjustParam);
                        m_bReRequestProcess = true;
                    }
                    break;

                case E_RPEventProcessID.RP_POS_REV_RELOAD:
                // Both cases only mark a retry.
                case E_RPEventProcessID.RP_POS_REV_PRINT:
                    m_bReRequestProcess = true;
                    break;

                default:
                    break;
            }
        }


        /// <summary>処理終了時の判定・リトライ処理
        ///＜キャンセルリトライ処理先＞
        ///・大画面の編集をスモール側の原寸(みなし)側に投げた　⇒　原寸(みなし)側を元に戻す
        ///・大画面の編集をプレビュー系に送った　⇒　プレビューを実画像の大きさに戻す
        ///＜次の画像読み込み＞
        ///・固有の要求画像へ
        ///＜編集依頼表示更新＞
        ///・アンドゥ・ヒストグラムの結果を反映
        ///＜印刷依頼終了＞
        ///・印刷が終わっていることを通知
        /// </summary>
        private void endRequestProcess()
        {
            // Clears the save-dialog reload marker before anything else, so it never survives past
            // one end of processing.
            bNewEditImage = false;

            // Marks the end of processing. From now on chkCancelFirstRetry returns true and cancel
            // decisions go through caseCancelProcessEvent.
            m_bEndProcess = true;

            //処理要求が呼ばれておらず、リトライが発生していない場合
            if (m_bReRequestProcess == false)
            {
                #region デバックログ
                DortanexPhotoProUtility.Log("+Loupe+CancelRetryUnnecessary");
                #endregion

                //画像が表示されていて、かつジャンル対象の場合は、ボタンを有効
                if(FuncBtnOkEnabledTrue != null)
                {
                    // The surrounding check tests the same delegate that SaveBtnOkEnabledTrue
                    // invokes, so the save dialog's OK button is re-enabled only while a handler
                    // is attached.
                    SaveBtnOkEnabledTrue();
                }
                return;
            }
            //リトライを行う場合

            #region デバックログ
            DortanexPhotoProUtility.Log("+Loupe+CancelRetry");
            #endregion

            // The newest order becomes the current one. Slot 1 is not cleared, so after this both
            // slots name the same order until the next setNewOrder.
            m_stRpOrder[0].m_eRpOrder = m_stRpOrder[1].m_eRpOrder;
            // Slot 0 must already own a parameter object for this Copy, as
            // delRequestProcessExecuteInfo guarantees.
            m_stRpOrder[0].m_OrderParam.Copy(m_stRpOrder[1].m_OrderParam);

            #region デバックログ
            DortanexPhotoProUtility.Log("+Loupe+CancelRetryOrder["+ m_stRpOrder[1].m_eRpOrder.ToString()+ "]");
            #endregion

            // Every branch clears m_bReRequestProcess, so one end of processing dispatches at most
            // one retry. E_RETRY_CLOSE, DISPLAY, PRINT and SAVE go to the cancel callback, and
            // load and adjustment orders rerun the edit.
            switch (m_stRpOrder[0].m_eRpOrder)
            {
                case E_RPEventID.RP_EVE_LOAD:
                case E_RPEventID.RP_EVE_LOODC:
                case E_RPEventID.RP_EVE_LOODZOOM:
                case E_RPEventID.RP_EVE_LOODLENS:
                case E_RPEventID.RP_EVE_LOODPREVIEW:
                case E_RPEventID.RP_EVE_ADJUSTMENTSTART:
                case E_RPEventID.RP_EVE_ADJUSTMENTCHANGE:
                case E_RPEventID.RP_EVE_OPENREPORTIMAGE:
                    {
                        // Load and adjustment orders rerun the edit from slot 0's promoted
                        // parameters. The retry flag is cleared only after getEditImageMainRetry,
                        // so checkFuncImage still reports true while it runs.
                        CancelManager.funcCancelCallBack?.Invoke(E_AppCtrlID.E_RETRY_COMMON);

                        //リトライはポジ（主画像）側と決め打ち
                        getEditImageMainRetry(m_stRpOrder[0].m_OrderParam.clsAdjustmentParameters, m_stRpOrder[0].m_OrderParam);
                        m_bReRequestProcess = false;
                        return;
                    }
                case E_RPEventID.RP_EVE_NEXT_REV_CLOSE:
                    {
                        // The flag is cleared before the callback, so a request made from within
                        // the callback sees no retry pending.
                        m_bReRequestProcess = false;
                        DortanexPhotoProUtility.Log("+++MainProcess : Review Window Close Run");
                        CancelManager.funcCancelCallBack?.Invoke(E_AppCtrlID.E_RETRY_CLOSE);
                    }
                    break;
                case E_RPEventID.RP_EVE_OPENIMAGESAVEDIALOG:
                    {
                        m_bReRequestProcess = false;
                        DortanexPhotoProUtility.Log("+++MainProcess : Review Window Reload Run");
                        CancelManager.funcCancelCallBack?.Invoke(E_AppCtrlID.E_RETRY_DISPLAY);
                    }
                    break;
                case E_RPEventID.RP_EVE_PRINT:
                    {
                        m_bReRequestProcess = false;
                        DortanexPhotoProUtility.Log("+++MainProcess : Review Window Print Run");
                        CancelManager.funcCancelCallBack?.Invoke(E_AppCtrlID.E_RETRY_PRINT);
                    }
                    break;
                case E_RPEventID.RP_EVE_SAVE:
                    {
                        m_bReRequestProcess = false;
                        DortanexPhotoProUtility.Log("+++MainProcess : Review Window Save Run");
                        CancelManager.funcCancelCallBack?.Invoke(E_AppCtrlID.E_RETRY_SAVE);
                    }
                    break;
                default:
                    //ここにしか来ないのは、前処理がオープンレビューとか、クローズイメージのはず
                    m_bReRequestProcess = false;
                    break;
            }
        }

        /// <summary>テーブルにオーダーとパラメーターを更新</summary>
        public void delRequestProcessExecuteInfo()
        {
            // Resets the queue to an empty state: both slots become NONE with fresh parameter
            // objects, and the parked dialog order and the retry flag are cleared. m_bEndProcess,
            // m_clRetryAdjustParam and the lock are left as they are.
            m_stRpOrder[0].m_eRpOrder = E_RPEventID.RP_EVE_NONE;
            m_stRpOrder[1].m_eRpOrder = E_RPEventID.RP_EVE_NONE;
            m_stRpOrder[0].m_OrderParam = null;
            m_stRpOrder[1].m_OrderParam = null;
            // New objects are needed because setNewOrder, endRequestProcess and
            // setOrDerParamFirstRetry write into m_OrderParam of the slots.
            m_stRpOrder[0].m_OrderParam = new FuncImagePram() ;
            m_stRpOrder[1].m_OrderParam = new FuncImagePram() ;
            m_eRpFirstRetryDlgOrder = E_RPEventID.RP_EVE_NONE;
            m_bReRequestProcess = false;
        }


        /// <summary>印刷</summary>
        public void PrintImage_Load()
        {
            // Does nothing when no print handler is attached.
            FuncPrintImage_Load?.Invoke(this, null);
        }

        /// <summary>保存画面を閉じ処理を継続させる</summary>
        public void SaveBtnOkEnabledTrue()
        {
            // Does nothing when no handler is attached; isImageSaveDialogDisplayed uses the same
            // delegate as its test.
            FuncBtnOkEnabledTrue?.Invoke(this, null);
        }

        /// <summary>調整パラメータ更新</summary>
        /// <param name="order">処理タイプ</param>
        /// <param name="clAdjustparam">台数パラメータ</param>
        public void setAdjustparamFirstRetry(E_RPEventID order, ClassAdjustmentParameters clAdjustparam)
        {
            // Finds the parameters of whichever slot holds the save dialog, checking slot 0 first.
            // It replaces their adjustments with clone() of the given ones and then resubmits
            // through getRequestProcessExecute.
            FuncImagePram sourceParam = null;

            if (m_stRpOrder[0].m_eRpOrder == E_RPEventID.RP_EVE_OPENIMAGESAVEDIALOG)
            {
                sourceParam = m_stRpOrder[0].m_OrderParam;
            }
            else if (m_stRpOrder[1].m_eRpOrder == E_RPEventID.RP_EVE_OPENIMAGESAVEDIALOG)
            {
                sourceParam = m_stRpOrder[1].m_OrderParam;
            }

            // With no dialog in either slot, sourceParam stays null: clAdjustparam is not read,
            // setNewOrder copies no parameters and checkDevelopingDesignation returns true.
            if (sourceParam != null)
            {
                sourceParam.clsAdjustmentParameters = clAdjustparam.clone();
            }

            // The returned status is discarded, so callers learn the outcome only through the
            // flags and callbacks.
            getRequestProcessExecute(order, sourceParam);
        }

        /// <summary>画像処理のオーダー起動</summary>
        /// <param name="clsAdjustmentParameters">調整パラメーター</param>
        /// <param name="fileInfo">画像情報</param>
        /// <param name="progressBarCallBack">プログレスバーコールバック用関数ポインタ</param>
        /// <param name="objData">形状変形データの設定</param>
        /// <param name="imageEditEndCallBack">画像編集完了時にコールされるコールバック用関数ポインタ</param>
        /// <param name="cpInputImage">イメージポインタ</param>
        /// <param name="cpLensInfo">レンズ補正情報構造体ポインタ</param>
        /// <param name="rcInputImagePixel">入力画像矩形（画素）</param>
        /// <param name="filterMode">フィルタ処理モード</param>
        /// <param name="clsAutoAdjustmentParameters">フィルタ自動調整・自動調整パラメーター</param>
        /// <param name="oRevForm">レビュー画面</param>
        public void setOrDerParamFirstRetry(ClassAdjustmentParameters clsAdjustmentParameters, ImageFileInfo fileInfo,
            funcPtrPercentage progressBarCallBack, IntPtr objData, funcImageEditEndPtr imageEditEndCallBack, IntPtr cpInputImage,
            IntPtr cpLensInfo, stRECT rcInputImagePixel, EmFilterMode filterMode, ClassAdjustmentParameters clsAutoAdjustmentParameters, object oRevForm)
        {
            // Fills slot 1 in place as a LOAD order and raises the retry flag without touching
            // slot 0. endRequestProcess will then promote it and rerun the edit through
            // getEditImageMainRetry. Slot 1 must already own a parameter object.
            m_bReRequestProcess = true;

            m_stRpOrder[1].m_OrderParam.fileInfo = fileInfo;
            m_stRpOrder[1].m_OrderParam.progressBarCallBack = progressBarCallBack;
            m_stRpOrder[1].m_OrderParam.objData = objData;
            m_stRpOrder[1].m_OrderParam.imageEditEndCallBack = imageEditEndCallBack;
            // The caller's adjustment object is stored directly, not through clone(), so later
            // changes the caller makes to it show up in the queued retry.
            m_stRpOrder[1].m_OrderParam.clsAdjustmentParameters = clsAdjustmentParameters;

            m_stRpOrder[1].m_OrderParam.cpInputImage = cpInputImage;
            m_stRpOrder[1].m_OrderParam.cpLensInfo = cpLensInfo;
            m_stRpOrder[1].m_OrderParam.rcInputImagePixel = rcInputImagePixel;
            m_stRpOrder[1].m_OrderParam.clsAutoAdjustmentParameters = clsAutoAdjustmentParameters;
            m_stRpOrder[1].m_OrderParam.filterMode = filterMode;
            m_stRpOrder[1].m_OrderParam.RevForm = oRevForm;
            m_stRpOrder[1].m_eRpOrder = E_RPEventID.RP_EVE_LOAD;
        }

        /// <summary>キャンセルリトライ判定</summary>
        /// <returns>ChkOK or ChkNG</returns>
        private bool chkCancelFirstRetry()
        {
            // Result is false only while m_bEndProcess is false and the newest order is neither
            // review close nor the save dialog; every other combination gives true.
            bool hr = true;
            if (m_bEndProcess == false 
                && m_stRpOrder[1].m_eRpOrder != E_RPEventID.RP_EVE_NEXT_REV_CLOSE 
                && m_stRpOrder[1].m_eRpOrder != E_RPEventID.RP_EVE_OPENIMAGESAVEDIALOG)
            {
                hr = false;
            }
            return hr;
        }

        /// <summary>処理順の更新とパラメーター登録、結果の判定、リトライフラグ取得</summary>
        /// <param name="order">処理タイプ</param>
        /// <param name="sourceParam">処理条件情報</param>
        /// <returns>処理結果</returns>
        public EReturnStatus getRequestProcessExecuteDlgFirstRetry(E_RPEventID order, FuncImagePram sourceParam)
        {
            //処理順更新
            setNewOrder(order, sourceParam);
            // Unlike getRequestProcessExecute, this always records the order and consults the
            // cancel table, with no lock, retry or designation check first.
            setNeedToneCurveHistogramUpdate(order, sourceParam, true);

            // Both sides are read after setNewOrder, so the table sees the queue as just updated.
            MainProcess.stRpOrder old_stRpOrder = m_stRpOrder[0];
            MainProcess.stRpOrder new_stRpOrder = m_stRpOrder[1];

            //ここも処理完了後と同様に、前の処理と今回品籍をもとにキャンセル処理実施
            return getRequestProcessExecuteMain(old_stRpOrder, new_stRpOrder);
        }

        /// <summary>現像指定重要かの判定</summary>
        /// <param name="newOrder">台数周辺パラメーター</param>
        /// <param name="eNewOrderEventId">処理タイプ</param>
        /// <returns>重要判定、パラメータは情報が引数にある　-> bool</returns>
        private bool checkDevelopingDesignation(FuncImagePram newOrder, E_RPEventID eNewOrderEventId)
        {
            // A null request, or a queue with no parameter objects at all, always counts as
            // significant.
            if(newOrder == null 
                || (null == m_stRpOrder[1].m_OrderParam && null == m_stRpOrder[0].m_OrderParam ))
                return true;

            E_RPEventID eOldRqEventId = E_RPEventID.RP_EVE_NONE;
            // The previous order comes from slot 1 when it owns parameters, otherwise from slot 0.
            if (m_stRpOrder[1].m_OrderParam!=null)
            {
                eOldRqEventId = m_stRpOrder[1].m_eRpOrder;
            }
            else
            {
                eOldRqEventId = m_stRpOrder[0].m_eRpOrder;
            }

            // Only a fresh adjustment start is rejected. For example, previous LOAD and new
            // ADJUSTMENTSTART gives false, previous ADJUSTMENTSTART and new ADJUSTMENTSTART gives
            // true, and any other new order gives true.
            if(eNewOrderEventId == E_RPEventID.RP_EVE_ADJUSTMENTSTART && eOldRqEventId != E_RPEventID.RP_EVE_ADJUSTMENTSTART)
            {
                return false;
            }
            return true;
        }

        /// <summary>画素数制限判定</summary>
        /// <returns>判定</returns>
        /// <remarks>ダイアログの有る場合</remarks>
        public bool checkFuncImage()
        {
            // True while the lock is held or a retry is pending, that is, whenever
            // getRequestProcessExecute would not take its idle path.
            bool hr = false;
            if (lockTaken == true || m_bReRequestProcess)
            {
                hr = true;
            }
            return hr;
        }
        
        public bool isImageSaveDialogDisplayed()
        {
            // The save dialog counts as shown exactly when an OK-enable handler is attached.
            bool bDisp = false;
            if(FuncBtnOkEnabledTrue != null)
            {
                bDisp = true;
            }
            else
            {
                bDisp = false;
            }
            return bDisp;
        }

        /// <summary>
        /// 現在表示中の印刷ダイアログの番号取得
        /// 印刷ダイアログを表示していない場合の取得値は「-1」
        /// </summary>
        public int DisplayingPrintDialogNoDefault
        {
            get
            {
                // Constant -1, the value that stands for "no print dialog shown".
                return -1;
            }
        }

        /// <summary>
        /// 現在表示中の印刷ダイアログの番号取得
        /// 印刷ダイアログを表示していない場合の取得値は「-1」
        /// </summary>
        public int DisplayingPrintDialogNo
        {
            // Plain access to the field that ResetDisplayingPrintDialogNo sets back to -1.
            get { return m_nDisplayingPrintDialogNo; }
            set { m_nDisplayingPrintDialogNo = value; }
        }

        /// <summary>PrintDialog問わず、今開かれてるダイアログが画像ファイル保存フォームならば　No：値を”-1”にする</summary>
        public void ResetDisplayingPrintDialogNo()
        {
            // Sets the "no print dialog" value, the same -1 that DisplayingPrintDialogNoDefault
            // returns.
            m_nDisplayingPrintDialogNo = -1;
        }

        /// <summary>
        /// サムネイル画像取得
        /// </summary>
        /// <param name="fileName">ファイル名（フルパス）</param>
        /// <param name="img">取得するサムネール画像</param>
        /// <param name="fileInfo">取得用 < ファイル情報クラス ></param>
        /// <returns>取得結果（0：処理成功/-1：Imgがnull）</returns>
        public int getThumbnailImage(string fileName, ref SKImage img, ImageFileInfo fileInfo)
        {
            // 色空間は XYZ以外が必ず読まれるので、取得対象に設定しています。
            return getThumbnailImage(fileName, EmColor.EmColor_XYZ, ref img, fileInfo);
        }

        /// <summary>
        /// サムネイル画像取得
        /// 指定インデックスのサムネール
        /// </summary>
        /// <param name="fileName">ファイル名（フルパス）</param>
        /// <param name="img">取得するサムネール画像</param>
        /// <param name="fileInfo">取得用 < ファイル情報クラス ></param>
        /// <param name="targetIndex">サムネール画像取得対象のインデックス</param>
        /// <returns>取得結果（0：処理成功/-1：Imgがnull）</returns>
        public int getThumbnailImage(string fileName, ref SKImage img, ImageFileInfo fileInfo, int targetIndex)
        {
            // 色空間は XYZ以外が必ず読まれるので、取得対象に設定しています。
            return getThumbnailImage(fileName, EmColor.EmColor_XYZ, ref img, fileInfo, targetIndex);
        }

        /// <summary>
        /// サムネイル画像取得
        /// </summary>
        /// <param name="fileName">ファイル名（フルパス）</param>
        /// <param name="color">色空間</param>
        /// <param name="img">取得するサムネール画像</param>
        /// <param name="fileInfo">取得用 < ファイル情報クラス ></param>
        /// <returns>取得結果（0：処理成功/-1：Imgがnull）</returns>
        public int getThumbnailImage(string fileName, EmColor color, ref SKImage img, ImageFileInfo fileInfo)
        {
            // Reads the thumbnail through a new FileIOManager made for this call. It returns 0
            // when img is filled and -1 when it stays null; the EmReturn from readThumbnail does
            // not change the result.
            int hr = 0;

            EmReturn rt = EmReturn.EmReturn_Normal;
            try
            {
                FileIOManager fileIOManager;
                fileIOManager = new FileIOManager(true);

                rt = fileIOManager.readThumbnail(fileName, color, ref img, fileInfo);

                // Success is judged by img alone. For example, a call that leaves img null returns
                // -1 and logs ERROR_CODE_C_14.
                if (img == null)
                {
                    hr = -1;
                }
            }
            catch (DortanexPhotoProException)
            {
                // Exceptions of the application's own type pass through unchanged; any other
                // exception is handed to throwDortanexException along with the file name.
                throw;
            }
            catch (Exception err)
            {
                DortanexPhotoProException.throwDortanexException(err, (object)fileName);
            }
            finally
            {
                // When an exception escapes, hr is still 0, so the error code is logged only for
                // the null-image case.
                if(hr != 0)
                {
                    //プログラム限定でエラー
                    logOut(ERROR_CODE_C_14);
                }
            }

            return hr;
        }

        /// <summary>
        /// サムネイル画像取得
        /// 指定インデックスのサムネール
        /// </summary>
        /// <param name="fileName">ファイル名（フルパス）</param>
        /// <param name="color">色空間</param>
        /// <param name="img">取得するサムネール画像</param>
        /// <param name="fileInfo">取得用 < ファイル情報クラス ></param>
        /// <param name="targetIndex">サムネール画像取得対象のインデックス</param>
        /// <returns>取得結果（0：処理成功/-1：Imgがnull）</returns>
        public int getThumbnailImage(string fileName, EmColor color, ref SKImage img, ImageFileInfo fileInfo, int targetIndex)
        {
            // Same flow as the overload above, with targetIndex passed on so that readThumbnail
            // picks one thumbnail of the file.
            int hr = 0;

            EmReturn rt = EmReturn.EmReturn_Normal;
            try
            {
                FileIOManager fileIOManager;
                fileIOManager = new FileIOManager(true);

                rt = fileIOManager.readThumbnail(fileName, color, ref img, fileInfo, targetIndex);

                if (img == null)
                {
                    hr = -1;
                }
            }
            catch (DortanexPhotoProException)
            {
                throw;
            }
            catch (Exception err)
            {
                DortanexPhotoProException.throwDortanexException(err, (object)fileName);
            }
            finally
            {
                if (hr != 0)
                {
                    //プログラム限定でエラー
                    logOut(ERROR_CODE_C_14);
                }
            }

            return hr;
        }

        /// <summary>サムネイル画像ファイル書込</summary>
        /// <param name="fileInfo">ファイル情報クラス</param>
        /// <param name="color">色空間"2"：XYZ</param>
        /// <param name="img">SkiaImage</param>
        /// <returns>取得結果（0：処理成功/-1：Imgがnull/-2：エラー）</returns>
        public int setThumbnailImage(ImageFileInfo fileInfo, EmColor color, SKImage img)
        {
            // Writes a thumbnail through the shared m_fileIoManager, unlike the read path, which
            // builds its own manager. Files whose version is below the threshold return 0 without
            // writing.
            int hr = 0;

            EmReturn rt = EmReturn.EmReturn_Normal;
            try
            {
                string fileType = null;
                ulong versionNo = 0;
                uint extensionCode = 0;
                // Fills fileType, versionNo and extensionCode from fileInfo. Only versionNo is
                // used below.
                checkX3FFileVersion(fileInfo, ref fileType, ref versionNo, ref extensionCode);

                //バージョンが0x0002000000000000未満の場合はサムネイル更新不要
                if (versionNo < 0x0002000000000000)
                {
                    DortanexPhotoProUtility.Log("★Need not thumbnail update.");
                    return 0;
                }
                // A write result other than normal leaves hr at 0. -1 comes only from a failed
                // re-read of file info or a null img.
                rt = m_fileIoManager.writeThumbnail(fileInfo, color, img);
                if (rt == EmReturn.EmReturn_Normal)
                {
                    // For the two thumbnail-NG RAW types, file info is read again after a good
                    // write so that fileInfo reflects the new file.
                    if (fileInfo.FileType == EmFileType.EmFileType_RAW12X3F_THUMB_NG
                         || fileInfo.FileType == EmFileType.EmFileType_RAW14X3F_THUMB_NG)
                    {
                        if (m_fileIoManager.readFileInfo(fileInfo.FileName, fileInfo, false, null) != EmReturn.EmReturn_Normal)
                        {
                            hr = -1;
                        }
                    }
                }
                // Checked after the write, so a null img has already been passed to writeThumbnail
                // by the time -1 is set.
                if (img == null)
                {
                    hr = -1;
                }
            }
            catch (Exception err)
            {
                // Any failure is logged by message and replaced by a new IOException that carries
                // no inner exception.
                DortanexPhotoProUtility.Log("--Exception--:" + err.Message);
                throw new System.IO.IOException();
            }
            finally
            {
                if (hr != 0)
                {
                    //プログラム限定でエラー
                    logOut(ERROR_CODE_C_14);
                }
            }
            return hr;
        }

        /// <summary>アンドゥ内部処理</summary>
        /// <param name="reviewWindowNo">レビューウィンドウNo</param>
        /// <param name="clsAdjustmentParameters">アンドゥ実行前のパラメーター、アンドゥ実行後のパラメーター</param>
        /// <returns>未使用</returns>
        public int undoAdjustment(int reviewWindowNo, ref ClassAdjustmentParameters clsAdjustmentParameters)
        {
            // Undoes one step in the chosen window's history, rewrites the result into the ref
            // argument and snapshots it. Any exception, including a window number outside the
            // array, is caught, gives -1 and is logged.
            int hr = 0;
            try
            {
                // Undo overwrites the ref argument, so on return the caller's variable holds the
                // undone parameters.
                m_reviewWindowInfoManagement.reviewWindowInfoItemArray[reviewWindowNo].undoRedo.Undo(ref clsAdjustmentParameters);
                // The window id in the restored parameters is forced to the last active window.
                // For example, a state recorded under id 1 returned while window 2 is last active
                // comes back with id 2.
                if (m_reviewWindowInfoManagement.lastActiveWindowNo != clsAdjustmentParameters.usWindowID)
                {
                    clsAdjustmentParameters.usWindowID = (ushort)m_reviewWindowInfoManagement.lastActiveWindowNo;
                }
                // A clone of the result becomes the window's "old" parameters, the baseline for
                // later comparison, and is kept apart from the caller's object.
                m_reviewWindowInfoManagement.reviewWindowInfoItemArray[reviewWindowNo].clsOldAdjustmentParameters = clsAdjustmentParameters.clone();
            }
            catch (Exception)
            {
                // The undo history and the old-parameter snapshot are left as they were at the
                // point of failure.
                hr = -1;
            }
            finally
            {
                if (hr != 0)
                {
                    //プログラム限定でエラー
                    logOut(ERROR_CODE_C_14);
                }
            }
            return hr;
        }

        /// <summary>リドゥ内部処理</summary>
        /// <param name="reviewWindowNo">レビューウィンドウNo</param>
        /// <param name="clsAdjustmentParameters">リドゥ実行前、リドゥ実行後</param>
        /// <returns>未使用</returns>
        public int redoAdjustment(int reviewWindowNo, ref ClassAdjustmentParameters clsAdjustmentParameters)
        {
            // Mirror of undoAdjustment, stepping forward in history with the same window-id
            // rewrite, snapshot and -1 on any exception.
            int hr = 0;
            try
            {
                m_reviewWindowInfoManagement.reviewWindowInfoItemArray[reviewWindowNo].undoRedo.Redo(ref clsAdjustmentParameters);
                if (m_reviewWindowInfoManagement.lastActiveWindowNo != clsAdjustmentParameters.usWindowID)
                {
                    clsAdjustmentParameters.usWindowID = (ushort)m_reviewWindowInfoManagement.lastActiveWindowNo;
                }
                m_reviewWindowInfoManagement.reviewWindowInfoItemArray[reviewWindowNo].clsOldAdjustmentParameters = clsAdjustmentParameters.clone();
            }
            catch (Exception)
            {
                hr = -1;
            }
            finally
            {
                if (hr != 0)
                {
                    //プログラム限定でエラー
                    logOut(ERROR_CODE_C_14);
                }
            }
            return hr;
        }

        /// <summary>アンドゥリドゥバッファにクリア</summary>
        /// <param name="reviewWindowNo">レビューウィンドウNo</param>
        public void clearUndoRedoBuffer(int reviewWindowNo)
        {
            // There is no try block here, so a window number outside the array throws to the
            // caller. After the clear, the old-parameter baseline is reset to default parameters.
            m_reviewWindowInfoManagement.reviewWindowInfoItemArray[reviewWindowNo].undoRedo.ClearHistoy();
            m_reviewWindowInfoManagement.reviewWindowInfoItemArray[reviewWindowNo].clsOldAdjustmentParameters = new ClassAdjustmentParameters();
        }
    }
}
