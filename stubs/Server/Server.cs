// Stand-in for the game's web service (stubs/Server, not the service's code): written from how the scripts in src/
// call it (SaveDataManager_API, WorldDataManager_API, getCountScript, DataBaseManager). An HttpListener on 127.0.0.1
// keeps one in-memory list of items in the JSON shape of WorldDataManager_API.MetaBlock, plus a "date" (yyyy-MM-dd)
// set when the item is stored; an item's plot is its item_coordinate's coordinate_x and coordinate_z.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Json.Nodes;
using System.Threading;
using System.Web;

namespace Server
{
    public class WebService : IDisposable
    {
        readonly HttpListener listener = new HttpListener();
        readonly List<JsonObject> items = new List<JsonObject>();
        volatile bool stopped;

        /// <summary>The base address, "http://127.0.0.1:port", without a trailing slash.</summary>
        public string Url { get; private set; }

        public WebService(int port)
        {
            Url = "http://127.0.0.1:" + port;
            listener.Prefixes.Add(Url + "/");
            listener.Start();
            Thread thread = new Thread(Run);
            thread.IsBackground = true;
            thread.Start();
        }

        public static int FreePort()
        {
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            return port;
        }

        /// <summary>A copy of the stored items.</summary>
        public List<JsonObject> GetItems()
        {
            lock (items)
                return items.ConvertAll(item => (JsonObject)item.DeepClone());
        }

        public void Stop()
        {
            stopped = true;
            listener.Close();
        }

        public void Dispose()
        {
            Stop();
        }

        void Run()
        {
            while (true)
            {
                HttpListenerContext context;
                try
                {
                    context = listener.GetContext();
                }
                catch (Exception) when (stopped)
                {
                    return;
                }
                // A connection the client dropped, or a request HttpListener answered itself (411), must not end the process.
                try
                {
                    Handle(context);
                }
                catch (Exception)
                {
                    context.Response.Abort();
                }
            }
        }

        void Handle(HttpListenerContext context)
        {
            string body;
            using (StreamReader reader = new StreamReader(context.Request.InputStream, Encoding.UTF8))
                body = reader.ReadToEnd();
            int status = 200;
            string type = "text/plain";
            string answer;
            try
            {
                lock (items)
                {
                    switch (context.Request.HttpMethod + " " + context.Request.Url.AbsolutePath)
                    {
                        case "POST /api/savedbdata": answer = SaveData(body); break;
                        case "POST /api/getdata": answer = GetData(body); type = "application/json"; break;
                        case "POST /api/getcount": answer = GetCount(HttpUtility.ParseQueryString(body)); break;
                        case "POST /u_totalmap.php":
                        case "POST /u_connect.php": answer = Square(HttpUtility.ParseQueryString(body)); break;
                        case "POST /u_modify.php": answer = Modify(HttpUtility.ParseQueryString(body)); break;
                        default: status = 404; answer = "not found"; break;
                    }
                }
            }
            catch (Exception e)
            {
                status = 500;
                answer = e.Message;
            }
            byte[] bytes = Encoding.UTF8.GetBytes(answer);
            context.Response.StatusCode = status;
            context.Response.ContentType = type + "; charset=utf-8";
            context.Response.ContentLength64 = bytes.Length;
            context.Response.OutputStream.Write(bytes, 0, bytes.Length);
            context.Response.Close();
        }

        static string Today()
        {
            return DateTime.Now.ToString("yyyy-MM-dd");
        }

        JsonObject Find(int x, int z)
        {
            return items.Find(item => item["item_coordinate"] is JsonObject c
                && (int)c["coordinate_x"] == x && (int)c["coordinate_z"] == z);
        }

        // {"data": MetaBlock, "apiKey": ...}: stores the item, replacing the one on the same plot.
        string SaveData(string body)
        {
            JsonObject item = (JsonObject)JsonNode.Parse(body)["data"].DeepClone();
            item["date"] = Today();
            if (item["item_coordinate"] is JsonObject c)
                items.Remove(Find((int)c["coordinate_x"], (int)c["coordinate_z"]));
            items.Add(item);
            return "saved";
        }

        // {"positions": [[{"x":..,"z":..}, ..], ..]}: the same rows, each cell the item on that plot or null.
        string GetData(string body)
        {
            JsonArray rows = new JsonArray();
            foreach (JsonNode row in JsonNode.Parse(body)["positions"].AsArray())
            {
                JsonArray cells = new JsonArray();
                foreach (JsonNode position in row.AsArray())
                    cells.Add(Find((int)position["x"], (int)position["z"])?.DeepClone());
                rows.Add(cells);
            }
            return rows.ToJsonString();
        }

        string GetCount(NameValueCollection form)
        {
            string today = Today();
            int count = items.FindAll(item => (string)item["email"] == form["email"] && (string)item["date"] == today).Count;
            return count.ToString();
        }

        // Plots from start to end, end excluded (getTotalmap asks for a 200-plot square from its start), either order.
        string Square(NameValueCollection form)
        {
            int startX = int.Parse(form["start_wx"]), endX = int.Parse(form["end_wx"]);
            int startZ = int.Parse(form["start_wz"]), endZ = int.Parse(form["end_wz"]);
            StringBuilder text = new StringBuilder();
            foreach (JsonObject item in items)
            {
                if (!(item["item_coordinate"] is JsonObject c))
                    continue;
                int x = (int)c["coordinate_x"], z = (int)c["coordinate_z"];
                if (x >= Math.Min(startX, endX) && x < Math.Max(startX, endX) && z >= Math.Min(startZ, endZ) && z < Math.Max(startZ, endZ))
                    text.Append(x + ";" + z + ";" + (string)item["item_name"] + ";" + (string)item["item_owner"] + ";"
                        + (string)item["item_url"] + "\n");
            }
            return text.ToString();
        }

        // The form of DataBaseManager.modifyItem: "100 " updated, "101 " no item on the plot, "102 " not the owner's.
        string Modify(NameValueCollection form)
        {
            JsonObject item = Find(int.Parse(form["coordinate_x"]), int.Parse(form["coordinate_z"]));
            if (item == null)
                return "101 ";
            if ((string)item["item_uid"] != form["user_uid"])
                return "102 ";
            int category = int.Parse(form["item_category"]);
            int pay = int.Parse(form["pay"]);
            item["item_category"] = category;
            item["item_name"] = form["item_name"];
            item["item_owner"] = form["item_owner"];
            item["item_url"] = form["item_url"];
            item["email"] = form["email"];
            item["pay"] = pay;
            item["img_url"] = form["img_url"];
            return "100 ";
        }
    }
}
