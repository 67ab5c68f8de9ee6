/*
 * Drives the player unit from touch input and keeps its on-screen UI in step. OnAddActor picks up
 * the player actor and builds hidden UI, and OnUpdateClickGround wires the ground surface. Stage
 * start and clearing events show or hide all of it and switch on OnUpdate, which ticks skill
 * cooldowns and HP regeneration. Pressing or dragging the ground aims, releasing fires the current
 * skill through OnTryingToActiveSkill, and casting stays locked until the player's action-finished
 * event. Mana rises whenever the player or any other unit takes damage, and a full bar marks the
 * next cast as overridden.
 */
using System.Collections.Generic;
using UnityEngine;

namespace ZenroTia
{
    public class PlayerControllerSystem : ASystem, IUpdateSystem
    {
        /// <summary>
        /// Player Actor
        /// </summary>
        private UnitActor playerActor;
        private ManaComponent playerManaComponent;
            
        private Aimer aimer;
        private PlayerStaminaUI playerStaminaUI;
        private Vector3 playerStaminaUIOffset = new Vector3(-6.5f, 2f, -2f);
        private Vector3 aimerOffset = new Vector3(0, 1, 0);

        /// <summary>
        /// SkillButtons
        /// </summary>
        private List<SkillUIButton> skillIndexButtons = new List<SkillUIButton>();
        private const int maxSkillNumberPerRow = 4;
        private const float distanceBetweenSkillIcon = 6f;
        private const float row1Depth = -7;
        private const float row2Depth = -12;
        private DragReleaseUI3D dragReleaseUI;
        /// <summary>
        /// Cleared after a skill fires and set again when the player reports a finished action, so
        /// only one cast runs at a time.
        /// </summary>
        private bool canCastSpell = true;

        /// <summary>
        /// Player Skills Selection
        /// </summary>
        private int currentPlayerSkillNumber;
    
        private GameObject selectedSkillUI;
        private GameObject moveUI;
        private bool isPlaying = false;

        /// <summary>
        /// MessageUI
        /// </summary>
        private ShowMessageUI messageUI;
        private Vector3 messageUIPositionOffset = new Vector3(0, 20, 15);
    
        /// <summary>
        /// Multiplies frame time for cooldowns. It starts at 1 and each reduction event adds to it:
        /// 0.25 makes it 1.25, so a 10 second cooldown clears in 8 seconds.
        /// </summary>
        private float cooldownSpeed = 1f;
        /// <summary>
        /// Seconds added straight to every cooldown on a player crit, not scaled by cooldownSpeed.
        /// </summary>
        private float cooldownImmediateOnCritical = 0f;
    
        /// <summary>
        /// Accumulates time toward the next one-second regeneration tick.
        /// </summary>
        private float playerHPRegendTimeCount = 0f;

        private const string manaCostMaterialProperty = "_Percentage";
        private const string stillCastingMessage = "Casting spell";
        private const string onCooldownMessage = "Not yet cooldown";

        /// <summary>
        /// Besides subscribing, publishes player lookups into gameFunction so other systems can
        /// query position, actor and skills. Destructor undoes this.
        /// </summary>
        public PlayerControllerSystem()
        {
            Model.instance.gameEvent.onStartStage.AddListener(OnStageStart);
            Model.instance.gameEvent.onStageClearing.AddListener(OnStageClearing);
            Model.instance.gameEvent.onActorFinishedAction.AddListener(OnPlayerFinishedAction);
            Model.instance.gameEvent.onUnitHeal.AddListener(OnPlayerHeal);
            Model.instance.gameEvent.onUnitCrit.AddListener(OnPlayerCrit);
            Model.instance.gameEvent.onUpdateClickGround.AddListener(OnUpdateClickGround);
            Model.instance.gameEvent.onUnitTakeDamage.AddListener(OnPlayerTakeDamage);
            Model.instance.gameEvent.onUnitDie.AddListener(OnPlayerDie);
            Model.instance.gameEvent.onPlayerStaminaChanged.AddListener(UpdateStaminaUI);
            Model.instance.gameEvent.onUnitAddedSkill.AddListener(OnPlayerAddedSkill);
        
            Model.instance.gameEvent.onIncreaseCooldownReduction.AddListener(OnAddCooldownReduction);
            Model.instance.gameEvent.onIncreaseCooldownImmediateOnCrit.AddListener(OnAddCooldownImmediateOnCrit);

            Model.instance.gameFunction.GetPlayerPosition = GetPlayerPosition;
            Model.instance.gameFunction.GetPlayerActor = GetPlayerActor;
        
            Model.instance.gameFunction.GetPlayerSkillRowNumbers = GetPlayerSkillRowNumber;
            Model.instance.gameFunction.GetPlayerSkillData = GetPlayerSkillData; 
        }

