/*
 * A GameMain variant for testing a chosen stage. It builds the stage system from the inspector's
 * tier and stageName and registers a fixed set of systems. After the base class creates the player
 * character, it can push each listed buff and skill onto the player through the add-buff and
 * added-skill events. The applyBuff and applySkill flags switch each of these on.
 */
using System.Collections.Generic;
using UnityEngine;

namespace ZenroTia
{
   public class TestGameMain : GameMain
   {
		public int tier=1;
		public string stageName = string.Empty;

		protected override void SetupMasterSystem()
		{
			stageManager = new TestStageSystem(tier, stageName);
			rewardManager = new RewardManager();
			Model.instance.masterSystem = new MasterSystem
			(
				new PlayerControllerSystem()

				, new GameMechanicSystem()
                , new MonsterHPUISystem()

				, new MoveSystem()
				, new TurnSystem()
				, new AISystem()

				, new ObjectPoolSystem()
				, new AutoHideSystem()
            , new DropItemSystem()
			);
		}

      public bool applyBuff;
      public bool applySkill;

      public List<BuffData> addBuffData = new List<BuffData>();
      public List<SkillData> addSkillData = new List<SkillData>();
      protected override void CreatePlayerCharacter()
        {
         base.CreatePlayerCharacter();

         // Runs after base.CreatePlayerCharacter, so the player actor exists when it is fetched.
         UnitActor playerActor = Model.instance.gameFunction.GetPlayerActor.Invoke();
         if(applyBuff)
         {
            for (int i = 0; i < addBuffData.Count; i++)
            {
               Model.instance.gameEvent.onUnitAddBuff.Invoke(playerActor, addBuffData[i]);
            }
         }

         if(applySkill)
         {
            for (int i = 0; i < addSkillData.Count; i++)
            {
               Model.instance.gameEvent.onUnitAddedSkill.Invoke(playerActor, addSkillData[i]);
            }
         }

      }

   }
   
}
