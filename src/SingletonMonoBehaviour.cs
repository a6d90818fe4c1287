/*
 * Gives each MonoBehaviour subclass T one shared instance, found lazily with FindObjectOfType and
 * then cached. When a second component of the same type runs Awake, only that component is
 * destroyed, not its GameObject.
 */
using UnityEngine;

public class SingletonMonoBehaviour <T> : MonoBehaviour
		where T : MonoBehaviour
{
	[SerializeField]
	private bool _dontDestroyOnLoad;

	static T instance;
	public static T Instance
	{
		get
		{
			if (instance == null)
			{
				instance = (T)FindObjectOfType (typeof(T));
				if (instance == null)
				{
					Debug.LogWarning(typeof (T) + "is nothing");
				}
			}

			return instance;
		}
	}

	protected virtual void Awake ()
	{
		// 他のGameObjectにアタッチされているか調べる
		// アタッチされている場合は破棄する。
		// Only the instance that is kept is carried across scene loads.
		if(CheckInstance() && _dontDestroyOnLoad)
		{
			DontDestroyOnLoad(gameObject);
		}
	}

	protected bool CheckInstance()
	{
		if (this == Instance)
		{
			return true;
		}
		Destroy(this);
		return false;
	}
}
