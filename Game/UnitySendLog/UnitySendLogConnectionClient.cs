using System;
using System.Globalization;
using System.IO;
using System.Net.Sockets;
using System.Text;

namespace UnitySendLog
{
    /// <summary>
    /// Sends the log to the log server over TCP as UTF-8 text: the application name and the
    /// password, each on a line of its own, then the log, one message a line. It then closes its
    /// sending side and keeps the server's reply, "Received" when the log arrived, for
    /// GetResponse. A failure (no connection, a timeout, a bad port) keeps its message instead.
    /// The send waits for the reply, at most a few seconds for each step.
    /// </summary>
    public class UnitySendLogConnectionClient
    {
        private const int timeoutMilliseconds = 5000;
        private const int maxResponseBytes = 4096;

        private string response = "";

        public void SendLogString(UnitySendLogLogger logger, string serverIp, string port, string password, string applicationName)
        {
            try
            {
                using (var client = new TcpClient())
                {
                    if (!client.ConnectAsync(serverIp, int.Parse(port, CultureInfo.InvariantCulture)).Wait(timeoutMilliseconds))
                    {
                        throw new TimeoutException("No connection to " + serverIp + ":" + port);
                    }
                    client.SendTimeout = timeoutMilliseconds;
                    client.ReceiveTimeout = timeoutMilliseconds;
                    var stream = client.GetStream();

                    var message = new StringBuilder();
                    message.Append(applicationName).Append('\n');
                    message.Append(password).Append('\n');
                    foreach (var logMessage in logger.logMessages)
                    {
                        message.Append(logMessage.ToString()).Append('\n');
                    }
                    var bytes = Encoding.UTF8.GetBytes(message.ToString());
                    stream.Write(bytes, 0, bytes.Length);
                    client.Client.Shutdown(SocketShutdown.Send);

                    var reply = new MemoryStream();
                    var buffer = new byte[512];
                    int read;
                    while (reply.Length < maxResponseBytes && (read = stream.Read(buffer, 0, buffer.Length)) > 0)
                    {
                        reply.Write(buffer, 0, read);
                    }
                    response = Encoding.UTF8.GetString(reply.ToArray()).Trim();
                }
            }
            catch (Exception e)
            {
                response = (e is AggregateException && e.InnerException != null ? e.InnerException : e).Message;
            }
        }

        public string GetResponse()
        {
            return response;
        }
    }
}
