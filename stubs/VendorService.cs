/*
 * Stand-in for the vendor web service (Context.WebsiteAddressPrefix). Every POST body and answer
 * is LicenseMessageCodec.Encrypt(key, JSON). A request carrying MAC is a licence request
 * (register, trial, verify, unregister): it is always refused. A request with AppCode alone is an
 * update check: it is answered from the release file, read anew each time:
 *     Version=1.0.1.0
 *     Description=...
 *     ReleaseDate=2026-12-18
 *     IsMustUpdate=false
 *     File=106-1.0.1.zip      (a file beside the release file, served at files/<name>)
 * With no release file the answer holds no version, so there is no update.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using Gallefen.Apps.Management;

namespace StandIns
{
    public class VendorService : HttpStandIn
    {
        public const int LICENSE_INVALID = 0x02;

        private readonly string _key;
        private readonly string _releaseFile;

        public VendorService(string prefix, string key, string releaseFile)
            : base(prefix)
        {
            _key = key;
            _releaseFile = Path.GetFullPath(releaseFile);
        }

        protected override void Handle(HttpListenerContext context)
        {
            string path = context.Request.Url.AbsolutePath;
            if (context.Request.HttpMethod == "GET" && path.StartsWith("/files/"))
            {
                string file = Path.Combine(Path.GetDirectoryName(_releaseFile), Path.GetFileName(path));
                if (!File.Exists(file))
                {
                    context.Response.StatusCode = 404;
                    Write(context, "not found");
                    return;
                }
                Write(context, File.ReadAllBytes(file));
                return;
            }

            var request = LicenseMessageCodec.Deserialize<Dictionary<string, object>>(
                LicenseMessageCodec.Decrypt(_key, ReadBody(context)));
            var response = new Dictionary<string, object>();
            if (request.ContainsKey("MAC"))
            {
                response["BackCode"] = LICENSE_INVALID;
                response["BackDesc"] = "注册码无效";
            }
            else
            {
                response["AppCode"] = request["AppCode"];
                if (File.Exists(_releaseFile))
                {
                    var release = new Dictionary<string, string>();
                    foreach (string line in File.ReadAllLines(_releaseFile))
                    {
                        int i = line.IndexOf('=');
                        if (i > 0) release[line.Substring(0, i).Trim()] = line.Substring(i + 1).Trim();
                    }
                    response["AppName"] = "淘宝秒拍分单器";
                    response["Version"] = release["Version"];
                    response["Description"] = release["Description"];
                    response["ReleaseDate"] = DateTime.Parse(release["ReleaseDate"]);
                    response["IsMustUpdate"] = bool.Parse(release["IsMustUpdate"]);
                    response["FileAddress"] = "http://" + context.Request.Url.Authority + "/files/" + release["File"];
                }
            }
            Write(context, LicenseMessageCodec.Encrypt(_key, LicenseMessageCodec.Serialize(response)));
        }
    }
}
