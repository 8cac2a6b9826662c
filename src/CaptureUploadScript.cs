using System;
using UnityEngine;

/// <summary>
/// Draws its camera once into a screen-sized texture, as Grid.myClickScreenShot does, and hands the
/// PNG on as a base64 string in the item's img_url.
/// </summary>
public class CaptureUploadScript : MonoBehaviour
{
    public static CaptureUploadScript instance;
    public Camera _camera;

    void Awake()
    {
        instance = this;
    }

    public void ClickScreenShot(Action<MapData> onDone, MapData data)
    {
        int resWidth = Screen.width;
        int resHeight = Screen.height;

        RenderTexture rt = new RenderTexture(resWidth, resHeight, 24);
        _camera.targetTexture = rt;

        Texture2D screenShot = new Texture2D(resWidth, resHeight, TextureFormat.RGB24, false);

        _camera.Render();
        RenderTexture.active = rt;
        screenShot.ReadPixels(new Rect(0, 0, resWidth, resHeight), 0, 0);
        screenShot.Apply();

        // 카메라를 원래대로 화면에 돌려줌
        _camera.targetTexture = null;
        RenderTexture.active = null;

        byte[] bytes = screenShot.EncodeToPNG();
        data.img_url = Convert.ToBase64String(bytes); //이미지 String

        onDone(data);
    }
}
