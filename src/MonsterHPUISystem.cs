namespace ZenroTia
{
    using System.Collections.Generic;
    using UnityEngine;

    /// <summary>
    /// Keeps monster health bars in sync with hp and with the global show or hide switch.
    /// </summary>
    public class MonsterHPUISystem : ASystem
    {
        private bool isCurrentlyActive;
        private List<MonsterHPUI> monsterHPUIs = new List<MonsterHPUI>();

        public MonsterHPUISystem()
        {
            Model.instance.gameEvent.onSetActiveMonsterHP.AddListener(SetActiveMonsterHPUI);
            Model.instance.gameEvent.onUnitDie.AddListener(OnUnitHPChanged);
            Model.instance.gameEvent.onUnitTakeDamage.AddListener(OnUnitHPChanged);
        }

        public override void OnAddActor(Actor actor)
        {
            MonsterHPUIComponent hpUIComponent = actor.GetComponent<MonsterHPUIComponent>();
            if (hpUIComponent != null)
            {
                MonsterHPUI hpUI = hpUIComponent.CreateHPUI();
                monsterHPUIs.Add(hpUI);
                // New bars follow the current switch, so monsters spawned while bars are hidden
                // stay hidden.
                hpUI.gameObject.SetActive(isCurrentlyActive);

                UnitActor unitActor = actor as UnitActor;
                if (unitActor != null)
                {
                    hpUI.SetHP(unitActor.hpComponent.hp);
                }
            }
        }

        public override void OnRemoveActor(Actor actor)
        {
            MonsterHPUIComponent hpUIComponent = actor.GetComponent<MonsterHPUIComponent>();
            if (hpUIComponent != null)
            {
                // Only stops tracking the bar; the bar object itself is not destroyed here.
                monsterHPUIs.Remove(hpUIComponent.hpUIInstance);
            }
        }

        /// <summary>
        /// Also runs on death, so the bar shows the final hp.
        /// </summary>
        public void OnUnitHPChanged(UnitActor actor)
        {
            MonsterHPUIComponent hpUIComponent = actor.GetComponent<MonsterHPUIComponent>();
            if (hpUIComponent != null)
            {
                hpUIComponent.hpUIInstance.SetHP(actor.hpComponent.hp);
            }
        }

        public void SetActiveMonsterHPUI(bool active)
        {
            isCurrentlyActive = active;
            int length = monsterHPUIs.Count;
            for (int i = 0; i < length; i++)
            {
                monsterHPUIs[i].gameObject.SetActive(active);
            }
        }

        public override void Destructor()
        {
            monsterHPUIs.Clear();
            Model.instance.gameEvent.onSetActiveMonsterHP.RemoveListener(SetActiveMonsterHPUI);
            Model.instance.gameEvent.onUnitDie.RemoveListener(OnUnitHPChanged);
            Model.instance.gameEvent.onUnitTakeDamage.RemoveListener(OnUnitHPChanged);
        }
    }
}
