/*
 * Checks single systems on a booted game. Each test instance calls Rules.Boot, creates only the
 * system under test and spawns units from prefabs with Rules.Unit. Events are raised by hand on
 * the shared GameEvent, and systems advance through direct OnUpdate calls, with
 * Application.RunFrame moving the frame clock where Step or the shake test need it. AIRuleTests
 * builds an AISystem per instance and records each slime turn as one offset: the move target minus
 * the start, or zero when the turn only ends.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

namespace ZenroTia.Tests
{
    /// <summary>
    /// The rules of the turn, AI, move, drop, pool, auto hide and sound systems, each built alone
    /// on the booted game, and of the camera shake.
    /// </summary>
    public class SystemRuleTests
    {
        /// <summary>
        /// xUnit makes a new instance for each test, so this field boots the game afresh every
        /// time.
        /// </summary>
        readonly GameEvent events = Rules.Boot();

        [Fact]
        public void TurnSpeedNeverFallsUnderAFifth()
        {
            var turns = new TurnSystem();
            new MasterSystem(turns);
            var turn = Rules.Unit("Slime", UnitType.Monster, Vector3.zero).GetComponent<TurnComponent>();
            // Speed 0 still adds a fifth per second, so one update of 1 gives 0.2; speed 0.5 then
            // adds 0.5 for 0.7, compared to four decimal places.
            events.onMonsterSpeedChanged.Invoke(0);
            turns.OnUpdate(1);
            Assert.Equal(0.2f, turn.turnCount, 4);
            events.onMonsterSpeedChanged.Invoke(0.5f);
            turns.OnUpdate(1);
            Assert.Equal(0.7f, turn.turnCount, 4);
        }

        [Fact]
        public void AHitResetsTheTurnOfAUnitThatAsksForIt()
        {
            var turns = new TurnSystem();
            new MasterSystem(turns);
            var unit = Rules.Unit("Slime", UnitType.Monster, Vector3.zero);
            var turn = unit.GetComponent<TurnComponent>();
            // One second brings the count to 1; a hit leaves it there while resetActionOnHit is
            // off and sets it to 0 once it is on.
            turns.OnUpdate(1);
            events.onUnitTakeDamage.Invoke(unit);
            Assert.Equal(1, turn.turnCount);
            turn.resetActionOnHit = true;
            events.onUnitTakeDamage.Invoke(unit);
            Assert.Equal(0, turn.turnCount);
        }

        /// <summary>
        /// Advances Unity's frame clock and the system together, frames times, by seconds each, 0.1
        /// by default.
        /// </summary>
        static void Step(IUpdateSystem system, int frames, float seconds = 0.1f)
        {
            for (int i = 0; i < frames; i++)
            {
                Application.RunFrame(seconds);
                system.OnUpdate(seconds);
            }
        }

        [Fact]
        public void AMoveStaysInsideTheArena()
        {
            var moves = new MoveSystem();
            var unit = Rules.Unit("Player", UnitType.Player, new Vector3(0, 0, 5));
            var finished = new List<Actor>();
            events.onActorFinishedAction.AddListener(finished.Add);
            // Target (30, -20) ends at (10, 0, 0) and (-40, 90) at (-10, 0, 60), so x stops at 10
            // or -10 and z at 0 or 60; each move ends exactly one action.
            events.onUnitMove.Invoke(unit.moveComponent, new Vector3(30, 0, -20));
            Step(moves, 100);
            Assert.Equal(new Vector3(10, 0, 0), unit.transform.position);
            Assert.Single(finished);
            events.onUnitMove.Invoke(unit.moveComponent, new Vector3(-40, 0, 90));
            Step(moves, 100);
            Assert.Equal(new Vector3(-10, 0, 60), unit.transform.position);
            Assert.Equal(2, finished.Count);
        }

        [Fact]
        public void AFinishedMoveEndsTheActionOnceAndIdles()
        {
            var moves = new MoveSystem();
            var unit = Rules.Unit("Slime", UnitType.Monster, new Vector3(0, 0, 5));
            var finished = new List<Actor>();
            events.onActorFinishedAction.AddListener(finished.Add);
            // The animator switches to Move at once; three 0.1 steps reach (3, 0, 5) without a
            // finish, and the single finish with Idle comes within the next two steps.
            events.onUnitMove.Invoke(unit.moveComponent, new Vector3(3, 0, 5));
            Assert.Equal("Move", unit.animator.stateName);
            Step(moves, 3);
            Assert.Equal(new Vector3(3, 0, 5), unit.transform.position);
            Assert.Empty(finished);
            Step(moves, 2);
            Assert.Equal(new Actor[] { unit }, finished);
            Assert.Equal("Idle", unit.animator.stateName);
        }

        [Fact]
        public void AMoveOrderedWhenTheLastOneEndsRunsAndEndsToo()
        {
            var moves = new MoveSystem();
            var unit = Rules.Unit("Slime", UnitType.Monster, new Vector3(0, 0, 5));
            var finished = new List<Actor>();
            // The listener orders a second move from inside the first finish; that move must still
            // run to (-3, 0, 5) and raise its own finish.
            events.onActorFinishedAction.AddListener(actor =>
            {
                finished.Add(actor);
                if (finished.Count == 1)
                {
                    events.onUnitMove.Invoke(unit.moveComponent, new Vector3(-3, 0, 5));
                }
            });
            events.onUnitMove.Invoke(unit.moveComponent, new Vector3(3, 0, 5));
            Step(moves, 20);
            Assert.Equal(new Vector3(-3, 0, 5), unit.transform.position);
            Assert.Equal(2, finished.Count);
        }

        [Fact]
        public void AWeakShakeAfterAStrongOneKeepsItsOwnStrength()
        {
            var shaker = Model.instance.cameraShaker;
            // A 0.3 shake runs through ten 0.1 frames, then ShakeCamera(0.01f, 0.3f) starts; for
            // three frames the x and y offset must stay within 0.01, so the earlier strength does
            // not carry over.
            shaker.ShakeCamera(0.3f, 0.3f);
            for (int i = 0; i < 10; i++)
            {
                Application.RunFrame(0.1f);
            }
            shaker.ShakeCamera(0.01f, 0.3f);
            for (int i = 0; i < 3; i++)
            {
                Application.RunFrame(0.1f);
                Assert.InRange(shaker.transform.localPosition.x, -0.01f, 0.01f);
                Assert.InRange(shaker.transform.localPosition.y, -0.01f, 0.01f);
            }
        }

        /// <summary>
        /// Drops with every chance raised by 100, so each death drops a heart and a coin: the
        /// system, the player and the list of what is spawned.
        /// </summary>
        (DropItemSystem, UnitActor, List<GameObject>) Drops()
        {
            // The pool must exist for the drops to get instances; the player position is set to
            // the origin, where the player is spawned.
            new ObjectPoolSystem();
            var drops = new DropItemSystem();
            Model.instance.gameFunction.GetPlayerPosition = () => Vector3.zero;
            var player = Rules.Unit("Player", UnitType.Player, Vector3.zero);
            var dropped = new List<GameObject>();
            // Records every spawned effect in order.
            events.onSpawnEffect.AddListener(dropped.Add);
            events.onAddGoldChance.Invoke(100);
            events.onAddHeartChance.Invoke(100);
            return (drops, player, dropped);
        }

        [Fact]
        public void ADeathRollsAHeartAndThenACoinGoldFirst()
        {
            var (_, player, dropped) = Drops();
            events.onUnitDie.Invoke(Rules.Unit("Slime", UnitType.Monster, new Vector3(0, 0, 30)));
            // The player's own death drops nothing: the list holds only the slime's heart and then
            // its coin.
            events.onUnitDie.Invoke(player);
            Assert.Equal(new[] { "Heart(Clone)", "GoldCoin(Clone)" }, dropped.Select(d => d.name));
        }

        [Fact]
        public void ClearingTheStageHandsOverEveryDropStillInFlight()
        {
            var (drops, player, dropped) = Drops();
            var heals = new List<(UnitActor, float)>();
            events.onUnitHeal.AddListener((unit, amount) => heals.Add((unit, amount)));
            events.onUnitDie.Invoke(Rules.Unit("Slime", UnitType.Monster, new Vector3(0, 0, 30)));
            events.onUnitDie.Invoke(Rules.Unit("Slime", UnitType.Monster, new Vector3(0, 0, 40)));
            // One second in, no heal has landed; clearing the stage must hand over both hearts as
            // two heals of 25 and both coins' gold (100 + 2 × 10 = 120), and hide every dropped
            // item.
            Step(drops, 1, 1);
            Assert.Empty(heals);
            events.onStageClearing.Invoke();
            Assert.Equal(new[] { (player, 25f), (player, 25f) }, heals);
            Assert.Equal(120, Model.instance.saveData.gold);
            Assert.All(dropped, d => Assert.False(d.activeSelf));
            // Three more seconds add no heal, so handed-over drops do not land a second time.
            Step(drops, 1, 3);
            Assert.Equal(2, heals.Count);
        }

        [Fact]
        public void ThePoolHandsOutAnInactiveInstanceBeforeMakingANewOne()
        {
            new ObjectPoolSystem();
            var heart = Resources.Load<GameObject>("Prefabs/DropItem/Heart");
            var get = Model.instance.gameFunction.GetPoolInstance;
            // Two gets while both are active give two objects; deactivating the first makes the
            // next get return it active again, and with both active a further get makes a new one.
            var first = get(heart);
            var second = get(heart);
            Assert.NotSame(first, second);
            first.SetActive(false);
            Assert.Same(first, get(heart));
            Assert.True(first.activeSelf);
            Assert.DoesNotContain(get(heart), new[] { first, second });
        }

        [Fact]
        public void AnObjectIsHiddenOnlyAfterItsPeriodHasPassed()
        {
            var hides = new AutoHideSystem();
            var shown = new GameObject("Shown");
            // Period 1: two updates of 0.5 reach exactly 1 and the object stays shown, then 0.01
            // more hides it, so the elapsed time must exceed the period.
            events.onRegisterAutoHideObject.Invoke(shown, 1);
            hides.OnUpdate(0.5f);
            hides.OnUpdate(0.5f);
            Assert.True(shown.activeSelf);
            hides.OnUpdate(0.01f);
            Assert.False(shown.activeSelf);
        }

        [Fact]
        public void ASoundAlreadyPlayedThisFrameWaitsAndFiveWaitingPlayAFrame()
        {
            var sounds = new SoundEffectSystem();
            sounds.Init();
            var click = Resources.Load<AudioClip>("Sounds/ClickSound");
            var warp = Resources.Load<AudioClip>("Sounds/WarpSound");
            var played = Model.instance.soundEffect.playedOneShots;
            // Clears the one-shot log so only this test's sounds count.
            played.Clear();
            GameObject Effect(AudioClip clip)
            {
                var effect = new GameObject("Effect");
                effect.AddComponent<SoundEffectComponent>().audioClip = clip;
                return effect;
            }
            // Seven clicks and one warp in the same frame: the first click and the warp play at
            // once and the six other clicks wait.
            foreach (var clip in Enumerable.Repeat(click, 7).Append(warp))
            {
                events.onSpawnEffect.Invoke(Effect(clip));
            }
            Assert.Equal(new[] { click, warp }, played);
            // Each update plays up to five waiting clips, 2 + 5 = 7, then the last one for 8; with
            // nothing waiting, another click plays at once for 9.
            sounds.OnUpdate(0);
            Assert.Equal(7, played.Count);
            sounds.OnUpdate(0);
            Assert.Equal(8, played.Count);
            events.onSpawnEffect.Invoke(Effect(click));
            Assert.Equal(9, played.Count);
        }
    }

    /// <summary>
    /// The AI's choice, on a slime (move range 4, attack range 25) whose strategies the test sets.
    /// </summary>
    public class AIRuleTests
    {
        /// <summary>
        /// Offsets of the slime's move range in each direction; Forward points to lower z, toward
        /// the player at the origin.
        /// </summary>
        static readonly Vector3 Left = new Vector3(-4, 0, 0), Right = new Vector3(4, 0, 0), Forward = new Vector3(0, 0, -4), Back = new Vector3(0, 0, 4);
        readonly GameEvent events = Rules.Boot();
        /// <summary>
        /// One entry per AI result: a move's target minus the slime's start, or zero for a finished
        /// action.
        /// </summary>
        readonly List<Vector3> taken = new List<Vector3>();
        Vector3 at, playerAt;

        /// <summary>
        /// Each instance builds its AISystem and points the player position at playerAt, so each
        /// Turn can place the player.
        /// </summary>
        public AIRuleTests()
        {
            new AISystem();
            Model.instance.gameFunction.GetPlayerPosition = () => playerAt;
            events.onUnitMove.AddListener((move, to) => taken.Add(to - at));
            events.onActorFinishedAction.AddListener(actor => taken.Add(Vector3.zero));
        }

        /// <summary>
        /// The move the slime makes on its turn, or zero when it only ends its turn.
        /// </summary>
        Vector3 Turn(Vector3 unitAt, Vector3 playerAt, params (AIConditionType, AIActionType)[] strategies)
        {
            at = unitAt;
            this.playerAt = playerAt;
            taken.Clear();
            // A new slime takes its turn with the given strategies and is deactivated afterwards,
            // so later turns meet only the blocker and their own slime.
            var slime = Rules.Unit("Slime", UnitType.Monster, at);
            slime.GetComponent<AIComponent>().strategies = strategies.Select(s => new AIStrategy { conditionTypes = s.Item1, actionType = s.Item2 }).ToArray();
            events.onActorTakingTurn.Invoke(slime);
            slime.gameObject.SetActive(false);
            // Single fails if the turn both moved and finished, or did neither.
            return taken.Single();
        }

        [Fact]
        public void TheFirstStrategyWhoseConditionHoldsIsTaken()
        {
            var far = new Vector3(0, 0, 30);
            // At z 30 the slime is far: CloseToPlayer fails and FarFromPlayer's MoveRight wins
            // over the later None; a leading None wins at once; with no condition met the turn
            // only ends and gives zero.
            Assert.Equal(Right, Turn(far, Vector3.zero, (AIConditionType.CloseToPlayer, AIActionType.MoveLeft), (AIConditionType.FarFromPlayer, AIActionType.MoveRight), (AIConditionType.None, AIActionType.MoveBack)));
            Assert.Equal(Back, Turn(far, Vector3.zero, (AIConditionType.None, AIActionType.MoveBack), (AIConditionType.FarFromPlayer, AIActionType.MoveRight)));
            Assert.Equal(Vector3.zero, Turn(far, Vector3.zero, (AIConditionType.CloseToPlayer, AIActionType.MoveLeft)));
        }

        [Fact]
        public void CloseToThePlayerMeansWithinMoveRangePlusThreeOnZAlone()
        {
            // The player sits at x 50, so only z counts: z 7 is within 4 + 3 = 7 and close, while
            // z 7.5 and z -8 are far.
            var playerAt = new Vector3(50, 0, 0);
            var strategies = new[] { (AIConditionType.CloseToPlayer, AIActionType.MoveLeft), (AIConditionType.FarFromPlayer, AIActionType.MoveRight) };
            Assert.Equal(Left, Turn(new Vector3(0, 0, 7), playerAt, strategies));
            Assert.Equal(Right, Turn(new Vector3(0, 0, 7.5f), playerAt, strategies));
            Assert.Equal(Right, Turn(new Vector3(0, 0, -8), playerAt, strategies));
        }

        [Fact]
        public void ShouldMoveWhenFarWithRoomAheadAndAMonsterBehindOrThePlayerOutOfRange()
        {
            // A blocker ahead at 28 stops a slime at 30; one behind at 22 lets a slime at 20 move;
            // at z 7 the slime stays despite one behind. With no blocker, 30 is beyond the attack
            // range and moves, while 20 stays.
            var strategies = new[] { (AIConditionType.ShouldMove, AIActionType.MoveForward), (AIConditionType.None, AIActionType.MoveBack) };
            var blocker = Object.Instantiate(Resources.Load<GameObject>("Prefabs/Units/Slime"));
            blocker.transform.position = new Vector3(0, 1, 28);
            Assert.Equal(Back, Turn(new Vector3(0, 0, 30), Vector3.zero, strategies));
            blocker.transform.position = new Vector3(0, 1, 22);
            Assert.Equal(Forward, Turn(new Vector3(0, 0, 20), Vector3.zero, strategies));
            blocker.transform.position = new Vector3(0, 1, 9);
            Assert.Equal(Back, Turn(new Vector3(0, 0, 7), Vector3.zero, strategies));
            blocker.SetActive(false);
            Assert.Equal(Forward, Turn(new Vector3(0, 0, 30), Vector3.zero, strategies));
            Assert.Equal(Back, Turn(new Vector3(0, 0, 20), Vector3.zero, strategies));
        }
    }
}
