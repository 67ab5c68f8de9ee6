/*
 * Tests the combat and buff rules of GameMechanicSystem on units built from the game's assets, by
 * raising GameEvent events directly instead of playing. xUnit builds a new instance for each test,
 * so each test gets a freshly booted model, its own mechanic inside a new MasterSystem, a player
 * at z 10 and a stage that has already started. Hit puts an attack prefab one unit to the left of
 * the target and raises onUnitBeingAttacked. Every object registered for auto-hide is logged in
 * texts, by its text or its name, and the tests compare that log and the HP values with worked
 * numbers.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

namespace ZenroTia.Tests
{
    /// <summary>
    /// The rules of GameMechanicSystem and of the buffs, on units from the assets, after the
    /// stage has started.
    /// </summary>
    public class MechanicRuleTests
    {
        /// <summary>
        /// Events of the model booted by Rules.Boot; listeners added here last only for this test's
        /// model.
        /// </summary>
        readonly GameEvent events;
        readonly GameMechanicSystem mechanic;
        readonly UnitActor player;
        /// <summary>
        /// Log of auto-hide objects: a TextMeshPro's text such as "5" or "Blocked", or else the
        /// object's name such as "DeathEffect(Clone)".
        /// </summary>
        readonly List<string> texts = new List<string>();

        public MechanicRuleTests()
        {
            events = Rules.Boot();
            mechanic = new GameMechanicSystem();
            // The mechanic is placed in the model's MasterSystem with a new ObjectPoolSystem
            // before any unit is made.
            Model.instance.masterSystem = new MasterSystem(mechanic, new ObjectPoolSystem());
            player = Rules.Unit("Player", UnitType.Player, new Vector3(0, 0, 10));
            // The stage starts before the listener below is added, so nothing shown during the
            // start goes into texts.
            events.onStartStage.Invoke();
            events.onRegisterAutoHideObject.AddListener((shown, period) => texts.Add(shown.GetComponent<TMPro.TextMeshPro>()?.text ?? shown.name));
        }

        /// <summary>
        /// HP is overwritten after spawning, 1000 by default, so the damage sums below don't depend
        /// on the asset's HP.
        /// </summary>
        static UnitActor Monster(string name = "Slime", float hp = 1000)
        {
            var monster = Rules.Unit(name, UnitType.Monster, new Vector3(0, 0, 30));
            monster.hpComponent.hp = hp;
            return monster;
        }

        static BuffData Buff(string name) => Resources.Load<BuffData>("ScriptableObjects/BuffRewardDatas/" + name);

        /// <summary>
        /// The attack is returned so a test can read where it landed.
        /// </summary>
        AttackActor Hit(UnitActor target, UnitActor owner, float damage, string shot = "PlayerShot")
        {
            var attack = Object.Instantiate(Resources.Load<AttackActor>("Prefabs/Attacks/" + shot));
            // One unit to the left of the target, on the same z.
            attack.transform.position = target.transform.position + new Vector3(-1, 0, 0);
            attack.owner = owner;
            attack.damage = damage;
            events.onUnitBeingAttacked.Invoke(target, attack);
            return attack;
        }

        [Fact]
        public void AHitFromTheSameSideDoesNothing()
        {
            var monster = Monster();
            var other = Monster();
            Hit(other, monster, 5);
            Assert.Equal(1000, other.hpComponent.hp);
            Hit(player, monster, 5);
            Assert.Equal(195, player.hpComponent.hp);
        }

        [Fact]
        public void ALivingShieldThenABlockThenAnEvadeStopAHit()
        {
            var golem = Monster("Golem");
            var stones = Object.FindObjectsOfType<UnitActor>().Where(u => u.transform.parent == golem.transform).ToList();
            Assert.Equal(2, stones.Count);
            Hit(golem, player, 5);
            stones[0].hpComponent.hp = 0;
            Hit(golem, player, 5);
            stones[1].hpComponent.hp = 0;
            golem.defendComponent.blockChance = 100;
            Hit(golem, player, 5);
            golem.defendComponent.blockChance = 0;
            golem.defendComponent.evadeChance = 100;
            Hit(golem, player, 5);
            golem.defendComponent.evadeChance = 0;
            Hit(golem, player, 5);
            Assert.Equal(new[] { "Guarded", "Guarded", "Blocked", "Dodged", "5" }, texts);
            Assert.Equal(995, golem.hpComponent.hp);
        }

        [Fact]
        public void ACritMultipliesTheDamageAndRaisesTheAttackersMaxHP()
        {
            var monster = Monster();
            var crits = new List<UnitActor>();
            events.onUnitCrit.AddListener(crits.Add);
            player.attackComponent.damageMultiplier = 2;
            player.attackComponent.criticalDamage = 3;
            player.hpComponent.increaseHPAmountOnCrit = 5;
            Hit(monster, player, 4);
            Assert.Equal(992, monster.hpComponent.hp);
            Assert.Empty(crits);
            player.attackComponent.criticalChance = 100;
            Hit(monster, player, 4);
            Assert.Equal(968, monster.hpComponent.hp);
            Assert.Equal(new[] { player }, crits);
            Assert.Equal((205f, 200f), (player.hpComponent.maxHP, player.hpComponent.hp));
        }

        [Fact]
        public void DefenceTakesItsPowerAndAShareOfTheDamageTakenButLeavesAtLeastOne()
        {
            var monster = Monster();
            monster.defendComponent.defendPower = 2;
            monster.defendComponent.defendPerTotalDamage = 0.5f;
            Hit(monster, player, 12);
            Assert.Equal(990, monster.hpComponent.hp);
            Hit(monster, player, 12);
            Assert.Equal(985, monster.hpComponent.hp);
            Hit(monster, player, 3);
            Assert.Equal(984, monster.hpComponent.hp);
        }

        [Fact]
        public void LifeStealHealsAShareOfTheWholeDamageDoneThroughTheHealMultiplier()
        {
            var monster = Monster();
            monster.defendComponent.defendPower = 2;
            events.onUnitAddBuff.Invoke(player, Buff("LifeStealBuffData"));
            player.hpComponent.healMultiplier = 3;
            player.hpComponent.hp = 100;
            Hit(monster, player, 42.5f);
            Assert.Equal(112, player.hpComponent.hp, 3);
        }

        [Fact]
        public void AHealStopsAtMaxHP()
        {
            player.hpComponent.hp = 100;
            events.onUnitHeal.Invoke(player, 60);
            Assert.Equal(160, player.hpComponent.hp);
            events.onUnitHeal.Invoke(player, 60);
            Assert.Equal(200, player.hpComponent.hp);
        }

        [Fact]
        public void ArmourBreakTakesItsPowerOnceOnACritAndTwiceOtherwise()
        {
            var monster = Monster();
            events.onUnitAddBuff.Invoke(player, Buff("ArmorBreakBuff"));
            float power = player.GetComponent<ArmorBreakComponent>().armorBreakPower;
            Hit(monster, player, 5);
            Assert.Equal(-2 * power, monster.defendComponent.defendPower);
            player.attackComponent.criticalChance = 100;
            Hit(monster, player, 5);
            Assert.Equal(-3 * power, monster.defendComponent.defendPower);
        }

        [Fact]
        public void AForcefulHitPushesTheTargetAlongZ()
        {
            var monster = Monster();
            var pushes = new List<(AMoveComponent, Vector3)>();
            events.onUnitPushed.AddListener((move, to) => pushes.Add((move, to)));
            var force = player.gameObject.AddComponent<ForceComponent>();
            force.forceChance = 100;
            Hit(monster, player, 5);
            force.forceValue = 3;
            Hit(monster, player, 5);
            Assert.Equal(new[] { (monster.moveComponent, new Vector3(0, 0, 33)) }, pushes);
        }

        [Fact]
        public void DamageOverTimeTicksAfterEachFullPeriodAndEndsAfterItsTime()
        {
            var monster = Monster();
            Hit(monster, player, 10, "PlayerBigShot");
            var ticking = monster.GetComponent<DamagePerSecondComponent>();
            var hp = new List<float>();
            int gone = -1;
            for (int i = 0; i < 14; i++)
            {
                Application.RunFrame(0.25f);
                // gone keeps the first step at which Unity reports the component destroyed,
                // checked before that step's mechanic update; the test expects 13.
                gone = gone < 0 && ticking == null ? i : gone;
                mechanic.OnUpdate(0.25f);
                hp.Add(monster.hpComponent.hp);
            }
            Assert.Equal(new float[] { 990, 990, 990, 990, 988, 988, 988, 988, 988, 986, 986, 986, 986, 986 }, hp);
            Assert.Equal(13, gone);
        }

        [Fact]
        public void ATickThatKillsRunsTheDeathOnceAndTheDeadTakeNoMoreTicks()
        {
            var big = Monster("BigSlime", 11);
            var died = new List<UnitActor>();
            events.onUnitDie.AddListener(died.Add);
            Hit(big, player, 10, "PlayerBigShot");
            for (int i = 0; i < 14; i++)
            {
                Application.RunFrame(0.25f);
                mechanic.OnUpdate(0.25f);
            }
            Assert.Equal(new[] { big }, died);
            Assert.Equal(-1, big.hpComponent.hp);
            Assert.Equal(2, Object.FindObjectsOfType<UnitActor>().Count(u => u.name.StartsWith("SmallSlime")));
        }

        /// <summary>
        /// A buff that counts each OnUpdate it receives as an IUpdate.
        /// </summary>
        class TickingBuff : BuffData, IUpdate
        {
            public int ticks;

            public void OnUpdate(float deltatime) => ticks++;
        }

        [Fact]
        public void BuffsRemovedAllAtOnceAreUpdatedNoMore()
        {
            events.onUnitAddBuff.Invoke(player, ScriptableObject.CreateInstance<TickingBuff>());
            var added = (TickingBuff)player.buffComponent.buffList.Single();
            mechanic.OnUpdate(0.1f);
            events.onUnitRemoveAllBuff.Invoke(player);
            mechanic.OnUpdate(0.1f);
            Assert.Equal(1, added.ticks);
        }

        [Fact]
        public void ASplashSpawnsTheAttackersAreaShotWhereTheHitLanded()
        {
            var monster = Monster();
            events.onUnitAddBuff.Invoke(player, Buff("SplashDamageBuff"));
            player.GetComponent<SplashComponent>().splashChance = 100;
            var hit = Hit(monster, player, 7);
            var splash = Object.FindObjectsOfType<AttackActor>().Single(a => a.name == "SplashShot(Clone)");
            Assert.Equal((player, hit.transform.position), (splash.owner, splash.transform.position));
        }

        [Fact]
        public void AKilledUnitDiesSplitsAndIsGoneAfterItsDelay()
        {
            var big = Monster("BigSlime", 5);
            var added = new List<UnitActor>();
            var died = new List<UnitActor>();
            events.onAddedActor.AddListener(actor => added.Add(actor as UnitActor));
            events.onUnitDie.AddListener(died.Add);
            Hit(big, player, 9);
            Assert.Equal(new[] { big }, died);
            Assert.Equal("Death", big.animator.stateName);
            Assert.Contains("DeathEffect(Clone)", texts);
            Assert.Equal(new[] { new Vector3(-2, 0, 30), new Vector3(2, 0, 30) }, added.Select(u => u.transform.position));
            Assert.All(added, u => Assert.True(u.unitType == UnitType.Monster && u.name.StartsWith("SmallSlime")));
            Play.Until(() => big == null, big.deathDelay + 0.1f);
        }

        /// <summary>
        /// Every number on the unit's parts that differs from a new part's, and the cooldown
        /// changes sent.
        /// </summary>
        static string State(UnitActor unit, float sent)
        {
            // Public and non-public instance fields of each MonoBehaviour on the unit; only int
            // and float fields whose values differ from a new instance of the same type are
            // listed.
            var flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
            // Joined into one string so two states compare as text, e.g. "HPComponent.hp=195 sent
            // 0".
            return string.Join(" ", unit.GetComponents<MonoBehaviour>().SelectMany(part =>
            {
                var blank = System.Activator.CreateInstance(part.GetType());
                return part.GetType().GetFields(flags)
                    .Where(f => (f.FieldType == typeof(float) || f.FieldType == typeof(int)) && !f.GetValue(part).Equals(f.GetValue(blank)))
                    .Select(f => part.GetType().Name + "." + f.Name + "=" + f.GetValue(part));
            })) + " sent " + sent;
        }

        [Fact]
        public void EachBuffWithARemovalUndoesWhatItsAdditionDid()
        {
            // Sum of the cooldown changes sent by events; a buff that sends one on addition must
            // send the opposite on removal for the sum to come back.
            float sent = 0;
            events.onIncreaseCooldownReduction.AddListener(value => sent += value);
            events.onIncreaseCooldownImmediateOnCrit.AddListener(value => sent += value);
            // Only the BuffData subclasses that declare their own OnRemoveFrom, sorted by name.
            var classes = typeof(BuffData).Assembly.GetTypes()
                .Where(t => t.IsSubclassOf(typeof(BuffData)) && t.GetMethod("OnRemoveFrom").DeclaringType == t).OrderBy(t => t.Name);
            var buffs = Resources.LoadAll<BuffData>("ScriptableObjects/BuffRewardDatas").Where(b => classes.Contains(b.GetType())).ToList();
            // Every such class needs at least one asset among the buff rewards.
            Assert.Equal(classes, buffs.Select(b => b.GetType()).Distinct().OrderBy(t => t.Name));
            foreach (var buff in buffs)
            {
                // Adding each buff must change the state, and removing the last buff in the list
                // must restore it exactly.
                string before = State(player, sent);
                events.onUnitAddBuff.Invoke(player, buff);
                Assert.NotEqual(before, State(player, sent));
                events.onUnitRemoveBuff.Invoke(player, player.buffComponent.buffList.Last());
                Assert.Equal(before, State(player, sent));
            }
            // After every pair of addition and removal the player has no buffs left.
            Assert.Empty(player.buffComponent.buffList);
        }
    }
}