        public override void OnAddActor(Actor actor)
        {
            // Only a unit whose type is Player is taken; every other actor is ignored.
            if (actor is UnitActor)
            {
                var unitActor = actor as UnitActor;
                if (unitActor.unitType == UnitType.Player)
                {
                    playerActor = unitActor;
                    playerManaComponent = playerActor.GetComponent<ManaComponent>();
                    // Each UI object starts hidden and is shown by SetActiveUI when a stage
                    // starts.
                    GameObject playerUI = GameObject.Instantiate(Model.instance.resourcesData.playerStaminaUI);
                    playerStaminaUI = playerUI.GetComponent<PlayerStaminaUI>();
                    playerStaminaUI.gameObject.SetActive(false);

                    /*
                     * AimerUI
                     */
                    var aimerUI = GameObject.Instantiate(Model.instance.resourcesData.aimerUI);
                    aimer = aimerUI.GetComponent<Aimer>();
                    aimer.gameObject.SetActive(false);

                    /*
                     * Skill Buttons
                     */
                    for (int i = 0, cnt = playerActor.skillComponent.skillList.Count; i < cnt; i ++)
                    {
                        // These skills are already in the list, so OnPlayerAddedSkill only creates
                        // their buttons and returns early, keeping button i paired with skill i.
                        OnPlayerAddedSkill(playerActor, playerActor.skillComponent.skillList[i]);
                        skillIndexButtons[i].gameObject.SetActive(false);
                        currentPlayerSkillNumber = playerActor.skillComponent.skillList.Count;
                    }
                
                    selectedSkillUI = GameObject.Instantiate(Model.instance.resourcesData.selectSkillUI);
                    selectedSkillUI.SetActive(false);
                
                    /*
                     * MessageUI
                     */
                    var messageUIObject = GameObject.Instantiate(Model.instance.resourcesData.messageUI);
                    messageUI = messageUIObject.GetComponent<ShowMessageUI>();
                    messageUIObject.SetActive(false);
                
                    /*
                     * Move UI
                     */
                    moveUI = GameObject.Instantiate(Model.instance.resourcesData.moveUI);
                    moveUI.SetActive(false);
                    DragReleaseUI3D moveUIComponent = moveUI.GetComponent<DragReleaseUI3D>();
                    // Press and drag both steer movement; release stops it.
                    moveUIComponent.onPointerDown.AddListener(OnPlayerInputArrow);
                    moveUIComponent.onDrag.AddListener(OnPlayerInputArrow);
                    moveUIComponent.onPointerUp.AddListener(OnPlayerStopInputArrow);
                }
            }
        }

        private void OnUpdateClickGround(GameObject clickGround)
        {
            // The ground stays hidden until SetActiveUI enables it. SetActiveUI reads
            // dragReleaseUI, so this event must arrive before a stage starts.
            clickGround.SetActive(false);
            dragReleaseUI = clickGround.AddComponent<DragReleaseUI3D>();
            // Press and drag aim; release fires the current skill.
            dragReleaseUI.onPointerDown.AddListener(OnPlayerTapOnGround);
            dragReleaseUI.onDrag.AddListener(OnPlayerTapOnGround);
            dragReleaseUI.onPointerUp.AddListener(OnPlayerReleaseTapGround);
        }

