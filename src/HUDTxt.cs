/*
 * Floats a number label over a world-space target. SetTarget writes the value, picks a small
 * random sideways shift and activates the label. Each Update then projects the target through the
 * player's eye camera into the UI camera's space and eases the label upward. TweenScaleStart plays
 * the fade and pop tweens, and Complete returns the object to MemPool.
 */
using UnityEngine;

public class HUDTxt : MonoBehaviour
{
    private Transform target;
    private Camera uiCamera;
    public float speed = 3;
    public float range = 0.3f;
    public float offset = 0.1f;
    private float upLerp;
    public TweenAlpha tweenA;
    public TweenScale tweenS;

    bool initState;

    private float offsetX;

    /// <summary>
    /// 飘雪花文字效果
    /// </summary>
    public void TweenScaleStart(Vector3 start, Vector3 end)
    {
        tweenA.ResetToBeginning();
        tweenS.ResetToBeginning();
        // The curve keys 0, 1.5 and 0 drive the tween factor, so the scale overshoots past end at
        // the midpoint and falls back to start by the finish.
        tweenS.animationCurve = new AnimationCurve(new Keyframe(0, 0), new Keyframe(0.5f, 1.5f), new Keyframe(1, 0));
        tweenS.from = start;
        tweenS.to = end;
        tweenA.PlayForward();
        tweenS.PlayForward();
    }

    /// <summary>
    /// 设置目标点和数值
    /// </summary>
	public void SetTarget(Transform target, int value)
    {
        this.target = target;
        upLerp = 0;
        GetComponent<UILabel>().text = value + "";
        uiCamera = PlayerControl.Ins.eyeCamera;
        gameObject.SetActive(true);
        initState = true;
        // With offset 0.1 the shift falls in [-0.05, 0.05), so numbers spawned together spread
        // sideways instead of stacking.
        offsetX = (UnityEngine.Random.value - 0.5f) * offset;
    }

    void Update()
    {
        // Once the target is destroyed the label hides itself instead of following it.
        if (!target && initState)
        {
            gameObject.SetActive(false);
            return;
        }
        OverlayPosition(target.position);
    }

    //根据世界地图位置计算位置
    public void OverlayPosition(Vector3 worldPoint)
    {
        Vector3 viewportPoint = PlayerControl.Ins.eyeCamera.WorldToViewportPoint(worldPoint);
        // Viewport coordinates carry over between the two cameras, and the fixed depth of 1.8 puts
        // the label on a plane in front of the UI camera.
        Vector3 uiWorldPoint = uiCamera.ViewportToWorldPoint(new Vector3(viewportPoint.x, viewportPoint.y, 1.8f));
        // With speed 3 at 60 fps, each frame closes about 5% of the remaining gap, so the label
        // rises fast at first and levels off near range (0.3).
        upLerp = Mathf.Lerp(upLerp, range, Time.deltaTime * speed);
        transform.position = new Vector3(uiWorldPoint.x + offsetX, uiWorldPoint.y + upLerp, uiWorldPoint.z);
        transform.localRotation = Quaternion.identity;
    }

    /// <summary>
    /// 显示动画结束调用
    /// </summary>
    public void Complete()
    {
        initState = false;
        MemPool.ins.Collect(gameObject);
    }
}
