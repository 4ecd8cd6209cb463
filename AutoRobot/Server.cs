/*
 * Runs a TCP server on the host's first IPv4 address, port 8888, and passes text sent by clients
 * to a single delegate. StartServer replaces any earlier listener and begins an asynchronous
 * accept. ClientAccepted completes each connection, stores it in the shared client field, starts
 * receiving into a buffer owned by that connection and re-arms the accept. ReceiveMessage decodes
 * each read as ASCII, raises Message_EventHandlers and re-arms itself, so reading continues until
 * the peer closes or an error occurs. SendMessage writes only to the most recently accepted
 * connection, and failures are logged through Log.WriteLog instead of thrown.
 */
using System;
using System.Collections;
using System.Net;
using System.Net.Sockets;
using System.Text;

namespace AutoRobot
{
    class Server
    {
        /// <summary>
        /// 服务端的Socket
        /// </summary>
        public static Socket socket = null;

        /// <summary>
        /// Overwritten on each accept, so once several clients have connected SendMessage reaches
        /// only the last one, while the earlier sessions keep receiving.
        /// </summary>
        public static Socket client = null;

        static ArrayList list = null;

        public delegate void Message_EventHandler(string ServerMessages);

        /// <summary>
        /// ReceiveMessage invokes this directly, so it must be set before any client sends text. If
        /// it is null, the call throws, the error is logged and that session stops being read.
        /// </summary>
        public static Message_EventHandler Message_EventHandlers = null;

        /// <summary>
        /// 用来保存监听地址
        /// </summary>
        public static string iPAddress ;

        /// <summary>
        /// 开启
        /// </summary>
        /// <returns></returns>
        public static string StartServer()
        {
            try
            {
                list = new ArrayList();
                //如果socket不等于空的话，调用方法关闭套接字释放资源
                if (socket != null)
                {
                    // The old listener is closed first so that a second call to StartServer can
                    // bind port 8888 again.
                    socket.Close();
                    socket.Dispose();
                    socket = null;
                }
                //声明一个Socket对象，用来创建监听的套接字
                socket = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
                //用bind方法来绑定ip地址和端口，用接受数据
                socket.Bind(new IPEndPoint(IPAddress.Parse(GetIP4add()), 8888));
                // Read back from the bound socket and kept in the public static field.
                iPAddress = ((IPEndPoint)socket.LocalEndPoint).Address.ToString();
                //开始监听，等待连接队列的最大长度为10
                socket.Listen(10);
                //接受客户端的Socket,每接受到一个连接都会启动委托回调一次ClientAccepted方法
                socket.BeginAccept(new AsyncCallback(ClientAccepted), socket);

                return iPAddress + ":8888";
            }
            catch (System.Exception er)
            {
                Log.WriteLog("StatErr:" + er.Message, "");
            }
            return "";
        }
        //获取可用IPv4ip地址
        public static string GetIP4add()
        {
            // Takes the first IPv4 address in the order DNS returns them, so on a machine with
            // several adapters that order decides which one is used.
            string hostName = Dns.GetHostName(); //获取主机名称  
            IPAddress[] addresses = Dns.GetHostAddresses(hostName);
            //解析主机IP地址
            foreach (IPAddress ip in addresses)
            {
                if (ip.AddressFamily == System.Net.Sockets.AddressFamily.InterNetwork)//IPv4地址
                {
                    return ip.ToString();
                }
            }
            // With no IPv4 address this returns an empty string, and IPAddress.Parse in StartServer
            // then throws.
            return "";
        }
        //获取可用IPv4
        public static string GetIP4List()
        {
            string NetIP = "";
            string hostName = Dns.GetHostName(); //获取主机名称  
            IPAddress[] addresses = Dns.GetHostAddresses(hostName);
            //解析主机IP地址
            foreach (IPAddress ip in addresses)
            {
                if (ip.AddressFamily == System.Net.Sockets.AddressFamily.InterNetwork)//IPv4地址
                {
                    if (NetIP == "")
                    {
                        NetIP = ip.ToString();
                    }
                    else
                    {
                        NetIP = NetIP + ";" + ip.ToString();
                    }
                }
            }
            return NetIP;
        }


