/*
 * Adjusts the attached camera once in Awake so a portrait layout designed at 1080×1920 still fits
 * the screen, and rescales an optional background to match. FixScreen reads the screen orientation
 * and aspect, then picks the orthographic or the perspective routine by camera mode. Only the
 * Portrait case changes the camera, but the background is rescaled for every orientation. The
 * camera reference cached in FixScreen is shared with the two public helpers, which measure the
 * view at a depth and map positions between depths, so they work only after Awake.
 */
using UnityEngine;

public class CameraAutoFix : MonoBehaviour
{
    #region CamereArea结构体
    //代表着在某个特定距离下摄像机视野
    public struct CamereArea
    {
        public float height;
        public float width;

        public override string ToString()
        {
            // Formats as (height:H;width:W) for logging a measured area.
            return "(" + "height" + ":" + height + ";" + "width" + ":" + width + ")";
        }
    }
    #endregion

    #region 变量声明
    [SerializeField]
    private Transform background;//游戏背景

    private float designOrthographicSize;//原始正交视野
    private float designHeight;//原始高
    private float designWidth;//原始宽
    private float designAspect;//原始宽高比
    private Camera _camera;
    #endregion

    #region 函数声明

    /// <summary>
    /// 初始化
    /// </summary>
    public void Awake()
    {
        FixScreen();
    }

    /// <summary>
    /// 根据美术提供的图片的真实大小来修复摄像机
    /// </summary>
    private void FixScreen()
    {
        //获取  自动旋转屏幕方向模式   透视模式  宽高比
        ScreenOrientation designAutoRotation = Screen.orientation;
        // The script must sit on a GameObject that has a Camera, because the mode and
        // field-of-view code below all dereference this reference.
        _camera = this.gameObject.GetComponent<Camera>();
        bool isOrthographic = _camera.orthographic;
        // Casting before dividing keeps the fraction. A 1080×2340 screen gives about 0.4615, where
        // integer division would give 0.
        float temp_aspect = (float)Screen.width / (float)Screen.height;
        //摄像机设计时原始宽高  单位像素
        designHeight = 1920;
        designWidth = 1080;
        // 1080 / 1920 = 0.5625, the width-to-height ratio the layout was built for.
        designAspect = designWidth / designHeight;

        if (isOrthographic)//如果摄像机的渲染模式是正交渲染
        {
            OrthographicFix(designAutoRotation, temp_aspect);
        }
        else  //如果摄像机的渲染模式是透视渲染
        {
            PerspectiveFix(designAutoRotation, temp_aspect);
        }
    }

    /// <summary>
    /// 使用正交（Orthographic）Fix
    /// </summary> 
    private void OrthographicFix(ScreenOrientation designAutoRotation, float aspect)
    {
        //初始的正交视野
        designOrthographicSize = 9.6f;
        //根据高计算初始的宽
        float designWidth = designOrthographicSize * designAspect;
        // The local designWidth above shadows the field: 9.6 × 0.5625 = 5.4, the half-width in
        // world units that the design shows at orthographic size 9.6.
        switch (designAutoRotation)
        {
            case ScreenOrientation.Portrait:
                // A narrower screen, such as aspect 0.4615, gets size 5.4 / 0.4615 ≈ 11.7. This
                // keeps the 5.4 half-width visible and shows extra height. An exactly equal aspect
                // leaves the Inspector size.
                if (aspect < designAspect)
                {
                    //纵向且当前宽高比小于设计宽高比的情况,需要调整相机的正交视野大小
                    _camera.orthographicSize = designWidth / aspect;
                }
                // A wider screen goes back to the design size 9.6, which keeps the design height
                // and shows extra width.
                if (aspect > designAspect)
                {
                    //纵向且当前宽高比大于设计宽高比的情况,需要调整相机的正交视野大小
                    _camera.orthographicSize = designOrthographicSize;
                }
                break;
            case ScreenOrientation.LandscapeLeft:
                break;
            case ScreenOrientation.LandscapeRight:
                break;
            case ScreenOrientation.AutoRotation:
                break;
            case ScreenOrientation.PortraitUpsideDown:
                break;
        }
        // Unity's object bool test skips scaling when no background is assigned.
        if (background)
        {
            //背景跟随正交视野模式下的宽的调整而缩放
            Vector3 initLocalScale = background.localScale;
            // The scale factor is the ratio of design aspect to screen aspect. It is applied
            // uniformly to all three axes of the current scale.
            float aspect_sacle = designAspect / aspect;
            // For example, 0.5625 / 0.4615 ≈ 1.22 enlarges the background by about 22% on a
            // 1080×2340 screen.
            background.localScale = initLocalScale * aspect_sacle;
        }
    }

