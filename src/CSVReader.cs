using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Reads a CSV TextAsset from Resources. The first line holds the column names; every later
/// non-empty line becomes one row. A value is an int where it parses, else a float, else the text.
/// </summary>
public class CSVReader
{
    public static List<Dictionary<string, object>> Read(string file)
    {
        List<Dictionary<string, object>> list = new List<Dictionary<string, object>>();
        TextAsset data = Resources.Load(file) as TextAsset;

        string[] lines = data.text.Split('\n');
        string[] header = lines[0].Trim('\r').Split(',');

        for (int i = 1; i < lines.Length; i++)
        {
            string line = lines[i].Trim('\r');
            if (line.Trim() == "")
            {
                continue;
            }

            string[] values = line.Split(',');
            Dictionary<string, object> entry = new Dictionary<string, object>();
            for (int j = 0; j < header.Length && j < values.Length; j++)
            {
                string value = values[j];
                object finalValue = value;
                int n;
                float f;
                if (int.TryParse(value, out n))
                {
                    finalValue = n;
                }
                else if (float.TryParse(value, out f))
                {
                    finalValue = f;
                }
                entry[header[j]] = finalValue;
            }
            list.Add(entry);
        }
        return list;
    }
}
