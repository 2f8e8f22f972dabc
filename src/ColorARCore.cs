/*
 * Waits until four world-space marker corners are all visible to a camera, then renders that
 * camera into a screen-sized texture. It then resamples the marker area into a small texture and
 * passes it to a callback. Callers must set the marker size, camera and corners before
 * ExcuteAsync. The coroutine polls CheckPosition and captures the frame, and ExtractTexture maps a
 * grid of world points back to screen pixels.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;

public class ColorARCore : MonoBehaviour
{
    static ColorARCore ins;

    /// <summary>
    /// If no instance exists, the first access creates a new GameObject and adds this component to
    /// it.
    /// </summary>
    public static ColorARCore Ins
    {
        get
        {
            if (ins == null)
            {
                GameObject obj = new GameObject() { name = "ColorARCore" };
                ins = obj.AddComponent<ColorARCore>();
                return ins;

            }
            return ins;
        }
    }

    //正方形标志图片的大小
    float markerWidth;
    float markerHeight;

    //观察图片的相机
    Camera videoCamera;


    //测试算法精度的参数 ，用来修改识别精度
    public float interval = 1;
    //识别前延时
    float delayTime = 0.1f;

    //标志图片的4个角点
    Vector3 connerA, connerB, connerC, connerD;

    //4个角是否出现在相机的可视范围内
    int inViewA, inViewB, inViewC, inViewD;

    /// <summary>
    /// 设定标志图片的4个角点
    /// </summary>
    /// <param name="A"></param>
    /// <param name="B"></param>
    /// <param name="C"></param>
    /// <param name="D"></param>
    public void SetTextureArea(Vector3 A, Vector3 B, Vector3 C, Vector3 D)
    {
        connerA = A;
        connerB = B;
        connerC = C;
        connerD = D;
    }



    /// <summary>
    /// 设定取景相机
    /// </summary>
    /// <param name="camera"></param>
    public void SetVideoCamera(Camera camera)
    {
        videoCamera = camera;
    }

    /// <summary>
    /// 设定标志图片大小
    /// </summary>
    /// <param name="wh"></param>
    public void SetMarkerSize(Vector2 wh)
    {
        this.markerWidth = wh.x;
        this.markerHeight = wh.y;
    }

    /// <summary>
    /// 异步方式 匹配像素
    /// </summary>
    /// <param name="callBack"></param>
    public void ExcuteAsync(Action<Texture2D> callBack)
    {
        // Either failure only logs and returns, so the callback is never invoked.
        if (markerHeight <= 0 || markerWidth <= 0)
        {
            Debug.LogError("识别图尺寸没有设置");
            return;
        }
        if (videoCamera == null)
        {
            Debug.LogError("没有设置观察相机");
            return;
        }
        StartCoroutine(CheckLoop(callBack));
    }

    /// <summary>
    /// 等待4个角位于镜头内
    /// </summary>
    /// <param name="Complete"></param>
    /// <returns></returns>
    IEnumerator CheckLoop(Action<Texture2D> Complete)
    {
        //等待四个角都在镜头内
        while (!CheckPosition())
        {
            // Polls every delayTime seconds (0.1 by default) rather than every frame.
            yield return new WaitForSeconds(delayTime);
        }
        // Pixels are read only after the current frame has finished rendering.
        yield return new WaitForEndOfFrame();

        RenderTexture tex = new RenderTexture(Screen.width, Screen.height, 0);

        videoCamera.targetTexture = tex;

        //开始渲染
        videoCamera.Render();

        RenderTexture.active = tex;


        Texture2D target = new Texture2D(Screen.width, Screen.height, TextureFormat.RGB24, false);
        // Copies the whole screen-sized area from the active render texture into target.
        target.ReadPixels(new Rect(0, 0, Screen.width, Screen.height), 0, 0, true);
        target.Apply();


        //删掉临时变量
        videoCamera.targetTexture = null;
        RenderTexture.active = null;
        tex.Release();
        Destroy(tex);

        // Only connerA is used as the sampling origin; the other three corners serve only the
        // visibility check.
        Texture2D result = ExtractTexture(target, connerA);
        // The full frame is discarded, and the caller receives and owns the smaller result
        // texture.
        Destroy(target);
        if (Complete != null)
        {
            Complete(result);
        }
    }

    /// <summary>
    /// 判断4个corner 是否位于有效范围内
    /// </summary>
    /// <returns></returns>
    public bool CheckPosition()
    {

        Vector3 screenA = videoCamera.WorldToScreenPoint(connerA);
        Vector3 screenB = videoCamera.WorldToScreenPoint(connerB);
        Vector3 screenC = videoCamera.WorldToScreenPoint(connerC);
        Vector3 screenD = videoCamera.WorldToScreenPoint(connerD);

        // A corner counts as visible when x is in (0, width], y is in (0, height] and z is
        // positive, meaning it is in front of the camera.
        if (screenA.x <= Screen.width && screenA.y <= Screen.height && screenA.x > 0 && screenA.y > 0 && screenA.z > 0)
        {
            inViewA = 1;
        }
        else
        {
            inViewA = -1;
        }

        if (screenB.x <= Screen.width && screenB.y <= Screen.height && screenB.x > 0 && screenB.y > 0 && screenB.z > 0)
        {
            inViewB = 1;
        }
        else
        {
            inViewB = -1;
        }

        if (screenC.x <= Screen.width && screenC.y <= Screen.height && screenC.x > 0 && screenC.y > 0 && screenC.z > 0)
        {
            inViewC = 1;
        }
        else
        {
            inViewC = -1;
        }

        if (screenD.x <= Screen.width && screenD.y <= Screen.height && screenD.x > 0 && screenD.y > 0 && screenD.z > 0)
        {
            inViewD = 1;
        }
        else
        {
            inViewD = -1;
        }
        int flag = inViewA + inViewB + inViewC + inViewD;
        // Each corner adds 1 when inside and -1 when outside, so the sum reaches 4 only when all
        // four are visible. Three in and one out gives 2.
        return flag >= 4;
    }

    /// <summary>
    /// 读取像素并生成conner2匹配texture
    /// </summary>
    /// <param name="target"></param>
    /// <param name="startPoint"></param>
    /// <returns></returns>
    public Texture2D ExtractTexture(Texture2D target, Vector3 startPoint)
    {

        // A markerWidth of 10 with interval 0.5 gives 20 columns. The cast truncates, so 10.4 with
        // interval 1 gives 10.
        int with = (int)(markerWidth / interval);
        int height = (int)(markerHeight / interval);

        Color[] colors = new Color[with * height];
        for (int row = 0; row < height; row++)
        {
            // Rows advance along world Z and columns along world X from the start point, so the
            // sampled grid lies in the world XZ plane.
            Vector3 rowStart = startPoint + new Vector3(0, 0, interval * row);
            for (int col = 0; col < with; col++)
            {
                Vector3 colStart = rowStart + new Vector3(interval * col, 0, 0);
                Vector3 poi = videoCamera.WorldToScreenPoint(colStart);
                // Each grid point is projected to screen space, and the nearest pixel of the
                // captured frame is copied. Cell (row, col) goes to index row * with + col, which
                // matches the row-major, bottom-up order that SetPixels uses.
                colors[row * with + col] = target.GetPixel(Mathf.RoundToInt(poi.x), Mathf.RoundToInt(poi.y));
            }
        }
        Texture2D targetTexture = new Texture2D(with, height, TextureFormat.RGB24, false);
        targetTexture.SetPixels(0, 0, with, height, colors);
        targetTexture.Apply();
        return targetTexture;
    }
}
