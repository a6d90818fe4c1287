/*
 * Builds a social post with an image and hands it to SWorker.SocialWorker.PostTwitter. The image
 * is either a stored card texture for a rare cat type or a fresh screenshot. Each public entry
 * point sets _isBusy and starts a coroutine that writes the image file and waits until it exists.
 * The coroutine then clears _isBusy and posts the message, the shared app text and the app address
 * with the file's path. Requests that arrive while _isBusy is set are ignored.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.IO;

/// <summary>
/// ポストマネージャー
/// </summary>
public class PostManager : SingletonMonoBehaviour<PostManager>
{
    public static readonly string t_AppAddress = "http://apps.example/nekobaku/app.html";
    static string t_defaultAppText = "\nねこ細菌を増やしてバトル！\n完全無料アプリ、ねこ細菌\n";

    /// <summary>
    /// カードの店舗画像
    /// </summary>
    [SerializeField]
    Texture2D[] _cardTextures;

    bool _isBusy;

    /// <summary>
    /// 一番最後に保存した場所を保持
    /// </summary>
    string _imagePath = string.Empty;

    /// <summary>
    /// 表示されている時に投稿する
    /// </summary>
    public void PostTwieetDisplay()
    {
        if (_isBusy)
        {
            return;
        }

        _isBusy = true;

        StartCoroutine(ExecPostTwieetScreen());
    }

    /// <summary>
    /// レアねこが出た時に投稿する
    /// </summary>
    public void PostTwieetRare(NekoBact.eBactType type)
    {
        if (_isBusy)
        {
            return;
        }

        _isBusy = true;

        StartCoroutine(ExecPostTwieetRare(type));
    }


    void Start()
    {
    }

    void Update()
    {
    }

    IEnumerator ExecPostTwieetRare(NekoBact.eBactType type)
    {
        // _cardTextures is indexed by eBactType, so its order must follow that enum.
        Texture2D tex = _cardTextures[(int)type];
        byte[] pngData = tex.EncodeToPNG();

        _imagePath = Application.persistentDataPath + "/post_rare_temp" + (int)type + ".png";

        // Any earlier file for this type is deleted, and the loop below waits frame by frame until
        // it is gone before the new PNG is written.
        if (File.Exists(_imagePath))
        {
            File.Delete(_imagePath);
        }

        while (true)
        {
            if (File.Exists(_imagePath))
            {
                yield return null;
                continue;
            }

            break;
        }

        File.WriteAllBytes(_imagePath, pngData);

        while (true)
        {
            if (File.Exists(_imagePath))
            {
                break;
            }
            yield return null;
        }

        _isBusy = false;

        string postStr = "";
        postStr += "突然変異により...\n\n";
        postStr += "レアねこ細菌\n";
        postStr += "「" + NekoBact.GetNekoNameText(type) + "」\n";
        postStr += "が出現しました！\n";

        SWorker.SocialWorker.PostTwitter(postStr + t_defaultAppText + "\n↓ #ねこ細菌 ダウンロードする？↓\n" + t_AppAddress, string.Empty, _imagePath, OnPostResult);
    }

    IEnumerator ExecPostTwieetScreen()
    {
        string directory = Application.persistentDataPath + "/temp/";
        // The name includes the current time, so each capture gets its own file name.
        string fileName = "scr" + System.DateTime.Now.ToString("gyyyyMMddtthhmmss") + ".png";

        _imagePath = Application.persistentDataPath + "/temp/" + fileName;

        //フォルダ、ファイル処理
        if (!Directory.Exists(directory))
        {
            Directory.CreateDirectory(directory);
        }
        else
        {
            // ディレクトリ情報を取得
            DirectoryInfo dirInfo = new DirectoryInfo(directory);

            //フォルダの中にあるPNG画像を全削除
            FileInfo[] pngFiles = dirInfo.GetFiles("*.png");

            foreach (FileInfo fileInfo in pngFiles)
            {
                File.Delete(directory + fileInfo.Name);
            }
        }

        //ファイルを保存する
        Application.CaptureScreenshot("temp/" + fileName);

        while (true)
        {
            if (File.Exists(_imagePath))
            {
                break;
            }
            yield return null;
        }

        _isBusy = false;

        string postStr = "";
        postStr += "ゲームアプリ、\n";
        postStr += "ねこ細菌を遊んでいるよ！\n";
        postStr += "今の状況はこんな感じ。\n\n";

        SWorker.SocialWorker.PostTwitter(postStr + t_defaultAppText + "\n↓ #ねこ細菌 ダウンロードする？↓\n" + t_AppAddress, string.Empty, _imagePath, OnPostResult);
    }

    public void OnPostResult(SWorker.SocialWorkerResult res)
    {
    }
}
