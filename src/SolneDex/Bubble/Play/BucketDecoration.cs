/*
 * Shows a background image under the bucket that depends on the current episode. At setup the
 * episode index is mapped to a Type name, that name is turned into a PNG path under streaming
 * assets, the texture is loaded, and a centre-pivot sprite is built from it. The object is then
 * raised so the image sits above its local origin.
 */
using System;
using System.IO;
using UnityEngine;

namespace SolneDex.Bubble.Play
{
    public class BucketDecoration : BaseGameService
    {
        public enum Type
        {
            GrassDecoration,
            ForestDecoration,
            DesertDecoration,
            SnowDecoration,
            PolarDecoration,
        }

        GamePlayScene           _playScene;
        SpriteRenderer          _spriteRender;
        
        
        public override void OnFinishSetup()
        {
            base.OnFinishSetup();
            _spriteRender   = GetComponent<SpriteRenderer>();
            _playScene      = GamePlayScene.Instance;
            LoadBackground();
        }

        public void UpdateDecoration()
        {
            Vector2 size = GameUtil.GetSpriteOriginalSize( _spriteRender.sprite );
            Vector3 pos = this.transform.localPosition;
            // With the centre pivot set in OnBackgroundTexLoaded, lifting by half the scaled
            // height puts the image's bottom edge at local y 0; for example, height 4 at scale 0.5
            // gives y = 1.
            pos.y   = size.y / 2.0f * this.transform.localScale.y;
            this.transform.localPosition= pos;
        }

        string GetBackgrondTextPath(string fileName)
        {
            string path = System.IO.Path.Combine( Application.streamingAssetsPath, "GamePlay/Decoration/" );
            path = System.IO.Path.Combine( path, fileName ) + ".png";
            // Other platforms need a file URL for the loader, while the Android streaming assets
            // path is used as it is.
            if ( Application.platform != RuntimePlatform.Android )
            {
                path = "file://" + path;
            }
            return path;
        }

        string CurFileName()
        {
            // An episode index is cast to the enum and named, for example 2 becomes
            // DesertDecoration.png. An index past the last member turns into its number instead,
            // such as 7.png.
            string fileName = ((Type)PlaySceneSettings.Instance.levelDefinition.episodeIndex).ToString();
            return GetBackgrondTextPath( fileName );
        }

        void LoadBackground()
        {
            // When the call returns a texture, it is applied here at once; the same handler is
            // also passed into the call.
            Texture2D tex = TextureManagerService.Instance.LoadTexSync(CurFileName(), OnBackgroundTexLoaded);
            if (tex != null)
            {
                OnBackgroundTexLoaded(tex);
            }
        }
        
        private void OnBackgroundTexLoaded(Texture2D texture)
        {
            TextureManagerService.Instance.ReleaseTexture( CurFileName() );
            Sprite sprite = Sprite.Create( texture, new Rect( 0.0f, 0.0f, texture.width, texture.height ), new Vector2(0.5f, 0.5f) );
            _spriteRender.sprite = sprite;
            UpdateDecoration();
        }
    }
}