        private Vector3 GetPlayerPosition()
        {
            if (playerActor == null)
            {
                // Returns zero before any player is registered and after Destructor.
                return Vector3.zero;
            }
            return playerActor.cachedTransform.position;
        }

        private UnitActor GetPlayerActor()
        {
            return playerActor;
        }

        private int GetPlayerSkillRowNumber()
        {
            // Four or fewer skills fit in one row; five or more need a second row.
            return playerActor.skillComponent.skillList.Count <= maxSkillNumberPerRow ? 1 : 2;
        }

        public void OnUpdate(float deltaTime)
        {
            if (isPlaying)
            {
                // Cooldowns advance by scaled time, regeneration by raw frame time.
                CooldownSkills(deltaTime * cooldownSpeed);
                RegendPlayerHP(deltaTime);
            }
        }

        private void GetManaFromDamaged()
        {
            playerManaComponent.mana += playerManaComponent.manaChargePerHitedDamage;

            // Clamping keeps mana at or below maxMana: 95 plus 10 with a cap of 100 stays at 100.
            playerManaComponent.mana = Mathf.Min(playerManaComponent.mana, playerManaComponent.maxMana);
            UpdateManaUI();
        }

        private void GetManaFromCombo()
        {
            playerManaComponent.mana += playerManaComponent.manaChargePerCombo;

            playerManaComponent.mana = Mathf.Min(playerManaComponent.mana, playerManaComponent.maxMana);
            UpdateManaUI();
        }

        private void CooldownSkills(float timePass)
        {
            for (int i = 0; i < currentPlayerSkillNumber; i ++)
            {
                SkillData skillData = playerActor.skillComponent.skillList[i];
                skillData.cooldownTimeCount += timePass;
                // cooldownTimeCount is not capped here, so the ratio keeps rising past 1 once the
                // skill is ready, and the shader property receives it unchanged.
                float percentage = skillData.cooldownTimeCount / skillData.cooldownTime;
                skillIndexButtons[i].manaCost.material.SetFloat(manaCostMaterialProperty, percentage);
            }
        }

        private void RegendPlayerHP(float deltaTime)
        {
            // Zero or negative regeneration skips the timer entirely.
            if (playerActor.hpComponent.regendPersecond <= 0)
            {
                return;
            }
            // With 0.4 second frames the count goes 0.4, 0.8, 1.2. The heal lands on the following
            // frame, which resets the count to zero and discards both the overshoot and that
            // frame's time.
            if (playerHPRegendTimeCount < 1f)
            {
                playerHPRegendTimeCount += deltaTime;
                return;
            }

            playerHPRegendTimeCount = 0f;
            // Adds one second's worth of regeneration, then clamps to maxHP.
            playerActor.hpComponent.hp += playerActor.hpComponent.regendPersecond;
            playerActor.hpComponent.hp = Mathf.Min(playerActor.hpComponent.hp, playerActor.hpComponent.maxHP);

            UpdateStaminaUI();
        }

        private void UpdateManaUI()
        {
            playerStaminaUI.SetManaImmediate(playerManaComponent.mana / playerManaComponent.maxMana);
        }

        private void OnStageStart()
        {
            // Positions are set before SetActiveUI shows the UI. isPlaying then turns on
            // OnUpdate's cooldown and regeneration work.
            UpdateUIPosition();
            SetCanCastSpell(true);
            SetActiveUI(true);
            isPlaying = true;
            UpdateStaminaUI();
        }

