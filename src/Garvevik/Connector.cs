using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

#if UNITY_IPHONE && !UNITY_EDITOR
#endif

namespace Garvevik
{
    public class GarvevikWWWERROR
    {
        public string message; //!< message

        public bool application_flg;  //!< application inactive
        public string url;            //!< url
        public bool url_flg;          //!< url button
        public string url_button;     //!< url button string
        public string cancel_button;  //!< cancel button string
        public bool show_alert;       //!< show alert
        public string result_code;    //!< result code

        public GarvevikWWWERROR(string defaultMessage)
        {
            message = defaultMessage;
            application_flg = false;
            url = string.Empty;
            url_flg = false;
            show_alert = false;
            result_code = string.Empty;
        }
    };

    public class Connector : SingletonMonoBehaviour<Connector>
    {
        public delegate void Response(System.Collections.IDictionary resultJson);
        public delegate void ResponseOnError(GarvevikWWWERROR error);

        const string SUCCESS = "成功";
        const string ERROR_CANNOT_CONNECT = "インターネットに\n接続できませんでした。\n\n";
        const string ERROR_TIMEOUT = "インターネットに\n接続できませんでした。\n\nタイムアウトエラーです。";
        const string ERROR_PARCE = "インターネットに\n接続できませんでした。\n\nパースエラーです。";
        const string ERROR_HAPPEN = "インターネットに\n接続できませんでした。\n\nエラーが発生しました。";
        const string ERROR_EMERGENCY_SERVER_MAINTENOUNCE = "インターネットに\n接続できませんでした。\n\nサーバー緊急メンテナンス中です。";
        const string ERROR_SERVER_MAINTENOUNCE = "インターネットに\n接続できませんでした。\n\nサーバーメンテナンス中です。";
        const string ERROR_ALREADY_USED = "インターネットに\n接続できませんでした。\n\nこの引き継ぎコードと\nパスワードは使用済みです。";

        private enum ConnectionState
        {
            success,
            parceError,         //!< parce error
            error,              //!< error
            errorTimeOut,       //!< time out error
            errorMaintenance,          //!< server maintenance error
            errorEmergencyMaintenance, //!< emergency server maintenance error
        }

        string ServerAPIName = string.Empty;
        string ResourceVersion = string.Empty;

        public void SetServerAPIName(string name)
        {
            ServerAPIName = name;
        }

        public void SetResourceVersion(string version)
        {
            ResourceVersion = version;
        }

        static string SIGN_UP = "tool/signup";
        static string STATUS_CHECK = "tool/status_check";
        static string SNS_TWITTER = "sns/twitter";
        static string SNS_LINE = "sns/line";
        static string TOOL_JSON_RECORD = "tool/json_record";
        static string TOOL_JSON_READ = "tool/json_read";
        static string INFO_GET_ALL = "info/get_all";
        static string PICKUP_GET_ALL = "pickup/get_all";

        static float kTimeoutTime = 10f;

        public static string GetApiURL(string api)
        {
            if (string.IsNullOrEmpty(SingletonMonoBehaviour<Connector>.Instance.ServerAPIName))
            {
                Debug.Log("ServerAPIName is empty.");
                return string.Empty;
            }
            string url = "https://" + SingletonMonoBehaviour<Connector>.Instance.ServerAPIName + ".gameserver.example/" + SingletonMonoBehaviour<Connector>.Instance.ServerAPIName;
            url += "/" + api;
            return url;
        }

        public static string GetCopyRightURL()
        {
            return GetApiURL("right");
        }

        public static string GetKiyakuURL()
        {
            return GetApiURL("kiyaku");
        }

        public static string GetReviewURL()
        {
            return "https://play.google.com/store/apps/details?id=" + GarvevikConfig.AppReviewIDAndroid;
        }

        public WWWForm GetCommonForm()
        {
            WWWForm form = new WWWForm();
            form.AddField("api", ServerAPIName);
            form.AddField("resource", ResourceVersion);
            form.AddField("version", Native.GetAppVersion());
            form.AddField("usrId", (string)SaveDataManager.user_id);
            form.AddField("UUID", (string)SaveDataManager.uuid);
            return form;
        }

        public void SignUp(Response response, ResponseOnError onError = null)
        {
            string url = GetApiURL(SIGN_UP);
            WWWForm form = new WWWForm();
            form.AddField("api", ServerAPIName);
            form.AddField("resource", ResourceVersion);
            form.AddField("version", Native.GetAppVersion());
            form.AddField("UUID", (string)SaveDataManager.uuid);
            StartCoroutine(request(url, form, delegate (IDictionary jsonList)
            {
                response(jsonList);
            }, onError));
        }

        public void StatusCheck(Response response, ResponseOnError onError = null)
        {
            string url = GetApiURL(STATUS_CHECK);
            WWWForm form = GetCommonForm();
            form.AddField("api", ServerAPIName);
            form.AddField("resource", ResourceVersion);
            form.AddField("version", Native.GetAppVersion());
            form.AddField("UUID", (string)SaveDataManager.uuid);
            StartCoroutine(request(url, form, delegate (IDictionary jsonList)
            {
                response(jsonList);
            }, onError));
        }
        public void TwitterCount(Response response, ResponseOnError onError = null)
        {
            string url = GetApiURL(SNS_TWITTER);
            WWWForm form = GetCommonForm();
            StartCoroutine(request(url, form, delegate (IDictionary jsonList)
            {
                response(jsonList);
            }, onError));
        }

