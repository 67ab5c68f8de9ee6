namespace ZenroTia
{
    using System;
    using UnityEngine;

    /// <summary>
    /// A turn ring that also shows a particle once the turn gauge is full, that is at a percentage
    /// of 1 or more.
    /// </summary>
    public class MagicCircleTurnUI : TurnUI
    {
        public GameObject magicParticle;

        public override void SetPercentageImmediate(float percentage)
        {
            base.SetPercentageImmediate(percentage);
            magicParticle.SetActive(percentage >= 1);
        }
    } 

    /// <summary>
    /// Owns the turn ring UI for an actor; the ring is optional and is skipped when no prefab is
    /// set.
    /// </summary>
    public class TurnComponent : MonoBehaviour
    {
        [SerializeField] protected TurnUI turnUIPrefab;
        [NonSerialized] public TurnUI turnUI;

        public Vector3 offsetLocation = Vector3.zero;
        public Vector3 localScale = Vector3.one;
        public float turnPeriod = 5f;
        public bool resetActionOnHit;

        [NonSerialized] public bool isDoingTurnAction;
        [NonSerialized] public float turnCount;
        [NonSerialized] public Actor owner;

        public void Init(Actor _owner, bool active)
        {
            owner = _owner;
            CreateUI();
            SetActiveUI(active);
        }

        public void CreateUI()
        {
            if (turnUIPrefab == null)
            {
                return;
            }
            // Parented to this object, so the offset and scale are local to the owner.
            turnUI = Instantiate(this.turnUIPrefab, transform);
            turnUI.transform.localPosition = offsetLocation;
            turnUI.transform.localScale = localScale;
        }

        public void SetActiveUI(bool active)
        {
            // Nothing to toggle when CreateUI was skipped because no prefab was set.
            if (turnUI == null)
            {
                return;
            }

            turnUI.gameObject.SetActive(active);
        }
    }

    public class TurnUI : MonoBehaviour
    {
        public MeshRenderer ringMeshRenderer;
        const string PercentagePropertyName = "_Percentage";

        public virtual void SetPercentageImmediate(float percentage)
        {
            // Using .material gives this renderer its own material copy, so every ring shows its
            // own value.
            ringMeshRenderer.material.SetFloat(PercentagePropertyName, percentage);
        }
    } 
}
