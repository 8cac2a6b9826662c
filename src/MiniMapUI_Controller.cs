using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The minimap: 20 x 20 plots from a start corner, black where an item stands, white elsewhere.
/// </summary>
public class MiniMapUI_Controller : MonoBehaviour
{
    [Header("미니맵 UI")]
    [SerializeField]
    RawImage miniMap;     // 20칸 미니맵
    [SerializeField]
    Text detail_txt;      // 미니맵 범위 txt
    Texture2D _texture;

    [HideInInspector]
    public int current_index = -1;
    [HideInInspector]
    public int click_start_position_x = -1;
    [HideInInspector]
    public int click_start_position_z = -1;
    [HideInInspector]
    public int click_quadrant = -1;

    /// <summary>
    /// The plots grow from the start in the quadrant's direction: 0 +x +z, 1 -x +z, 2 -x -z,
    /// 3 +x -z. The square's items are asked of DataBaseManager.getMinimap and replace
    /// UI_Controller's minimap data (a failed request leaves it empty); then the texture is drawn,
    /// x to the right and z upwards.
    /// </summary>
    public void MinimapSetting(int map_pos, int start_x, int start_z, MapStatus status, int record_x, int record_z)
    {
        click_start_position_x = start_x;
        click_start_position_z = start_z;
        click_quadrant = map_pos;
        current_index = -1;

        int size = 20;
        int dir_x = map_pos == 0 || map_pos == 3 ? 1 : -1;
        int dir_z = map_pos == 0 || map_pos == 1 ? 1 : -1;
        int end_x = start_x + dir_x * (size - 1);
        int end_z = start_z + dir_z * (size - 1);
        int min_x = Math.Min(start_x, end_x);
        int min_z = Math.Min(start_z, end_z);

        detail_txt.text = string.Format("({0}, {1}) ~ ({2}, {3})", start_x, start_z, end_x, end_z);

        StartCoroutine(DataBaseManager.instance.getMinimap(min_x, min_z, request =>
        {
            UI_Controller.instance.ClearMiniMap();
            if (request.error == null)
            {
                // 한 줄에 아이템 하나: x;z;item_name;item_owner;item_url
                foreach (string line in request.downloadHandler.text.Split('\n'))
                {
                    string[] values = line.Split(';');
                    if (values.Length < 5) continue;
                    MapData data = new MapData(int.Parse(values[0]), int.Parse(values[1]));
                    data.item_name = values[2];
                    data.item_owner = values[3];
                    data.item_url = values[4];
                    UI_Controller.instance.AddMinimapData(data);
                }
            }
            Draw(size, min_x, min_z);
        }));
    }

    void Draw(int size, int min_x, int min_z)
    {
        List<MapData> data_list = UI_Controller.instance.GetMinimapData();

        _texture = new Texture2D(size, size);
        Color[] pixels = _texture.GetPixels();
        for (int i = 0; i < size; i++)          // x
        {
            for (int j = 0; j < size; j++)      // z, 아래쪽 행부터
            {
                int pixel_x = min_x + i;
                int pixel_z = min_z + j;
                if (data_list.Find(data => data.coordinate_x == pixel_x && data.coordinate_z == pixel_z) != null)    // 점유된 영역 체크
                {
                    pixels[j * size + i] = Color.black;
                }
                else
                {
                    pixels[j * size + i] = Color.white;
                }
            }
        }
        _texture.SetPixels(pixels);
        _texture.Apply();
        miniMap.texture = _texture;
    }

    public void ResetDetail()
    {
        detail_txt.text = "";
    }
}
