// Stand-in for the OpenNETCF.Net.Ftp library, which no package registry serves: a small FTP
// client over TCP with only the members that Dispatcher's FTPSend calls.
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;

namespace OpenNETCF.Net.Ftp
{
    /// <summary>
    /// Creates FtpWebRequest objects for WebRequest.Create, once registered for "ftp:".
    /// </summary>
    public class FtpRequestCreator : IWebRequestCreate
    {
        /// <summary>
        /// Returns a request for the given ftp:// address.
        /// </summary>
        public WebRequest Create(Uri uri)
        {
            return new FtpWebRequest(uri);
        }
    }

    /// <summary>
    /// An FTP request. GetRequestStream logs in and hands out the control connection, into which
    /// the caller writes raw commands and from which it reads the replies; GetResponse opens a
    /// passive data connection.
    /// </summary>
    public class FtpWebRequest : WebRequest
    {
        private readonly Uri uri;
        private FtpControlStream control;

        /// <summary>
        /// Makes a request for the given address.
        /// </summary>
        public FtpWebRequest(Uri uri)
        {
            this.uri = uri;
        }

        /// <summary>
        /// The login and password sent with USER and PASS.
        /// </summary>
        public override ICredentials Credentials { get; set; }

        /// <summary>
        /// Connects to the host and port of the address, logs in and returns the control
        /// connection. The login's replies are the first ones read from it. A refused login
        /// throws a WebException with the server's reply.
        /// </summary>
        public override Stream GetRequestStream()
        {
            Socket socket = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
            socket.Connect(uri.Host, uri.Port);
            control = new FtpControlStream(new NetworkStream(socket, true));
            NetworkCredential credential = Credentials.GetCredential(uri, "basic");
            string reply = control.Reply();
            if (reply.StartsWith("2"))
            {
                reply = control.Command("USER " + credential.UserName);
            }
            if (reply.StartsWith("3"))
            {
                reply = control.Command("PASS " + credential.Password);
            }
            if (!reply.StartsWith("2"))
            {
                control.Close();
                throw new WebException(reply.Trim());
            }
            return control;
        }

        /// <summary>
        /// Asks for passive mode (PASV) and connects to the address the server names; the
        /// response's stream is that data connection.
        /// </summary>
        public override WebResponse GetResponse()
        {
            string reply = control.Command("PASV");
            int open = reply.IndexOf('(');
            if (!reply.StartsWith("227") || open < 0)
            {
                throw new WebException(reply.Trim());
            }
            string[] parts = reply.Substring(open + 1, reply.IndexOf(')') - open - 1).Split(',');
            string host = String.Join(".", parts, 0, 4);
            int port = int.Parse(parts[4]) * 256 + int.Parse(parts[5]);
            Socket socket = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
            socket.Connect(host, port);
            return new FtpWebResponse(new NetworkStream(socket, true));
        }
    }

    /// <summary>
    /// The answer to GetResponse: its stream is the data connection, closed to end a transfer.
    /// </summary>
    public class FtpWebResponse : WebResponse
    {
        private readonly Stream data;

        internal FtpWebResponse(Stream data)
        {
            this.data = data;
        }

        /// <summary>
        /// Returns the data connection.
        /// </summary>
        public override Stream GetResponseStream()
        {
            return data;
        }
    }

    /// <summary>
    /// The control connection. Each command line written to it owes one reply; a read returns
    /// the replies owed so far and then ends (returns 0) without waiting for the connection to
    /// close. A preliminary 1xx reply answers its command; the transfer's final reply, which
    /// comes once the data connection is closed, is read before the next command is sent.
    /// </summary>
    internal class FtpControlStream : Stream
    {
        private static readonly Encoding Latin1 = Encoding.GetEncoding(28591);
        private readonly NetworkStream network;
        // Replies read but not yet handed out, one char a byte
        private string pending = "";
        private int owed;
        private int transfers;

        internal FtpControlStream(NetworkStream network)
        {
            this.network = network;
        }

        /// <summary>
        /// Reads one whole reply, multi-line replies included, and keeps it for the next reads.
        /// </summary>
        internal string Reply()
        {
            StringBuilder text = new StringBuilder();
            string line = ReadLine();
            text.Append(line);
            if (line.Length > 3 && line[3] == '-')
            {
                string end = line.Substring(0, 3) + " ";
                do
                {
                    line = ReadLine();
                    text.Append(line);
                }
                while (!line.StartsWith(end));
            }
            if (line.StartsWith("1"))
            {
                transfers++;
            }
            pending += text;
            return text.ToString();
        }

        /// <summary>
        /// Sends one command line and reads its reply.
        /// </summary>
        internal string Command(string line)
        {
            byte[] bytes = Encoding.UTF8.GetBytes(line + "\r\n");
            network.Write(bytes, 0, bytes.Length);
            return Reply();
        }

        /// <summary>
        /// Reads one line of a reply, its line end included.
        /// </summary>
        private string ReadLine()
        {
            StringBuilder line = new StringBuilder();
            int b;
            while ((b = network.ReadByte()) >= 0)
            {
                line.Append((char)b);
                if (b == '\n')
                {
                    break;
                }
            }
            if (b < 0)
            {
                throw new IOException("The FTP server closed the connection.");
            }
            return line.ToString();
        }

        /// <summary>
        /// Hands out the replies read so far, first reading the next owed one when none is left.
        /// </summary>
        public override int Read(byte[] buffer, int offset, int count)
        {
            if (pending.Length == 0 && owed > 0)
            {
                owed--;
                Reply();
            }
            int n = Latin1.GetBytes(pending, 0, Math.Min(count, pending.Length), buffer, offset);
            pending = pending.Substring(n);
            return n;
        }

        /// <summary>
        /// Sends raw command lines; each line owes a reply.
        /// </summary>
        public override void Write(byte[] buffer, int offset, int count)
        {
            // The final reply of a transfer comes ahead of the next command's.
            for (; transfers > 0; transfers--)
            {
                Reply();
            }
            network.Write(buffer, offset, count);
            for (int i = offset; i < offset + count; i++)
            {
                if (buffer[i] == '\n')
                {
                    owed++;
                }
            }
        }

        /// <summary>
        /// Closes the connection.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                network.Close();
            }
            base.Dispose(disposing);
        }

        // A connection can't seek.
        public override bool CanRead { get { return true; } }
        public override bool CanSeek { get { return false; } }
        public override bool CanWrite { get { return true; } }
        public override long Length { get { throw new NotSupportedException(); } }
        public override long Position { get { throw new NotSupportedException(); } set { throw new NotSupportedException(); } }
        public override void Flush() { network.Flush(); }
        public override long Seek(long offset, SeekOrigin origin) { throw new NotSupportedException(); }
        public override void SetLength(long value) { throw new NotSupportedException(); }
    }
}
