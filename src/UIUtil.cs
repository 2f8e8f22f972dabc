/*
 * Static helpers that load prefabs and audio from Resources and render a camera into a Texture2D.
 */
using UnityEngine;

public class UIUtil
{
    public static GameObject AddChildFromRes(string path, Transform parent = null)
    {
        UnityEngine.Object subAsset = Resources.Load(path);
        // A missing resource is logged and returns null, so callers receive null rather than an
        // exception.
        if (subAsset == null)
        {
            Debug.LogError("路径下面不存在这个物体：" + path);
            return null;
        }

        GameObject obj = Object.Instantiate(subAsset) as GameObject;

        // Position and scale are reset in the parent's local space, but rotation is reset in world
        // space.
        obj.transform.parent = parent;
        obj.transform.localPosition = Vector3.zero;
        obj.transform.localScale = Vector3.one;
        obj.transform.rotation = Quaternion.identity;
        return obj;
    }

    public static AudioClip GetAudioClipFromRes(string path)
    {
        return Resources.Load<AudioClip>(path);
    }

    /// <summary>
    /// 截取某区域的图片
    /// </summary>
    /// <param name="camera"></param>
    /// <param name="rect"></param>
    /// <returns></returns>
    public static Texture2D CaptureCamera(Camera camera, Rect rect)
    {
        // 创建一个RenderTexture对象  
        RenderTexture rt = new RenderTexture((int)rect.width, (int)rect.height, 24);
        //指定渲染的目标  
        camera.targetTexture = rt;
        camera.Render();

        //激活这个rt, 并从中中读取像素。  
        RenderTexture.active = rt;
        Texture2D screenShot = new Texture2D((int)rect.width, (int)rect.height, TextureFormat.RGB24, false);
        // The render texture has the same size as rect, so the rect offset is measured from that
        // texture's lower-left corner.
        screenShot.ReadPixels(rect, 0, 0);
        screenShot.Apply();

        // 重置相关参数，以使用camera继续在屏幕上显示  
        camera.targetTexture = null;
        RenderTexture.active = null;
        Object.Destroy(rt);
        return screenShot;
    }
}
