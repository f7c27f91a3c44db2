/*
 * Builds placeholder prefabs for the bubble logic, render and effect entities and puts each into a
 * FastPool. Register makes the regular set and then runs SpecialBubblePrefabs and BoosterPrefabs,
 * which reuse the internal Pool, Logic, Render and Sprite helpers. Pool is the single way into the
 * pools here: it registers the builder under "Pools/" plus the name and at once loads that path to
 * create the pool. Render gives every bubble render the same shape, a Root child holding the
 * collider and a proxy back to the render, and takes the per-type fields from a delegate.
 */
using System;
using SolneDex.Bubble;
using SolneDex.Bubble.Play;
using Spine.Unity;
using TMPro;
using UnityEngine;

namespace BubbleHost
{
    /// <summary>
    /// The FastPool prefabs the bubble entity factory sorts into pools: one logic and one render
    /// per bubble type, and the effect entities.
    /// </summary>
    public static class BubblePools
    {
        public static void Register()
        {
            // Each call yields a pool named after the enum member plus Logic, e.g.
            // "RegularBubbleLogic"; the three grid types share MultiGridAnimBubbleLogic and differ
            // only in _bubbleType.
            Logic<TroubledBaseBubbleLogic>(BubbleType.Type.RegularBubble);
            Logic<DragonShieldBubbleLogic>(BubbleType.Type.DragonShieldBubble);
            Logic<GhostBubbleLogic>(BubbleType.Type.GhostBubble);
            Logic<MultiGridAnimBubbleLogic>(BubbleType.Type.Grid1AnimBubble);
            Logic<MultiGridAnimBubbleLogic>(BubbleType.Type.Grid3AnimBubble);
            Logic<MultiGridAnimBubbleLogic>(BubbleType.Type.Grid6AnimBubble);

            // The regular render names its main sprite Idle and adds Ice and Cover children
            // created inactive.
            Pool("RegularBubbleRender", () => Render<RegularBubbleRender>("RegularBubbleRender", (go, root) => new object[]
            {
                "idleSpriteRender", Sprite(root, "Idle"), "iceSpriteRender", Sprite(root, "Ice", false),
                "coverSpriteRender", Sprite(root, "Cover", false)
            }));
            Pool("DragonShieldBubbleRender", () => Render<DragonShieldBubbleRender>("DragonShieldBubbleRender", (go, root) => new object[] { "mainTexSprite", Sprite(root, "Main") }));
            Pool("GhostBubbleRender", () => Render<GhostBubbleRender>("GhostBubbleRender", (go, root) => new object[] { "mainTexSprite", Sprite(root, "Main") }));
            // The three grid animal renders share the Animal field builder and differ only in
            // their render class.
            Pool("Grid1AnimBubbleRender", () => Render<Grid1AnimBubbleRender>("Grid1AnimBubbleRender", Animal));
            Pool("Grid3AnimBubbleRender", () => Render<Grid3AnimBubbleRender>("Grid3AnimBubbleRender", Animal));
            Pool("Grid6AnimBubbleRender", () => Render<Grid6AnimBubbleRender>("Grid6AnimBubbleRender", Animal));

            Pool("ShooterDot", () =>
            {
                GameObject go = Wire.Go("ShooterDot");
                // 0.12 units gives a 12 by 12 pixel texture, since Art multiplies each side by
                // 100.
                Wire.Add<SpriteRenderer>(go).sprite = Art.Sprite(0.12f, 0.12f);
                Wire.Add<ShooterDot>(go);
                return go;
            });
            Pool("CollectionDiamond", () =>
            {
                GameObject go = Wire.Go("CollectionDiamond");
                Wire.Add<SpriteRenderer>(go).sprite = Art.Sprite(0.3f, 0.3f);
                Wire.Add<CollectionEntity>(go);
                return go;
            });
            Pool("SfxSound", () =>
            {
                GameObject go = Wire.Go("SfxSound");
                Wire.Add<SfxSoundEntity>(go);
                return go;
            });
            Pool("BucketScore", () =>
            {
                GameObject go = Wire.Go("BucketScore");
                // The TextMeshPro sits on a Text child, not on the pooled object itself.
                Wire.Add<BucketScoreEntity>(go, "textMesh", Wire.Add<TextMeshPro>(Wire.Go("Text", go)));
                return go;
            });
            Pool("Particle_Bucket_Collection", () =>
            {
                GameObject go = Wire.Go("Particle_Bucket_Collection");
                Wire.Add<ParticleEntity>(go, "_entityType", EntityType.Type.Particle_Bucket_Collection,
                    "_mainParticleSystem", Wire.Add<ParticleSystem>(go));
                return go;
            });
            Pool("VisualEffect_Get_Star", () =>
            {
                GameObject go = Wire.Go("VisualEffect_Get_Star");
                Wire.Add<SpriteRenderer>(go).sprite = Art.Sprite(0.4f, 0.4f);
                Wire.Add<GetStarBubbleVisualEffect>(go);
                return go;
            });
            Pool("VisualEffect_Award10", () =>
            {
                GameObject go = Wire.Go("VisualEffect_Award10");
                SpriteRenderer ten = Wire.Add<SpriteRenderer>(Wire.Go("Ten", go));
                ten.sprite = Art.Sprite(1.5f, 1f);
                // The 10 sprite sits on the Ten child and is passed in as _spriteRender_10 with
                // _speed 8 and _speedVariant 1.
                Wire.Add<Award10BubbleVisualEffect>(go, "_spriteRender_10", ten, "_speed", 8f, "_speedVariant", 1f);
                return go;
            });
            Pool("AwardEffect", () =>
            {
                GameObject go = Wire.Go("AwardEffect");
                Wire.Add<SpriteRenderer>(go).sprite = Art.Sprite(0.5f, 0.5f);
                Animation animation = Wire.Add<Animation>(go);
                animation.clip = new AnimationClip("Main", 1f, WrapMode.Loop);
                Wire.Add<AwardEffectEntity>(go, "_speed", 1f, "m_animation", animation);
                return go;
            });
            Pool("AlphaPlane", () =>
            {
                GameObject go = Wire.Go("AlphaPlane");
                // Black at alpha 0.4 is the plane's color; the mesh renderer and filter are added
                // to the same object and passed in.
                Wire.Add<AlphaPlane>(go, "color", new Color(0f, 0f, 0f, 0.4f), "_material", new Material(),
                    "_meshRender", Wire.Add<MeshRenderer>(go), "_meshFilter", Wire.Add<MeshFilter>(go));
                return go;
            });
            Pool("PointForce", () =>
            {
                GameObject go = Wire.Go("PointForce");
                Wire.Add<PointForceEntity>(go);
                return go;
            });
            Pool("DragonActor", () =>
            {
                GameObject go = Wire.Go("DragonActor");
                Wire.Add<DragonActorEntity>(go, "skeletonAnimation", Wire.Add<SkeletonAnimation>(go));
                return go;
            });
            // The special and booster prefabs go last; they call back into Pool, Logic and Render
            // here, so their pools are also created during this Register.
            SpecialBubblePrefabs.Register();
            BoosterPrefabs.Register();
        }

