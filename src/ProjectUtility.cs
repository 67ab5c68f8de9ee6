/*
 * Declares the condition and action kinds an AI setup can name. Both enums carry no logic here.
 */
using UnityEngine;

namespace ZenroTia
{
	public enum AIConditionType
	{
		None,
      ShouldMove,
		CanAttack,
		FarFromPlayer,
		CloseToPlayer,
      ShouldShadowClone,
      ShouldSummon
	}
	public enum AIActionType
	{
		Wait,
      MoveForward,
      MoveRight,
      MoveLeft,
      MoveBack,
		Attack,
      Heal,
      RandomSkill,
      CreateShadowClone,
      Summon
	}
}
