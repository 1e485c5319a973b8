/*
 * Keeps one inactive crash particle object each for wood, metal and snow, created in Awake, and
 * hands them out by collider tag through the static Instance.
 */
using UnityEngine;

public class LevelFX : MonoBehaviour
{
	public static LevelFX Instance;
	[SerializeField]
	private GameObject woodCrashParticle;
	[SerializeField]
	private GameObject metalCrashParticle;
	[SerializeField]
	private GameObject snowCrashParticle;

	private GameObject woodParticlePool;
	private GameObject metalParticlePool;
	private GameObject snowParticlePool;
	private int particlePoolCount = 1;

	private void Awake()
	{
		Instance = this;
		PoolParticles();
	}

	private void PoolParticles()
	{
		for(int i=0;i<particlePoolCount;i++){
			woodParticlePool = Custom.CreateObject(woodCrashParticle);
			woodParticlePool.SetActive(false);
			
			metalParticlePool = Custom.CreateObject(metalCrashParticle);
			metalParticlePool.SetActive(false);
			
			snowParticlePool = Custom.CreateObject(snowCrashParticle);
			snowParticlePool.SetActive(false);
		}
	}

	public GameObject GetPooledParticle(string tag)
	{
		// The same object is returned on every call; AI-tagged colliders get the metal particle,
		// and unknown tags get null.
		if(tag.Equals(Tags.metal) || tag.Equals(Tags.AI))
			return metalParticlePool;
		else if(tag.Equals(Tags.wood))
			return woodParticlePool;
		else if(tag.Equals(Tags.snow))
			return snowParticlePool;

		return null;
	}

}
