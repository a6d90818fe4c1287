/*
 * Handles the three buttons of the review request; each acts only in Main mode and plays the
 * Select sound first. Review opens a fixed web page and, like the never button, stores
 * showReviewPop = false and saves. Not now only closes the popup.
 */
using UnityEngine;
using UnityEngine.UI;

public class ReviewPopup : Popup
{
    // レビューする
    public void ButtonPushReviewSuru()
    {
        // 純粋なメイン画面でないと動かない
        if (_currentMode != PopMode.Main)
        {
            return;
        }

        if (SingletonMonoBehaviour<SoundManager>.Instance)
        {
            SingletonMonoBehaviour<SoundManager>.Instance.PlaySE(SoundManager.SE_Type.Select);
        }

        // url
        Application.OpenURL("http://games.example/app/review.html");


        // 押されたのでポップを表示しない
        SaveDataGlobal saveDataGlobal = SaveDataManager.GetCurrentSaveData();
        if (saveDataGlobal != null)
        {
            // Cleared in the current save data, and written out only if a GameManager exists to
            // call ExecSave.
            saveDataGlobal.showReviewPop = false;

            // セーブする
            if (SingletonMonoBehaviour<GameManager>.Instance)
            {
                SingletonMonoBehaviour<GameManager>.Instance.ExecSave();
            }
        }

        // Closes even when no save data was found.
        ClosePop(false);
    }

    // 今はしない
    public void ButtonPushReviewImahaSinai()
    {
        // 純粋なメイン画面でないと動かない
        if (_currentMode != PopMode.Main)
        {
            return;
        }

        if (SingletonMonoBehaviour<SoundManager>.Instance)
        {
            SingletonMonoBehaviour<SoundManager>.Instance.PlaySE(SoundManager.SE_Type.Select);
        }

        // showReviewPop is left unchanged here.
        ClosePop(false);
    }

    public void ButtonPushReviewSinai()
    {
        // 純粋なメイン画面でないと動かない
        if (_currentMode != PopMode.Main)
        {
            return;
        }

        if (SingletonMonoBehaviour<SoundManager>.Instance)
        {
            SingletonMonoBehaviour<SoundManager>.Instance.PlaySE(SoundManager.SE_Type.Select);
        }

        // しない場合でも二度と押されないようにポップを非表示にします
        SaveDataGlobal saveDataGlobal = SaveDataManager.GetCurrentSaveData();
        if (saveDataGlobal != null)
        {
            // Same storage steps as the review button, but no page is opened.
            saveDataGlobal.showReviewPop = false;

            // セーブする
            if (SingletonMonoBehaviour<GameManager>.Instance)
            {
                SingletonMonoBehaviour<GameManager>.Instance.ExecSave();
            }
        }

        ClosePop(false);
    }
}
