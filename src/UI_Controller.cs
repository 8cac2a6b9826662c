/*
 * Switches between the overview, minimap and test panels and holds the item lists those maps fill.
 * Ctrl+N reads the current world cell from the IOcontrol on myIO and asks MinimapManager to toggle
 * the map. SetWorldItem pushes a chosen cell back into IOcontrol, and MakeDummyData replaces the
 * minimap list with random items for testing.
 */
using System.Collections.Generic;
using UnityEngine;

public class UI_Controller : MonoBehaviour
{
    /// <summary>
    /// Set in Start, so scripts that read it earlier see null.
    /// </summary>
    public static UI_Controller instance;

    [Header("맵오브젝트")]
    public GameObject TotalMap;
    public GameObject MiniMap;
    public GameObject TestPanel;

    [Header("거리")]
    [SerializeField]
    Vector3 distance;

    Vector3 worldItem = Vector3.zero;
    List<string> category_list = new List<string>() { "cars", "airplanes", "boys", "castle", "etc" };
    List<MapData> data_list = new List<MapData>();
    List<TotalMapData> totalData_list = new List<TotalMapData>();
    System.Random rnd = new System.Random();

    [SerializeField]
    GameObject myIO;

    void Start()
    {
        instance = this;
    }

    void Update()
    {
        // Ctrl + N 입력 시 지도 호출
        if ((Input.GetKeyDown(KeyCode.N) && Input.GetKey(KeyCode.LeftControl)) || (Input.GetKeyDown(KeyCode.LeftControl) && Input.GetKey(KeyCode.N)))
        {
            // Either key order is accepted: N pressed this frame while Ctrl is held, or Ctrl
            // pressed this frame while N is held.
            MapAct();
        }
    }

    public void MapAct()
    {
        worldItem.x = myIO.GetComponent<IOcontrol>().GetWx();
        worldItem.z = myIO.GetComponent<IOcontrol>().GetWz();
        Debug.Log("targetX=" + worldItem.x.ToString());
        Debug.Log("targetZ=" + worldItem.z.ToString());
        MinimapManager.instance.ControlMap();
    }

    public Vector3 GetDistance()
    {
        return distance;
    }

    public void SetWorldItem(int wx = 0, int wy = 0, int wz = 0)
    {
        // wy is kept only in worldItem; IOcontrol receives wx and wz, and SetTarget runs after
        // both are set.
        worldItem = new Vector3(wx, wy, wz);
        myIO.GetComponent<IOcontrol>().SetWx(wx);
        myIO.GetComponent<IOcontrol>().SetWz(wz);
        myIO.GetComponent<IOcontrol>().SetTarget();
    }

    public Vector3 GetWorldItem()
    {
        return worldItem;
    }

    #region 미니맵 데이터
    public void AddMinimapData(MapData data)
    {
        data_list.Add(data);
    }

    public List<MapData> GetMinimapData()
    {
        return data_list;
    }

    public void ClearMiniMap()
    {
        data_list.Clear();
    }
    #endregion

    #region 전체맵 데이터
    public void AddTotalMapData(TotalMapData data)
    {
        totalData_list.Add(data);
    }

    public List<TotalMapData> GetTotalMapData()
    {
        return totalData_list;
    }

    public void ClearTotalMap()
    {
        totalData_list.Clear();
    }
    #endregion

    // 사분면별 테스트용 더미 데이터 생성
    public void MakeDummyData()
    {
        List<MapData> dummy = new List<MapData>();

        for (int x = 0; x < 100; x++)
        {
            // The bound rnd.Next(0, 100) is drawn again on every loop test, so the number of items
            // per column varies randomly.
            for (int z = 0; z < rnd.Next(0, 100); z++)
            {
                int step = rnd.Next(1, 30);
                // step is drawn per item, so z is the loop counter times a value from 1 to 29; the
                // category index from 0 to 4 can pick any of the five names.
                dummy.Add(new MapData(string.Format("{0}_item", x), category_list[rnd.Next(0, 5)] ?? "", "soltario", x, 0, z * step));
            }
        }

        // This pass and the two after it start x and z at 1, so they add no items at x = 0 or at z
        // = 0; only the first pass does.
        for (int x = 1; x < 100; x++)
        {
            for (int z = 1; z < rnd.Next(0, 100); z++)
            {
                int step = rnd.Next(1, 30);
                dummy.Add(new MapData(string.Format("{0}_item", x), category_list[rnd.Next(0, 5)] ?? "", "soltario", -1 * x, 0, z * step));
            }
        }

        for (int x = 1; x < 100; x++)
        {
            for (int z = 1; z < rnd.Next(0, 100); z++)
            {
                int step = rnd.Next(1, 30);
                dummy.Add(new MapData(string.Format("{0}_item", x), category_list[rnd.Next(0, 5)] ?? "", "soltario", x, 0, -1 * z * step));
            }
        }

        for (int x = 1; x < 100; x++)
        {
            for (int z = 1; z < rnd.Next(0, 100); z++)
            {
                int step = rnd.Next(1, 30);
                dummy.Add(new MapData(string.Format("{0}_item", x), category_list[rnd.Next(0, 5)] ?? "", "soltario", -1 * x, 0, -1 * z * step));
            }
        }

        // Replaces the minimap list, so GetMinimapData and GetDummyData both return the dummy
        // items afterwards.
        data_list = dummy;
    }

    public List<MapData> GetDummyData()
    {
        return data_list;
    }

    #region 맵 전환
    public void MoveTotalMap()
    {
        TestPanel.SetActive(false);
        TotalMap.SetActive(true);
        MiniMap.SetActive(false);
    }

    public void MoveMiniMap()
    {
        TestPanel.SetActive(false);
        TotalMap.SetActive(false);
        MiniMap.SetActive(true);
    }

    public void OffMap()
    {
        TestPanel.SetActive(false);
        TotalMap.SetActive(false);
        // Resetting the selections to -1 on both controllers makes the next opening start with
        // nothing chosen.
        TotalMap.GetComponent<TotalMapUI_Controller>().current_quadrant = -1;
        TotalMap.GetComponent<TotalMapUI_Controller>().current_index = -1;
        MiniMap.SetActive(false);
        MiniMap.GetComponent<MiniMapUI_Controller>().current_index = -1;
        MiniMap.GetComponent<MiniMapUI_Controller>().click_start_position_x = -1;
        MiniMap.GetComponent<MiniMapUI_Controller>().click_start_position_z = -1;
        MiniMap.GetComponent<MiniMapUI_Controller>().click_quadrant = -1;
        MiniMap.GetComponent<MiniMapUI_Controller>().ResetDetail();
    }
    #endregion
}
