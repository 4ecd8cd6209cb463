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
        /// POSTs the JSON as UTF-8 with a 5-second timeout. The parsed reply is returned, or null
        /// on any failure, and the failure is logged.
        /// </summary>
        public static JObject Post(JObject content)
        {
            string outs = "";
            try
            {

                // 最后根据自己的需求处理返回的信息
                HttpWebRequest request = (HttpWebRequest)WebRequest.Create("");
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
                // A JSON reply that is not an object fails this cast, so the method returns null.
                return (JObject)JsonConvert.DeserializeObject(outs);

            }
            catch (Exception er)
            {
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
                string WsUrl = "";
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
                return (JObject)JsonConvert.DeserializeObject(outs);

            }
            catch (Exception er)
            {
                // The same log tag as Post, so log lines from the two methods cannot be told
                // apart.
                Log.WriteLog(" Post(JObject content)" + er.Message, "");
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
                string WsUrl = "";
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
                Log.WriteLog("SendUserMess:" + outs.ToString(), "");
                return (JObject)JsonConvert.DeserializeObject(outs);

            }
            catch (Exception er)
            {
                Log.WriteLog(" Post(JObject content)" + er.Message, "");
                return null;
            }
        }


        public static void Excel(JObject Job)
        {
        }

    }

}
