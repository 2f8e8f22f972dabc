/*
 * A debug overlay that, on every GUI pass, reports whether roleItem is inside the camera's view
 * cone, whether it is in front of or behind this object, and its horizontal bearing from the
 * camera. The three results are joined into one string and drawn at the top-left.
 */
using UnityEngine;

public class Test : MonoBehaviour
{
    const string textViewFormat = "视野状态：{0}\n";
    const string textPositionFormat = "前后状态：{0}\n";
    const string textDirectionFormat = "位置角度：{0}";

    public GameObject roleItem;
    public Camera mainCamera;
    public UILabel uiLabel;

    void Update()
    {

    }

    void OnGUI()
    {
        var text = string.Empty;

        //判断敌人是否在摄像机的正前方（可视范围内）  
        Vector3 dir = roleItem.transform.position - mainCamera.transform.position;

        //计算视线方向和敌人方向的夹角  
        float angle = Vector3.Angle(dir, mainCamera.transform.forward);

        //判断夹角是否在如果在摄像机的视角范围内，即是可以看到  
        if (angle < mainCamera.fieldOfView / 2)
        {
            // fieldOfView is the vertical angle, so half of it bounds a cone around the forward
            // axis: with 60 degrees, a target 25 degrees off-axis counts as visible.
            text += string.Format(textViewFormat, "是");
        }
        else
        {
            text += string.Format(textViewFormat, "否");
        }

        // 判断目标点p在当前物体的前还是后 大于等于零前 小于零后  
        float frontDot = Vector3.Dot(transform.forward, dir.normalized);
        // The dot product is non-negative when the target is within 90 degrees of this object's
        // forward, and a target exactly to the side counts as in front.
        if (frontDot >= 0)
        {
            text += string.Format(textPositionFormat, "前");
        }
        else
        {
            text += string.Format(textPositionFormat, "后");
        }

        // 算出目标相对自己的角度   
        float bearingRad = Mathf.Atan2(roleItem.transform.position.z - mainCamera.transform.position.z, roleItem.transform.position.x - mainCamera.transform.position.x);
        // Atan2 gives -180 to 180 degrees from the +x axis in the XZ plane, and adding 180 shifts
        // this to 0 to 360, so a target straight along +x reads 180.0.
        text += string.Format(textDirectionFormat, (bearingRad * Mathf.Rad2Deg + 180).ToString("f1"));//转为角度 f  
        GUI.Label(new Rect(0, 0, 600, 600), text);
    }
}
