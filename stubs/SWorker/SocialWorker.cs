// Stands in for the sharing plug-in's SocialWorker: no social service is reached. It writes the post
// to the console and calls back Success when the image file exists, Error when it does not.
using System;
using System.IO;
using UnityEngine;

namespace SWorker
{
    public static class SocialWorker
    {
        public static void PostTwitter(string message, string url, string imagePath, Action<SocialWorkerResult> onResult)
        {
            Debug.Log("PostTwitter: " + message.Replace("\n", "\\n") + " | url: " + url + " | image: " + imagePath);
            onResult?.Invoke(File.Exists(imagePath) ? SocialWorkerResult.Success : SocialWorkerResult.Error);
        }
    }
}
