/*
 * A keyboard test harness for CommonDialogManager. Q, W and E each wrap an array of logging
 * callbacks in a CommonDialogModel and open a dialog of a different CommonDialogType. R opens a
 * dialog whose callback opens a second one, and T calls Close on the same singleton. Each key is
 * checked in its own if, so two keys pressed in the same frame both run, in the order written.
 */
using Seldalia.AppCommon.CommonDialog;
using Seldalia.AppCommon.System;
using UnityEngine;
using UnityEngine.Events;

namespace Seldalia.AppCommon.Sample
{
    public class SampleCommonDialogController : MonoBehaviour
    {
        private void Update()
        {
            if (Input.GetKeyDown(KeyCode.Q))
            {
                //Action設定(タイトルに戻るのOKが押された時の処理)
                var postClickActions = new UnityAction[]
                {
                    () =>
                    {
                        Debug.Log("はい");
                    },
                    () =>
                    {
                        Debug.Log("いいえ");
                    }
                };
                var commonDialogModal = new CommonDialogModel(postClickActions);
                SingletonMonoBehaviour<CommonDialogManager>.Instance.Open(CommonDialogType.BackToTop, commonDialogModal);
            }
            if (Input.GetKeyDown(KeyCode.W))
            {
                //2択用コモンダイアログを開く
                var postClickActions = new UnityAction[]
                {
                    () =>
                    {
                        Debug.Log("キャンセル");
                    }
                };
                var commonDialogModal = new CommonDialogModel(postClickActions);
                SingletonMonoBehaviour<CommonDialogManager>.Instance.Open(CommonDialogType.Exporting, commonDialogModal);
            }
            if (Input.GetKeyDown(KeyCode.E))
            {
                //1択用コモンダイアログを開く
                var postClickActions = new UnityAction[]
                {
                    () =>
                    {
                        Debug.Log("OK");
                    }
                };
                var commonDialogModal = new CommonDialogModel(postClickActions);
                SingletonMonoBehaviour<CommonDialogManager>.Instance.Open(CommonDialogType.PS4NotCapacity, commonDialogModal);
            }
            if (Input.GetKeyDown(KeyCode.R))
            {
                //Action設定(キャンセルボタン押された時の処理)
                var postClickActions = new UnityAction[]
                {
                    () =>
                    {
                        Debug.Log("キャンセル(2度目)");
                    }
                };
                //2択をもったコモンダイアログを設定
                var commonDialogModal = new CommonDialogModel(new UnityAction[]
                {
                    () =>
                    {
                        Debug.Log("キャンセル(1度目)");
                    
                        //2択用コモンダイアログを開く
                        var nextCommonDialogModal = new CommonDialogModel(postClickActions);
                        SingletonMonoBehaviour<CommonDialogManager>.Instance.Open(CommonDialogType.Exporting, nextCommonDialogModal);
                    }
                });
                //2度のキャンセルでオーバーライド
                SingletonMonoBehaviour<CommonDialogManager>.Instance.Open(CommonDialogType.Exporting, commonDialogModal);
            }
            if (Input.GetKeyDown(KeyCode.T))
            {
                // Close is called with no argument, so nothing here chooses which dialog it acts
                // on.
                SingletonMonoBehaviour<CommonDialogManager>.Instance.Close();
            }
        }
    }
}
