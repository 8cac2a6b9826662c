/*
 * Draws an overview of a 199 by 199 world area centred on the nearest multiple of 199. It lets the
 * player pick one 20-unit cell from four quadrant panels, pan the view, and open the minimap on
 * the chosen cell. TotalmapSetting is the entry point and recomputes everything: it reloads the
 * fixed test items, rebuilds the panel listeners, rounds the focus to a center, paints the texture
 * and labels, and finds which quadrant and cell the focus falls in. ButtonCallback owns the
 * selection state that EnterMinimap and the pan handlers read, and record tracks how far the view
 * has been panned since a cell was last chosen.
 */
using Firebase.Auth;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;

public class TotalMapUI_Controller_ex : MonoBehaviour
{
    [Header("전체 캔버스")]
    [SerializeField]
    GameObject canvas;    // 캔버스

    #region 전체맵 controll
    [Header("전체맵 UI")]
    [SerializeField]
    RawImage wholeMap;    // 전체 맵 미니맵
    Texture2D _texture;

    [Header("패널 컨트롤")]
    [Tooltip("1사분면")]
    [SerializeField]
    GameObject[] items1;

    [Tooltip("2사분면")]
    [SerializeField]
    GameObject[] items2;

    [Tooltip("3사분면")]
    [SerializeField]
    GameObject[] items3;

    [Tooltip("4사분면")]
    [SerializeField]
    GameObject[] items4;

    [Header("좌표 컨트롤")]
    [SerializeField]
    Text start_coordinate_1;    // 20칸 왼쪽 위 전체맵 좌표 txt
    [SerializeField]
    Text start_coordinate_2;    // 20칸 오른쪽 위 전체맵 좌표 txt
    [SerializeField]
    Text start_coordinate_3;    // 20칸 오른쪽 아래 전체맵 좌표 txt
    [SerializeField]
    Text start_coordinate_4;    // 20칸 왼쪽 아래 전체맵 좌표 txt

    /// <summary>
    /// Indexed by quadrant 0 to 3, in the order items1 to items4; each inner array is addressed by
    /// a cell index of column plus row times 5.
    /// </summary>
    List<GameObject[]> itemList = new List<GameObject[]>();
    #endregion

    #region 디테일 패널 controll
    [Header("디테일 패널 컨트롤")]
    [SerializeField]
    Text current_coordinate_txt;    // 현재 닉네임 캐릭터의 좌표 txt
    [SerializeField]
    Color unselect_color;
    [SerializeField]
    Color select_color;
    #endregion

    #region 지역 변수
    /// <summary>
    /// A multiple of 199 set by TotalmapSetting; every pixel, label and cell position is an offset
    /// from it.
    /// </summary>
    int center_x;               // 전체맵 가운데 x좌표
    int center_z;               // 전체맵 가운데 z좌표
    /// <summary>
    /// Nonzero only while the view has been panned since a cell was last clicked. While it is
    /// nonzero, TotalmapSetting does not highlight the focus cell, and the pan handlers shift
    /// position_x and position_z instead of the selected cell.
    /// </summary>
    Vector3 record;             // 전체맵, 미니맵으로 이동시 걸러지는 전체맵에서 보고 있는 8칸 record
    #endregion

    #region 닉네임 캐릭터 위치
    int position_x;             // 현재 닉네임 캐릭터 x좌표 
    int position_z;             // 현재 닉네임 캐릭터 z좌표
    /// <summary>
    /// 0 means x and z are both at or above center, 1 means x is below, 2 means both are below, and
    /// 3 means z is below.
    /// </summary>
    int position_quadrant;      // 현재 닉네임 캐릭터가 속해있는 사분면
    #endregion

    #region 현재 보고있는 칸
    /// <summary>
    /// -1 means nothing is highlighted; ButtonCallback relies on this to skip un-colouring a
    /// previous cell.
    /// </summary>
    [HideInInspector]
    public int current_quadrant = -1;   // 현재 사분면 위치 정보(디테일 패널 클릭할 때 색칠하던 것 끄기용)
    int current_index;                  // 현재 인덱스 위치 정보
    #endregion

    #region 테스트용 데이터
    /// <summary>
    /// Rebuilt from the eighteen fixed entries below on every TotalmapSetting call; PixelSetting
    /// paints a cell black when an entry's coordinate_x and coordinate_z match it exactly.
    /// </summary>
    List<MapData> data_list = new List<MapData>();