        public void LineCount(Response response, ResponseOnError onError = null)
        {
            string url = GetApiURL(SNS_LINE);
            WWWForm form = GetCommonForm();
            StartCoroutine(request(url, form, delegate (IDictionary jsonList)
            {
                response(jsonList);
            }, onError));
        }

        public void GetRelationCodeAndPassword(Dictionary<string, string> saveData, Response response, ResponseOnError onError = null)
        {
            string url = GetApiURL(TOOL_JSON_RECORD);
            WWWForm form = GetCommonForm();
            if (saveData != null)
            {
                foreach (string key in saveData.Keys)
                {
                    form.AddField(key, saveData[key]);
                }
            }
            StartCoroutine(request(url, form, delegate (IDictionary jsonList)
            {
                response(jsonList);
            }, onError));
        }

        public void GetRelationData(string relationCode, string password, Response response, ResponseOnError onError = null)
        {
            string url = GetApiURL(TOOL_JSON_READ);
            WWWForm form = GetCommonForm();
            form.AddField("relation_code", relationCode);
            form.AddField("password", password);
            StartCoroutine(request(url, form, delegate (IDictionary jsonList)
            {
                response(jsonList);
            }, onError));
        }

        public void GetNewsData(Response response, ResponseOnError onError = null)
        {
            string url = GetApiURL(INFO_GET_ALL);
            WWWForm form = GetCommonForm();
            StartCoroutine(request(url, form, delegate (IDictionary jsonList)
            {
                response(jsonList);
            }, onError));
        }

        public void GetPickup(Response response, ResponseOnError onError = null)
        {
            string url = GetApiURL(PICKUP_GET_ALL);
            WWWForm form = GetCommonForm();
            StartCoroutine(request(url, form, delegate (IDictionary jsonList)
            {
                response(jsonList);
            }, onError));
        }

        public IEnumerator request(string url, WWWForm wwwForm, Response response, ResponseOnError onError = null)
        {
            IDictionary jsonList = null;
            var www = new WWW(url, wwwForm.data, getCustomHeader(wwwForm.headers));
            // タイムアウト系で応答チェック
            yield return StartCoroutine(responceCheckForTimeOut(www));

            GarvevikWWWERROR err = new GarvevikWWWERROR(ERROR_HAPPEN);

            // www.textを取得できるのか？
            if (www.isDone)
            {
                // エラー
                if (www.error != null)
                {
                    if (onError != null)
                    {
                        onError(err);
                    }
                }
                else
                {
                    // 結果
                    if (success(www.text))
                    {
                        try
                        {
                            jsonList = (IDictionary)MiniJSON.Json.Deserialize(www.text);
                        }
                        catch
                        {
                        }
                        if (jsonList != null)
                        {
                            if (jsonList.Contains("message"))
                            {
                                if (onError != null)
                                {
                                    err.message = jsonList["message"].ToString();
                                    try
                                    {
                                        err.application_flg = jsonList["application_flg"].ToString().Equals("1");
                                        err.show_alert = jsonList["show_alert"].ToString().Equals("1");
                                        err.url = jsonList["url"].ToString();
                                        err.url_button = jsonList["url_button"].ToString();
                                        err.cancel_button = jsonList["cancel_button"].ToString();
                                        err.url_flg = jsonList["url_flg"].ToString().Equals("1");
                                    }
                                    catch
                                    {
                                    }

                                    onError(err);
                                }
                            }
                            else
                            {
                                response(jsonList);
                            }
                        }
                        else
                        {
                            if (onError != null)
                            {
                                onError(err);
                            }
                        }
                    }
                    else
                    {
                        if (onError != null)
                        {
                            onError(err);
                        }
                    }
                }
            }
            else
            {
                ConnectionState state = ConnectionState.error;
                if (www.error != null && www.error != string.Empty)
                {
                    state = ConnectionState.error;
                }
                else
                {
                    state = ConnectionState.errorTimeOut;
                }

                if (onError != null)
                {
                    err.message = errorResultMessage(state);
                    onError(err);
                }
            }
            www.Dispose();
        }

        private bool success(string resultString)
        {
            if (resultString != null && resultString != string.Empty)
            {
                return true;
            }
            return false;
        }

        private string errorResultMessage(ConnectionState connectionState)
        {
            string resultString = null;
            switch (connectionState)
            {
                case ConnectionState.success:
                    resultString = SUCCESS;
                    break;

                case ConnectionState.error:
                    resultString = ERROR_CANNOT_CONNECT;
                    break;

                case ConnectionState.errorTimeOut:
                    resultString = ERROR_TIMEOUT;
                    break;

                case ConnectionState.parceError:
                    resultString = ERROR_PARCE;
                    break;

                case ConnectionState.errorMaintenance:
                    resultString = ERROR_SERVER_MAINTENOUNCE;
                    break;

                case ConnectionState.errorEmergencyMaintenance:
                    resultString = ERROR_EMERGENCY_SERVER_MAINTENOUNCE;
                    break;
            }

            return resultString;
        }

        private Dictionary<string, string> getCustomHeader(Hashtable headers)
        {
            Dictionary<string, string> customHeaders = new Dictionary<string, string>();
            foreach (DictionaryEntry header in headers)
            {
                customHeaders.Add((string)header.Key, (string)header.Value);
            }

            return customHeaders;
        }

        private IEnumerator responceCheckForTimeOut(WWW www)
        {
            float requestTime = Time.time;
            while (!www.isDone)
            {
                if ((Time.time - requestTime) < kTimeoutTime)
                {
                    yield return new WaitForSeconds(0.1f);
                }
                else
                {
                    // timeout
                    break;
                }
            }
            yield return null;
        }

    }
}