        private void OnStageClearing()
        {
            // Stops OnUpdate's ticking before hiding the UI. The aimer is hidden separately
            // because SetActiveUI does not touch it.
            this.isPlaying = false;
            SetActiveUI(false);
            aimer.gameObject.SetActive(false);
            StopPlayerMovement();
        }

        private void UpdateUIPosition()
        {
            Vector3 playerPosition = GetPlayerPosition();
       
            playerStaminaUI.transform.position = playerPosition + playerStaminaUIOffset;
            aimer.UpdateRootPosition(playerPosition + aimerOffset); 
        }

    
        private void UpdateStaminaUI()
        {
            playerStaminaUI.SetHPImmediate(playerActor.hpComponent.hp, playerActor.hpComponent.maxHP);
            float manaPercentage = playerManaComponent.mana / playerManaComponent.maxMana;
            playerStaminaUI.SetManaImmediate(manaPercentage);
        }
        
        private void OnPlayerTakeDamage(UnitActor unit)
        {
            // Only damage to the player updates HP, plays the animation and shakes the camera.
            // Damage to any other unit earns combo mana instead.
            if (unit == playerActor)
            {
                playerStaminaUI.SetHPImmediate(playerActor.hpComponent.hp, playerActor.hpComponent.maxHP);
                playerStaminaUI.PlayTakeDamageAnimation();
                GetManaFromDamaged();
                Model.instance.cameraShaker.ShakeCamera(0.01f, 0.3f);
            }
            else
            {
                GetManaFromCombo();
            }
        }

        private void OnPlayerHeal(UnitActor unit, float amount)
        {
            if (unit == playerActor)
            {
                playerStaminaUI.SetHPImmediate(playerActor.hpComponent.hp, playerActor.hpComponent.maxHP);
                playerStaminaUI.PlayHealAnimation();
            }
        }
        
        private void OnPlayerDie(UnitActor unit)
        {
            // Matches on unit type rather than on the stored actor reference.
            if (unit.unitType == UnitType.Player)
            {
                SetActiveUI(false);
                playerStaminaUI.gameObject.SetActive(false);
                Model.instance.gameEvent.onGameOvering.Invoke();
            }
        }

        public void SetActiveUI(bool enable)
        {
            // Also toggles monster HP bars through an event.
            Model.instance.gameEvent.onSetActiveMonsterHP.Invoke(enable);
            playerStaminaUI.gameObject.SetActive(enable);
            dragReleaseUI.gameObject.SetActive(enable);
            Vector3 playerPosition = GetPlayerPosition();
            moveUI.SetActive(enable);
            moveUI.transform.position = playerPosition;

            // isCenter2 tests the total count. This works for row two because row one is then full
            // with an even four, so the total and row two share parity.
            bool isCenter1 = currentPlayerSkillNumber <= maxSkillNumberPerRow && currentPlayerSkillNumber % 2 == 1;
            bool isCenter2 = currentPlayerSkillNumber > maxSkillNumberPerRow && currentPlayerSkillNumber % 2 == 1;

            int skillNumberRow1 = Mathf.Min(currentPlayerSkillNumber, maxSkillNumberPerRow);
            int skillNumberRow2 = Mathf.Max(currentPlayerSkillNumber - maxSkillNumberPerRow, 0);
            // Worked example with spacing 6: three skills gives 3/2*(-6) = -6, so icons sit at -6,
            // 0 and 6. Four skills gives (4-1)*(-3) = -9, so icons sit at -9, -3, 3 and 9, and two
            // give -3 and 3, so both rows stay symmetric about the player.
            float firstSkillX1 = isCenter1 ? skillNumberRow1 / 2 * (-distanceBetweenSkillIcon) : (skillNumberRow1 - 1) * (-distanceBetweenSkillIcon / 2);
            // With six skills, row two has two icons at -3 and 3. With five, its single icon lands
            // at 1/2*(-6) = 0, because the integer division gives 0.
            float firstSkillX2 = isCenter2 ? skillNumberRow2 / 2 * (-distanceBetweenSkillIcon) : (skillNumberRow2 - 1) * (-distanceBetweenSkillIcon / 2);
            for (int i = 0; i < currentPlayerSkillNumber; i ++)
            {
                if (enable)
                {
                    // The first four buttons go on the near row at depth -7 and the rest on row
                    // two at -12, all offset from the player.
                    if (i < maxSkillNumberPerRow)
                    {
                        skillIndexButtons[i].transform.position = 
                            new Vector3(firstSkillX1 + i * distanceBetweenSkillIcon, 2f, row1Depth) + playerPosition;
                    }
                    else
                    {
                        skillIndexButtons[i].transform.position = 
                            new Vector3(firstSkillX2 + (i - maxSkillNumberPerRow) * distanceBetweenSkillIcon, 2f, row2Depth) + playerPosition;   
                    }
                }
                skillIndexButtons[i].gameObject.SetActive(enable);
            }

            // The highlight is placed after the buttons move because UpdateSelectedUI copies the
            // current skill's button position.
            selectedSkillUI.SetActive(enable);
            if (enable)
            {
                UpdateSelectedUI();
            }
        }
    