    MapData data1 = new MapData("my_car1", "cars" ,"soltario1", 1, 0, 0);
    MapData data2 = new MapData("my_car2", "cars", "soltario2", 4, 0, 2);
    MapData data3 = new MapData("my_car3", "cars", "soltario3", 6, 0, 10);
    MapData data4 = new MapData("my_car4", "cars", "soltario4", 6, 0, 19);
    MapData data5 = new MapData("my_car5", "cars", "soltario5", 12, 0, 13);
    MapData data6 = new MapData("my_car6", "cars", "soltario6", 15, 0, 2);
    MapData data7 = new MapData("my_boy1", "boys", "soltario7", 16, 0, 5);
    MapData data8 = new MapData("my_boy2", "boys", "soltario8", 5, 0, 22);
    MapData data9 = new MapData("my_boy3", "boys", "soltario9", 19, 0, 7);
    MapData data10 = new MapData("my_boy4", "boys", "soltario10", 19, 0, 19);
    MapData data11 = new MapData("my_boy1", "boys", "soltario11", 40, 0, 5);
    MapData data12 = new MapData("my_boy2", "boys", "soltario12", 0, 0, 12);
    MapData data13 = new MapData("my_boy3", "boys", "soltario13", -20, 0, 3);
    MapData data14 = new MapData("my_boy4", "boys", "soltario14", 19, 0, -19);
    MapData data15 = new MapData("my_boy1", "boys", "soltario15", -10, 0, -5);
    MapData data16 = new MapData("my_boy2", "boys", "soltario16", 28, 0, 1);
    MapData data17 = new MapData("my_boy3", "boys", "soltario17", -1, 0, 17);
    MapData data18 = new MapData("my_boy4", "boys", "soltario18", -8, 0, 2);


    List<MapData> current_data_list = new List<MapData>();
    #endregion

    // 업로드용 한 사분면 800*800 지도
    public void TotalmapSetting(int focus_x, int focus_z, int record_x = 0, int record_z = 0, MapPosition map = MapPosition.Position_1)
    {
        #region 테스트용 데이터
        // Cleared before refilling so that repeated calls do not stack duplicate entries.
        data_list.Clear();
        data_list.Add(data1);
        data_list.Add(data2);
        data_list.Add(data3);
        data_list.Add(data4);
        data_list.Add(data5);
        data_list.Add(data6);
        data_list.Add(data7);
        data_list.Add(data8);
        data_list.Add(data9);
        data_list.Add(data10);
        data_list.Add(data11);
        data_list.Add(data12);
        data_list.Add(data13);
        data_list.Add(data14);
        data_list.Add(data15);
        data_list.Add(data16);
        data_list.Add(data17);
        data_list.Add(data18);
        #endregion

        // 전체맵 8칸 기록 용
        record = new Vector3(record_x, 0, record_z);

        // 선택 초기화
        current_quadrant = -1;

        // 선택 판넬 list 세팅
        itemList.Clear();
        // The list must be filled before PanelSetting runs, because PanelSetting resets every
        // cell's colour and listener from it.
        itemList.Add(items1);
        itemList.Add(items2);
        itemList.Add(items3);
        itemList.Add(items4);

        // 패널 세팅
        PanelSetting();

        // 현재 닉네임 캐릭터 좌표랑 전체맵 좌표 정보 세팅
        position_x = focus_x;
        position_z = focus_z;
        // Shows the camera position in 200-unit blocks. The cast happens before the division, e.g.
        // x = 450.7 gives 450 / 200 = 2, and negative values truncate toward zero.
        current_coordinate_txt.text = string.Format("({0}, {1})", (int)Camera.main.transform.position.x/200, (int)Camera.main.transform.position.z/200);

        // 중앙 격자 좌표
        int abs_x = Math.Abs(position_x);
        int abs_z = Math.Abs(position_z);
        // Rounds position_x to the nearest multiple of 199 by magnitude. The left side is the
        // remainder r of |x| / 199 and the right side is 199 - r, so r up to 99 rounds toward zero
        // and r of 100 or more rounds away from it. E.g. 250 has r = 51, giving 1 and then 199;
        // 350 has r = 151, giving 2 and then 398; -350 gives -2 and then -398.
        center_x = abs_x - abs_x / 199 * 199 < (abs_x / 199 + 1) * 199 - abs_x ? position_x / 199 : position_x > 0 ? position_x / 199 + 1 : position_x / 199 - 1;
        center_z = abs_z - abs_z / 199 * 199 < (abs_z / 199 + 1) * 199 - abs_z ? position_z / 199 : position_z > 0 ? position_z / 199 + 1 : position_z / 199 - 1;
        center_x *= 199;
        center_z *= 199;

        // 픽셀 세팅
        PixelSetting();

        // 20칸 시작 위치 좌표 세팅
        CoordinateSetting();

        // 닉네임 캐릭터가 속해 있는 사분면
        if (position_x - center_x >= 0 && position_z - center_z >= 0)
        {
            // Offsets of exactly zero count as non-negative, so a focus on a center line falls
            // into quadrant 0, 1 or 3 and never 2.
            position_quadrant = 0;
        }
        else if (position_x - center_x < 0 && position_z - center_z >= 0)
        {
            position_quadrant = 1;
        }
        else if (position_x - center_x < 0 && position_z - center_z < 0)
        {
            position_quadrant = 2;
        }
        else if (position_x - center_x >= 0 && position_z - center_z < 0)
        {
            position_quadrant = 3;
        }
        // x축 z축에 있으면 position_map 가지고 색칠
        if (position_x == 0 || position_z == 0)
        {
            // When the focus lies on a world axis, the integer value of the MapPosition argument
            // replaces the computed quadrant.
            position_quadrant = (int)map;
        }



        // 현재 칸 인덱스
        int index_x = Math.Abs(Math.Abs(position_x) - Math.Abs(center_x)) / 20;
        int index_z = Math.Abs(Math.Abs(position_z) - Math.Abs(center_z)) / 20;
        // Cells are 20 units wide and five to a row, so the distance from center in 20-unit steps
        // gives the column and row. E.g. position (250, 30) with center (199, 0) gives column 51 /
        // 20 = 2 and row 1, so index 2 + 1 * 5 = 7.
        current_index = index_x + index_z * 5;


        // Only an unpanned view highlights the focus cell; ButtonCallback then also zeroes record
        // again.
        if (record.x == 0 && record.z == 0)
        {
            // 닉네임 캐릭터 현재 위치 배경만 칠하기
            ButtonCallback(position_quadrant, current_index);
        }

    }

