/*
 * Switches scenes by enum with a fade. LoadScene starts a coroutine that raises a full-screen
 * overlay to opaque, loads the scene by name, records it as current and then fades the overlay
 * back out. OnGUI draws the overlay in fadeColor at the current alpha whenever a fade is running.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections;

/// <summary>
/// MyScene マネージャ
/// </summary>
public class MySceneManager : SingletonMonoBehaviour<MySceneManager>
{
    public enum Scene
    {
        Splash = 0,
        Title,
        Main,

        MAX,
    };

    /// <summary>
    /// Indexed by Scene, so the entries must stay in enum order; MAX has no entry.
    /// </summary>
    private static string[] t_SceneNames	=	new string[]
    {
        "splash",
        "title",
        "main",
    };

    public static string GetSceneName(Scene eSceneNo)
    {
        return t_SceneNames[(int)eSceneNo];
    }

    public static Scene GetSceneNoFromName(string sSceneName)
    {
        for(int i = 0; i < t_SceneNames.Length; i++)
        {
            if(t_SceneNames[i] == sSceneName)
            {
                return (Scene)i;
            }
        }

        // Any name not in the table maps to Splash.
        return Scene.Splash;
    }

    public Scene GetCurrentSceneNo()
    {
        return m_eCurrentSceneNo;
    }

    public string GetCurrentSceneName()
    {
        return t_SceneNames[(int)m_eCurrentSceneNo];
    }

    /// <summary>
	/// 描画
	/// </summary>
	public void OnGUI()
    {
        if (isFading == true)
        {
            fadeColor.a = fadeAlpha;
            GUI.color = fadeColor;
            GUI.DrawTexture(new Rect(0, 0, Screen.width, Screen.height), Texture2D.whiteTexture);
        }
    }

    //======================================================
    /// <summary>
    /// シーン読み込みのみ
    /// </summary>
    /// <param name="eSceneNo">Scene.</param>
    public void LoadScene(Scene eSceneNo, float interval = 0.5f)
    {
        StartCoroutine(TransScene(eSceneNo, interval));
    }

    //======================================================
    private IEnumerator TransScene(Scene eSceneNo, float interval)
    {
        // シーンを名前で取得
        string scene = t_SceneNames[(int)eSceneNo]; 

        // だんだん暗く
        isFading = true;
        float time = 0;
        // fadeAlpha follows time over interval, so with 0.5 s it reaches 0.5 at 0.25 s. The loop
        // yields once per frame.
        while (time <= interval)
        {
            fadeAlpha = Mathf.Lerp(0f, 1f, time / interval);
            time += Time.deltaTime;
            yield return 0;
        }

        SceneManager.LoadScene(scene);
        // The current scene is recorded only after the load call. Before the first load the field
        // holds Splash, the enum's zero value.
        m_eCurrentSceneNo   =   eSceneNo;

        // だんだん明るく
        time = 0;
        while (time <= interval){
            fadeAlpha = Mathf.Lerp(1f, 0f, time/interval);
            time += Time.deltaTime;
            yield return 0;
        }

        isFading = false;
    }

    Scene   m_eCurrentSceneNo;

    float fadeAlpha;
    bool isFading;
    public Color fadeColor			= Color.black;	// 画面遷移で徐々に出てくる色
}
