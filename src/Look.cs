/*
 * Places the level camera from the config row keyed by the current level index plus one. The
 * position comes from point, and the heading from the third ';'-separated entry of mPoint, turned
 * a further 30 degrees around Y.
 */
using UnityEngine;
/// <summary>
/// 镜头移动
/// </summary>
public class Look : MonoBehaviour
{
	void Awake ()
	{
	    pass p = Config.GetInfo<pass>(PlayerDB.Ins.currentGuankaIndex + 1 + "");
	    transform.position = p.point.ToVector3();
	    string[] lookTarget = p.mPoint.Split(';');
	    Vector3 lookPoint = lookTarget[2].ToVector3();
	    transform.LookAt(lookPoint);
	    // Zero X and Z in the Euler angles keep only the yaw, so the camera stays level even if
	    // LookAt tilted it.
	    transform.localRotation = Quaternion.Euler(0, transform.rotation.eulerAngles.y + 30, 0);
        Debug.LogError("对齐------------------->" + transform.rotation.eulerAngles);
	}

    private void OnDrawGizmos()
    {
        pass p = Config.GetInfo<pass>(PlayerDB.Ins.currentGuankaIndex + 1 + "");
        string[] lookTarget = p.mPoint.Split(';');
        Vector3 lookPoint = lookTarget[2].ToVector3();
        // Marks the same look target with a unit cube in the editor.
        Gizmos.DrawCube(lookPoint,Vector3.one);
    }

    void Update ()
	{
		
	}
}
