/*
 * Drives whole runs through the Play helpers. Each test wipes state with Play.Fresh, then starts
 * either a scene or a TestGame with a tier, a stage and optional extra skill assets as arguments.
 * It waits for a ClickGround pointable before acting. Tests record what happens by listening on
 * Model.instance.gameEvent channels (activated skill types, finished actions, deaths, drops) and
 * act by sending cast, click, press, drag and wait commands through Play. The assertions then
 * compare those records and the scene's objects with the numbers a run must reach.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

namespace ZenroTia.Tests
{
    /// <summary>
    /// Jobs 6 to 12: a run plays, through the start's scenes and commands.
    /// </summary>
    public class RunTests
    {
        /// <summary>
        /// Resources prefix of the skill assets; the cast test appends asset names to it to pass
        /// extra skills as start arguments.
        /// </summary>
        const string SkillFolder = "ScriptableObjects/SkillRewardDatas/";

        /// <summary>
        /// Begins play with the given arguments and waits, with a limit of 30, until some
        /// pointable's name starts with ClickGround, the point after which these tests start giving
        /// input.
        /// </summary>
        static void StartGame(params string[] args)
        {
            Play.Begin(args);
            Play.Until(() => Player.Pointables().Any(g => g.name.StartsWith("ClickGround")), 30);
        }

        [Fact]
        public void ARunStartsWithTheChosenSkillAndBuffOnTheFirstStage()
        {
            Play.Fresh();
            // Unlocks and selects skill 1 and buff 1 before the scene starts, so the run must pick
            // them up as its starters.
            var save = new SaveData();
            save.OnUnlockedSkill(1);
            save.OnSelectedStartSkill(1);
            save.OnUnlockedBuff(1);
            save.OnSelectedStartBuff(1);
            // Waits for the Stage 1 message and then for ClickGround1 to show, so the player and
            // the first stage exist before they are inspected.
            Play.Begin("GameScene");
            Play.Until(() => Play.Text("Message") == "Stage 1", 30);
            Play.Until(() => Play.Shown("ClickGround1"));

            var player = Play.PlayerUnit;
            Assert.Equal(new[] { 1 }, player.skillComponent.skillList.Select(s => s.skillID));
            Assert.Equal(new[] { 1 }, player.buffComponent.buffList.Select(b => b.buffID));
            // Exactly one Stage must exist, and its instance name, with Unity's (Clone) suffix,
            // must be one of the first tier's stage names.
            var stage = Object.FindObjectsOfType<Stage>().Single();
            Assert.Contains(stage.name, Model.instance.resourcesData.tiersData.stageTiers[0].stageNames.Select(n => n + "(Clone)"));
            // Each spawn entry of the stage must have produced one active monster.
            Assert.Equal(stage.spawnDatas.Length, Play.Monsters().Count(m => m.gameObject.activeInHierarchy));
            // Starting the run must have cleared the first-play flag in the stored save, read back
            // through a new SaveData.
            Assert.False(new SaveData().LoadSaveDataNow().isFirstPlay);
        }

        [Fact]
        public void CastingAimsAndReleasesWithCooldownAndTheOverrideAtFullMana()
        {
            Play.Fresh();
            // Six extra skills join the starter for the seven skills asserted below, enough for
            // the loop to activate every SkillType once.
            var extra = new[] { "MultiFire", "Heal", "ManaRain", "TargetRain", "TripleBullet", "BigShot" };
            StartGame(new[] { "TestGame", "1", "SlimeField" }.Concat(extra.Select(e => SkillFolder + e)).ToArray());
            var player = Play.PlayerUnit;
            // Huge hp keeps the monsters alive so the shots never end the stage during the test.
            Play.Monsters().ForEach(m => m.hpComponent.hp = 100000);
            var mana = player.GetComponent<ManaComponent>();
            var activated = new List<SkillType>();
            int finished = 0;
            // Records the current skill type only for the player's activations; other units add an
            // empty array.
            Model.instance.gameEvent.onUnitActiveSkill.AddListener((unit, at) => activated.AddRange(unit == player ? new[] { unit.skillComponent.currentSkill.skillType } : new SkillType[0]));
            // Counts the player's finished actions; the waits below use this count as the step
            // number.
            Model.instance.gameEvent.onActorFinishedAction.AddListener(actor => finished += actor == player ? 1 : 0);
            Assert.Equal(7, player.skillComponent.skillList.Count);

            // The first aim must leave the override on with mana reading zero, and the second aim
            // at the same point must show Casting spell and end the first player action.
            Play.CastAt(new Vector3(-4, 0, 35));
            Assert.True(player.skillComponent.isOverrided);
            Assert.Equal(0, mana.mana);
            Play.CastAt(new Vector3(-4, 0, 35));
            Assert.Equal("Casting spell", Play.Text("Message"));
            Play.Until(() => finished == 1);
            Play.Command("wait 1.5");

            // Clicks skill buttons 2 to 7 in turn; only Cast-type skills need an aim, and each
            // must end exactly one more player action (finished reaching i) with the override off.
            for (int i = 2; i <= 7; i++)
            {
                Play.Command("click SkillButtonUI#" + i);
                if (player.skillComponent.currentSkill.activationType == SkillActivationType.Cast)
                {
                    Play.CastAt(new Vector3(0, 0, 40));
                }
                Play.Until(() => finished == i);
                Assert.False(player.skillComponent.isOverrided);
            }
            // Sorted lists compared: the seven activations must hold every SkillType value, so
            // each type ran once.
            Assert.Equal(System.Enum.GetValues(typeof(SkillType)).Cast<SkillType>().OrderBy(t => t), activated.OrderBy(t => t));
            Play.Command("wait 1.5");
            // Aiming again 1.5 seconds later must be refused with Not yet cooldown and add no
            // activation.
            Play.CastAt(new Vector3(0, 0, 40));
            Assert.Equal("Not yet cooldown", Play.Text("Message"));
            Assert.Equal(7, activated.Count);
        }

        [Fact]
        public void TheMoveControlMovesThePlayerSidewaysWithinTheArena()
        {
            Play.Fresh();
            StartGame("GameScene");
            var player = Play.PlayerUnit.transform;
            var start = player.position;
            // Pressing 30 to the right for 3 seconds must stop the player at x 10, the arena edge
            // the move test in SystemRuleTests also finds; dragging to -4 must end at x -4, with y
            // and z unchanged both times.
            Play.Command("press MoveUI 30 0");
            Play.Command("wait 3");
            Assert.Equal(new Vector3(10, start.y, start.z), player.position);
            Play.Command("drag MoveUI -4 50");
            Play.Command("wait 3");
            Assert.Equal(new Vector3(-4, start.y, start.z), player.position);
            Play.Command("release MoveUI -4 50");
            Assert.False(Play.PlayerUnit.moveComponent.isMoving);
        }

        [Fact]
        public void ShotsFlyHitAndKillAndASplittingUnitSplits()
        {
            Play.Fresh();
            // Tier 8 on SlimePit, which must hold exactly one monster with a SplitComponent.
            StartGame("TestGame", "8", "SlimePit");
            var big = Play.Monsters().Single(m => m.GetComponent<SplitComponent>() != null);
            var hp = big.hpComponent.hp;
            var died = new List<UnitActor>();
            Model.instance.gameEvent.onUnitDie.AddListener(died.Add);
            var before = Play.Monsters().Count;
            // Fires at the big unit once a second for up to 40 rounds until it dies; from the
            // second round on its hp must be below the starting value.
            for (int i = 0; i < 40 && !died.Contains(big); i++)
            {
                Play.Command("wait 0.5");
                Play.CastAt(big.transform.position);
                Play.Command("wait 0.5");
                Assert.True(big.hpComponent.hp < hp || i == 0);
            }
            Assert.Contains(big, died);
            Assert.NotNull(Play.Text("DamageText(Clone)"));
            Assert.Contains(Object.FindObjectsOfType<Transform>(), t => t.name.StartsWith("DeathEffect"));
            // Starting monsters minus the big one plus one per split position must equal those
            // alive now plus the other units that died; for example 3 monsters and 2 split
            // positions give 4.
            Assert.Equal(before - 1 + big.GetComponent<SplitComponent>().splitPositions.Length, Play.Monsters().Count + died.Count(d => d != big));
            // After the death delay plus 0.1 the big unit must be destroyed, which Unity's
            // overloaded == reports as equal to null.
            Play.Command("wait " + (big.deathDelay + 0.1f));
            Assert.True(big == null);
        }
    
        /// <summary>
        /// Each row names a tier, a stage and the comma-separated tags that its monsters' events
        /// must raise within 60 rounds.
        /// </summary>
        [Theory]
        [InlineData("3", "CrabBeach", "move,skill")]
        [InlineData("4", "Chapel", "heal,skill")]
        [InlineData("5", "Dojo", "clone,skill")]
        [InlineData("6", "Graveyard", "summon")]
        public void MonstersTakeTurnsThatFillTheRingAndRunTheirAI(string tier, string stage, string actions)
        {
            Play.Fresh();
            StartGame("TestGame", tier, stage);
            var seen = new HashSet<string>();
            var events = Model.instance.gameEvent;
            // Each listener tags an event as a monster or a player one, and only the monster tags
            // can satisfy a row; the move tag compares the move's owner with the player instead of
            // the unit type.
            events.onUnitActiveSkill.AddListener((unit, at) => seen.Add(unit.unitType == UnitType.Monster ? "skill" : "player"));
            events.onUnitHeal.AddListener((unit, amount) => seen.Add(unit.unitType == UnitType.Monster ? "heal" : "player heal"));
            events.onUnitMove.AddListener((move, at) => seen.Add(move.owner != Play.PlayerUnit ? "move" : "player move"));
            events.onUnitSummon.AddListener(unit => seen.Add("summon"));
            events.onUnitCreateShadowClone.AddListener(unit => seen.Add("clone"));
            var monster = Play.Monsters().Last();
            var ring = monster.GetComponent<TurnComponent>().turnUI.ringMeshRenderer;
            var hpUI = monster.GetComponent<MonsterHPUIComponent>().hpUIInstance;
            Assert.True(hpUI.gameObject.activeInHierarchy);
            // High hp on both sides keeps the fight going through the loop.
            Play.Monsters().ForEach(m => m.hpComponent.hp = 1000);
            Play.PlayerUnit.hpComponent.hp = 1000;
            float fullest = 0;
            bool tracked = false;
            // Each round aims at the last monster and waits half a second, stopping early once
            // every expected tag is seen. It also keeps the highest _Percentage the turn ring
            // reached and notes whether the hp text ever showed the damaged hp truncated to int.
            for (int i = 0; i < 60 && !actions.Split(',').All(seen.Contains); i++)
            {
                Play.CastAt(monster.transform.position);
                Play.Command("wait 0.5");
                fullest = Mathf.Max(fullest, ring.material.GetFloat("_Percentage"));
                tracked |= monster.hpComponent.hp < 1000 && hpUI.hpText.text == ((int)monster.hpComponent.hp).ToString();
            }
            // The seen tags serve as the failure message.
            Assert.True(actions.Split(',').All(seen.Contains), string.Join(",", seen));
            Assert.True(fullest > 0.5f);
            Assert.True(tracked);
        }

        [Fact]
        public void CoinsAndHeartsFlyToThePlayerAndAddGoldOrHeal()
        {
            Play.Fresh();
            StartGame("GameScene");
            // Raising both chances by 100 makes the slime's death drop a coin and a heart.
            Model.instance.gameEvent.onAddGoldChance.Invoke(100);
            Model.instance.gameEvent.onAddHeartChance.Invoke(100);
            var player = Play.PlayerUnit;
            // Hp 50 leaves room for the heart's heal, which must bring it to 75.
            player.hpComponent.hp = 50;
            var slime = Play.Monsters().First();
            // Keeps aiming at the first monster until it dies.
            Play.Until(() =>
            {
                Play.CastAt(slime.transform.position);
                Play.Command("wait 0.5");
                return slime.IsDeath();
            });
            // Exactly one coin and one heart must exist.
            var coin = Object.FindObjectsOfType<Transform>().Single(t => t.name.StartsWith("GoldCoin"));
            var heart = Object.FindObjectsOfType<Transform>().Single(t => t.name.StartsWith("Heart"));
            // After one second the coin must be at lower z than the slime, with gold still at 100.
            // After two more seconds both items are inactive, gold is 110, the Coins text shows it
            // and hp has risen by 25.
            Play.Command("wait 1");
            Assert.True(coin.position.z < slime.transform.position.z);
            Assert.Equal(100, Model.instance.saveData.gold);
            Play.Command("wait 2");
            Assert.False(coin.gameObject.activeSelf || heart.gameObject.activeSelf);
            Assert.Equal(110, Model.instance.saveData.gold);
            Assert.Equal("110", Play.Text("Coins"));
            Assert.Equal(75, player.hpComponent.hp);
        }

        /// <summary>
        /// The numbers on every part of the unit, and what the buffs tell the systems.
        /// </summary>
        static string State(UnitActor unit, List<string> told)
        {
            // For each component, its type name followed by the values of its public float and int
            // fields, so a change to any such field changes the string.
            var parts = unit.GetComponents<Component>().Select(c => c.GetType().Name + string.Join(",",
                c.GetType().GetFields().Where(f => f.FieldType == typeof(float) || f.FieldType == typeof(int)).Select(f => f.GetValue(c))));
            // The event tags come last, so a buff that only raises an event still changes the
            // result.
            return string.Join(";", parts) + string.Join(",", told);
        }

        [Fact]
        public void EveryBuffTakesEffectOnThePlayer()
        {
            Play.Fresh();
            StartGame("GameScene");
            var player = Play.PlayerUnit;
            // Hp 10 leaves room for a buff that raises hp to show as a change.
            player.hpComponent.hp = 10;
            var told = new List<string>();
            var events = Model.instance.gameEvent;
            events.onIncreaseCooldownReduction.AddListener(f => told.Add("cooldown"));
            events.onIncreaseCooldownImmediateOnCrit.AddListener(f => told.Add("crit cooldown"));
            events.onAddGoldChance.AddListener(f => told.Add("gold"));
            events.onAddHeartChance.AddListener(f => told.Add("heart"));
            // The loaded assets must cover the BuffData subclasses one to one, compared as sorted
            // types.
            var buffs = Resources.LoadAll<BuffData>("ScriptableObjects/BuffRewardDatas");
            var classes = typeof(BuffData).Assembly.GetTypes().Where(t => t.IsSubclassOf(typeof(BuffData)));
            Assert.Equal(classes.OrderBy(t => t.Name), buffs.Select(b => b.GetType()).OrderBy(t => t.Name));
            // Each buff added through the event must change the player's state string.
            foreach (var buff in buffs)
            {
                var before = State(player, told);
                events.onUnitAddBuff.Invoke(player, buff);
                Assert.NotEqual(before, State(player, told));
            }
            // The list must hold every loaded buff plus one more that was present before the loop.
            Assert.Equal(buffs.Length + 1, player.buffComponent.buffList.Count);
        }
    }
}
