/*
 * Draws a camera-sized coloured quad that fades in, holds and fades out, then despawns itself.
 * Awake builds the mesh. OnSpawn resizes the quad to the main camera's view and hides the
 * renderer. PlayAnim shows it and runs the fade sequence, and the sequence's completion calls
 * Despawn.
 */
using UnityEngine;
using DG.Tweening;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;


namespace SolneDex.Bubble
{
	[ExecuteInEditMode]
    public class AlphaPlane : EntityBase {
		[SerializeField] private Color   color;
		[SerializeField] private Material _material;
		[SerializeField] private MeshRenderer _meshRender;
		[SerializeField] private MeshFilter _meshFilter;

		public float planeWidth = 10;
		public float planeHeight = 20;

		[SerializeField] float _maxAlpha = 100;
		[SerializeField] float _fadeInDuration = 1;
		[SerializeField] float _fadeOutDuration = 1;
		[SerializeField] float _stayDuration = 1;
		[SerializeField] float _z = -4.0f; 

        public override EntityType.Type entityType {
			get { 
				return EntityType.Type.AlphaPlane;
			}
		}

		protected override void Awake() {
			base.Awake();

			SetupPlane();
		}

		public void SetColor(Color c) {
			_meshRender.material.color = c;
		}

		public bool Show {
			get { 
				return gameObject.activeSelf;
			}
			set { 
				gameObject.SetActive(value);
			}
		}

		public override void OnSpawn() {
			base.OnSpawn();

			LayoutAlphaPlane();

			_meshRender.enabled = false;
		}

		public void PlayAnim(float scale = 1) {
			_meshRender.enabled = true;

			// Kills running tweens on the material without completing them, so a replay restarts
			// from alpha 0 instead of jumping to an old end value.
			_meshRender.material.DOKill(complete:false);
			
			var c = _meshRender.material.color;
			c.a = 0;
			_meshRender.material.color = c;

			// _maxAlpha is on a 0–255 scale, so the default 100 gives a peak alpha of 100/255 ≈
			// 0.39. Every duration is multiplied by scale, so scale 0.5 makes the default 3 s run
			// take 1.5 s.
			var tw1 = _meshRender.material.DOFade( _maxAlpha/255, _fadeInDuration * scale );
			var tw2 = _meshRender.material.DOFade(0.0f, _fadeOutDuration * scale);

			var seq = DOTween.Sequence();
            seq.Join(tw1).AppendInterval( _stayDuration * scale ).Append( tw2 ).OnComplete( OnAnimComplete );
        }

		void OnAnimComplete(){ 
			Despawn();
		}

		/// <summary>
		/// Creates the mesh once and sizes the quad to planeWidth by planeHeight on every call.
		/// </summary>
		public void SetupPlane() {
			var filter = _meshFilter;

			if( filter.sharedMesh == null ){
				filter.sharedMesh = new Mesh();
			}

			var mesh = filter.sharedMesh;

			Vector3[] newVertices = new Vector3[4] { new Vector3(-planeWidth/2, -planeHeight/2, 0), new Vector3(-planeWidth/2, planeHeight/2, 0), new Vector3(planeWidth/2, planeHeight/2, 0), new Vector3(planeWidth/2, -planeHeight/2, 0) };
			int[]     newTriangles = new int[6] { 0, 1, 2, 0, 2, 3 };
			Vector2[] newUV = new Vector2[4] { new Vector2(0,0), new Vector2(0,1), new Vector2(1, 1), new Vector2(1, 0) };

			mesh.vertices = newVertices;
			mesh.triangles = newTriangles;
			mesh.uv = newUV;
			mesh.RecalculateNormals();
			// Assigning the shared material replaces the per-renderer copy that the material
			// getter creates, so a colour set earlier with SetColor does not survive a later call.
			_meshRender.material = _material;
		}

		void LayoutAlphaPlane() {
			var camera = Camera.main;
			// For an orthographic camera with size 5 and aspect 0.5625, h is 10 and w is 5.625
			// world units, which fills the view exactly.
			var h = camera.orthographicSize * 2;
			var w = h * camera.aspect;

			var position = camera.transform.position;
			transform.position = new Vector3(position.x, position.y, _z);

			planeWidth = w;
			planeHeight = h;
			SetupPlane();
		}
    }
}
