/*
 * Lays out the level scene. It sizes the orthographic camera so that fixedWidth world units
 * exactly fill the screen width. It sets the canvas scaler's reference resolution from the camera
 * aspect and computes the scroll touch area below the top bar. It then initializes the map
 * scroller in two phases one frame apart. LevelGame.isInLayout is set before the coroutine starts
 * and cleared after the second phase, which refuses overlapping layout requests.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

namespace SolneDex.Bubble {
	public class LevelSceneLayout : MonoBehaviour {
		private LevelGame levelGame;
		public   readonly float cameraDesignHeight = 10.0f; //camera高度

		public float fixedWidth    = 6.40f; // width & height

		public RectTransform barUpObjectRt;
		public float paddingTop = 0.01f;

		public float topBarHeight = 0.99f;//bar height ratio

		public float topBarWidth  = 6.40f;

        public GameObject uiCanvas;
		public void updateCameraInfo() {
			updateCameraInfo(getCamera());
		}
		//显示的宽高是game background的。即保持game background全显示
		public void updateCameraInfo(Camera camera) {
			
			// On a 1080x1920 portrait screen the ratio is 1.778, so scaleH is 11.38 and the
			// orthographic size is 5.69. That view is exactly 6.4 units wide.
			float ratio = (float)Screen.height/(float)Screen.width;

			float scaleH = ratio * fixedWidth;

			camera.orthographicSize   = scaleH/2;
		}

		//传入game 进行布局时判断
		public void startLayoutUI(LevelGame lGame) {
			// The reference is stored before the guard, so a refused call still replaces
			// levelGame.
			levelGame = lGame;

			if ( levelGame.isInLayout ) {
				Debug.LogError("layout is running");
				return ;
			}

			levelGame.isInLayout = true;
			StartCoroutine(_startLayout());
		}

		private Camera getCamera() {
			return LevelScene.Instance.mainCamera;
		}
        //game camera布局
		private void layoutGameCamera() {
            updateCameraInfo(getCamera());

        }

		//重建UI
		private void rebuiltUiCanvas() {
            LayoutRebuilder.MarkLayoutForRebuild (uiCanvas.GetComponent<RectTransform>());

		}

		private void updateUICanvasScaler () {
            
            Camera mainCamera = getCamera();
            CanvasScaler cs = uiCanvas.GetComponent<CanvasScaler>();
            float w = GameSettings.DESIGN_HEIGHT;
            // The long side always gets DESIGN_HEIGHT and the short side is scaled by the aspect.
            // Landscape gives (w, w/aspect); portrait gives (w*aspect, w).
            float h = mainCamera.aspect > 1.0f? w / mainCamera.aspect : w * mainCamera.aspect;

            if (mainCamera.aspect > 1.0f) {
                cs.referenceResolution = new Vector2(w, h); 
            }
            else {
                cs.referenceResolution = new Vector2(h, w); 
            }
        }

        //return game scrollview
        private Rect layoutScrollArea(Camera camera) {

            float cameraOrthographicSize = camera.orthographicSize;
            // The bar's rect height is converted at 0.01 units per pixel and scaled by 0.78. With
            // a 100-pixel bar and orthographic size 5.69, this gives 0.78, a height of 10.6 and y
            // of -0.39.
            float topBarH      = barUpObjectRt.rect.height * 0.01f * 0.78f;
            float scrollHeight = cameraOrthographicSize * 2 - topBarH;
            float startPosY    = - topBarH/2;

            return new Rect(0, startPosY, fixedWidth, scrollHeight);
        }

		IEnumerator _startLayout() {
            
			// The camera must be resized first, because layoutScrollArea reads its
			// orthographicSize.
			layoutGameCamera();
            updateUICanvasScaler();
            
			int selectedMap = levelGame.mapScroller.getEnteredMapIndex;
            Rect touchRagion = layoutScrollArea(getCamera());
            
			// The touch frame is set before init so the scroller has its area when it initializes.
			levelGame.mapScroller.setTouchFrame(touchRagion);
			levelGame.mapScroller.init(levelGame);

			rebuiltUiCanvas();
            
			//新建完switch的时间，让switch的布局重建
			//第二帧
			yield return null;
			
			/* --- 初始化gamescroll 例如是当前level，还是indemo level之类的 */
			levelGame.mapScroller.init2();
            
			// The flag is cleared only after init2 runs a frame later, so layout requests during
			// that frame are refused.
			levelGame.isInLayout = false;

		}
	}
}
