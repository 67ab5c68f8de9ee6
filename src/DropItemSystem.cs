namespace ZenroTia
{
    using System;
    using System.Collections.Generic;
    using TMPro;
    using UnityEngine;

    /// <summary>
    /// Rolls coin and heart drops when an enemy dies and flies each drop to the player over
    /// itemMovePeriod seconds, then applies it.
    /// </summary>
    public class DropItemSystem : ASystem, IUpdateSystem
    {
        #region Drop Item Class
        private class DropItem
        {
            public DropItemType dropItemType;
            public Vector3 startPosition;
            public Transform transform;
            public float timeCount;
        }
        #endregion

        #region ETC Panel
        /// <summary>
        /// World position of the coin counter.
        /// </summary>
        private Vector3 coinUIPosition = new Vector3(-4, 28, 35);

        /// <summary>
        /// Seconds each drop takes to reach the player.
        /// </summary>
        private const float itemMovePeriod = 2.5f;
        #endregion

        #region Drop Parameters
        /// <summary>
        /// Cached count of dropItems; it must be updated after every add or remove, because the
        /// update loop iterates by it.
        /// </summary>
        private int dropItemNumbers;

        private Vector3 offsetPosition = Vector3.up * 2;

        private List<DropItem> dropItems = new List<DropItem>();

        /// <summary>
        /// Chances are in percent out of 100; 6 means a 6% roll.
        /// </summary>
        private int dropBronzeChance = 6; 
        private int dropSilverChance = 4;
        private int dropGoldChance = 2;
        private int dropHeartChance = 3;

        private int heartHealAmount = 25;
        private int bronzeAmount = 1;
        private int silverAmount = 4;
        private int goldAmount = 10;
        private bool canDropItem = true;
        #endregion

        #region Fields
        private CoinUI coinUI;
        private UnitActor playerActor; 
        #endregion

        public DropItemSystem()
        {
            GameObject gameSceneCoinUIObject 
                = GameObject.Instantiate(Model.instance.resourcesData.gameSceneCoinUI);
            gameSceneCoinUIObject.transform.position = coinUIPosition;
            coinUI = gameSceneCoinUIObject.GetComponent<CoinUI>();
            coinUI.gameObject.SetActive(false);

            UpdateCoinUI();
            
            Model.instance.gameEvent.onAddedActor.AddListener(OnUnitAdded);
            Model.instance.gameEvent.onUnitDie.AddListener(OnUnitDie);
            Model.instance.gameEvent.onAddGoldChance.AddListener(OnAddGoldChance);
            Model.instance.gameEvent.onAddHeartChance.AddListener(OnAddHeartChance);
            Model.instance.gameEvent.onGameOvering.AddListener(OnGameOver);
            Model.instance.gameEvent.onStageClearing.AddListener(OnGameEnded);
            Model.instance.gameEvent.onStartStage.AddListener(OnGameStarted);
        }

        private void OnGameStarted()
        {
            canDropItem = true;
            coinUI.gameObject.SetActive(true);
        }

        private void OnGameOver()
        {
            canDropItem = false;
            coinUI.gameObject.SetActive(false);
        }

        private void OnGameEnded()
        {
            canDropItem = false;
            coinUI.gameObject.SetActive(false);
            ClearQueue();
        }

        private void OnUnitAdded(Actor actor)
        {
            UnitActor unitActor = actor as UnitActor;
            if (unitActor == null)
            {
                return;
            }

            if (unitActor.unitType == UnitType.Player)
            {
                playerActor = unitActor;
            }
        }

        /// <summary>
        /// A heart is rolled on its own. Only one coin is rolled, tried gold first, then silver,
        /// then bronze, each an independent roll.
        /// </summary>
        private void OnUnitDie(UnitActor actor)
        {
            if (canDropItem == false)
            {
                return;
            }

            if (actor != playerActor)
            {
                Vector3 position = actor.cachedTransform.position;

                if (TryDropChance(dropHeartChance))
                {
                    OnDropItem(DropItemType.Heart, position);
                }

                if (TryDropChance(dropGoldChance))
                {
                    OnDropItem(DropItemType.Gold, position);
                }
                else if (TryDropChance(dropSilverChance))
                {
                    OnDropItem(DropItemType.Silver, position);
                }
                else if (TryDropChance(dropBronzeChance))
                {
                    OnDropItem(DropItemType.Bronze, position);
                }
            }
        }

        /// <summary>
        /// The object comes from the pool. The switch has no default, so an unknown type leaves the
        /// object null and this throws.
        /// </summary>
        private void OnDropItem(DropItemType dropItemType, Vector3 position)
        {
            DropItem dropItem = new DropItem();
            dropItem.dropItemType = dropItemType;

            GameObject dropEffectObject = null;
            switch (dropItemType)
            {
                case DropItemType.Bronze:
                    dropEffectObject = 
                        Model.instance.gameFunction.GetPoolInstance(Model.instance.resourcesData.bronzeCoin);
                    break;
                case DropItemType.Silver:
                    
                    dropEffectObject = 
                        Model.instance.gameFunction.GetPoolInstance(Model.instance.resourcesData.silverCoin);
                    break;
                case DropItemType.Gold:
                    
                    dropEffectObject = 
                        Model.instance.gameFunction.GetPoolInstance(Model.instance.resourcesData.goldCoin);
                    break;
                case DropItemType.Heart:
                    
                    dropEffectObject = 
                        Model.instance.gameFunction.GetPoolInstance(Model.instance.resourcesData.heart);
                    break;
            }
            Model.instance.gameEvent.onSpawnEffect.Invoke(dropEffectObject);    
            dropItem.transform = dropEffectObject.transform;
            dropItem.transform.position = position;
            // Travel starts two units above the death point, not at the object's own position.
            dropItem.startPosition = position + offsetPosition;
            dropItems.Add(dropItem);
            dropItemNumbers = dropItems.Count;
        }

        private void OnActiveItem(DropItemType dropItemType)
        {
            switch (dropItemType)
            {
                case DropItemType.Bronze:
                    AddCoin(bronzeAmount);
                    break;
                case DropItemType.Silver:
                    AddCoin(silverAmount);
                    break;
                case DropItemType.Gold:
                    AddCoin(goldAmount);
                    break;
                case DropItemType.Heart:
                    Model.instance.gameEvent.onUnitHeal.Invoke(playerActor, heartHealAmount);
                    break;
            }
        }

        /// <summary>
        /// Raises every coin tier by the same amount of percent.
        /// </summary>
        public void OnAddGoldChance(int _goldChance)
        {
            dropBronzeChance += _goldChance;
            dropSilverChance += _goldChance;
            dropGoldChance += _goldChance;
        }

        public void OnAddHeartChance(int _heartChance)
        {
            dropHeartChance += _heartChance;
        }

        private bool TryDropChance(int dropChance)
        {
            // Integer 0 to 99, so a chance of 100 or more always drops and 0 never does.
            int random = UnityEngine.Random.Range(0, 100);
            return random < dropChance;
        }

        private void AddCoin(int coin)
        {
            Model.instance.saveData.OnAddedGold(coin);
            UpdateCoinUI();
        }

        private void UpdateCoinUI()
        {
            int gold = Model.instance.saveData.gold;
            coinUI.amount.SetText(gold.ToString());
        }

        public void OnUpdate(float deltaTime)
        {
            // The target follows the player each frame, so drops home in on a moving player.
            Vector3 endPosition = Model.instance.gameFunction.GetPlayerPosition() + offsetPosition;
            // Loops backwards so RemoveAt does not skip items.
            for (int i = dropItemNumbers - 1; i >= 0; i--)
            {
                dropItems[i].timeCount += deltaTime;
                dropItems[i].transform.position 
                    = Vector3.Lerp(dropItems[i].startPosition, endPosition, dropItems[i].timeCount / itemMovePeriod);

                if (dropItems[i].timeCount >= itemMovePeriod)
                {
                    // Deactivating returns the object to the pool.
                    dropItems[i].transform.gameObject.SetActive(false);
                    OnActiveItem(dropItems[i].dropItemType);
                    dropItems[i] = null;
                    dropItems.RemoveAt(i);
                    dropItemNumbers = dropItems.Count;
                }
            }
        }

        /// <summary>
        /// Applies every drop still in flight at once so rewards are not lost when the stage
        /// clears.
        /// </summary>
        private void ClearQueue()
        {
            for (int i = dropItemNumbers - 1; i >= 0; i--)
            {
                dropItems[i].transform.gameObject.SetActive(false);
                OnActiveItem(dropItems[i].dropItemType);
            }

            dropItemNumbers = 0;
            dropItems.Clear();
        }

        public override void Destructor()
        {
            Model.instance.gameEvent.onAddedActor.RemoveListener(OnUnitAdded);
            Model.instance.gameEvent.onUnitDie.RemoveListener(OnUnitDie);
            Model.instance.gameEvent.onAddGoldChance.RemoveListener(OnAddGoldChance);
            Model.instance.gameEvent.onAddHeartChance.RemoveListener(OnAddHeartChance);
            Model.instance.gameEvent.onGameOvering.RemoveListener(OnGameOver);
            Model.instance.gameEvent.onStageClearing.RemoveListener(OnGameEnded);
            Model.instance.gameEvent.onStartStage.RemoveListener(OnGameStarted);
        }
    }
}
