/*
 * Uploads a batch of images on a thread-pool task and reports the outcome through a callback. The
 * caller fills UploadImages and sets ImageUploadCallback before calling StartUpload, and the list
 * is then read on the background thread. Each model becomes an ImageRecord, all are sent in one
 * request, and the JSON reply decides the outcome: a model succeeds when its file name appears in
 * imageNameMap and fails otherwise. The callback runs on the background thread, not on the UI
 * thread.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Threading.Tasks;
using Business;
using Business.JsonData;
using Common.Constants;
using Common.Util;
using Infrastucture;
using Infrastucture.EventNames;
using Newtonsoft.Json;

namespace MindNetCommon.Helper
{
    public class ImageUploadTask
    {
        public ImageUploadCallback ImageUploadCallback { get; set; }
        /// <summary>
        /// Only the reference is readonly; callers add models to this list directly.
        /// </summary>
        public readonly List<ImageUploadModel> UploadImages = new List<ImageUploadModel>();

        public void StartUpload()
        {
            // StartUpload returns at once and nothing awaits the task, so results arrive only
            // through ImageUploadCallback.
            Task.Run(() =>
            {
                List<ImageUploadModel> successModels = new List<ImageUploadModel>();
                List<ImageUploadModel> failedModels = new List<ImageUploadModel>();
                try
                {
                    List<ImageRecord> reqDatas = new List<ImageRecord>();
                    foreach (ImageUploadModel model in UploadImages)
                    {
                        ImageRecord data = new ImageRecord();
                        data.identifier = model.Identifier;
                        data.imagePath = model.ImagePath;
                        reqDatas.Add(data);
                    }
                    ImageUploadResult res = JsonConvert.DeserializeObject<ImageUploadResult>(ServerSessionUtil.UploadImageData(User.Instance, reqDatas));
                    string state = res?.state;
                    // The token is replaced only when state is "200" and a non-empty token came
                    // back; any other reply leaves User.Instance.token as it was.
                    if (!string.IsNullOrEmpty(state) && state.Equals("200") && !string.IsNullOrEmpty(res.token))
                    {
                        User.Instance.token = res.token; //更新Token
                    }
                    // A null reply or a missing imageNameMap leaves both lists empty, yet the
                    // callback still runs, reporting no image as either succeeded or failed.
                    if (res != null && res.imageNameMap != null)
                    {
                        foreach (ImageUploadModel model in UploadImages)
                        {
                            // Matching is by file name alone, so a path ending in a.png is looked
                            // up as "a.png", and two queued images with that name in different
                            // folders both receive the same URL.
                            string fileName = Path.GetFileName(model.ImagePath);
                            string imgUrl;
                            if (res.imageNameMap.TryGetValue(fileName, out imgUrl))
                            {
                                model.ImagrUrl = imgUrl;
                                successModels.Add(model);
                            }
                            else
                            {
                                failedModels.Add(model);
                            }
                        }
                    }
                    ImageUploadCallback?.Invoke(successModels, failedModels);
                }
                catch (Exception e)
                {
                    // On any exception every queued image is reported failed, once, and then the
                    // error is published as a message. This also holds when the callback itself threw.
                    successModels.Clear();
                    failedModels.Clear();
                    failedModels.AddRange(UploadImages);
                    ImageUploadCallback?.Invoke(successModels, failedModels);
                    TrackedMessage trackedMessage = new TrackedMessage("上传节点图片时出错！", MessageType.Exception,e);
                    EventAggregatorRepository.GetInstance().eventAggregator.GetEvent<SendMessageEvent>().Publish(trackedMessage);
                }
            });
        }

    }
}
