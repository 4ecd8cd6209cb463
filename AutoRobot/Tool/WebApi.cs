/*
 * Each of the three calls serializes the given JObject, POSTs it to a URL read from IniFile at the
 * moment of the call, and parses the UTF-8 reply back into a JObject. They share no state, so the
 * three can run at once, and an edited Config.ini takes effect on the next call without a restart.
 * Failures do not reach the caller: each is written through Log's background queue and turned into
 * a null return, so callers must test for null.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.IO;
using System.Net;
using System.Text;


namespace AutoRobot.Tool
{
    class WebApi
    {

        /// <summary>
        /// POSTs the JSON as UTF-8 with a 5-second timeout to the address in Config.ini ([Config]
        /// PostUrl; GetUserDateUrl and SendUserMessUrl for the other two calls). The parsed reply
        /// is returned, or null on any failure, and the failure is logged.
        /// </summary>
        public static JObject Post(JObject content)
        {
            string outs = "";
            try
            {

                // 最后根据自己的需求处理返回的信息
                HttpWebRequest request = (HttpWebRequest)WebRequest.Create(IniFile.ReadString("Config", "PostUrl", ""));
                request.Method = "POST";
                request.ContentType = "application/json";
                // HttpWebRequest.Timeout covers getting the request stream and getting the
                // response, so a server that never answers ends in a caught WebException after
                // about five seconds.
                request.Timeout = 5000;
                byte[] bytes = Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(content));
                // ContentLength is the UTF-8 byte count, not the character count: {"a":"中"} is 9
                // characters but 11 bytes, because the Chinese character takes 3 bytes.
                request.ContentLength = bytes.Length;
                using (var reqstream = request.GetRequestStream())
                {
                    reqstream.Write(bytes, 0, bytes.Length);
                    reqstream.Close();
                }
                // A non-success HTTP status makes GetResponse throw WebException, so an error
                // reply body is never parsed; the caller just gets null.
                var Resp = (HttpWebResponse)request.GetResponse();
                var stream = Resp.GetResponseStream();
                using (StreamReader sr = new StreamReader(stream, Encoding.UTF8))
                {
                    outs = sr.ReadToEnd();
                }
                // A JSON reply that is not an object fails this cast, so the method returns null.
                return (JObject)JsonConvert.DeserializeObject(outs);

            }
            catch (Exception er)
            {
                // Only the method name and the exception message are logged, without the stack
                // trace or the request body.
                Log.WriteLog(" Post(JObject content)" + er.Message, "");
                return null;
            }
        }

        /// <summary>
        /// 根据用户名获取用户信息
        /// </summary>
        /// <param name="content"></param>
        /// <returns></returns>
        public static JObject GetUserDate(JObject content)
        {
            string outs = "";
            try
            {
                // A missing GetUserDateUrl key yields the empty default, which makes
                // WebRequest.Create throw. That failure is caught and logged like any other and
                // returns null.
                string WsUrl = IniFile.ReadString("Config", "GetUserDateUrl", "");
                // 最后根据自己的需求处理返回的信息
                HttpWebRequest request = (HttpWebRequest)WebRequest.Create(WsUrl);
                request.Method = "POST";
                request.ContentType = "application/json";
                request.Timeout = 5000;
                byte[] bytes = Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(content));
                request.ContentLength = bytes.Length;
                using (var reqstream = request.GetRequestStream())
                {
                    reqstream.Write(bytes, 0, bytes.Length);
                    reqstream.Close();
                }
                var Resp = (HttpWebResponse)request.GetResponse();
                var stream = Resp.GetResponseStream();
                using (StreamReader sr = new StreamReader(stream, Encoding.UTF8))
                {
                    outs = sr.ReadToEnd();
                }
                // As in Post, a reply that is valid JSON but not an object fails the cast and
                // returns null.
                return (JObject)JsonConvert.DeserializeObject(outs);

            }
            catch (Exception er)
            {
                Log.WriteLog(" GetUserDate(JObject content)" + er.Message, "");
                return null;
            }
        }



        /// <summary>
        /// 操作数据库
        /// </summary>
        /// <param name="content"></param>
        /// <returns></returns>
        public static JObject SendUserMess(JObject content)
        {
            string outs = "";
            try
            {
                // Same request shape as the other two calls; only the config key differs, so the
                // three endpoints can point at different servers.
                string WsUrl = IniFile.ReadString("Config", "SendUserMessUrl", "");
                // 最后根据自己的需求处理返回的信息
                HttpWebRequest request = (HttpWebRequest)WebRequest.Create(WsUrl);
                request.Method = "POST";
                request.ContentType = "application/json";
                request.Timeout = 5000;
                byte[] bytes = Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(content));
                request.ContentLength = bytes.Length;
                using (var reqstream = request.GetRequestStream())
                {
                    reqstream.Write(bytes, 0, bytes.Length);
                    reqstream.Close();
                }
                var Resp = (HttpWebResponse)request.GetResponse();
                var stream = Resp.GetResponseStream();
                using (StreamReader sr = new StreamReader(stream, Encoding.UTF8))
                {
                    outs = sr.ReadToEnd();
                }
                // Logs the raw reply before parsing it, so the text is kept even when
                // deserialization fails.
                Log.WriteLog("SendUserMess:" + outs, "");
                return (JObject)JsonConvert.DeserializeObject(outs);

            }
            catch (Exception er)
            {
                // The raw reply may already have been logged above, so a parse failure leaves two
                // log lines for one call.
                Log.WriteLog(" SendUserMess(JObject content)" + er.Message, "");
                return null;
            }
        }


        public static void Excel(JObject Job)
        {
        }

    }

}