        //关闭服务
        public static void CloseServer()
        {
            // Closes only the listener; the session held in client stays open. The pending accept
            // then completes with an error, which ClientAccepted logs.
            try
            {
                //如果socket不等于空的话，调用方法关闭套接字释放资源
                if (socket != null)
                {
                    socket.Close();
                    socket.Dispose();
                    socket = null;
                }
            }
            catch (System.Exception er)
            {
                Log.WriteLog("StatErr:" + er.Message, "");
            }
        }
        /// <summary>
        /// 回调的方法
        /// </summary>
        /// <param name="ar">异步操作的接口</param>
        public static void ClientAccepted(IAsyncResult ar)
        {
            try
            {
                // This local listener, passed in as the async state, shadows the static socket
                // field.
                var socket = ar.AsyncState as Socket;
                //调用EndAccept方法为客户端的Socket会创建一个会话的Socket(完整的通信链路，包含了数据收和数据发)
                client = socket.EndAccept(ar);
                //声明一个字节流用来保存接收到的字节数
                // Each connection has its own, so one client's bytes cannot overwrite another's.
                byte[] buffer = new byte[1024];

                //当建立一个会话Socket之后，开始用这个socket来接收数据BeginReceive用来接收数据，并且可以启动一个回调
                client.BeginReceive(buffer, 0, buffer.Length, SocketFlags.None, new AsyncCallback(next => ReceiveMessage(next, buffer)), client);
                //继续异步的开始监听，监听下一次的请求
                socket.BeginAccept(new AsyncCallback(ClientAccepted), socket);
            }
            catch (System.Exception er)
            {
                Log.WriteLog("ClientAcceptedErr:" + er.Message, "");
            }
        }

        /// <summary>
        /// 发送数据给客户端
        /// </summary>
        /// <param name="Message"></param>
        public static void SendMessage(string Message)
        {

            try
            {
                if (client == null)
                {
                    return;
                }
                // Connected reflects the last completed operation, so a peer that dropped without
                // notice can still pass this check.
                if (client.Connected)
                {
                    // The text is ASCII-encoded, so characters outside that range are sent as '?'.
                    // The send has no callback, so its completion is never observed.
                    try
                    {
                        //将数据转换成字节数组
                        byte[] arrMsg = System.Text.Encoding.ASCII.GetBytes(Message);
                        //异步发送数据，不指定回调
                        client.BeginSend(arrMsg, 0, arrMsg.Length, 0, null, null);
                    }
                    catch (SocketException)
                    {
                    }
                }

            }
            catch (System.Exception er)
            {
                Log.WriteLog("ServerSendMessage:" + er.Message, "");
            }
        }

        /// <summary>
        /// 接收客户端发来的数据
        /// </summary>
        /// <param name="ar">异步操作的接口</param>
        /// <param name="buffer">the connection's own receive buffer</param>
        public static void ReceiveMessage(IAsyncResult ar, byte[] buffer)
        {
            //通过ar.AsyncState取回会话的Socket
            Socket client = ar.AsyncState as Socket;
            try
            {
                //进行判断是否的连接，如果没有连接就已经释放资源就会报错，所以要进行判断
                if (client.Connected)
                {
                    //EndReceive方法用来结束当前挂起的异步读取的数据，并且返回读取的字节数
                    int length = client.EndReceive(ar);
                    // A read of zero bytes means the peer has closed the connection: the session
                    // socket is released and no further receive is armed.
                    if (length == 0)
                    {
                        client.Close();
                        return;
                    }
                    // Each read yields at most 1024 bytes, and TCP keeps no message boundaries, so
                    // one client message may arrive split across several events or merged with the
                    // next one.
                    var str = System.Text.Encoding.ASCII.GetString(buffer, 0, length);
                    if (str != "")
                    {
                        //触发事件
                        Message_EventHandlers(str);
                    }
                    //一次BeginReceive只能监听一次客户端发送的数据，监听通通过此方法递归调用ReceiveMessage,一直监听客户端的请求
                    client.BeginReceive(buffer, 0, buffer.Length, SocketFlags.None, new AsyncCallback(next => ReceiveMessage(next, buffer)), client);
                    // The pause runs on the callback's thread after the next receive has already
                    // been armed.
                    System.Threading.Thread.Sleep(100);
                }
                else
                {
                    // Nothing re-arms the receive on this path, so this session is no longer read.
                    Log.WriteLog("ServerReceiveMessage" + "socket.Connected", "");
                }
            }
            catch (System.Exception er)
            {
                Log.WriteLog("ServerReceiveMessagesErr" + er.Message, "");
            }
        }
    }
}
