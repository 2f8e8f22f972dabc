using UnityEngine;

//Example script showing how to make a UI object follow a 3D world object.
[AddComponentMenu("NGUI/Examples/Follow Target")]
public class UIFollowTarget : MonoBehaviour
{
    public Camera gameCamera;
    public Camera uiCamera;

    public UIFollowTarget()
    {

    }

    public void setPos(Transform target)
    {
        Vector3 pos = gameCamera.WorldToViewportPoint(target.position);

        Vector3 targetPos = uiCamera.ViewportToWorldPoint(new Vector3(pos.x, pos.y, 1.8f));

        transform.position = targetPos;

        transform.localPosition = new Vector3(Mathf.Abs(transform.localPosition.x), Mathf.Abs(transform.localPosition.y), Mathf.Abs(transform.localPosition.z));
    }
}
