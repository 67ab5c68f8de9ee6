/*
 * Drives the game through the Play helper and checks the rules of the player's skills and of the
 * stage: cooldown gating, full-mana overrides that spend the mana, cancelling a release at or
 * behind the player, the layout of the skill buttons, staggered monster turns and when a stage
 * clears. Most tests call Start first, which waits until ClickGround1 is shown, readies the
 * current skill and subscribes to onUnitActiveSkill so that casts gets one entry for each cast by
 * the player. Release sends a press and then a release at the same point on ClickGround1. The
 * monster-turn test begins the stage itself and hooks onStartStage as soon as a Stage exists.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

namespace ZenroTia.Tests
{
    /// <summary>
    /// The rules of the player's controls and of the stage, in a TestGame scene.
    /// </summary>
    public class ControllerRuleTests
    {
        UnitActor player;
        readonly List<bool> casts = new List<bool>();

        /// <summary>
        /// Starts the stage; casts records, for each of the player's casts, whether it is
        /// overridden with the mana still full.
        /// </summary>
        void Start(string tier, string stage)
        {
            Play.Fresh();
            Play.Begin("TestGame", tier, stage);
            Play.Until(() => Play.Shown("ClickGround1"), 30);
            player = Model.instance.gameFunction.GetPlayerActor();
            // Readied before subscribing, so the first Release of a test can cast without waiting
            // out a cooldown.
            Ready();
            var mana = player.GetComponent<ManaComponent>();
            Model.instance.gameEvent.onUnitActiveSkill.AddListener((unit, at) =>
            {
                if (unit == player)
                {
                    casts.Add(player.skillComponent.isOverrided && mana.mana == mana.maxMana);
                }
            });
        }

        /// <summary>
        /// A count equal to cooldownTime is enough to cast, as the cooldown test shows by waiting
        /// until the count reaches cooldownTime.
        /// </summary>
        void Ready() => player.skillComponent.currentSkill.cooldownTimeCount = player.skillComponent.currentSkill.cooldownTime;

        void Release(float z)
        {
            // Invariant formatting keeps a decimal point in every culture, so z + 0.5 with z = 10
            // is sent as 10.5 and never as 10,5.
            Play.Command(FormattableString.Invariant($"press ClickGround1 0 {z}"));
            Play.Command(FormattableString.Invariant($"release ClickGround1 0 {z}"));
        }

        [Fact]
        public void ASkillCastsOnlyOnceItsCooldownIsOver()
        {
            Start("1", "SlimeField");
            var skill = player.skillComponent.currentSkill;
            // A count of zero puts the skill back in cooldown, so this first release must leave
            // casts empty, show the message and keep the animator Idle.
            skill.cooldownTimeCount = 0;
            Release(30);
            Assert.Empty(casts);
            Assert.Equal("Not yet cooldown", Play.Text("Message"));
            Assert.Equal("Idle", player.animator.stateName);
            // The limit gives cooldownTime plus 0.1 of slack for the frames stepped.
            Play.Until(() => skill.cooldownTimeCount >= skill.cooldownTime, skill.cooldownTime + 0.1f);
            Release(30);
            Assert.Single(casts);
            // A cast restarts the count, so it is back near zero right after.
            Assert.True(skill.cooldownTimeCount < 0.1f);
        }

        [Fact]
        public void ACastWithFullManaIsOverriddenAndSpendsIt()
        {
            Start("1", "SlimeField");
            var mana = player.GetComponent<ManaComponent>();
            mana.mana = mana.maxMana;
            Release(30);
            Assert.Equal(0, mana.mana);
            Play.Command("wait 1");
            Ready();
            // With the mana one short of full, the cast is not overridden and spends nothing,
            // which gives casts the entries true then false.
            mana.mana = mana.maxMana - 1;
            Release(30);
            Assert.Equal(mana.maxMana - 1, mana.mana);
            Assert.Equal(new[] { true, false }, casts);
        }

        [Fact]
        public void AReleaseAtOrBehindThePlayerCancels()
        {
            Start("1", "SlimeField");
            float z = player.transform.position.z;
            // Releases at the player's own z and 5 behind both cancel; only the one 0.5 ahead
            // casts.
            Release(z);
            Assert.Equal("Idle", player.animator.stateName);
            Release(z - 5);
            Assert.Empty(casts);
            Release(z + 0.5f);
            Assert.Single(casts);
        }

        /// <summary>
        /// Offsets from the player, sorted by z and then x, so the expected arrays list the back
        /// row first and each row from left to right.
        /// </summary>
        static IEnumerable<Vector3> Buttons(Vector3 player)
        {
            return Object.FindObjectsOfType<SkillUIButton>().Where(b => b.gameObject.activeInHierarchy)
                .Select(b => b.transform.position - player).OrderBy(p => p.z).ThenBy(p => p.x);
        }

        [Fact]
        public void SkillButtonsCentreOnThePlayerFourARowThenASecondRow()
        {
            Start("1", "SlimeField");
            var at = player.transform.position;
            // One skill gives a single button centred on the player, 2 up and 7 behind.
            Assert.Equal(new[] { new Vector3(0, 2, -7) }, Buttons(at));
            Model.instance.gameEvent.onUnitAddedSkill.Invoke(player, Resources.Load<SkillData>("ScriptableObjects/SkillRewardDatas/MultiFire"));
            // The buttons are checked only after onStartStage is raised again.
            Model.instance.gameEvent.onStartStage.Invoke();
            Assert.Equal(new[] { new Vector3(-3, 2, -7), new Vector3(3, 2, -7) }, Buttons(at));
            foreach (var skill in new[] { "TripleBullet", "BigShot", "Heal" })
            {
                Model.instance.gameEvent.onUnitAddedSkill.Invoke(player, Resources.Load<SkillData>("ScriptableObjects/SkillRewardDatas/" + skill));
            }
            Model.instance.gameEvent.onStartStage.Invoke();
            // Five skills: four fill the front row 6 apart around x 0 (-9, -3, 3, 9) and the fifth
            // starts a row 5 further back, at z -12, centred.
            Assert.Equal(new[] { new Vector3(0, 2, -12), new Vector3(-9, 2, -7), new Vector3(-3, 2, -7), new Vector3(3, 2, -7), new Vector3(9, 2, -7) }, Buttons(at));
        }

        [Fact]
        public void EachRevealedMonsterWaitsTheStagesDelayLongerForItsTurn()
        {
            Play.Fresh();
            Play.Begin("TestGame", "2", "GoblinCamp");
            // A Stage must exist before onStartStage is hooked, so that the listener reads its
            // spawnedMonster.
            Play.Until(() => Object.FindObjectsOfType<Stage>().Length > 0);
            var stage = Object.FindObjectsOfType<Stage>().Single();
            float[] counts = null;
            Model.instance.gameEvent.onStartStage.AddListener(() => counts = stage.spawnedMonster.Select(m => m.GetComponent<TurnComponent>().turnCount).ToArray());
            Play.Until(() => counts != null, 30);
            // With a delay d, the three monsters' turn counts are 0, -d and -2d, so each waits one
            // delay longer than the one before it.
            Assert.Equal(new[] { 0f, -stage.delaySpawnBetweenMonster, -2 * stage.delaySpawnBetweenMonster }, counts);
        }

        [Fact]
        public void TheStageClearsOnlyWhenTheLastTrackedMonsterDies()
        {
            Start("2", "GoblinCamp");
            var events = Model.instance.gameEvent;
            var stage = Object.FindObjectsOfType<Stage>().Single();
            var monsters = stage.spawnedMonster.ToList();
            // Made apart from the stage's spawn list and put at z 50, yet clearing must still wait
            // for its death.
            var late = Object.Instantiate(Resources.Load<UnitActor>("Prefabs/Units/Slime"));
            late.transform.position = new Vector3(0, 0, 50);
            late.Init(UnitType.Monster);
            int clearing = 0;
            Stage cleared = null;
            events.onStageClearing.AddListener(() => clearing++);
            events.onStageCleared.AddListener(s => cleared = s);
            foreach (var monster in monsters.Append(late))
            {
                // No kill before the last may start the clearing.
                Assert.Equal(0, clearing);
                var shot = Object.Instantiate(Resources.Load<AttackActor>("Prefabs/Attacks/PlayerShot"));
                shot.owner = player;
                shot.damage = 1000;
                events.onUnitBeingAttacked.Invoke(monster, shot);
            }
            Assert.Equal(1, clearing);
            // onStageCleared comes after onStageClearing, within the late monster's death delay
            // plus 0.1.
            Play.Until(() => cleared == stage, late.deathDelay + 0.1f);
        }
    }
}
