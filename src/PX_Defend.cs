using System;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Windows.Forms;

namespace CS {
    public class PX_Defend {

        /// <summary>
        /// Only Established connections are listed, one per line.
        /// </summary>
        public static string GetTcps() {
            IPGlobalProperties ipgp = IPGlobalProperties.GetIPGlobalProperties();
            TcpConnectionInformation[] tcpcis = ipgp.GetActiveTcpConnections();
            string str = "";
            foreach (TcpConnectionInformation tcpci in tcpcis) {
                if (tcpci.State == TcpState.Established) {
                    string local = tcpci.LocalEndPoint.ToString();
                    string remote = tcpci.RemoteEndPoint.ToString();
                    string remarks = "";
                    // Tags are joined with no separator. For example, remote :443 with local :3389
                    // gives "https远程桌面".
                    if (remote.EndsWith(":80"))
                        remarks += "http";
                    if (remote.EndsWith(":443"))
                        remarks += "https";
                    if (local.EndsWith(":3389") || remote.EndsWith(":3389"))
                        remarks += "远程桌面";
                    if (remote == "180.97.107.96:5287")
                        remarks += "百度网盘";
                    // IPv6 endpoints print as "[addr]:port". They are listed unfiltered in a
                    // shorter format.
                    if (local.StartsWith("[")) {
                        str += "local:" + local + "，remote:" + remote + "，" + remarks + Environment.NewLine;
                    }
                    else {
                        // IPv4 loopback-to-loopback connections are left out.
                        if (local.StartsWith("127.0.0.1") && remote.StartsWith("127.0.0.1")) {

                        }
                        else {
                            // Connections on these fixed endpoints are left out of the list.
                            if (remote == "203.0.113.10:10726") { //ssr服务器1

                            }
                            else if (local == "172.16.81.71:10726") { //ssr服务器2

                            }
                            else if (local == "172.16.81.71:80") {

                            }
                            else {
                                local = local.PadRight(25, ' ');
                                remote = remote.PadRight(25, ' ');
                                str += "local: " + local + "remote: " + remote + remarks + Environment.NewLine;
                            }

                        }
                    }

                }
            }
            return str;
        }
    }
}
