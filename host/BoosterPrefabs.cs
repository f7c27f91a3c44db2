/*
 * Registers the prefab builders that the boosters and helper characters load, and wires the
 * helper's places and touch area into an existing scene. Register sends the booster bubble types
 * through BubblePools.Logic and the local Render helper, which both end in BubblePools.Pool, so
 * each of those prefabs is registered and pooled at once. The magic bottle and the four characters
 * are only registered with StandIn under their load paths. FriendPlaces runs apart from Register
 * and needs a friends object that already carries a PipiFriendManager.
 */
using SolneDex.Bubble;
using SolneDex.Bubble.Play;
using Spine.Unity;
using UnityEngine;
using UnityEngine.EventSystems;

namespace BubbleHost
{
    /// <summary>
    /// What the boosters and the helper friend need: the pools of the booster bubbles and of the
    /// specials the magic bottle brings, the magic bottle, the helper characters, and in
    /// GamePlayScene the helper's places and its touch area.
    /// </summary>
    public static class BoosterPrefabs
    {
        /// <summary>
        /// The four helpers, in one order shared by the character prefab paths and the places
        /// FriendPlaces creates, so adding a type here adds both.
        /// </summary>
        private static readonly PipiFriendType[] Friends = { PipiFriendType.Allen, PipiFriendType.Leno, PipiFriendType.Poppy, PipiFriendType.Joey };

        public static void Register()
        {
            // BombBubble and SmallBombBubble share BombBubbleLogic but get distinct pools,
            // "BombBubbleLogic" and "SmallBombBubbleLogic", each with its own _bubbleType.
            BubblePools.Logic<BombBubbleLogic>(BubbleType.Type.BombBubble);
            BubblePools.Logic<BombBubbleLogic>(BubbleType.Type.SmallBombBubble);
            BubblePools.Logic<LightBubbleLogic>(BubbleType.Type.LightBubble);
            BubblePools.Logic<LavaBubbleLogic>(BubbleType.Type.LavaBubble);
            BubblePools.Logic<BubbleLogicEntity>(BubbleType.Type.RainbowBubble);
            BubblePools.Logic<FireBubbleLogic>(BubbleType.Type.FireBubble);
            // True adds the hidden Ice and Cover sprites that the bomb and light renders take
            // besides Main; false gives Main alone.
            Render<BombBubbleRender>(true);
            Render<SmallBombBubbleRender>(true);
            Render<LightBubbleRender>(true);
            Render<LavaBubbleRender>(false);
            Render<RainbowBubbleRender>(false);
            Render<FireBubbleRender>(false);

            BubblePools.Pool("Particle_Lightening_Energy", () =>
            {
                GameObject go = Wire.Go("Particle_Lightening_Energy");
                Wire.Add<ParticleEntity>(go, "_entityType", EntityType.Type.Particle_Lightening_Energy, "_mainParticleSystem", Wire.Add<ParticleSystem>(go));
                return go;
            });
            BubblePools.Pool("VisualEffect_Assimilate", () =>
            {
                GameObject go = Wire.Go("VisualEffect_Assimilate");
                Wire.Add<AssimilateVisualEffect>(go);
                return go;
            });
            BubblePools.Pool("AssimilateSkillEffect", () =>
            {
                GameObject go = Wire.Go("AssimilateSkillEffect");
                // Art.Sprite(5.6f, 0.6f) builds a 560 by 60 pixel texture, which at the default
                // 100 pixels per unit of Sprite.Create spans 5.6 by 0.6 world units.
                Wire.Add<SpriteRenderer>(go).sprite = Art.Sprite(5.6f, 0.6f);
                Animator animator = Wire.Add<Animator>(go);
                animator.DefineState("Sweep", 1f);
                Wire.Add<AssimilateSkillEffectEntity>(go, "_animator", animator);
                return go;
            });

            StandIn.RegisterPrefab("prefabs/MagicBottle", () =>
            {
                GameObject go = Wire.Go("MagicBottle");
                Wire.Add<MagicBottleDaemon>(go);
                return go;
            });
            // The foreach variable is fresh each pass, so each lambda builds the friend it was
            // registered for, e.g. "GamePlay/Character/Poppy" builds an object named Poppy.
            foreach (PipiFriendType friend in Friends)
            {
                StandIn.RegisterPrefab("GamePlay/Character/" + friend, () =>
                {
                    GameObject go = Wire.Go(friend.ToString());
                    SkeletonAnimation spine = Wire.Add<SkeletonAnimation>(go);
                    spine.skeletonDataAsset = ScriptableObject.CreateInstance<SkeletonDataAsset>().SetAnimation("happy", 1f).SetAnimation("idle", 1f);
                    // The same two names, happy and idle, are set on the Spine asset and passed to
                    // the entity.
                    Wire.Add<PipiHelperEntity>(go, "skeletonAnimation", spine, "_helperName", friend,
                        "_happyAnimationName", "happy", "_idleAnimationName", "idle");
                    return go;
                });
            }
        }

        /// <summary>
        /// The helper's place per friend ("AllenPos", ...) beside the shooter, and the touch area
        /// shown in super mode, whose tap goes to PipiFriendManager.OnPointerClick.
        /// </summary>
        public static void FriendPlaces(GameObject friends, GameObject touch)
        {
            foreach (PipiFriendType friend in Friends)
            {
                // Every place gets the same local offset (1.4, 1.2, 0) under friends, one child
                // per helper such as AllenPos.
                Wire.Go(friend + "Pos", friends).transform.localPosition = new Vector3(1.4f, 1.2f, 0);
            }
            var entry = new EventTrigger.Entry { eventID = EventTriggerType.PointerClick };
            // The target is the PipiFriendManager on friends, so that component must exist before
            // this call; GetComponent returns null otherwise.
            entry.callback.AddPersistentListener(friends.GetComponent<PipiFriendManager>(), "OnPointerClick");
            Wire.Add<EventTrigger>(touch).triggers.Add(entry);
        }

        private static void Render<T>(bool troubled) where T : BubbleRender
        {
            // The pool name is the render's class name, e.g. "LavaBubbleRender".
            string name = typeof(T).Name;
            BubblePools.Pool(name, () => BubblePools.Render<T>(name, (go, root) => troubled
                ? new object[]
                {
                    "mainTexSprite", BubblePools.Sprite(root, "Main"), "iceSpriteRender", BubblePools.Sprite(root, "Ice", false),
                    "coverSpriteRender", BubblePools.Sprite(root, "Cover", false)
                }
                : new object[] { "mainTexSprite", BubblePools.Sprite(root, "Main") }));
        }
    }
}
