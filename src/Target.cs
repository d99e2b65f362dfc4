/*
 * Collectible target: when the player enters it outside a cannon and the level is unpaused,
 * LevelManager collects it, with sound, haptics and an effect.
 */
using UnityEngine;

public class Target : ObjectBase {
	int lastindex;

	void Start() {
	
	}

	void OnTriggerEnter(Collider other) {
		if (Singleton<LevelManager>.Instance.isPause) {
			return;
		}

		if (other.gameObject.tag == "Player"&& !Singleton<LevelManager>.Instance.player.isStartShooting) {
			Singleton<LevelManager>.Instance.GetTarget(this);
			RandomSound();
			GameApplication.Instance.TapticImpact(MTApplication.TapticImpactType.Medium);
			var effectGo = CandyUtils.InstantiatePrefab("Effect/target_get", gameObject.transform.parent.gameObject);
			effectGo.transform.position = transform.position;
		}
	}

	void RandomSound()
	{
		// Picks 1 to 7, retrying to avoid repeating the last sound; after 11 retries it plays
		// nothing.
		int index=Random.Range(1, 8);
		int safe = 0;
		while (index == lastindex)
		{
			index = Random.Range(1, 8);
			safe++;
			if (safe>10)
			{
				return;
			}
		}
		lastindex = index;
		
		SampleSound2D.PlayEffect("Get"+index);
	}
}
