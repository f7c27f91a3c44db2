using UnityEngine;

public class CameraResize : MonoBehaviour
{

    Vector2 mLastScreenSize;
    public float mFixedWidth = 6.4f;
    /// <summary>
    /// Left unset in the inspector, it takes the main camera in Awake.
    /// </summary>
    public Camera mCamera;


    // Use this for initialization
    void Awake()
    {
        mLastScreenSize = new Vector2(Screen.width, Screen.height);
        if (mCamera == null)
        {
            mCamera = Camera.main;
        }
    }

    // Update is called once per frame
    void Update()
    {
        Vector2 screenSize = new Vector2(Screen.width, Screen.height);

        if (mLastScreenSize != screenSize)
        {
            mLastScreenSize = screenSize;
            // Only runs on a screen size change, so it does not fire at startup.
            UpdateCameraInfo(mCamera);
        }
    }

    public void UpdateCameraInfo(Camera camera)
    {
        //用相机计算的宽高比： 得到相机的height = FixedHeight，为相机计算提供基础。
        float screenRatio = (float)Screen.height / Screen.width;
        //通过固定宽的方式 获得 对应的实际可视 高度
        float FixedHeight = screenRatio * mFixedWidth;

        // Orthographic size is half the view height; for example width 6.4 on a 1080x1920 screen
        // gives height 11.38 and size 5.69.
        camera.orthographicSize = FixedHeight / 2;
    }
}