    #region 업로드용 미니맵 진입 버튼 콜백 함수
    // 800*800에서 클릭했을 때 contract
    public void EnterMinimap()
    {
        // After a pan no cell is chosen until one is clicked.
        if (current_quadrant == -1) return;
        // Decodes the stored index back into column and row, the reverse of current_index = column
        // + row * 5.
        int index_x = current_index % 5;
        int index_z = current_index / 5;
        int map_pos = 0;

        // map_pos names the world quadrant the chosen cell lies in. At the origin it is the panel
        // quadrant itself; on an axis, the panel's side picks one of the two neighbouring world
        // quadrants; elsewhere, the center's signs alone decide.
        if (center_x == 0 && center_z == 0)
        {
            map_pos = current_quadrant;

        }
        else if (center_x == 0 || center_z == 0)
        {
            if (center_x == 0)
            {
                if (center_z > 0)
                {
                    map_pos = ((current_quadrant == 0 || current_quadrant == 3) ? 0 : 1);
                }
                else
                {
                    map_pos = ((current_quadrant == 0 || current_quadrant == 3) ? 3 : 2);
                }
            }
            else
            {
                if (center_x > 0)
                {
                    map_pos = ((current_quadrant == 0 || current_quadrant == 1) ? 0 : 3);
                }
                else
                {
                    map_pos = ((current_quadrant == 0 || current_quadrant == 1) ? 1 : 2);
                }
            }
        }
        else
        {
            if (center_x > 0 && center_z > 0)
            {
                map_pos = 0;
            }
            else if (center_x < 0 && center_z > 0)
            {
                map_pos = 1;
            }
            else if (center_x < 0 && center_z < 0)
            {
                map_pos = 2;
            }
            else
            {
                map_pos = 3;
            }
        }
        // Quadrants 0 and 3 extend toward +x, and quadrants 0 and 1 extend toward +z. E.g. center
        // (199, 0), quadrant 1 and index 7 start the minimap at (199 - 2 * 20, 0 + 1 * 20) = (159,
        // 20) with map_pos 0.
        int sign_x = current_quadrant == 0 || current_quadrant == 3 ? 1 : -1;
        int sign_z = current_quadrant == 0 || current_quadrant == 1 ? 1 : -1;

        // The minimap panel is activated before MinimapSetting runs on it.
        canvas.GetComponent<UI_Controller>().MoveMiniMap();
        canvas.GetComponent<UI_Controller>().MiniMap.GetComponent<MiniMapUI_Controller>().MinimapSetting(
            map_pos, 
            center_x + sign_x * index_x * 20, 
            center_z + sign_z * index_z * 20, 
            MapStatus.Map_20,
            0,
            0
            );
    }
    #endregion

