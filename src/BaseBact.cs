/*
 * Bacterium layer over BaseObject; its Awake and Start only run the BaseObject versions.
 */
using UnityEngine;

public class BaseBact : BaseObject
{
    // ==============================================================
    protected override void Awake()
    {
        base.Awake();
	}
	protected override void Start()
    {
		base.Start();
	}
    // ==============================================================
}
