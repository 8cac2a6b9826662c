/*
 * Holds data for one map item in public fields. Each constructor fills only its own subset: an
 * XmlDocument with pay, preID and preitem_url; an x and z position; or the name, category, owner
 * and full position. Any field a constructor does not set keeps its default of null or 0.
 */
using UnityEngine;
using System.Xml;
#pragma warning disable CS0660
#pragma warning disable CS0661

public class MapData
{
    public string item_name;
    public string item_category;
    public string category_name;
    public string item_owner;
    public string user_uid;
    public string item_url;
    public string img_url;
    public string email;
    public int pay;
    public int preID;
    public string preitem_url;

    public int coordinate_x;
    public int coordinate_y;
    public int coordinate_z;

    public int index;

    public XmlDocument xml;

    public MapData()
    {

    }

    public MapData(XmlDocument xml, int pay, int preID, string preitem_url)
    {
        this.xml = xml;
        this.pay = pay;
        this.preID = preID;
        this.preitem_url = preitem_url;
    }

    public MapData(int coordinate_x, int coordinate_z)
    {
        this.coordinate_x = coordinate_x;
        this.coordinate_z = coordinate_z;
    }

    public MapData(string item_name, string item_category, string item_owner, int pos_x, int pos_y, int pos_z)
    {
        this.item_name = item_name;
        this.item_category = item_category;
        this.item_owner = item_owner;
        this.coordinate_x = pos_x;
        this.coordinate_y = pos_y;
        this.coordinate_z = pos_z;
    }
}
