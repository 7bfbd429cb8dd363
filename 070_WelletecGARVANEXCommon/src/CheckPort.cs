/*
 * Sends one text message over a TCP connection and returns the reply decoded with the same
 * encoding, disposing the client, stream and buffers before returning.
 */
using System.Net.Sockets;
using System.Text;

namespace Welletec.GARVANEX.Common
{
    /// <summary>
    /// Проверка портов
    /// </summary>
    class CheckPort
    {
        /// <summary>
        /// Отправка команды в сокет
        /// </summary>
        /// <param name="host"></param>
        /// <param name="port"></param>
        /// <param name="message"></param>
        /// <returns></returns>
        public async Task<string> SendMessageAsync(string host, int port, string message, string encoding = "utf-8")
        {
            const int READ_BUFFER_SIZE = 1024;

            using (var tcpClient = new TcpClient())
            {
                await tcpClient.ConnectAsync(host, port);
                using var networkStream = tcpClient.GetStream();
                // The encoding name is resolved only after the connection is open.
                var enc = Encoding.GetEncoding(encoding);
                var writeData = enc.GetBytes(message);
                await networkStream.WriteAsync(writeData, 0, writeData.Length);
                byte[] buffer = new byte[READ_BUFFER_SIZE];
                using (var ms = new MemoryStream())
                {
                    int read;
                    // Reading continues only while each read fills the whole 1024-byte buffer;
                    // e.g. a 1500-byte reply arriving at once gives 1024 then 476, and the 476
                    // ends the loop.
                    do
                    {
                        read = await networkStream.ReadAsync(buffer, 0, READ_BUFFER_SIZE);
                        ms.Write(buffer, 0, read);
                    }
                    while (read >= READ_BUFFER_SIZE);
                    // Rewinds so the reader starts at the first received byte.
                    ms.Seek(0, SeekOrigin.Begin);
                    using (var sr = new StreamReader(ms, enc))
                    {
                        return await sr.ReadToEndAsync();
                    }
                }
            }
        }
    }
}
