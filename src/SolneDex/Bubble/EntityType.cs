/*
 * Maps entity kinds to integer ids and converts between a kind and its name. The ids come in
 * bands: core kinds use 0–5, gameplay actors and effects count up from 52, visual effects start at
 * 80 and particle systems at 100, with End one past the last particle.
 */
using System;
namespace SolneDex.Bubble {
	public class EntityType {
		public enum Type {
			None = 0,
			BubbleRender = 1,
			ShooterDot = 2,
			Wall = 3,
			EmptyGrid = 4,
			CollectionDiamond = 5,

			/// <summary>
			/// Each member after this takes the next integer, so BubbleScore is 53 and IceDissolve
			/// is 73, which stays below the visual effect band at 80.
			/// </summary>
			BucketScore = 52,
            BubbleScore,
            DragonFly,
            GadagetScore,

			PipiActor,

            AwardEffect,
            LavaEffect,//火山喷出来
            DragonActor,
	
            BubbleSlot,
            BubbleLogic,
            RegularBubbleShootable,
            FireBubbleShootable,

            AlphaPlane,

            SfxSound,


            GetStar, //得到星星后, 起飞动画
            PointForce, //表示引力的点
            Balloon, //气球

			PipiHelper,
			
			AssimilateSkillEffect,//同化动画
			BurnSkillEffect, //火烧动画
            IceSkillEffect,//冰冻动画
            IceDissolve,//冰消融

			//VisualEffect
			VisualEffect_Award = 80, //单爆特效
			VisualEffect_Award10 = 81, //十连爆特效
			VisualEffect_Get_Star = 82,
			VisualEffect_Lightning = 83,
			VisualEffect_Balloon = 84,
			VisualEffect_Assimilate = 85,


			//Particle System
			Particle_Thunder = 100,
			Particle_Lightening_Energy =101,
			Particle_Lightening_Explode =102,
			Particle_Bubble_Burst =103,
		    Particle_Bubble_Ring =104,
			Particle_Cherry_Explode =105,
			Particle_Cloud_Explode =106,
			Particle_Ice_Break =107,
			Particle_Wood_Break=108,
			Particle_Wood_Explode=109,
			Particle_Bucket_Collection=110,
			Particle_Bomb_Explode=111,
            End,
		}

		public enum WallType {
			None = 0,
			Left = 1,
			Right = 2,
			Roof = 3,
		}

		/// <summary>
		/// Returns None for any string that is not exactly a member name. Enum.IsDefined matches
		/// string names case-sensitively and only as names, so "wall" and "3" both give None rather
		/// than Wall.
		/// </summary>
		public static Type NameToType(string name)
		{
			if (!Enum.IsDefined(typeof(Type), name)) {
				return Type.None;
			}
			return (Type)Enum.Parse (typeof(Type), name);
		}

		public static string TypeToName(Type type){
			return type.ToString ();
		}
	}
}
