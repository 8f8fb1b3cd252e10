using System;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using Business;
using Business.JsonData;
using Common.Constants;
using Newtonsoft.Json;

namespace Common.Util
{
    public static class ServerSessionUtil
    {
        /// <summary>
        /// Posts the pictures, each as its file name and base64 content, with the user's token to
        /// the image server that the appSetting names, and returns the server's JSON answer.
        /// </summary>
        public static string UploadImageData(User user, List<ImageRecord> imageRecords)
        {
            string body = JsonConvert.SerializeObject(new
            {
                token = user.token,
                images = imageRecords.Select(record => new { record.identifier, fileName = Path.GetFileName(record.imagePath), data = Convert.ToBase64String(File.ReadAllBytes(record.imagePath)) })
            });
            using (WebClient client = new WebClient())
            {
                client.Encoding = Encoding.UTF8;
                client.Headers[HttpRequestHeader.ContentType] = "application/json";
                Uri server = new Uri(ConfigurationManager.AppSettings[ServerConstants.ImageServerSetting]);
                return client.UploadString(new Uri(server, ServerConstants.UploadImagePath), body);
            }
        }
    }
}
