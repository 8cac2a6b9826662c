/*
 * Collects every OverlapBlock in the scene and writes one XML element per block under a BlockInfo
 * root. It then passes the document to FileManager.Save, whose first callback writes it to the
 * chosen path. Each block records a fixed name, its matched material's name, a rounded position
 * and zero rotation.
 */
using System.Globalization;
using System.Linq;
using System.Xml;
using UnityEngine;




public class OverlapSave : MonoBehaviour
{
    public static void SaveCtrl()
    {
        // Reversing changes which block receives which Block index.
        OverlapBlock[] overlapBlocks = FindObjectsOfType<OverlapBlock>().Reverse().ToArray();

        XmlDocument xmlDoc = new XmlDocument();
        xmlDoc.AppendChild(xmlDoc.CreateXmlDeclaration("1.0", "utf-8", "yes"));
        XmlNode root = xmlDoc.CreateNode(XmlNodeType.Element, "BlockInfo", string.Empty);
        xmlDoc.AppendChild(root);

        for (int i = 0; i < overlapBlocks.Length; i++)
        {
            // The element name carries the index, so blocks become Block0, Block1 and so on.
            XmlNode ModelNode = xmlDoc.CreateNode(XmlNodeType.Element, "Block" + i, string.Empty);
            root.AppendChild(ModelNode);


            XmlElement name = xmlDoc.CreateElement("Name");
            name.InnerText = "Cuboid_222";
            ModelNode.AppendChild(name);
            XmlElement color = xmlDoc.CreateElement("Color");
            // Uses the material OverlapBlock.OnChange last chose as closestColor.
            color.InnerText = overlapBlocks[i].closestColor.name;
            ModelNode.AppendChild(color);

            // Shifted by one on each axis and rounded with invariant culture, so local (3.4, 1,
            // 2.6) becomes 2, 0, 2.
            Vector3 position = overlapBlocks[i].transform.localPosition - Vector3.one;
            XmlElement position_x = xmlDoc.CreateElement("Position_X");
            position_x.InnerText = Mathf.Round(position.x).ToString(CultureInfo.InvariantCulture);
            ModelNode.AppendChild(position_x);
            XmlElement position_y = xmlDoc.CreateElement("Position_Y");
            position_y.InnerText = Mathf.Round(position.y).ToString(CultureInfo.InvariantCulture);
            ModelNode.AppendChild(position_y);
            XmlElement position_z = xmlDoc.CreateElement("Position_Z");
            position_z.InnerText = Mathf.Round(position.z).ToString(CultureInfo.InvariantCulture);
            ModelNode.AppendChild(position_z);

            // Rotation is written as 0 on every axis, whatever the transform holds.
            XmlElement rotation_x = xmlDoc.CreateElement("Rotation_X");
            rotation_x.InnerText = "0";
            ModelNode.AppendChild(rotation_x);
            XmlElement rotation_y = xmlDoc.CreateElement("Rotation_Y");
            rotation_y.InnerText = "0";
            ModelNode.AppendChild(rotation_y);
            XmlElement rotation_z = xmlDoc.CreateElement("Rotation_Z");
            rotation_z.InnerText = "0";
            ModelNode.AppendChild(rotation_z);

        }
        FileManager.Save("스캔 결과 저장", "xml", null, false,
        (FileManager.FileSaveData data) =>
        {
            // The document reaches disk only through this callback; the cancel callback just logs.
            xmlDoc.Save(data.filePath);
        },
        () =>
        {
            Debug.Log("스캔 결과 저장 취소");
        });
    }
}