        private void StopPlayerMovement()
        {
            playerActor.animator.Play("Idle");
            playerActor.moveComponent.Stop();
        }
    
        private void OnPlayerAddedSkill(UnitActor unitActor, SkillData skillData)
        {
            // Events for other units are ignored.
            if (unitActor == playerActor)
            {
                // The button is created before the duplicate check, so a skill already in the list
                // still gets a button.
                AddSkillButton(skillData);
                if (playerActor.skillComponent.skillList.Contains(skillData))
                {
                    return;
                }

                // The first skill added becomes the current skill.
                if (currentPlayerSkillNumber == 0)
                {
                    playerActor.skillComponent.currentSkill = skillData;
                }
                
                playerActor.skillComponent.skillList.Add(skillData);
                currentPlayerSkillNumber = playerActor.skillComponent.skillList.Count;
            }
        }

        private void AddSkillButton(SkillData skillData)
        {
            var skillIndexButtonGameObject = GameObject.Instantiate(Model.instance.resourcesData.skillUI);
            var skillIndexButton = skillIndexButtonGameObject.GetComponent<SkillUIButton>();
            skillIndexButton.gameObject.SetActive(false);
            // The skill icon becomes a child centred on the button.
            var icon = GameObject.Instantiate(skillData.icon, skillIndexButton.transform);
            icon.transform.localPosition = Vector3.zero;

            skillIndexButtons.Add(skillIndexButton);
        
            skillIndexButton.onClicked.AddListener(OnSelectedSkillButton);
            skillIndexButton.icon = icon;
            // The button reports this index when clicked, and OnSelectedSkillButton uses it to
            // index the skill list, so buttons must be added in skill list order.
            int index = skillIndexButtons.Count - 1;
            skillIndexButton.Init(index);
        }

        private void SetCanCastSpell(bool enable)
        {
            int cnt = skillIndexButtons.Count;
            for (int i = 0; i < cnt; i ++)
            {
                // Toggles every button and the flag together.
                skillIndexButtons[i].SetEnable(enable);
            }

            canCastSpell = enable;
        }
        /*----Player Controller----*/
        /// <summary>
        /// This function will call to setting the skill will overrideal with the skill index
        /// </summary>
        private void OnSelectedSkillButton(int skillButtonIndex)
        {
            if (!canCastSpell)
            {
                ShowMessageUI(stillCastingMessage);
                return;
            }

            SkillData skillData = playerActor.skillComponent.skillList[skillButtonIndex];
            playerActor.skillComponent.currentSkill = skillData;

            // Immediate skills fire at once with a zero target. Other kinds only become current
            // and wait for a ground release.
            if (skillData.activationType == SkillActivationType.Immediate)
            {
                OnTryingToActiveSkill(skillData, Vector3.zero);
            }
            Model.instance.soundEffect.PlayOneShot(Model.instance.resourcesData.clickSound);
            UpdateSelectedUI();
        }
    