    #region 업로드용 시점 이동 버튼 콜백 함수 - 작은것에서 큰 것으로만 이동하는 버튼으로 교체
    // 상 버튼 콜백함수
    public void OnUp()
    {
        // With no pan since the last click, the move starts from the selected cell's world corner,
        // worked out with the same quadrant signs as EnterMinimap; after a pan, it continues from
        // position_x and position_z.
        if (record.x == 0 && record.z == 0)
        {
            int index_x = current_index % 5;
            int index_z = current_index / 5;

            int _temp_x = index_x;
            int _temp_z = index_z;
            switch (current_quadrant)
            {
                case 0:
                    _temp_x = center_x + index_x * 20;
                    _temp_z = center_z + index_z * 20;
                    break;
                case 1:
                    _temp_x = center_x - index_x * 20;
                    _temp_z = center_z + index_z * 20;
                    break;
                case 2:
                    _temp_x = center_x - index_x * 20;
                    _temp_z = center_z - index_z * 20;
                    break;
                case 3:
                    _temp_x = center_x + index_x * 20;
                    _temp_z = center_z - index_z * 20;
                    break;
            }
            // Shifting both the focus and record by 199 moves the view one overview width north
            // and leaves record nonzero, so the rebuilt map has no cell selected.
            TotalmapSetting(_temp_x, _temp_z + 199, (int)record.x, (int)record.z + 199);
        }
        else
        {
            // Record can sum back to zero here, e.g. after one Up and then one Down, and that view
            // highlights the focus cell again.
            TotalmapSetting(position_x, position_z + 199, (int)record.x, (int)(record.z + 199));
        }
    }

    // 하 버튼 콜백함수
    public void OnDown()
    {
        // Mirror of OnUp, with the focus and record moved 199 units south.
        if (record.x == 0 && record.z == 0)
        {
            int index_x = current_index % 5;
            int index_z = current_index / 5;

            int _temp_x = index_x;
            int _temp_z = index_z;
            switch (current_quadrant)
            {
                case 0:
                    _temp_x = center_x + index_x * 20;
                    _temp_z = center_z + index_z * 20;
                    break;
                case 1:
                    _temp_x = center_x - index_x * 20;
                    _temp_z = center_z + index_z * 20;
                    break;
                case 2:
                    _temp_x = center_x - index_x * 20;
                    _temp_z = center_z - index_z * 20;
                    break;
                case 3:
                    _temp_x = center_x + index_x * 20;
                    _temp_z = center_z - index_z * 20;
                    break;
            }
            TotalmapSetting(_temp_x, _temp_z - 199, (int)record.x, (int)record.z - 199);
        }
        else
        {
            TotalmapSetting(position_x, position_z - 199, (int)record.x, (int)(record.z - 199));
        }
    }

    // 우 버튼 콜백함수
    public void OnRight()
    {
        // Mirror of OnUp, with the focus and record moved 199 units east.
        if (record.x == 0 && record.z == 0)
        {
            int index_x = current_index % 5;
            int index_z = current_index / 5;

            int _temp_x = index_x;
            int _temp_z = index_z;
            switch (current_quadrant)
            {
                case 0:
                    _temp_x = center_x + index_x * 20;
                    _temp_z = center_z + index_z * 20;
                    break;
                case 1:
                    _temp_x = center_x - index_x * 20;
                    _temp_z = center_z + index_z * 20;
                    break;
                case 2:
                    _temp_x = center_x - index_x * 20;
                    _temp_z = center_z - index_z * 20;
                    break;
                case 3:
                    _temp_x = center_x + index_x * 20;
                    _temp_z = center_z - index_z * 20;
                    break;
            }
            TotalmapSetting(_temp_x + 199, _temp_z, (int)record.x + 199, (int)record.z);
        }
        else
        {
            TotalmapSetting(position_x + 199, position_z, (int)record.x + 199, (int)record.z);
        }
    }

    // 좌 버튼 콜벡함수
    public void OnLeft()
    {
        // Mirror of OnUp, with the focus and record moved 199 units west.
        if (record.x == 0 && record.z == 0)
        {
            int index_x = current_index % 5;
            int index_z = current_index / 5;

            int _temp_x = index_x;
            int _temp_z = index_z;

            switch (current_quadrant)
            {
                case 0:
                    _temp_x = center_x + index_x * 20;
                    _temp_z = center_z + index_z * 20;
                    break;
                case 1:
                    _temp_x = center_x - index_x * 20;
                    _temp_z = center_z + index_z * 20;
                    break;
                case 2:
                    _temp_x = center_x - index_x * 20;
                    _temp_z = center_z - index_z * 20;
                    break;
                case 3:
                    _temp_x = center_x + index_x * 20;
                    _temp_z = center_z - index_z * 20;
                    break;
            }
            TotalmapSetting(_temp_x - 199, _temp_z, (int)record.x - 199, (int)record.z);
        }
        else
        {
            TotalmapSetting(position_x - 199, position_z, (int)record.x - 199, (int)record.z);
        }
    }
    #endregion 

