using SolneDex.Bubble;
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Scrolls the level map (tag "MapScroller") inside its touch frame: the map content moves up and
/// down under a drag or a swipe velocity, never leaving the frame uncovered, and every move tells
/// the level game's scroll listeners which part of the map is visible.
/// </summary>
public class MapScroller : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
{
    public bool testMode;

    public bool isScrolling;

    public Vector2 swipeVelocity;

    public LevelMapContainer mapContainer;

    /// <summary>
    /// Share of the swipe velocity lost per second.
    /// </summary>
    public float swipeDamping = 3f;

    private LevelGame _levelGame;

    public bool isInited { get; private set; }

    /// <summary>
    /// Off while the avatar has yet to walk to a newly unlocked level.
    /// </summary>
    public bool EnableMap { get; set; } = true;

    /// <summary>
    /// Centre offset from the camera and size of the scroll area, in world units.
    /// </summary>
    public Rect touchFrame { get; private set; }

    /// <summary>
    /// Number (from 1) of the map segment holding the position recorded on the map's last visit;
    /// 1 when nothing was recorded.
    /// </summary>
    public int getEnteredMapIndex
    {
        get
        {
            PipiMap map = mapContainer.levelGame.pipiMap;
            if (map.selectLevel == 0 && map.contentPos == Vector3.zero)
            {
                return 1;
            }
            int index = 1;
            for (int i = 0; i < map.levelMaps.Count; i++)
            {
                if (map.levelMaps[i].transform.position.y <= map.contentPos.y)
                {
                    index = i + 1;
                }
            }
            return index;
        }
    }

    public void setTouchFrame(Rect frame)
    {
        touchFrame = frame;
    }

    public void init(LevelGame levelGame)
    {
        _levelGame = levelGame;
        _levelGame.registerAllEvent();
        swipeVelocity = Vector2.zero;
        isScrolling = false;
    }

    /// <summary>
    /// Brings the avatar to the middle of the frame and loads the backgrounds around the entered
    /// map segment.
    /// </summary>
    public void init2()
    {
        float frameCenter = viewCamera().transform.position.y + touchFrame.y;
        scrollBy(frameCenter - _levelGame.pipiMove.transform.position.y);
        StartCoroutine(_levelGame.levelBgLoader.startLoadNearByBg(getEnteredMapIndex, _levelGame));
        isInited = true;
    }

    public void OnBeginDrag(PointerEventData eventData)
    {
        if (!isInited || !EnableMap)
        {
            return;
        }
        isScrolling = true;
        swipeVelocity = Vector2.zero;
    }

    public void OnDrag(PointerEventData eventData)
    {
        if (!isScrolling)
        {
            return;
        }
        Camera camera = viewCamera();
        scrollBy(eventData.delta.y * camera.orthographicSize * 2f / Screen.height);
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        isScrolling = false;
    }

    private void Update()
    {
        if (!isInited || !EnableMap || isScrolling || swipeVelocity == Vector2.zero)
        {
            return;
        }
        scrollBy(swipeVelocity.y * Time.deltaTime);
        swipeVelocity *= Mathf.Clamp01(1f - swipeDamping * Time.deltaTime);
        if (swipeVelocity.sqrMagnitude < 0.0001f)
        {
            swipeVelocity = Vector2.zero;
        }
    }

    private Camera viewCamera()
    {
        return LevelScene.Instance.mainCamera;
    }

    /// <summary>
    /// Moves the content up by dy, held so that it covers the frame (a content lower than the
    /// frame sits on the frame's bottom), then reports the visible area.
    /// </summary>
    private void scrollBy(float dy)
    {
        Camera camera = viewCamera();
        float frameMin = camera.transform.position.y + touchFrame.y - touchFrame.height / 2f;
        float frameMax = frameMin + touchFrame.height;
        Bounds content = mapContainer.getBoundsWorld();
        float shift = dy;
        if (content.size.y <= touchFrame.height)
        {
            shift = frameMin - content.min.y;
        }
        else
        {
            shift = Mathf.Clamp(shift, frameMax - content.max.y, frameMin - content.min.y);
        }
        mapContainer.transform.position += new Vector3(0f, shift, 0f);

        float height = camera.orthographicSize * 2f;
        Bounds visible = new Bounds(new Vector3(camera.transform.position.x, camera.transform.position.y, 0f),
            new Vector3(height * camera.aspect, height, 0f));
        if (_levelGame.scroll != null)
        {
            _levelGame.scroll(visible);
        }
    }
}
