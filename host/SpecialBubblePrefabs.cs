using SolneDex.Bubble;
using SolneDex.Bubble.Play;
using Spine.Unity;
using UnityEngine;

namespace BubbleHost
{
    /// <summary>
    /// The pools of the board's special bubbles (logic and render per type) and of the effects
    /// they spawn.
    /// </summary>
    public static class SpecialBubblePrefabs
    {
        public static void Register()
        {
            BubblePools.Logic<BubbleLogicEntity>(BubbleType.Type.StarBubble);
            BubblePools.Logic<Award3BubbleLogic>(BubbleType.Type.Award3Bubble);
            BubblePools.Logic<ChameleonBubbleLogic>(BubbleType.Type.ChameleonBubble);
            BubblePools.Logic<WindMillBubbleLogic>(BubbleType.Type.WindMillBubble);
            BubblePools.Logic<WoodBubbleLogic>(BubbleType.Type.WoodBubble);
            BubblePools.Logic<FrogBubbleLogic>(BubbleType.Type.BubbleGenerator);

            Render<StarBubbleRender>("StarBubbleRender", root => new object[] { "mainTexSprite", BubblePools.Sprite(root, "Main") });
            Render<Award3BubbleRender>("Award3BubbleRender", root => new object[]
            {
                "mainTexSprite", BubblePools.Sprite(root, "Main"), "iceSpriteRender", BubblePools.Sprite(root, "Ice", false),
                "coverSpriteRender", BubblePools.Sprite(root, "Cover", false)
            });
            Render<ChameleonBubbleRender>("ChameleonBubbleRender", root => new object[]
            {
                "idleSpriteRender", BubblePools.Sprite(root, "Idle"), "iceSpriteRender", BubblePools.Sprite(root, "Ice", false),
                "coverSpriteRender", BubblePools.Sprite(root, "Cover", false)
            });
            Render<WindMillBubbleRender>("WindMillBubbleRender", root => new object[] { "mainTexSprite", BubblePools.Sprite(root, "Main") });
            Render<WoodBubbleRender>("WoodBubbleRender", root =>
            {
                SpriteRenderer main = BubblePools.Sprite(root, "Main");
                return new object[] { "mainTexSprite", main, "normalSprite", main.sprite, "breakSprite", Art.Sprite() };
            });
            Render<FrogBubbleRender>("FrogBubbleRender", root => new object[]
            {
                "skeletonAnimation", Wire.Add<SkeletonAnimation>(Wire.Go("Spine", root)),
                "_blueSkin", "blue", "_greenSkin", "green", "_purpleSkin", "purple"
            });

            Particle("Particle_Wood_Break", EntityType.Type.Particle_Wood_Break);
            Particle("Particle_Wood_Explode", EntityType.Type.Particle_Wood_Explode);
            BubblePools.Pool("VisualEffect_Award", () =>
            {
                GameObject go = Wire.Go("VisualEffect_Award");
                Wire.Add<AwardBubbleVisualEffect>(go, "_speed", 8f, "_speedVariant", 1f);
                return go;
            });
        }

        private static void Render<T>(string name, System.Func<GameObject, object[]> fields) where T : BubbleRender
        {
            BubblePools.Pool(name, () => BubblePools.Render<T>(name, (go, root) => fields(root)));
        }

        private static void Particle(string name, EntityType.Type type)
        {
            BubblePools.Pool(name, () =>
            {
                GameObject go = Wire.Go(name);
                Wire.Add<ParticleEntity>(go, "_entityType", type, "_mainParticleSystem", Wire.Add<ParticleSystem>(go));
                return go;
            });
        }
    }
}
