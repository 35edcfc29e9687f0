// Stand-in for the app's Java activity (the Android side behind UnityPlayer.currentActivity): one public
// method per Java method the C# side calls. It answers as the device would, by sending "TAG:payload" to
// SDKHelper.SDKCallback on the "SDKHelper" object, queued and delivered at the end of the engine frame.
// Billing: the store initialises but lists no product details, a purchase ends cancelled (unpaid), and a
// restore or the unfinished-purchase query finds nothing; only a test may set TestPaid. The APK signature
// is empty (there is no APK). Cloud save: a folder named by the CLOUD_SAVE_DIR environment variable; without
// it the cloud stays off. When the store fails a call in any way, the call answers as failed.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Encodings.Web;
using System.Text.Json;
using UnityEngine;

namespace Android
{
    public class Activity
    {
        /// <summary>Set by a test only: a purchase then ends paid.</summary>
        public static bool TestPaid;

        private static readonly List<string> answers = new List<string>();

        private static string CloudDir { get { return Environment.GetEnvironmentVariable("CLOUD_SAVE_DIR"); } }

        private static void Send(string msg) { answers.Add(msg); }

        internal static void Deliver()
        {
            string[] due = answers.ToArray();
            answers.Clear();
            foreach (string msg in due)
                GameObject.Find("SDKHelper")?.SendMessage("SDKCallback", msg);
        }

        /// <summary>
        /// The build's version, as the app's build file sets it (the version the game's tables are cut for),
        /// unless the BUILD_VERSION setting names another.
        /// </summary>
        private static string Version()
        {
            return Environment.GetEnvironmentVariable("BUILD_VERSION") ?? "1.25";
        }

        /// <summary>The version the store offers: the ONLINE_VERSION setting, else the build's own.</summary>
        private static string OnlineVersion()
        {
            return Environment.GetEnvironmentVariable("ONLINE_VERSION") ?? Version();
        }

        // ---- platform ----
        public void Init()
        {
            if (CloudDir != null) Send("PL_SetCloudState:1");
        }

        public void GetBuild() { Send("PL_GetBuild:" + Version()); }

        public void GetOnlineBuild() { Send("PL_GetOnlineBuild:" + OnlineVersion()); }

        public void GetDeviceInfo()
        {
            Send("PL_DeviceInfo:" + Environment.MachineName);
            Send("PL_UserInfo:" + Environment.UserName + "@" + Environment.MachineName);
        }

        public string GetSignSHA1() { return string.Empty; }

        public void SetCrackVersion() { }

        // The store page and the analytics services are not here: these are accepted without an answer.
        public void Rate() { }
        public void SETUMENG() { }
        public void SetAdjust(string appToken, string environment) { }
        public void AdjustEvent(string token) { }
        public void Event(string eventId) { }
        public void Event(string eventId, string attributes) { }
        public void Pay(string cash, string source, string coin) { }
        public void StartLevel(string level) { }
        public void FinishLevel(string level) { }
        public void FailLevel(string level) { }

        // ---- billing ----
        public void InitBilling(string productIds, string consumeIds) { Send("PL_IAP:PL_IAPINIT:0"); }

        /// <summary>The store has no product details to give: an empty list.</summary>
        public void QueryAllProduct() { Send("PL_IAP:PL_GetInfo:0"); }

        /// <summary>Nothing was bought: an empty restore.</summary>
        public void QueryAllPurchase() { Send("PL_IAP:PL_Restore:0"); }

        public void BuyProduct(string productId)
        {
            Send(TestPaid ? "PL_IAP:PL_BuyItem:0:" + productId : "PL_IAP:PL_BuyItem:1");
        }

        public void ConsumePurchase(string productId) { }

        public void QueryUnFinish() { Send("PL_IAP:PL_UnFinish:0"); }

        // ---- cloud save ----
        private record CloudFile(string name, string device, string date, string data);

        private static readonly JsonSerializerOptions json = new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };

        private static IEnumerable<FileInfo> CloudFiles()
        {
            return new DirectoryInfo(CloudDir).GetFiles().OrderBy(f => f.LastWriteTimeUtc);
        }

        /// <summary>
        /// Sends what the call answers, or the failure answer when the store fails it in any way (a folder that
        /// cannot be read or written, a broken file), as a lost connection would; a null failure answer sends
        /// nothing, as a connection lost before the answer.
        /// </summary>
        private static void Answer(Func<string> call, string failed)
        {
            string answer;
            try { answer = call(); } catch (Exception) { answer = failed; }
            if (answer != null) Send(answer);
        }

        public void CloudLogin(string fileName)
        {
            if (CloudDir == null) { Send("PL_CloudInit:Fail"); return; }
            Answer(() => { Directory.CreateDirectory(CloudDir); return "PL_CloudInit:success"; }, "PL_CloudInit:Fail");
        }

        public void CloudUpload(string name, string data)
        {
            var file = new CloudFile(name, Environment.MachineName, DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"), data);
            Answer(() => { File.WriteAllText(Path.Combine(CloudDir, name), JsonSerializer.Serialize(file, json)); return "PL_CloudUpload:1"; }, "PL_CloudUpload:0");
        }

        /// <summary>The newest save's data, or "2" (no game stored yet).</summary>
        public void CloudDownload()
        {
            Answer(() =>
            {
                FileInfo newest = CloudFiles().LastOrDefault();
                return "PL_CloudFetch:" + (newest == null ? "2" : JsonSerializer.Deserialize<CloudFile>(File.ReadAllText(newest.FullName)).data);
            }, "PL_CloudFetch:Fail");
        }

        /// <summary>Every stored save; the game reads any answer as that list, so a failure sends none (its wait view times out).</summary>
        public void AllCloudDownload()
        {
            Answer(() =>
            {
                var all = CloudFiles().Select(f => JsonSerializer.Deserialize<CloudFile>(File.ReadAllText(f.FullName))).ToArray();
                return "PL_CloudFetchAll:" + JsonSerializer.Serialize(new { allSaveFile = all }, json);
            }, null);
        }
    }
}
