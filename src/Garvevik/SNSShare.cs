/*
 * Shares text, links and images from a Unity app to Facebook, Twitter, LINE and Google+, with the
 * non-Facebook paths using Android APIs. Facebook posts go through the Facebook SDK: a feed
 * request made while signed out is saved in mParam and replayed once the SDK has initialised and
 * signed in. Twitter and LINE posts send an Android SEND intent aimed at the app's package when
 * AndroidBinding finds it installed, and otherwise open a web share page. Init must run first,
 * because it stores the static instance and the activity references the Android paths use.
 * Screenshot shares write an image file and poll until it exists before sharing it.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using MiniJSON;
using Facebook;




namespace Garvevik
{
    public class SNSShare : MonoBehaviour, IInitializable
    {
        /// <summary>
        /// Pending feed post saved while signed out. OnLoggedIn replays it, and the feed callback
        /// clears it.
        /// </summary>
        FBShareParameter        mParam = null;
        /// <summary>
        /// Callback of the most recent feed call. It gets "1" on success or "0" when the response
        /// has a "cancelled" key, and is not called on an error.
        /// </summary>
        OnFacebookFeed          mOnFacebookFeed = null;
        /// <summary>
        /// Activity reference for the LINE install check, set by AwakeLine.
        /// </summary>
        static AndroidJavaObject l_currentActivity;
        /// <summary>
        /// GameObject registered by Init and read by GetInstance.
        /// </summary>
        static GameObject       snsShare;
        static AndroidJavaObject t_unityPlayer;
        /// <summary>
        /// Activity used for the Twitter install check and to start both the Twitter and LINE share
        /// intents; set by AwakeTwitter.
        /// </summary>
        static AndroidJavaObject t_currentActivity;
        static AndroidJavaObject l_unityPlayer = null;

        /// <summary>
        /// Initialises only when not signed in. OnInitComplete then starts the sign-in, whose
        /// callback replays any pending post.
        /// </summary>
        public void AwakeFacebook()
        {
            if (!FB.IsLoggedIn)
                FB.Init(OnInitComplete);
        }



        /// <summary>
        /// Facebookからログアウト.
        /// </summary>
        public void Logout()
        {
            FB.Logout();
        }

        /// <summary>
        /// Try login to Facebook.
        /// </summary>
        public void Login()
        {
            // Does nothing when already signed in; otherwise runs the same init-then-login chain
            // as AwakeFacebook.
            if (!FB.IsLoggedIn)
                FB.Init(OnInitComplete);
        }

        private void OnInitComplete()
        {
            Debug.Log("FB.Init completed: Is user logged in? " + FB.IsLoggedIn);

            // Login is requested after every completed init, even when IsLoggedIn already reports
            // true.
            CallFBLogin();
        }

        private void CallFBLogin()
        {
            FB.Login("public_profile,email,user_friends,publish_actions", LoginCallback);
        }

        private void LoginCallback(FBResult result)
        {
            Debug.Log("facebook::LoginCallback result " + result.Text);
            // Success is judged by FB.IsLoggedIn rather than by result. A failed or cancelled
            // sign-in therefore only logs, and mParam stays in place for a later sign-in.
            if (FB.IsLoggedIn)
            {
                OnLoggedIn();
            }

        }

        private void OnLoggedIn()
        {
            Debug.Log("facebook::Logged in. ID: " + FB.UserId);

            // mParam is set only when a feed call was made while signed out; replaying with
            // mOnFacebookFeed keeps the first caller's callback.
            if (mParam != null)
            {
                FacebookFeedURLImage(mParam.link, mParam.linkName, mParam.linkCaption, mParam.linkDesc, mParam.imageURL, mOnFacebookFeed);
            }
        }



        public void FacebookFeed(string link, string linkName, string linkCaption, string linkDesc, OnFacebookFeed callback = null)
        {
            this.FacebookFeedURLImage(link, linkName, linkCaption, linkDesc, string.Empty, callback);
        }

        /// <summary>
        /// Facebook にフィード情報を投稿.
        /// </summary>
        public void FacebookFeedURLImage(string link, string linkName, string linkCaption, string linkDesc, string imageURL, OnFacebookFeed callback = null)
        {
            // The callback is stored before the branch so it survives the sign-in round trip when
            // the post has to be replayed.
            mOnFacebookFeed = callback;
            if (FB.IsLoggedIn)
            {
                FB.Feed(
                    toId: "",
                    link: link,
                    linkName: linkName,
                    linkCaption: linkCaption,
                    linkDescription: linkDesc,
                    picture: imageURL,
                    mediaSource: "",
                    actionName: "",
                    actionLink: "",
                    reference: "",
                    properties: null,
                    callback: delegate(FBResult r)
                    {
                        Debug.Log("FB.Feed result " + r.Text);
                        // Any result without an error clears the pending post. The text is parsed
                        // only to look for a "cancelled" key, and text that is not a JSON object
                        // leaves jsonList null and counts as success.
                        if (r.Error == null)
                        {
                            mParam = null;
                            IDictionary jsonList = null;
                            try
                            {
                                jsonList = Json.Deserialize(r.Text) as IDictionary;
                            }catch{}

                            if(jsonList != null){
                                foreach(string key in jsonList.Keys){
                                    Debug.Log("FB.Feed result jsonList["+key+"] = " + jsonList[key]);
                                }
                            }
                            if(jsonList != null && jsonList.Contains("cancelled")){
                                Debug.Log("FacebookFeed callback Cancel.");
                                if(mOnFacebookFeed!=null) mOnFacebookFeed("0");
                            }else{
                                Debug.Log("FacebookFeed callback OK.");
                                if(mOnFacebookFeed!=null) mOnFacebookFeed("1");
                            }
                        }
                        else
                        {
                            // On an error the pending post is dropped and mOnFacebookFeed is not
                            // called, so the caller gets no reply.
                            Debug.Log ( "FacebookFeed failed.");
                            mParam = null;
                        }
                    });
            }
            else
            {
                // Saves the arguments so OnLoggedIn can repeat this call after sign-in; a second
                // call made before then overwrites them.
                mParam = new FBShareParameter();
                mParam.link = link;
                mParam.linkName = linkName;
                mParam.linkCaption = linkCaption;
                mParam.linkDesc = linkDesc;
                mParam.imageURL = imageURL;

                AwakeFacebook();
            }
        }





        /// <summary>
        /// Posts to the me/photos Graph API endpoint with message and url joined by a space. When
        /// filename is not null, a PNG of the texture loaded from Resources is attached.
        /// </summary>
        public void FacebookShareImageByAPI(string message, string url, string filename)
        {
            string path = System.IO.Path.Combine(Application.persistentDataPath, filename + ".png");
            Debug.Log("imgPath " + path);

            WWWForm wwwForm = new WWWForm();
            if (message != null)
                wwwForm.AddField("message", message + " " + url);

            if (filename != null)
            {
                var texture = Resources.Load("Img/TestShareResourcesImgToTwitter") as Texture2D;
                // EncodeToPNG needs a readable texture, and a missing resource leaves texture
                // null.
                wwwForm.AddBinaryData("image", texture.EncodeToPNG(), "image.png");
            }

            // The result is only logged, so the caller is not told whether the upload worked.
            FB.API("me/photos", Facebook.HttpMethod.POST, delegate(FBResult r)
                {
                    Debug.Log("facebook::FeedResult: " + r.Text);
                }, wwwForm);
            
        }

        public void FacebookShareScreenShotByAPI(string message, string url)
        {
            // Joins message and url with a space, then defers the capture to a coroutine because
            // the screen can only be read after rendering.
            StartCoroutine(TakeScreenshot(message + " " + url));
        }

        IEnumerator TakeScreenshot(string message)
        {
            // ReadPixels copies the frame buffer, which holds the finished frame only at the end
            // of the frame; reading earlier can catch a partial image.
            yield return new WaitForEndOfFrame();

            var width = Screen.width;
            var height = Screen.height;
            // RGB24 leaves out alpha, and the size is the full screen, for example 1080 by 1920 on
            // a portrait phone.
            var tex = new Texture2D(width, height, TextureFormat.RGB24, false);
            // Read screen contents into the texture
            tex.ReadPixels(new Rect(0, 0, width, height), 0, 0);
            tex.Apply();
            // Encode texture into PNG
            var screenshot = tex.EncodeToPNG();
            // Each call allocates a full-screen texture, so it is destroyed as soon as its PNG
            // bytes are taken.
            Destroy(tex);

            WWWForm wwwForm = new WWWForm();
            wwwForm.AddField("message", message);
            wwwForm.AddBinaryData("image", screenshot, "image.png");

            FB.API("me/photos", Facebook.HttpMethod.POST, delegate(FBResult r)
                {
                    Debug.Log("facebook::FeedResult: " + r.Text);
                }, wwwForm);
        }

        /// <summary>
        /// EncodeToPNG requires a readable texture. The callback gets "0" when the upload fails or
        /// the response has a "cancelled" key, otherwise "1".
        /// </summary>
        public void FacebookShareTextureByAPI(string message, Texture2D texture, System.Action<string> callback = null)
        {
            WWWForm wwwForm = new WWWForm();
            wwwForm.AddField("message", message);
            wwwForm.AddBinaryData("image", texture.EncodeToPNG(), "image.png");

            FB.API("me/photos", Facebook.HttpMethod.POST, delegate(FBResult r)
                {
                    Debug.Log("facebook::FeedResult: " + r.Text);
                    IDictionary jsonList = null;
                    try{
                        // Parse failures are swallowed and leave jsonList null, so only r.Error
                        // then decides the result.
                        jsonList = Json.Deserialize(r.Text) as IDictionary;
                    }catch{}
                    if(r.Error != null || (jsonList != null && jsonList.Contains("cancelled"))){
                        Debug.Log("FacebookShareImgByAPI Cancel.");
                        if(callback!=null) callback("0");
                    }else{
                        Debug.Log("FacebookShareImgByAPI OK.");
                        if(callback!=null) callback("1");
                    }
                }, wwwForm);
        }





        public void GetPermission()
        {
            // Fetches the permissions granted to the signed-in user and only logs them.
            FB.API("me/permissions", Facebook.HttpMethod.GET, delegate(FBResult r)
                {
                    Debug.Log("me/permissions result: " + r.Text);

                });

        }



        private void AwakeGooglePlus()
        {

        }
        private void PostGooglePlus(string strText, string strUrl)
        {
            // UnityPlayer.currentActivity is the activity passed to the plugin as its context.
            using (AndroidJavaClass ajc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
            {
                if (ajc == null)
                    return;

                using (AndroidJavaObject jo = ajc.GetStatic<AndroidJavaObject>("currentActivity"))
                {
                    if (jo == null)
                        return;

                    AndroidJavaClass jc = new AndroidJavaClass("jp.dortedor.GooglePlusExtension");   //プラグイン側のクラス名
                    // Hands the text and url to the static GooglePlusShare method of the Java
                    // plugin class; PostGooglePlusWithImage calls a four-argument form that adds
                    // the image path.
                    jc.CallStatic("GooglePlusShare", jo, strText, strUrl);
                    jo.Dispose();
                }
            }
        }
        private void PostGooglePlusWithImage(string strText, string strUrl, string strImage)
        {
            using (AndroidJavaClass ajc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
            {
                if (ajc == null)
                    return;

                using (AndroidJavaObject jo = ajc.GetStatic<AndroidJavaObject>("currentActivity"))
                {
                    if (jo == null)
                        return;

                    AndroidJavaClass jc = new AndroidJavaClass("jp.dortedor.GooglePlusExtension");   //プラグイン側のクラス名
                    jc.CallStatic("GooglePlusShare", jo, strText, strUrl, strImage);
                    jo.Dispose();
                }
            }
        }

        public void GooglePlusShare(string text, string url)
        {
            PostGooglePlus(text, url);
        }

        public void GooglePlusShareWithImage(string text, string url, string filename)
        {
            PostGooglePlusWithImage(text, url, filename);
        }

        public void GooglePlusShareWithScreenshot(string text, string url)
        {
            string path = GetScreenshotImageName("screenshot", "png");
            // The file is written after this call returns, so the share waits in ExecuteImageShare
            // until it appears under persistentDataPath at the path built next.
            Application.CaptureScreenshot(path);

            string imagePath = Application.persistentDataPath + "/" + path;
            StartCoroutine(ExecuteImageShare(
                () =>
                {
                    GooglePlusShareWithImage(text, url, imagePath);
                },
                imagePath));
        }

        /// <summary>
        /// Sets the static activity used for the LINE install check; Init calls this.
        /// </summary>
        private void AwakeLine()
        {
            l_unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            l_currentActivity = l_unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
        }
        /// <summary>
        /// Puts text and url after the LINE web share prefix, joined by one space and not escaped;
        /// for text "Hi" and url "u" the query part is "Hi u".
        /// </summary>
        static string lineUrl(string text, string url)
        {
            string output = text + " " + url;  // textとurlを結合

            // 結合した文字列を引数にしたURLを返します
            return "http://line.me/R/msg/text/?" + output;
        }

        private void PostLineMessageOrImageAndroidNative(string text, string filename)
        {
            // Walks the installed-app list through AndroidBinding on every call. If the app is
            // present, a null filename shares the text and any other value shares only the image,
            // leaving the text out. If it is absent, the LINE web share page opens with the
            // escaped text.
            if (AndroidBinding.CheckInstalledPackage(l_currentActivity, "jp.naver.line.android")) {

                if (filename == null) {
                    StartCoroutine (coPostLineMessageOrImageAndroidNative (text, null));
                } else {
                    StartCoroutine (coPostLineMessageOrImageAndroidNative (null, filename));
                }
            } else {
                Application.OpenURL ("http://line.me/R/msg/text/?" + WWW.EscapeURL (text));
            }
        }

        System.Collections.IEnumerator coPostLineMessageOrImageAndroidNative(string message, string imagePath)
        {
            // Waits one second, then builds a SEND intent aimed at the LINE package.
            yield return new WaitForSeconds(1.0f);
            using (AndroidJavaObject intent = new AndroidJavaObject("android.content.Intent"))
            {
                intent.Call<AndroidJavaObject>("setAction", "android.intent.action.SEND");
                intent.Call<AndroidJavaObject>("setPackage", "jp.naver.line.android");
                // Text wins when both are given; with neither, the coroutine ends without starting
                // anything.
                if (message != null)
                {
                    intent.Call<AndroidJavaObject>("setType", "text/plain");    //タイプは中身が文字列のみ
                    intent.Call<AndroidJavaObject>("putExtra", "android.intent.extra.TEXT", message);
                }
                else if (imagePath != null)
                {
                    intent.Call<AndroidJavaObject>("setType", "image/png"); //タイプは中身が画像
                    AndroidJavaClass uriClass = new AndroidJavaClass("android.net.Uri");
                    AndroidJavaObject uriObject = new AndroidJavaObject("java.io.File", imagePath);
                    // The image goes in as a file URI built from imagePath, so imagePath must be a
                    // full path, such as the persistentDataPath ones built in this class.
                    intent.Call<AndroidJavaObject>("putExtra", "android.intent.extra.STREAM", uriClass.CallStatic<AndroidJavaObject>("fromFile", uriObject));
                }
                else
                {
                    yield break;
                }
                // createChooser is called through the intent instance with an empty title, and the
                // same intent is also passed as an initial intent.
                AndroidJavaObject chooser = intent.CallStatic<AndroidJavaObject>("createChooser", intent, string.Empty);
                chooser.Call<AndroidJavaObject>("putExtra", "android.intent.extra.EXTRA_INITIAL_INTENTS", intent);
                // Starts from t_currentActivity, which AwakeTwitter sets, so the LINE path also
                // depends on Init having run AwakeTwitter.
                t_currentActivity.Call("startActivity", chooser);
            }
        }

        public void LineShare(string text, string url)
        {
            // For text "Hi" and url "u" the message is "Hi u".
            string message = text + " " + url;
            PostLineMessageOrImageAndroidNative(message, null);
        }

        /// <summary>
        /// Lineのみに画像を投稿.
        /// </summary>
        /// <param name="filename">Filename.</param>
        public void LineShareOnlyImage(string filename)
        {
            PostLineMessageOrImageAndroidNative(null, filename);
        }

        /// <summary>
        /// Lines the share with screenshot.
        /// </summary>
        public void LineShareOnlyScreenshot()
        {
            string path = GetScreenshotImageName("screenshot", "png");
            Application.CaptureScreenshot(path);

            string imagePath = Application.persistentDataPath + "/" + path;
            StartCoroutine(ExecuteImageShare(
                () =>
                {
                    LineShareOnlyImage(imagePath);
                },
                imagePath));
        }

        public void ShareResourcesImgToLine(string imgName)
        {
            // The PNG is cached in persistentDataPath. Only the first call for a name loads the
            // texture from Resources/Img and writes it, and later calls reuse the file, so a
            // changed resource is not picked up while the file exists.
            string path = System.IO.Path.Combine(Application.persistentDataPath, imgName + ".png");
            var exist = File.Exists(path);
            if (!exist) {
                var texture = (Texture2D)Resources.Load("Img/" + imgName);
                KDebug.ASSERT(texture != null, "TwitterShares : ShareResourceImgToTwitter : Failed to Load Img from Resources");
                File.WriteAllBytes(path, texture.EncodeToPNG());
            }
            LineShareOnlyImage(path);
        }



        //------------------------------------------
        public static SNSShare GetInstance()
        {
            // snsShare is set only in Init, so calling this before Init fails on a null reference.
            return snsShare.GetComponent<SNSShare>();
        }
        public void Init()
        {
            // AwakeTwitter sets t_currentActivity, which both the Twitter and LINE intents start
            // from.
            snsShare = this.gameObject;

            AwakeTwitter();
            AwakeLine();
            AwakeGooglePlus();
        }

        /// <summary>
        /// Polls once per frame with no time limit; if the file never appears the coroutine keeps
        /// running and action never runs.
        /// </summary>
        IEnumerator ExecuteImageShare(SNSShareDelegate action, string filePath)
        {
            while (!File.Exists(filePath))
            {
                yield return null;
            }

            action();
        }

        /// <summary>
        /// Gets the name of the screenshot image.
        /// </summary>
        /// <returns>The screenshot image name.</returns>
        /// <param name="baseName">The base name without "_YMDHMS.".</param>
        string GetScreenshotImageName(string baseName, string extension)
        {
            // Uses local time down to the second. For "screenshot" and "png" the result is
            // "screenshot_" plus 14 digits plus ".png", so two captures within the same second get
            // the same name.
            var dtNow = System.DateTime.Now;
            string strTime = dtNow.ToString("yyyyMMddHHmmss");
            return baseName + "_" + strTime + "." + extension;
        }

        private void AwakeTwitter()
        {
            t_unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            t_currentActivity = t_unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
        }
        /// <summary>
        /// Each part is URL-escaped, and the tags go in the hashtags query field rather than in the
        /// text the way TwitterShare writes them.
        /// </summary>
        static string twitterUrl(string text, string url, string tags)
        {
            return "http://twitter.com/intent/tweet?text=" + WWW.EscapeURL(text) + "&url=" + WWW.EscapeURL(url) + "&hashtags=" + WWW.EscapeURL(tags);
        }
        

        private void PostTweetWithImageAndroidNative(string text, string filename)
        {

            // Rejects null, empty or over-140-character text. The text already includes the url
            // and hashtags; for example TwitterShare("Hi", "u", "a,b") checks "Hi u #a #b ", which
            // is 11 characters.
            if (string.IsNullOrEmpty(text) || text.Length > 140)
            {
                Debug.Log(string.Format("PostTweet - text[{0}] is empty or too long.", text));
                return;
            }

            
            // With the Twitter app installed, text and any image go through an intent; without it
            // the web tweet page opens with only the escaped text.
            if (AndroidBinding.CheckInstalledPackage(t_currentActivity, "com.twitter.android"))
            {
                if (filename == null)
                {
                    StartCoroutine(coPostTweetWithImageAndroidNative(text, null));
                }
                else
                {
                    StartCoroutine(coPostTweetWithImageAndroidNative(text, filename));
                }
            }
            else
            {
                Application.OpenURL("http://twitter.com/intent/tweet?text=" + WWW.EscapeURL(text));
            }
        }

        System.Collections.IEnumerator coPostTweetWithImageAndroidNative(string message, string imagePath)
        {
            // Waits one frame before building the intent.
            yield return 0;
            using (AndroidJavaObject intent = new AndroidJavaObject("android.content.Intent"))
            {
                intent.Call<AndroidJavaObject>("setAction", "android.intent.action.SEND");
                intent.Call<AndroidJavaObject>("setPackage", "com.twitter.android");
                // The type stays text/plain even when an image stream is added below.
                intent.Call<AndroidJavaObject>("setType", "text/plain"); //タイプは中身が文字列のみ

                if (message != null)
                {
                    intent.Call<AndroidJavaObject>("putExtra", "android.intent.extra.TEXT", message);
                }
                if (imagePath != null)
                {
                    AndroidJavaClass uriClass = new AndroidJavaClass("android.net.Uri");
                    AndroidJavaObject uriObject = new AndroidJavaObject("java.io.File", imagePath);
                    intent.Call<AndroidJavaObject>("putExtra", "android.intent.extra.STREAM", uriClass.CallStatic<AndroidJavaObject>("fromFile", uriObject));
                }

                // Same chooser step as the LINE coroutine, started from the activity AwakeTwitter
                // stored.
                AndroidJavaObject chooser = intent.CallStatic<AndroidJavaObject>("createChooser", intent, string.Empty);
                chooser.Call<AndroidJavaObject>("putExtra", "android.intent.extra.EXTRA_INITIAL_INTENTS", intent);
                t_currentActivity.Call("startActivity", chooser);



            }
        }


        /// <summary>
        /// Twitter連携 ツイート投稿 .
        /// </summary>
        /// <param name="text">Text 本文.</param>
        /// <param name="url">URL.</param>
        /// <param name="tags">Tags "test-tag-1,test-tag-2"で"#テスト"のような形でタグ化される (半角コンマ区切り).</param>
        public void TwitterShare(string text, string url, string tags)
        {
            // tags must not be null. Each comma-separated tag gets a "#" and a trailing space, so
            // an empty tags string yields one bare "#"; for "a,b" the post ends with "#a #b ".
            string[] tagList = tags.Split(',');

            string postMsg = text + " " + url + " ";
            foreach (string tag in tagList)
                postMsg += "#" + tag + " ";

            PostTweetWithImageAndroidNative(postMsg, null);

        }

        /// <summary>
        /// ツイートに画像を付けて投稿.
        /// </summary>
        public void TwitterShareWithImage(string text, string url, string tags, string filename)
        {
            // Builds the same message as TwitterShare, so the 140-character limit counts text, url
            // and hashtags together.
            string[] tagList = tags.Split(',');

            string postMsg = text + " " + url + " ";
            foreach (string tag in tagList)
                postMsg += "#" + tag + " ";

            PostTweetWithImageAndroidNative(postMsg, filename);

        }

        /// <summary>
        /// ツイートにスクリーンショット画像を付ける.
        /// </summary>
        /// <param name="text">Text.</param>
        /// <param name="url">URL.</param>
        /// <param name="tags">Tags.</param>
        public void TwitterShareWithScreenshot(string text, string url, string tags)
        {
            string path = GetScreenshotImageName("screenshot", "png");
            Application.CaptureScreenshot(path);

            // Waits for the capture file the same way GooglePlusShareWithScreenshot does, then
            // shares it.
            string imagePath = Application.persistentDataPath + "/" + path;
            StartCoroutine(ExecuteImageShare(
                () =>
                {
                    TwitterShareWithImage(text, url, tags, imagePath);
                },
                imagePath));
        }

        public void ShareResourcesImgToTwitter(string text, string url, string tags, string imgName)
        {
            // Same write-once cache as ShareResourcesImgToLine, then tweets with the cached file.
            string path = System.IO.Path.Combine(Application.persistentDataPath, imgName + ".png");
            var exist = File.Exists(path);
            if (!exist) {
                var texture = (Texture2D)Resources.Load("Img/" + imgName);
                KDebug.ASSERT(texture != null, "TwitterShares : ShareResourceImgToTwitter : Failed to Load Img from Resources");
                File.WriteAllBytes(path, texture.EncodeToPNG());
            }
            TwitterShareWithImage(text, url, tags, path);
        }

    }





    /// <summary>
    /// Android Bindings.
    /// NOTE: Androidプラグインの疎通側を前提としているので組み込みやすさを考えれるなら分離移動
    /// </summary>
    public static class AndroidBinding
    {
        /// <summary>
        /// パッケージネーム取得.
        /// </summary>
        /// <returns>The installed package name.</returns>
        /// <param name="joApplicationInfoList">Jo application info list.</param>
        /// <param name="index">Index.</param>
        private static string GetPackageName(AndroidJavaObject joApplicationInfoList, int index)
        {
            string ret = string.Empty;
            // Attaches the calling thread to the JVM and opens a local reference frame, so the
            // references made for one list entry are freed by PopLocalFrame in finally, even when
            // the read throws.
            AndroidJNI.AttachCurrentThread();   //threadの登録
            AndroidJNI.PushLocalFrame(0);   //frame取得
            try
            {
                using (AndroidJavaObject joApplicationInfo = joApplicationInfoList.Call<AndroidJavaObject>("get", new object[] { index }))
                {
                    ret = joApplicationInfo.Get<string>("packageName");
                }
            }
            catch (System.Exception e)//失敗した場合
            {
                Debug.Log(e.ToString());
                // A failed read yields an empty name, which CheckInstalledPackage skips.
                return string.Empty;
            }
            finally
            {
                AndroidJNI.PopLocalFrame(IntPtr.Zero);  //終了処理
            }

            return ret;
        }

        /// <summary>
        /// インストールされているパッケージのパッケージ名チェック.
        /// </summary>
        /// <returns>The installed package.</returns>
        /// <param name="currentActivity">Current activity.</param>
        /// <param name="packageName">Package name.</param>
        public static bool CheckInstalledPackage(AndroidJavaObject currentActivity, string packageName)
        {
            bool ret = false;
            AndroidJNI.AttachCurrentThread();   //threadの登録
            AndroidJNI.PushLocalFrame(0);   //frame取得
            try
            {
                // Gets the package manager's list of installed application info, then reads each
                // entry by index and compares its package name exactly with packageName.
                using (AndroidJavaObject jaPackageManager = currentActivity.Call<AndroidJavaObject>("getPackageManager"))
                using (AndroidJavaObject joApplicationInfoList = jaPackageManager.Call<AndroidJavaObject>("getInstalledApplications", new object[] { 0 }))
                {
                    int size = joApplicationInfoList.Call<int>("size");

                    // Stops at the first match. Each entry crosses JNI and opens its own frame in
                    // GetPackageName, so the cost grows with the number of installed apps.
                    for (int i = 0; i < size; i++)
                    {
                        string packageLabel = GetPackageName(joApplicationInfoList, i);
                        if (string.IsNullOrEmpty(packageLabel))
                        {
                            continue;
                        }

                        if (packageName.Equals(packageLabel))
                        {
                            ret = true;
                            break;
                        }
                    }
                }
            }
            catch (System.Exception e)//失敗した場合
            {
                // Any failure is logged and the result stays false, so the Twitter and LINE
                // callers fall back to the web share page.
                Debug.Log(e.Message);
            }
            finally
            {
                AndroidJNI.PopLocalFrame(IntPtr.Zero);  //終了処理
            }

            return ret;
        }
    }
}
