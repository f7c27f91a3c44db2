/*
 * Loads the current episode's background image from streaming assets into this object's
 * SpriteRenderer and scales it to cover a region that arrives by event. Nothing is set up until
 * the game-loaded event. After that, either the texture or the bounds may arrive first:
 * _requestLayout and the sprite check let LayoutBackground run once both are present. It also
 * moves two side sprites so they sit just outside the level's left and right walls.
 */
using UnityEngine;
using UnityEngine.SocialPlatforms;
using SolneDex.Bubble.Play;

using System.IO;

namespace SolneDex.Bubble.Play
{
/// <summary>
/// 
/// 
///  Sprite 의 Pixel To Unit = 1, Mesh Type = tight, Extrudemesh = 0, Pivot = (0.5, 0.5) to fit the math
/// 
/// </summary>
	
public class GamePlayBackground : MonoBehaviour
{
	GamePlayScene playScene;

	/// <summary>
	/// Indexed directly by the level definition's episodeIndex in the order listed; an index of 5
	/// or more throws.
	/// </summary>
	private string[] episodePath =
	{
		"episode1.jpg"
		,"episode2.jpg"
		,"episode3.jpg"
		,"episode5.jpg"
		,"episode4.jpg" 
	};

	public Rect GetBounds()
	{
		return _bounds;
	}

	void SetBounds(Rect rect)
	{
		_bounds = rect;
	}

	/// <summary>
	/// _spriteRender is assigned in OnGameLoaded, so calling this earlier throws.
	/// </summary>
	public bool IsBackgroundLoaded()
	{
		return _spriteRender.sprite != null;
	}

	private Rect _bounds;

	private SpriteRenderer _spriteRender;
	/// <summary>
	/// Records that bounds have arrived, so a texture loaded later still triggers layout.
	/// </summary>
	private bool _requestLayout;


	[SerializeField]
	private SpriteRenderer _leftTransRender;
	[SerializeField]
	private SpriteRenderer _rightTransRender;


	void Start ()
	{
		playScene = GamePlayScene.Instance;

		playScene.OnEvent<OnGameLoadedEvent>().Subscribe(OnGameLoaded);
	}


	/// <summary>
	/// The other subscriptions and the renderer lookup wait for this event, so bounds or collider
	/// events sent before it are not received.
	/// </summary>
	void OnGameLoaded(OnGameLoadedEvent e)
	{
		playScene.OnEvent<OnSetupGamePlayBackgroundEvent>().Subscribe(OnUpdateBounds);
		playScene.OnEvent<OnEnvColliderSetupEvent>().Subscribe(OnEnvColliderSetup);

		_spriteRender = GetComponent<SpriteRenderer>();
		_requestLayout = false;

		LoadBackground();
	}

	//어느 폴더 참조.
	string GetBackgrondTextPath(string fileName)
	{
		string root = System.IO.Path.Combine (Application.streamingAssetsPath, "GamePlay/BG/");
		root = System.IO.Path.Combine (root, fileName);
		if(Application.platform != RuntimePlatform.Android)
		{
			root =  "file://" + root;
		}

		return root;
	}


	private void OnUpdateBounds(OnSetupGamePlayBackgroundEvent e) {
		_requestLayout = true;
		SetBounds(e.region);

		// With no sprite yet, the layout waits for OnBackgroundTexLoaded.
		if(_spriteRender.sprite != null) {
			LayoutBackground();
		}
	}

	//레벨 바깥의 사운드 박스의 위치를 조정한다.
	private void OnEnvColliderSetup(OnEnvColliderSetupEvent e)
	{
		//Left right left and right

		//왼쪽 사운드 박스 위치 조정
		EnvColliderManager envCollider = EnvColliderManager.Instance;

		float left = envCollider.leftWall.transform.position.x;
		float right = envCollider.rightWall.transform.position.x;

		Bounds leftTransBounds = _leftTransRender.bounds;
		Vector3 leftTransP = _leftTransRender.transform.position;
		// Each side sprite is centred half its width outside its wall, so its inner edge meets the
		// wall: a left wall at x -3 with a sprite 2 wide puts the centre at -4.
		leftTransP.x = left - (leftTransBounds.size.x * 0.5f);
		_leftTransRender.transform.position = leftTransP;
		Debug.Log("OnEnvColliderSetup, left = " + leftTransP);


		Bounds rightTransBounds = _rightTransRender.bounds;
		Vector3 rightTransP = _rightTransRender.transform.position;
		rightTransP.x = right + (rightTransBounds.size.x * 0.5f);
		_rightTransRender.transform.position = rightTransP;
		Debug.Log("OnEnvColliderSetup, right = " + rightTransP); 

		Debug.Log("OnEnvColliderSetup, left = " + left + " right = " + right);
	}

	private string GetCurFileName()
	{
		string fileName = episodePath [PlaySceneSettings.Instance.levelDefinition.episodeIndex];

		return GetBackgrondTextPath(fileName);
	}


	void LoadBackground()
	{
		// A non-null return is handled at once; for a null return, the callback passed in is the
		// path by which the texture arrives.
		Texture2D tex = SingletonMonoBehavior<TextureManagerService>.Instance.LoadTexSync(GetCurFileName(), OnBackgroundTexLoaded);

		if (tex != null)
		{
			OnBackgroundTexLoaded(tex);
		}
	}

	/// <summary>
	/// The manager's entry for the path is released before the sprite is built; the centre pivot
	/// matches the layout math, which places the sprite's middle.
	/// </summary>
	void OnBackgroundTexLoaded(Texture2D texture) {
		SingletonMonoBehavior<TextureManagerService>.Instance.ReleaseTexture(GetCurFileName());

		Sprite sprite = Sprite.Create(texture, new Rect(0f, 0f, texture.width, texture.height), new Vector2(0.5f, 0.5f));
		_spriteRender.sprite = sprite;

		if(_requestLayout) {
			LayoutBackground();
		}
	}

	/// <summary>
	/// Centres the sprite at x 0 and at the region's centre y, keeping z, with a uniform scale
	/// equal to the larger ratio, so it covers the region and overflows on the other axis. Region
	/// 10x20 and sprite 8x12 give sx 1.25 and sy 1.667, so the scale is 1.667 and the width becomes
	/// 13.3.
	/// </summary>
	private void LayoutBackground() {
		Bounds bound = _spriteRender.sprite.bounds;

		float z = transform.localPosition.z;

		Vector3 pos = new Vector3(0, _bounds.center.y, z);

		float sx = _bounds.width / bound.size.x;
		float sy = _bounds.height / bound.size.y;

		float scale = Mathf.Max(sx, sy);
		transform.localPosition = pos;
		transform.localScale = new Vector3(scale, scale, 1f);
	}
}
}
