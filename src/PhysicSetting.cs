/*
 * Names the project's physics layer numbers and builds Unity's 3D layer collision matrix from
 * them. SetupUnityPhysic first ignores every pair among layers 0 to 22, then re-enables only the
 * listed pairs. Any pair not named afterwards never collides. In play mode it also turns off
 * automatic 2D and 3D simulation, so physics advances only when stepped explicitly.
 */
using UnityEngine;

namespace ZenroTia
{
	public static class PhysicSetting
	{
		public const int Player                = 8;
		public const int PlayerAttack          = 9;
		public const int Monster               = 10;
		public const int MonsterAttack         = 11;
		public const int CloseBorder           = 12;
		public const int FarBorder             = 13;
		public const int SideBorder            = 14;
		public const int Ground                = 15;
		public const int ClickGround           = 16;
		public const int PlayerTrigger         = 17;
		public const int AllAttack             = 18;
		public const int UI3D                  = 19;
      public const int MonsterShield         = 20;
      public const int PlayerShiled          = 21;
      public const int DropItem              = 22;

      /// <summary>
      /// Upper bound of the reset loop, equal to DropItem. A layer numbered above 22 would keep its
      /// default collision settings unless this value is raised.
      /// </summary>
      private const int MaxPhysicLayerNumbers = 22;

        public static void SetupUnityPhysic()
		{
			// Auto-simulation changes only in play mode, while the collision matrix is rewritten
			// either way.
			if (Application.isPlaying)
			{
				Physics2D.autoSimulation = false;
				Physics.autoSimulation = false;
			}
			// Both bounds are inclusive, giving 23 × 23 calls. Built-in layers 0 to 7 are reset
			// too, so they also stop colliding with everything.
			for (int i = 0; i <= MaxPhysicLayerNumbers; i++)
			{
				for (int j = 0; j <= MaxPhysicLayerNumbers; j++)
				{
					Physics.IgnoreLayerCollision(i, j, true);
				}
			}

			// The layer matrix is symmetric, so each pair is listed once.
			Physics.IgnoreLayerCollision(PhysicSetting.Player     , PhysicSetting.MonsterAttack, false);
			Physics.IgnoreLayerCollision(PhysicSetting.Player     , PhysicSetting.AllAttack    , false);
			Physics.IgnoreLayerCollision(PhysicSetting.Monster    , PhysicSetting.PlayerAttack , false);
			Physics.IgnoreLayerCollision(PhysicSetting.Monster    , PhysicSetting.AllAttack    , false);
			Physics.IgnoreLayerCollision(PhysicSetting.PlayerAttack, PhysicSetting.FarBorder   , false);
			Physics.IgnoreLayerCollision(PhysicSetting.PlayerAttack, PhysicSetting.CloseBorder , false);
			Physics.IgnoreLayerCollision(PhysicSetting.PlayerAttack, PhysicSetting.SideBorder  , false);
			Physics.IgnoreLayerCollision(PhysicSetting.PlayerAttack, PhysicSetting.Ground      , false);
			Physics.IgnoreLayerCollision(PhysicSetting.MonsterAttack, PhysicSetting.FarBorder  , false);
			Physics.IgnoreLayerCollision(PhysicSetting.MonsterAttack, PhysicSetting.CloseBorder, false);
			Physics.IgnoreLayerCollision(PhysicSetting.MonsterAttack, PhysicSetting.SideBorder , false);
			Physics.IgnoreLayerCollision(PhysicSetting.MonsterAttack, PhysicSetting.Ground     , false);
			Physics.IgnoreLayerCollision(PhysicSetting.PlayerTrigger, PhysicSetting.CloseBorder, false);
			Physics.IgnoreLayerCollision(PhysicSetting.PlayerTrigger, PhysicSetting.FarBorder  , false);
			Physics.IgnoreLayerCollision(PhysicSetting.PlayerTrigger, PhysicSetting.SideBorder , false);
			Physics.IgnoreLayerCollision(PhysicSetting.PlayerTrigger, PhysicSetting.Ground     , false);
			Physics.IgnoreLayerCollision(PhysicSetting.AllAttack    , PhysicSetting.CloseBorder , false);
			Physics.IgnoreLayerCollision(PhysicSetting.AllAttack    , PhysicSetting.FarBorder   , false);
			Physics.IgnoreLayerCollision(PhysicSetting.AllAttack    , PhysicSetting.SideBorder  , false);
			Physics.IgnoreLayerCollision(PhysicSetting.AllAttack    , PhysicSetting.Ground      , false);
			// Each shield layer collides only with the opposing side's attack layer.
			Physics.IgnoreLayerCollision(PhysicSetting.MonsterShield, PhysicSetting.PlayerAttack, false);
			Physics.IgnoreLayerCollision(PhysicSetting.PlayerShiled,  PhysicSetting.MonsterAttack, false);

         // Drop items collide only with player attacks.
         Physics.IgnoreLayerCollision(PhysicSetting.DropItem, PhysicSetting.PlayerAttack, false);
		}
	}
}