        internal static void Pool(string name, Func<GameObject> build)
        {
            // The builder is registered before the load because Resources.Load reads the very path
            // registered here; FastPoolManager then pools what it returns.
            StandIn.RegisterPrefab("Pools/" + name, build);
            FastPoolManager.CreatePool(Resources.Load<GameObject>("Pools/" + name));
        }

        internal static void Logic<T>(BubbleType.Type type) where T : BubbleLogicEntity
        {
            Pool(type + "Logic", () =>
            {
                // The object name repeats the pool name; CollisionInfo is added before the logic
                // component T.
                GameObject go = Wire.Go(type + "Logic");
                Wire.Add<CollisionInfo>(go);
                Wire.Add<T>(go, "_bubbleType", type);
                return go;
            });
        }

        /// <summary>
        /// The render object with its scaled root, which carries the collider and the proxy that
        /// leads from the collider to the render.
        /// </summary>
        internal static GameObject Render<T>(string name, Func<GameObject, GameObject, object[]> fields) where T : BubbleRender
        {
            GameObject go = Wire.Go(name);
            GameObject root = Wire.Go("Root", go);
            // The collider sits on Root with radius 0.5, half of Art's default 1-unit sprite, and
            // a material with zero bounciness.
            CircleCollider2D collider = Wire.Add<CircleCollider2D>(root);
            collider.radius = 0.5f;
            collider.sharedMaterial = new PhysicsMaterial2D { bounciness = 0f };
            // rootObject is set when the component is added; the delegate then gets go and root,
            // adds its children under root, and Wire.Set applies the pairs it returns.
            T render = Wire.Add<T>(go, "rootObject", root);
            Wire.Set(render, fields(go, root));
            // The proxy on Root points back at the render and is typed BubbleRender, linking the
            // collider to its render.
            Wire.Add<CustomColliderProxy>(root, "_Entity", render).type = EntityType.Type.BubbleRender;
            return go;
        }

        /// <summary>
        /// Animal fields: a Grid sprite and a Spine child under Root, plus the animation names idle
        /// and saved.
        /// </summary>
        private static object[] Animal(GameObject go, GameObject root)
        {
            return new object[]
            {
                "gridBubbleSprite", Sprite(root, "Grid"), "skeletonAnimation", Wire.Add<SkeletonAnimation>(Wire.Go("Spine", root)),
                "idleAnimation", "idle", "savedAnimation", "saved"
            };
        }

        internal static SpriteRenderer Sprite(GameObject parent, string name, bool active = true)
        {
            // Passing active false creates the child hidden, as for Ice and Cover; the sprite is
            // Art's default 1 by 1 unit placeholder, 100 by 100 pixels.
            SpriteRenderer sprite = Wire.Add<SpriteRenderer>(Wire.Go(name, parent, active: active));
            sprite.sprite = Art.Sprite();
            return sprite;
        }
    }
}