        private void ShowMessageUI(string message)
        {
            // A message already on screen blocks new ones rather than being replaced.
            if (messageUI.isShowing)
            {
                return;
            }
            
            Vector3 position = GetPlayerPosition();
            // x is forced to 0 so the message centres horizontally whatever the player's x, then
            // the offset lifts it.
            position.x = 0f;
            position += messageUIPositionOffset;
            messageUI.transform.position = position;
            messageUI.ShowMessage(message);
        }
    
        private void OnAddCooldownReduction(float coolDown)
        {
            cooldownSpeed += coolDown;
        }
    
        private void OnAddCooldownImmediateOnCrit(float coolDown)
        {
            cooldownImmediateOnCritical += coolDown;
        }
    
        private void OnPlayerCrit(UnitActor unit)
        {
            if (unit == playerActor)
            {
                // Feeds the crit bonus through the normal cooldown path, so the button fill
                // updates too.
                CooldownSkills(cooldownImmediateOnCritical);
            }
        }
    
        public void OnPlayerInputArrow(Vector3 position)
        {
            var playerPosition = GetPlayerPosition();
                
            // The target takes the player's y and z, so movement runs only along x. MoveX gets the
            // signed horizontal distance.
            position.z = playerPosition.z;
            position.y = playerPosition.y;
            var deltaX = position.x - playerPosition.x;
            playerActor.animator.SetFloat("MoveX", deltaX);
            Model.instance.gameEvent.onUnitMove.Invoke(playerActor.moveComponent, position);
        }
    
        public void OnPlayerStopInputArrow(Vector3 position)
        {            
            playerActor.moveComponent.isMoving = false;
        }
    
        private void OnPlayerTapOnGround(Vector3 eventPosition)
        {
            if (!canCastSpell)
            {
                return;
            }
            
            // Immediate skills have no aim step.
            if (playerActor.skillComponent.currentSkill.activationType == SkillActivationType.Immediate)
            {
                return;
            }
            Vector3 convertedPosition = CalculateCameraPosition(eventPosition);
            playerActor.animator.Play("Aim");
            Vector3 equivalentPlayerPosition = GetPlayerPosition();
            // CalculateCameraPosition adds aimerOffset, so a tap at the player's own x and z
            // matches here. Unity's approximate Vector3 equality treats near hits the same way,
            // and the aimer is hidden rather than pointed along a zero-length line.
            if (convertedPosition == equivalentPlayerPosition + aimerOffset)
            {
                aimer.gameObject.SetActive(false);
                return;
            }
            aimer.gameObject.SetActive(true);
            aimer.UpdateRootPosition(equivalentPlayerPosition + aimerOffset);
        
            aimer.Aim(convertedPosition);
        }

        private void OnPlayerReleaseTapGround(Vector3 eventPosition)
        {
            if (!canCastSpell)
        
            {
                ShowMessageUI(stillCastingMessage);
                return;
            }
            
            if (playerActor.skillComponent.currentSkill.activationType == SkillActivationType.Immediate)
            {
                return;
            }
            Vector3 convertedPosition = CalculateCameraPosition(eventPosition);
            aimer.gameObject.SetActive(false);
            SkillData skillData = playerActor.skillComponent.currentSkill;
        
            if (skillData.activationType == SkillActivationType.Immediate)
            {
                return;
            }
            
            Vector3 playerPosition = GetPlayerPosition();
            // Targets at or behind the player's z cancel to Idle; only points in front fire.
            if (convertedPosition.z <= playerPosition.z)
            {
                playerActor.animator.Play("Idle");
                return;
            }

            OnTryingToActiveSkill(skillData, convertedPosition);
        }

