/*
 * Shares a text and an optional picture through Android's share sheet. Share saves the texture as
 * a PNG in the app's persistent data folder, then ShareOnAndroid builds an ACTION_SEND intent
 * through Unity's Java bridge with a localized subject, the text followed by the store address,
 * and the image if the file is present, and opens a chooser from Unity's current activity. The
 * Java calls only work in an Android build.
 */
using UnityEngine;
using System;
using System.IO;

public class NativeShare
{
	public static void Share(string text, Texture2D img)
    {
        string path = Path.Combine(Application.streamingAssetsPath, "DrivelineCrossover.png");
        path = Application.persistentDataPath + "/DrivelineCrossover.png";

        // The PNG is written only when no file exists yet, so once it is there later calls share
        // that earlier image and ignore a new img.
        if (img != null && !File.Exists(path))
        {
            byte[] _bytes = img.EncodeToPNG();
            File.WriteAllBytes(path, _bytes);
        }

        ShareOnAndroid(text, path, Links.driveline_marketURL, Custom.GetLocalizeStr("share_mail_title", string.Empty));
    }

    private static void ShareOnAndroid(string shareText, string imagePath, string url, string subject = "")
    {
        AndroidJavaClass intentClass = new AndroidJavaClass("android.content.Intent");
        AndroidJavaObject intentObject = new AndroidJavaObject("android.content.Intent");
        intentObject.Call<AndroidJavaObject>("setAction", intentClass.GetStatic<string>("ACTION_SEND"));
        intentObject.Call<AndroidJavaObject>("setType", "image/*");
        intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_SUBJECT"), subject);
        intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_TITLE"), subject);
        intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_TEXT"), shareText + " " + url);


        AndroidJavaClass uriClass = new AndroidJavaClass("android.net.Uri");
        AndroidJavaClass fileClass = new AndroidJavaClass("java.io.File");
        AndroidJavaObject fileObject = new AndroidJavaObject("java.io.File", imagePath);
        AndroidJavaObject uriObject = uriClass.CallStatic<AndroidJavaObject>("fromFile", fileObject);


        bool fileExists = fileObject.Call<bool>("exists");
        Debug.Log("#### SHARE FILE EXISTS: #### " + fileExists);

        // If the file is missing, the intent goes out with text only.
        if (fileExists)
        {
            intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_STREAM"), uriObject);
        }


        AndroidJavaClass unityClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject unityActivity = unityClass.GetStatic<AndroidJavaObject>("currentActivity");

        // Create chooser of Share
        AndroidJavaObject chooser = intentClass.CallStatic<AndroidJavaObject>("createChooser", intentObject, Custom.GetLocalizeStr("share_code_text", string.Empty));
        unityActivity.Call("startActivity", chooser);
    }
}