    // 20칸 시작 좌표 (시작 모서리의 위치)
    void CoordinateSetting()
    {
        // The labels mark the midpoints of the view's four edges, 99 units from center: label 1 is
        // east, 2 is north, 3 is west and 4 is south.
        start_coordinate_1.text = string.Format("({0},{1})", center_x + 99, center_z);
        start_coordinate_2.text = string.Format("({0},{1})", center_x, center_z + 99);
        start_coordinate_3.text = string.Format("({0},{1})", center_x - 99, center_z);
        start_coordinate_4.text = string.Format("({0},{1})", center_x, center_z - 99);
    }

    // 픽셀 세팅
    void PixelSetting()
    {
        // Each call allocates a fresh Texture2D, so the previous one is destroyed first.
        if (_texture != null) Destroy(_texture);
        // Each world cell takes one pixel at an odd position, with white grid lines between cells,
        // so 199 cells need 2 * 199 + 1 = 399 pixels per side.
        _texture = new Texture2D(399, 399);  // 8칸(399*399 픽셀)
        Color[] pixels = _texture.GetPixels();
        int pixelNumberPerBlock = 0;
        int index = 0;
        for (int i = 0; i < 399; i++)    // 399 width
        {
            for (int j = 0; j < 399; j++)    // 399 heights
            {
                // GetPixels is ordered from the bottom row up, so row 398 - j puts j = 0 at the
                // top of the image.
                index = (398 - j) * 399 + i;
                // i,j => x, y
                if (i % 2 == 1 && j % 2 == 1)    // 홀수인 경우(sqrt의 면적이 되는 부분이기에)
                {
                    // Odd i from 1 to 397 maps to offsets -99 to 99, e.g. i = 1 gives 0 - 99 =
                    // -99. The z offset is negated, so j = 1 gives +99 at the top and north stays
                    // up.
                    int pixel_x = i / 2 - 99;  // 중앙을 (0, 0) 형태로 잡기 위함
                    int pixel_z = -(j / 2 - 99);
                    pixel_x += center_x;
                    pixel_z += center_z;
                    pixelNumberPerBlock++;
                    // This is a linear search over data_list for every one of the 199 * 199 =
                    // 39,601 cells on each redraw.
                    if (data_list.Find(data => data.coordinate_x == pixel_x && data.coordinate_z == pixel_z) != null)    // 점유된 영역 체크
                    {
                        pixels[index] = Color.black;
                        pixelNumberPerBlock++;
                    }
                    else
                    {
                        pixels[index] = Color.white;
                    }
                }
                else  // 짝수면 무조건 흰색
                {
                    pixels[index] = Color.white;
                }
            }
        }
        _texture.SetPixels(pixels);
        _texture.Apply();
        wholeMap.texture = _texture;
    }

    void PanelSetting()
    {
        for (int i = 0; i < itemList.Count; ++i)
        {
            for (int j = 0; j < itemList[i].Length; ++j)
            {
                // Copied into locals on each pass so that each listener keeps its own quadrant and
                // index instead of sharing the loop variables' final values.
                int quadrant = i, index = j;
                itemList[i][j].GetComponent<Image>().color = unselect_color;
                // Listeners are removed first because TotalmapSetting runs on every pan and would
                // otherwise stack duplicate callbacks.
                itemList[i][j].GetComponent<Button>().onClick.RemoveAllListeners();
                itemList[i][j].GetComponent<Button>().onClick.AddListener(() => ButtonCallback(quadrant, index));
            }
        }
    }

    // 디테일 패널 버튼 콜백함수
    public void ButtonCallback(int quadrant, int index)
    {
        // Packs the quadrant and index into one number, e.g. quadrant 2 and index 7 give 207, so a
        // click on the already selected cell changes nothing; this relies on index staying below
        // 100.
        int previous = current_quadrant * 100 + current_index;
        int now = quadrant * 100 + index;

        if (previous != now)
        {
            // 전에 칠한 칸 끄기
            if (current_quadrant != -1)
            {
                itemList[current_quadrant][current_index].GetComponent<Image>().color = unselect_color;
            }

            // 새 칸 칠하기
            itemList[quadrant][index].GetComponent<Image>().color = select_color;
            current_index = index;
            current_quadrant = quadrant;

            // Choosing a cell resets record, so the next pan starts from this cell's corner
            // instead of the panned position.
            record.x = 0;
            record.z = 0;
        }
    }


}
