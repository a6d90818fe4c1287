/*
 * Deactivates its GameObject once the chosen particle system has stopped and has no live
 * particles; by default that system is the first one found on the object or its children.
 */
using UnityEngine;

public class AutoDisableParticle : MonoBehaviour
{
	[SerializeField]
	private ParticleSystem _targetParticle = null;

	private void Start()
	{
		if( _targetParticle == null )
		{
			// 無かったら最初に引っかかったパーティクルを設定
			_targetParticle = GetComponentInChildren<ParticleSystem>();
		}
	}

	private void Update()
	{
		// パーティクルが終わったら非表示に
		if( _targetParticle != null )
		{
			if( _targetParticle.IsAlive() == false )
			{
				if( _targetParticle.particleCount == 0 )
				{
					gameObject.SetActive( false );
				}
			}

		}
	}
}