    /// <summary>
    /// 使用透视(Perspective) Fix
    /// </summary> 
    private void PerspectiveFix(ScreenOrientation designAutoRotation, float aspect)
    {
        float designFieldOfView = 10.0f;
        switch (designAutoRotation)
        {
            case ScreenOrientation.Portrait:
                // Only a narrower portrait screen widens the view, in proportion: 10 × 0.5625 /
                // 0.4615 ≈ 12.2 degrees. Other cases keep the Inspector value.
                if (aspect < designAspect)
                {
                    //纵向且当前宽高比小于设计宽高比的的情况,需要调整摄像机的视角大小
                    _camera.fieldOfView = designFieldOfView * (designAspect / aspect);
                }
                break;
            case ScreenOrientation.LandscapeLeft:
                break;
            case ScreenOrientation.LandscapeRight:
                break;
            case ScreenOrientation.AutoRotation:
                break;
            case ScreenOrientation.PortraitUpsideDown:
                break;
        }
        if (background)
        {
            //背景跟随透视模式下的宽的调整而缩放
            Vector3 initLocalScale = background.localScale;
            // Only the x scale is used as the base, and z is kept. The FOV is read after any
            // change above. With x = 1 and FOV 12.2, the base is 0.4615 / 0.5625 ≈ 0.82, the new x
            // ≈ 0.82 × 1.22 ≈ 1.0, and y ≈ 0.82 / 0.4615 × 1.22 ≈ 2.17.
            float aspect_scale = initLocalScale.x * (aspect / designAspect);
            background.localScale = new Vector3(aspect_scale * (_camera.fieldOfView / designFieldOfView), aspect_scale / aspect * (_camera.fieldOfView / designFieldOfView), initLocalScale.z);
        }
    }

    /// <summary>
    /// 根据摄像机的的视野  宽高比  和一个距离值  确定这个距离上这个视野的宽高
    /// </summary>
    /// <param name="distance"></param>
    /// <returns></returns>
    public CamereArea GetCameraAreaWithDistance(float distance)
    {
        float field_of_view = _camera.fieldOfView / 2.0f * Mathf.PI / 180.0f;
        float aspect = _camera.aspect;
        // distance × tan(half angle) is half the visible height at that depth, and width follows
        // from the camera aspect. At 60° and distance 10, height ≈ 5.77, and at aspect 0.5625
        // width ≈ 3.25.
        float height = distance * Mathf.Tan(field_of_view);
        float width = height * aspect;
        return new CamereArea() { height = height, width = width };
    }

    /// <summary>
    /// 域内坐标转换成 摄像机视野内坐标  不常用
    /// </summary>
    /// <param name="wordPosition">需要转换的域内坐标</param>
    /// <param name="aimZ">z距离</param>
    /// <returns></returns>
    public Vector3 ConvertWordPositionToCameraPosition(Vector3 wordPosition, float aimZ)
    {
        //距离摄像机远的一个面
        CamereArea majorArea = GetCameraAreaWithDistance(wordPosition.z - _camera.transform.position.z);
        //相机屏幕上的一个面
        CamereArea aimArea = GetCameraAreaWithDistance(aimZ - _camera.transform.position.z);
        // Both areas share one angle and one aspect, so each ratio reduces to the ratio of the two
        // depths. A camera at z −10, a point at z 10 and aimZ 0 give 10 / 20 = 0.5, which halves x
        // and y. A point at the camera's own z makes the divisor zero, giving an infinite or NaN
        // ratio.
        float height_delta = aimArea.height / majorArea.height;
        float width_delta = aimArea.width / majorArea.width;
        // Only x and y are scaled. z is returned unchanged, not set to aimZ.
        return new Vector3(wordPosition.x * width_delta, wordPosition.y * height_delta, wordPosition.z);
    }
    #endregion
}
