using System;
using System.IO;
using System.Net;
using System.Windows.Forms;
using OpenNETCF.Net.Ftp;
using Config;

namespace Dispatcher
{
    /// <summary>
    /// Uploads one file over FTP with the OpenNETCF request classes, shows the collected server
    /// replies, then deletes the local file.
    /// </summary>
    public static class FTPSend
    {
        public static void SendFile(String fullPath)
        {
            Stream rs = null, rss = null;   //the control and data connections
            FileStream fs = null;
            try
            {
                Cursor.Current = Cursors.WaitCursor; //set the cursor to wait mode
                string ftpHost, ftpLogin, ftpPassword; //ftp connection variables

                ftpHost = Config.Config.dctSettings["ftpHost"];
                ftpLogin = Config.Config.dctSettings["ftpLogin"];
                ftpPassword = Config.Config.dctSettings["ftpPassword"];

                //create file from full path
                FileInfo FI = new FileInfo(fullPath);

                //Register the Ftp request prefix. so WebRequest class can create FTP connections
                FtpRequestCreator creator = new FtpRequestCreator();
                WebRequest.RegisterPrefix("ftp:", creator);

                //create a Ftp Request using the file picked up
                Uri target = new Uri("ftp://" + ftpHost);
                OpenNETCF.Net.Ftp.FtpWebRequest request = (OpenNETCF.Net.Ftp.FtpWebRequest)WebRequest.Create(target + FI.Name);
                //Pass the Ftp User ID and Password
                request.Credentials = new NetworkCredential(ftpLogin, ftpPassword);
                
                //setup variables to get raw stream and responses from the server
                rs = request.GetRequestStream();
                StreamReader sr = new StreamReader(rs);
                string s = sr.ReadToEnd();

                //open the file using a filestream
                fs = new FileStream(fullPath, FileMode.Open);
                BinaryReader br = new BinaryReader(fs);

                //use the FtpWebRequest, GetResponse, GetReponseStream method to get the response stream object
                rss = request.GetResponse().GetResponseStream();

                //setup a writer to store the server response
                BinaryWriter bw = new BinaryWriter(rss);

                //some variables to store server responses
                StreamWriter sw = new StreamWriter(rs);
                sw.Write("TYPE I\r\n");
                sw.Flush();
                sr = new StreamReader(rs);
                s += sr.ReadToEnd();

                // STOR uses only the file name, so the file lands in the login's current directory
                // on the server.
                string st = "STOR " + FI.Name + "\r\n";
                sw.Write(st);
                sw.Flush();
                s += sr.ReadToEnd();
                try
                {
                    // setup a 1 kb buffer to store and send the file in 1 kb chunks
                    int blockSize = 1024;
                    byte[] buffer = new byte[blockSize];

                    int read;
                    // read is the count actually filled, so the last block is written only up to
                    // its length. For example, 2500 bytes go as 1024, 1024 and 452.
                    while ((read = br.Read(buffer, 0, blockSize)) > 0)
                    {
                        bw.Write(buffer, 0, read);
                    }

                    //get the response from the server
                    sr = new StreamReader(rs);
                    s += sr.ReadToEnd();

                    // close connection
                    br.Close();
                    fs.Close();
                    bw.Close();

                    sw.Write(String.Format("SIZE {0}\r\n", FI.Name));
                    sw.Flush();
                    sr = new StreamReader(rs);
                    s += sr.ReadToEnd();
                    sr.Close();

                    MessageBox.Show(s); //show the server response in a message box

                    // Reached only when the whole exchange ran without an exception, so a failed
                    // upload leaves the file for Send All to retry.
                    FI.Delete();        //delete sent file
                    
                    Cursor.Current = Cursors.Default;   //set the cursor to default mode

                }

                catch (Exception exc)
                {
                    // This catch covers the transfer. The outer one covers settings, connection
                    // and opening the file, and each path resets the cursor.
                    MessageBox.Show(exc.Message, "Upload Error");
                    Cursor.Current = Cursors.Default;   //set the cursor to default mode
                }
             }
            catch (Exception exc)
            {
                MessageBox.Show(exc.Message);
                Cursor.Current = Cursors.Default;   //set the cursor to default mode
            }
            finally
            {
                // release the file and the connections on every path, so a failed upload
                // leaves the file free for Send All to retry
                fs?.Close();
                rss?.Close();
                rs?.Close();
            }
        }

    }
}
