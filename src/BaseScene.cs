/*
 * Scene base class that adds nothing to the singleton's Awake.
 */
using UnityEngine;

public class BaseScene : SingletonMonoBehaviour<BaseScene>
{
	protected override void Awake()
	{
		base.Awake();
	}

	// Use this for initialization
	protected virtual void Start()
	{
	}
}