        private void OnTryingToActiveSkill(SkillData targetSkill, Vector3 targetPosition)
        {
            // With cooldownTime 5 and a count of 4.2, the cast is refused and the animation
            // returns to Idle.
            if (targetSkill.cooldownTimeCount < targetSkill.cooldownTime)
            {
                ShowMessageUI(onCooldownMessage);
                playerActor.animator.Play("Idle");
                return;
            }

            // A full mana bar marks this cast as overridden. Mana is emptied only after the skill
            // event has fired with the flag set.
            bool isOverridden = playerManaComponent.mana >= playerManaComponent.maxMana;
            playerActor.skillComponent.isOverrided = isOverridden;

            targetSkill.cooldownTimeCount = 0f;
            Model.instance.gameEvent.onUnitActiveSkill.Invoke(playerActor, targetPosition);
            // Locks all buttons until OnPlayerFinishedAction unlocks them.
            SetCanCastSpell(false);

            if (isOverridden)
            {
                playerManaComponent.mana = 0;
                UpdateManaUI();
            }
        }
    
        private Vector3 CalculateCameraPosition(Vector3 uiPosition)
        {
            Vector3 result = uiPosition;
            // Replaces y with the player's and adds aimerOffset, giving a point one unit above the
            // player's height at the tapped x and z.
            result.y = GetPlayerPosition().y;
            result += aimerOffset;
            return result;
        }
    
        void OnPlayerFinishedAction(Actor actor)
        {
            if (actor == playerActor)
            {
                playerActor.animator.Play("Idle");
                // Resets animation speed while unlocking casting.
                playerActor.animator.speed = 1f;
                
                SetCanCastSpell(true);
            }
        }
    
        private void UpdateSelectedUI()
        {
            // Relies on currentSkill being in the list; its index picks the button the highlight
            // moves onto.
            int playerSkillIndex = playerActor.skillComponent.skillList.IndexOf(playerActor.skillComponent.currentSkill);
            selectedSkillUI.transform.position = skillIndexButtons[playerSkillIndex].transform.position;
        }

        public List<SkillData> GetPlayerSkillData()
        {
            return playerActor.skillComponent.skillList;
        }

        public override void Destructor()
        {
            // Buttons are disabled while references are still held. Then every listener the
            // constructor added is removed and the position and actor lookups are cleared.
            SetCanCastSpell(false);
            Model.instance.gameEvent.onStartStage.RemoveListener(OnStageStart);
            Model.instance.gameEvent.onStageClearing.RemoveListener(OnStageClearing);
            Model.instance.gameEvent.onActorFinishedAction.RemoveListener(OnPlayerFinishedAction);
            Model.instance.gameEvent.onPlayerStaminaChanged.RemoveListener(UpdateStaminaUI);
            Model.instance.gameEvent.onUnitHeal.RemoveListener(OnPlayerHeal);
            Model.instance.gameEvent.onUnitCrit.RemoveListener(OnPlayerCrit);
            Model.instance.gameEvent.onUpdateClickGround.RemoveListener(OnUpdateClickGround);
            Model.instance.gameEvent.onUnitTakeDamage.RemoveListener(OnPlayerTakeDamage);
            Model.instance.gameEvent.onUnitDie.RemoveListener(OnPlayerDie);
            Model.instance.gameEvent.onUnitAddedSkill.RemoveListener(OnPlayerAddedSkill);
            Model.instance.gameEvent.onIncreaseCooldownReduction.RemoveListener(OnAddCooldownReduction);
            Model.instance.gameEvent.onIncreaseCooldownImmediateOnCrit.RemoveListener(OnAddCooldownImmediateOnCrit);
            
            Model.instance.gameFunction.GetPlayerPosition = null;
            Model.instance.gameFunction.GetPlayerActor = null;

            playerActor = null;
            playerManaComponent = null;
            aimer = null;
            playerStaminaUI = null;
        }
    }
}
