// Stand-in for Unity's WWWForm (stubs/, not Unity's code): form fields that UnityWebRequest.Post sends
// as an application/x-www-form-urlencoded body.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

namespace UnityEngine
{
    public class WWWForm
    {
        readonly List<string> fields = new List<string>();

        public void AddField(string fieldName, string value)
        {
            fields.Add(Escape(fieldName) + "=" + Escape(value));
        }

        public void AddField(string fieldName, int i)
        {
            AddField(fieldName, i.ToString(CultureInfo.InvariantCulture));
        }

        internal byte[] data
        {
            get { return Encoding.UTF8.GetBytes(string.Join("&", fields)); }
        }

        static string Escape(string text)
        {
            return Uri.EscapeDataString(text).Replace("%20", "+");
        }
    }
}
