// Stands in for the two coupon servers LorralioCoupon calls (one loopback HttpListener serves both, told apart by path;
// WWW_HOST_MAP in the WWW stand-in points coupon-server.example and coupons.example here):
//   GET /goldmine/hcoupon.php?coupon_id=CODE  ("AND..." codes)
//     -> {"ret":1,"item":"id#count@id#count"} granted | {"ret":-2} expired | {"ret":-1} wrong code
//   GET /api/UseCoupon.php?key=API_KEY&coupon=CODE&id=DEVICE_ID  (all other codes)
//     -> {"result":1,"benefit":"","items":[{"item_code":..,"item_count":..}],"error_code":0,"error_msg":""} granted
//     -> {"result":0,...,"error_code":N,"error_msg":"..."} 1 bad key, 2 wrong code, 3 expired, 4 already used by this device
// Coupons come from a data file (coupons.json); device IDs that used a coupon are written to
// <stateFolder>/coupons.state.json so the data file stays unchanged.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text.Json;
using System.Threading.Tasks;
using System.Web;

namespace CouponServer
{
    public class CouponItem { public int id { get; set; } public int count { get; set; } }

    public class Coupon
    {
        public string code { get; set; }
        public string expires { get; set; } // yyyy-MM-dd, the last day the coupon is valid (UTC)
        public List<CouponItem> items { get; set; } = new List<CouponItem>();
        public List<string> usedBy { get; set; } = new List<string>();
    }

    public class CouponData
    {
        public string apiKey { get; set; }
        public List<Coupon> coupons { get; set; } = new List<Coupon>();
    }

    public class Server
    {
        static readonly string[] Messages = { "", "Invalid API key.", "Invalid coupon code.", "This coupon has expired.", "This coupon has already been used on this device." };

        readonly object gate = new object();
        HttpListener listener;
        CouponData data;
        string stateFile;

        public int Port { get; private set; }

        /// <summary>Starts listening on 127.0.0.1:port (port 0 picks a free one) and returns the port.
        /// dataFile defaults to coupons.json and stateFolder to the folder of the running binary.</summary>
        public int Start(int port, string dataFile = null, string stateFolder = null)
        {
            data = JsonSerializer.Deserialize<CouponData>(File.ReadAllText(dataFile ?? Path.Combine(AppContext.BaseDirectory, "coupons.json")));
            stateFolder = stateFolder ?? AppContext.BaseDirectory;
            Directory.CreateDirectory(stateFolder);
            stateFile = Path.Combine(stateFolder, "coupons.state.json");
            if (File.Exists(stateFile))
            {
                foreach (var used in JsonSerializer.Deserialize<Dictionary<string, List<string>>>(File.ReadAllText(stateFile)))
                {
                    Coupon c = data.coupons.FirstOrDefault(x => x.code == used.Key);
                    if (c != null) c.usedBy = c.usedBy.Union(used.Value).ToList();
                }
            }
            if (port == 0)
            {
                var probe = new TcpListener(IPAddress.Loopback, 0);
                probe.Start();
                port = ((IPEndPoint)probe.LocalEndpoint).Port;
                probe.Stop();
            }
            Port = port;
            listener = new HttpListener();
            listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
            listener.Start();
            Task.Run(Loop);
            return port;
        }

        public void Stop()
        {
            listener.Close();
        }

        async Task Loop()
        {
            while (true)
            {
                HttpListenerContext ctx;
                try { ctx = await listener.GetContextAsync(); }
                catch (Exception) { return; } // listener closed
                try { Handle(ctx); }
                catch (Exception e) { Console.Error.WriteLine(e); ctx.Response.StatusCode = 500; ctx.Response.Close(); }
            }
        }

        void Handle(HttpListenerContext ctx)
        {
            var query = HttpUtility.ParseQueryString(ctx.Request.Url.Query);
            object reply = null;
            lock (gate)
            {
                switch (ctx.Request.Url.AbsolutePath)
                {
                    case "/goldmine/hcoupon.php": reply = HCoupon(query["coupon_id"]); break;
                    case "/api/UseCoupon.php": reply = UseCoupon(query["key"], query["coupon"], query["id"] ?? ""); break;
                }
            }
            HttpListenerResponse res = ctx.Response;
            if (reply == null)
                res.StatusCode = 404;
            else
            {
                res.ContentType = "application/json; charset=utf-8";
                res.OutputStream.Write(JsonSerializer.SerializeToUtf8Bytes(reply));
            }
            res.Close();
        }

        // The first protocol sends no device ID, so its coupons are granted on each use until they expire.
        object HCoupon(string code)
        {
            Coupon c = Find(code, true);
            if (c == null) return new { ret = -1 };
            if (Expired(c)) return new { ret = -2 };
            return new { ret = 1, item = string.Join("@", c.items.Select(i => i.id + "#" + i.count)) };
        }

        object UseCoupon(string key, string code, string device)
        {
            Coupon c = Find(code, false);
            int error = key != data.apiKey ? 1 : c == null ? 2 : Expired(c) ? 3 : c.usedBy.Contains(device) ? 4 : 0;
            if (error != 0)
                return new { result = 0, benefit = "", items = new object[0], error_code = error, error_msg = Messages[error] };
            c.usedBy.Add(device);
            File.WriteAllText(stateFile, JsonSerializer.Serialize(data.coupons.Where(x => x.usedBy.Count > 0).ToDictionary(x => x.code, x => x.usedBy)));
            return new { result = 1, benefit = "", items = c.items.Select(i => new { item_code = i.id, item_count = i.count }), error_code = 0, error_msg = "" };
        }

        // Each server knows only its own codes: the "AND" prefix (longer than three characters) selects the first.
        Coupon Find(string code, bool andServer)
        {
            if (string.IsNullOrEmpty(code)) return null;
            return data.coupons.FirstOrDefault(c => string.Equals(c.code, code, StringComparison.OrdinalIgnoreCase)
                && (c.code.Length > 3 && c.code.StartsWith("AND", StringComparison.OrdinalIgnoreCase)) == andServer);
        }

        static bool Expired(Coupon c)
        {
            return DateTime.ParseExact(c.expires, "yyyy-MM-dd", CultureInfo.InvariantCulture) < DateTime.UtcNow.Date;
        }
    }
}
