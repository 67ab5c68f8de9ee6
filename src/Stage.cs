/*
 * Runs one stage's monsters and ties them to the global game events. Init subscribes to unit
 * death, game over and actor-added events, then activates one of two click grounds.
 * PreSpawnMonster instantiates every SpawnData monster inactive, and StartEnumerator then
 * activates them in order with spawn effects and staggered turn counts. spawnedMonster is filled
 * through onAddedActor. When a death empties it, the stage raises clearing, then raises cleared
 * after the dead monster's deathDelay.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace ZenroTia
{
	public class Stage : MonoBehaviour
	{
		#region Config 
		public GameObject              clickGround1;
		public GameObject              clickGround2;
		private const string           borderFloatAnimation            = "Float";
		private const string           borderSleepAnimation            = "Sleep";
		public Color                   backgroundColor                 = Color.black;

		public Color                   lightColor                      = Color.white;
		public float                   lightIntensity                  = 0.76f;

      public float                   maxIntroPeriod                  = 2f;

      public Vector3                 cameraEnterOffsetPosition       = new Vector3(0,50,-30);
      public Vector3                 cameraStandbyOffsetPosition     = new Vector3(0,50,-15);

      public string sceneName = "Stage1";

      public Color ambientSkyColor = Color.gray;
      public Color ambientEquatorColor = new Color(110f/255,128f/255, 120f/255);
      public Color ambientGroundColor  = new Color(126f/255,1, 246f/255);

      public Vector3 characterEnterOffsetPosition = new Vector3(0,0,0);
      public Vector3 characterStandOffsetPosition = new Vector3(0, 0, 15f);
      public Vector3 characterExitPosition = new Vector3(0, 0, 70f);
      public int    rewardTier = 1;
      public float spawnRewardDelay = 1.9f;
      public Vector3 spawnTreasurePoint = new Vector3(0,0,50f);
      public Vector3 spawnGameOverOffset = new Vector3(0,0, 40f);

      // monsters
      public float                   delaySpawnBetweenMonster;

		public GameObject              spawnEffect;

		// auto spawn
		public SpawnData[]             spawnDatas;
		#endregion

		#region Runtime Data 

		[System.NonSerialized] public List<UnitActor> spawnedMonster = new List<UnitActor>();

		#endregion

		public GiveRewardType clearRewardType;
		public float          rewardDelay = 0.3f;
		[Header("spawn numbers also will tell how many the reward is")]
      [Header("treasurebox prefab")]
		public GameObject     treasureBoxPrefab;

      public Vector3[]      spawnRewardsPoints;

		public void Init()
		{
			Model.instance.gameEvent.onUnitDie.AddListener(OnMonsterDied);
			Model.instance.gameEvent.onGameOvering.AddListener(OnGameOver);
			Model.instance.gameEvent.onAddedActor.AddListener(OnMonsterAdded);

			SetupClickGround();
		}

		private void SetupClickGround()
		{
			// Exactly one ground is active. A row count of 1 shows clickGround1; any other count,
			// including 0 or 3, shows clickGround2. The active ground is then broadcast.
			int row = Model.instance.gameFunction.GetPlayerSkillRowNumbers.Invoke();

			bool showRow1 = row == 1;

			clickGround1.SetActive(showRow1);
			clickGround2.SetActive(!showRow1);

         GameObject actualClickGround = showRow1 ? clickGround1 : clickGround2;

         Model.instance.gameEvent.onUpdateClickGround.Invoke(actualClickGround);
      }

		public void PreSpawnMonster()
		{
			for (int i = 0; spawnDatas.Length > i; i++)
			{
				// SpawnMonster returns an as-cast, so the prefab's Actor must be a UnitActor for
				// Init to be called on it.
				var monster = SpawnMonster(i);
				monster.Init(UnitType.Monster);
				monster.gameObject.SetActive(false);
			}
		}

		public IEnumerator StartEnumerator()
		{
			int monsterNumbers = spawnDatas.Length;
			float stackedSpawnDelay = 0;
			for (int i = 0; monsterNumbers > i; i++)
			{
				// Indexes spawnedMonster by spawn order. This relies on PreSpawnMonster having
				// added one entry per SpawnData, in that order, before any removal.
				var monster = spawnedMonster[i];
				monster.gameObject.SetActive(true);

				if (this.spawnEffect != null)
				{
					GameObject effect = Instantiate(this.spawnEffect);
					effect.transform.position = monster.cachedTransform.position;
					Model.instance.gameEvent.onSpawnEffect.Invoke(effect);
					// Effect copies are destroyed after 2 seconds, whatever the listeners did with
					// them.
					Destroy(effect, 2f);
				}

				Model.instance.gameEvent.onSpawnEffect.Invoke(monster.gameObject);
				TurnComponent turnComponent = monster.GetComponent<TurnComponent>();

				if (turnComponent != null)
				{
					// Staggers turn counts. With delaySpawnBetweenMonster 0.5, the first monster's
					// turnCount drops by 0, the second by 0.5 and the third by 1. Monsters without
					// a TurnComponent do not advance the stagger.
					turnComponent.turnCount -= stackedSpawnDelay;
					stackedSpawnDelay += delaySpawnBetweenMonster;
				}

				// One monster activates per frame, and the intro then waits maxIntroPeriod.
				yield return null;
			}

			yield return new WaitForSeconds(maxIntroPeriod);
		}

        public virtual  IEnumerator StageEndEnumerator()
		{
            // Overridable; the base end sequence only waits one second.
            yield return new WaitForSeconds(1f);
        }

		protected UnitActor SpawnMonster(int index)
		{
			Actor monster = Instantiate(spawnDatas[index].targetActor);
			monster.transform.SetParent(transform);
			// Parenting comes first, so the SpawnData position is applied relative to the stage.
			monster.transform.localPosition = spawnDatas[index].position;
			monster.transform.forward = spawnDatas[index].forwardDirection;

			return monster as UnitActor;
		}

      public void OnMonsterAdded(Actor actor)
        {
            UnitActor unitActor = actor as UnitActor;
            // Only UnitActors typed as Monster are tracked; other actors are ignored.
            if (unitActor != null && unitActor.unitType == UnitType.Monster)
              spawnedMonster.Add(unitActor);
        }

        public virtual void OnMonsterDied(UnitActor monster)
		{
			// onUnitDie reports any unit's death. Remove does nothing for an untracked unit, but
			// the empty check below still runs.
			spawnedMonster.Remove(monster);

			if (spawnedMonster.Count <= 0)
			{
				StartCoroutine(LastMonsterDieEnumerator(monster));
			}
		}

		private IEnumerator LastMonsterDieEnumerator(UnitActor monster)
		{
			Model.instance.gameEvent.onStageClearing.Invoke();
			// The cleared event waits for the last monster's own deathDelay.
			yield return new WaitForSeconds(monster.deathDelay);
			Model.instance.gameEvent.onStageCleared.Invoke(this);
		}

		public void OnGameOver()
		{
			HideAllMonsters();
		}

		public void HideAllMonsters()
		{
			for (int i = 0; spawnedMonster.Count > i; i++)
			{
				// Entries may be destroyed objects, which Unity's == null check skips.
				if(spawnedMonster[i] == null)continue;
				spawnedMonster[i].gameObject.SetActive(false);
			}
		}

		private void OnDestroy()
		{
			// Unsubscribing happens only in play mode.
			if(Application.isPlaying)
			{
				Model.instance.gameEvent.onGameOvering.RemoveListener(OnGameOver);
				Model.instance.gameEvent.onUnitDie.RemoveListener(OnMonsterDied);
				Model.instance.gameEvent.onAddedActor.RemoveListener(OnMonsterAdded);
			}
		}

      /// <summary>
      /// Editor gizmos, all offsets from the stage position: blue for enter, green for stand, red
      /// for exit, orange for the treasure point and purple for the reward points.
      /// </summary>
      private void OnDrawGizmosSelected()
        {
            Gizmos.color = Color.blue;
            Gizmos.DrawSphere(transform.position + characterEnterOffsetPosition, 1f);

            Gizmos.color = Color.green;
            Gizmos.DrawSphere(transform.position + characterStandOffsetPosition, 1f);

            Gizmos.color = Color.red;
            Gizmos.DrawSphere(transform.position + characterExitPosition, 1f);

            Gizmos.color = new Color(1, 0.5f, 0);
            Gizmos.DrawSphere(transform.position + spawnTreasurePoint, 2f);

            Gizmos.color = new Color(0.5f, 0, 1);
            for (int i = 0; i < spawnRewardsPoints.Length; i++)
            Gizmos.DrawSphere(transform.position + spawnRewardsPoints[i], 1);
        }
    }
}
