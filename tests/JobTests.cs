/*
 * Drives the program's main window end to end under xUnit. Each test opens frmMain, or runs
 * Program.Main by reflection, then types a label code, draws a stroke in the signature box and
 * clicks buttons or menu items picked by index. It then checks the PNGs left in Documents and
 * FtpFolder. Modal windows such as message boxes and file dialogs are handed by Answer, through a
 * timer, to a callback that closes them while the click is still running. The constructor empties
 * both folders and parallel runs are turned off, so each test sees only the files it made.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading.Tasks;
using System.Windows.Forms;
using Xunit;

// The tests share /My Documents/, the FTP server and the display.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Dispatcher.Tests
{
    /// <summary>
    /// The jobs of the program through frmMain as the program builds it, its controls found by
    /// name. They need a display and the README's FTP server, serving FtpFolder.
    /// </summary>
    public class JobTests
    {
        private const string Documents = "/My Documents/";
        /// <summary>
        /// This folder must already exist: the constructor creates Documents but lists FtpFolder
        /// with Directory.GetFiles, which throws for a missing folder.
        /// </summary>
        private const string FtpFolder = "/tmp/dispatcher-ftp/";

        /// <summary>
        /// Starts each test with no saved or uploaded PNG.
        /// </summary>
        public JobTests()
        {
            Directory.CreateDirectory(Documents);
            // Only *.png files are removed from Documents, while every file in FtpFolder is
            // deleted.
            foreach (string file in Directory.GetFiles(Documents, "*.png").Concat(Directory.GetFiles(FtpFolder)))
            {
                File.Delete(file);
            }
        }

        [Fact]
        public void StartOpensTheMainWindowAndFileExitEndsIt()
        {
            // Main is not public, so it is found by reflection; the checks below run after File >
            // Exit has been clicked inside the callback.
            MethodInfo main = typeof(frmMain).Assembly.GetType("Dispatcher.Program").GetMethod("Main", BindingFlags.NonPublic | BindingFlags.Static);
            List<string> names = null;
            // The main window itself opens during the call, so the callback receives it. It
            // records the top-level control names while they still exist, then clicks File's sixth
            // item, Exit.
            List<Form> shown = Answer(() => main.Invoke(null, null), f =>
            {
                names = f.Controls.Cast<Control>().Select(c => c.Name).ToList();
                f.Menu.MenuItems[0].MenuItems[5].PerformClick();
            });

            Form form = Assert.IsType<frmMain>(Assert.Single(shown));
            Assert.Equal(new[] { "File", "Sending", "About" }, form.Menu.MenuItems.Cast<MenuItem>().Select(m => m.Text));
            Assert.NotNull(form.Icon);
            Assert.Subset(new HashSet<string>(names), new HashSet<string> { "txtShippmentLabel", "signature", "btnSave", "btnSend", "btnClose" });
            // Exit must dispose the window, not only hide it.
            Assert.True(form.IsDisposed);
        }

        [Fact]
        public void CloseButtonEndsTheMainWindow()
        {
            frmMain form = Open();
            Find<Button>(form, "btnClose").PerformClick();
            Assert.True(form.IsDisposed);
        }

        [Fact]
        public void AboutShowsItsPictureAndCloseReturns()
        {
            using (frmMain form = Open())
            {
                // About is the third top-level menu; its window is closed with its own Close
                // button.
                List<Form> shown = Answer(() => form.Menu.MenuItems[2].PerformClick(), f => Find<Button>(f, "btnClose").PerformClick());

                Form about = Assert.IsType<frmAbout>(Assert.Single(shown));
                Assert.NotNull(Find<PictureBox>(about, "pbCarrier").Image);
                Assert.False(about.Visible);
            }
        }

        [Fact]
        public void SaveWritesTheStrokeUnderTheLabelCodeOrAsSignature()
        {
            using (frmMain form = Open())
            {
                Find<TextBox>(form, "txtShippmentLabel").Text = "AB123";
                Stroke(form);
                Find<Button>(form, "btnSave").PerformClick();
                using (Bitmap png = new Bitmap(Documents + "AB123.png"))
                {
                    // The pixel (55, 50) lies midway along the black stroke from (10, 50) to (100,
                    // 50), so its brightness is near 0. A pixel the stroke missed would fail this
                    // check.
                    Assert.True(png.GetPixel(55, 50).GetBrightness() < 0.5f);
                }

                // File > Save with no code
                Find<TextBox>(form, "txtShippmentLabel").Text = "";
                // File > Save is item 3. With an empty code, the file is expected under the name
                // signature.png.
                form.Menu.MenuItems[0].MenuItems[3].PerformClick();
                Assert.False(IsBlank(Documents + "signature.png"));
            }
        }

        [Fact]
        public void SaveAsWritesWhereChosenAndCancelWritesNothing()
        {
            string chosen = Path.Combine(Path.GetTempPath(), "chosen.png");
            File.Delete(chosen);
            using (frmMain form = Open())
            {
                Find<TextBox>(form, "txtShippmentLabel").Text = "AB123";
                // File > Save As is item 4 and is cancelled here; neither Documents nor the chosen
                // path may gain a file.
                Answer(() => form.Menu.MenuItems[0].MenuItems[4].PerformClick(), f => Click(f, "Cancel"));
                Assert.Empty(Directory.GetFiles(Documents));
                Assert.False(File.Exists(chosen));

                // The dialog offers the code as name; the user types another place.
                Answer(() => form.Menu.MenuItems[0].MenuItems[4].PerformClick(), f =>
                {
                    // The dialog's file name box is found as the combo box holding the code, then
                    // replaced by a full path outside Documents.
                    All(f).OfType<ComboBox>().First(c => c.Text == "AB123").Text = chosen;
                    Click(f, "Save");
                });
                Assert.True(File.Exists(chosen));
            }
        }

        [Fact]
        public void ReadOnlySignatureIgnoresStrokes()
        {
            using (frmMain form = Open())
            {
                ((Signature.Signature)form.Controls["signature"]).ReadOnly = true;
                // Read-only is set before the stroke, so the saved file must be all white.
                Stroke(form);
                Find<Button>(form, "btnSave").PerformClick();
                Assert.True(IsBlank(Documents + "signature.png"));
            }
        }

        [Fact]
        public void NewAndClearEmptyTheCodeAndTheSignature()
        {
            // File > New, File > Clear
            foreach (int item in new[] { 0, 1 })
            {
                // A fresh window is used for each item, so the second run does not start from the
                // state the first one emptied.
                using (frmMain form = Open())
                {
                    Find<TextBox>(form, "txtShippmentLabel").Text = "AB123";
                    Stroke(form);
                    form.Menu.MenuItems[0].MenuItems[item].PerformClick();
                    Assert.Equal("", Find<TextBox>(form, "txtShippmentLabel").Text);
                    Find<Button>(form, "btnSave").PerformClick();
                    // Saved with an empty code, the file takes the name signature.png, and it must
                    // be blank to show that the stroke was wiped.
                    Assert.True(IsBlank(Documents + "signature.png"));
                }
            }
        }

        [Fact]
        public void SendUploadsTheSignatureShowsTheRepliesAndDeletesIt()
        {
            using (frmMain form = Open())
            {
                Find<TextBox>(form, "txtShippmentLabel").Text = "AB123";
                Stroke(form);
                Find<Button>(form, "btnSave").PerformClick();
                byte[] saved = File.ReadAllBytes(Documents + "AB123.png");

                // Sending > Send
                Assert.Single(Answer(() => form.Menu.MenuItems[1].MenuItems[0].PerformClick(), f => f.Close()));
                // The upload must match the saved file byte for byte, and the local copy must be
                // gone.
                Assert.Equal(saved, File.ReadAllBytes(FtpFolder + "AB123.png"));
                Assert.False(File.Exists(Documents + "AB123.png"));
            }
        }

        [Fact]
        public void SendKeepsTheFileWhenTheServerCannotBeUsed()
        {
            // Nothing listens on port 1; a wrong password; a missing setting; a server that hangs
            // up after the login, once the file is open.
            TcpListener hangUp = new TcpListener(IPAddress.Loopback, 0);
            // Port 0 lets the system pick a free port, which is read back from LocalEndpoint after
            // Start.
            hangUp.Start();
            // The task serves one client. It sends a greeting, answers the first line with 230,
            // which ends the login without a password, then reads one more line and hangs up.
            Task.Run(() =>
            {
                using (TcpClient client = hangUp.AcceptTcpClient())
                using (StreamReader reader = new StreamReader(client.GetStream()))
                {
                    StreamWriter writer = new StreamWriter(client.GetStream()) { AutoFlush = true };
                    writer.Write("220 Ready\r\n");
                    reader.ReadLine();
                    writer.Write("230 Logged in\r\n");
                    reader.ReadLine();
                }
            });
            string hangUpHost = "127.0.0.1:" + ((IPEndPoint)hangUp.LocalEndpoint).Port;
            // Each case applies one change to the shared static settings after the window opens,
            // so that change is in force for the send. A null value removes the key.
            foreach ((string key, string value) in new[] { ("ftpHost", "127.0.0.1:1"), ("ftpPassword", "wrong"), ("ftpLogin", null), ("ftpHost", hangUpHost) })
            {
                using (frmMain form = Open())
                {
                    if (value == null)
                    {
                        Config.Config.dctSettings.Remove(key);
                    }
                    else
                    {
                        Config.Config.dctSettings[key] = value;
                    }
                    // Each failure must still open exactly one window. The signature.png in
                    // Documents must remain and must never reach FtpFolder.
                    Assert.Single(Answer(() => Find<Button>(form, "btnSend").PerformClick(), f => f.Close()));
                    Assert.True(File.Exists(Documents + "signature.png"), key);
                    Assert.False(File.Exists(FtpFolder + "signature.png"), key);
                }
            }
            hangUp.Stop();

            // Send All retries the kept file once the server answers again.
            using (frmMain form = Open())
            {
                // Send All is item 1 of Sending; it uploads the signature.png left by the failed
                // sends.
                Assert.Single(Answer(() => form.Menu.MenuItems[1].MenuItems[1].PerformClick(), f => f.Close()));
                Assert.True(File.Exists(FtpFolder + "signature.png"));
                Assert.False(File.Exists(Documents + "signature.png"));
            }
        }

        [Fact]
        public void SendAllUploadsAndDeletesEverySavedSignature()
        {
            using (frmMain form = Open())
            {
                foreach (string code in new[] { "A1", "A2" })
                {
                    Find<TextBox>(form, "txtShippmentLabel").Text = code;
                    Find<Button>(form, "btnSave").PerformClick();
                }

                // Sending > Send All
                Assert.Equal(2, Answer(() => form.Menu.MenuItems[1].MenuItems[1].PerformClick(), f => f.Close()).Count);
                // Two saved files must produce two reply windows; afterwards Documents is empty
                // and both files are on the server.
                Assert.Empty(Directory.GetFiles(Documents));
                Assert.True(File.Exists(FtpFolder + "A1.png") && File.Exists(FtpFolder + "A2.png"));
            }
        }

        /// <summary>
        /// The main window as the program builds it, shown so its buttons can be clicked.
        /// </summary>
        private static frmMain Open()
        {
            frmMain form = new frmMain();
            // Button.PerformClick does nothing unless the button can be selected, which needs a
            // visible window, so the form is shown first.
            form.Show();
            return form;
        }

        /// <summary>
        /// The control of the given name on the window.
        /// </summary>
        private static T Find<T>(Control parent, string name) where T : Control
        {
            // Looks only among the direct children, by Name; a missing name gives null.
            return (T)parent.Controls[name];
        }

        /// <summary>
        /// Every control on the window, nested ones included.
        /// </summary>
        private static IEnumerable<Control> All(Control parent)
        {
            // Walks depth first, each control before its children, so First picks the outermost
            // match.
            return parent.Controls.Cast<Control>().SelectMany(c => new[] { c }.Concat(All(c)));
        }

        /// <summary>
        /// Clicks the window's button with the given text.
        /// </summary>
        private static void Click(Form form, string text)
        {
            // Buttons are matched by their text, such as Save or Cancel in a file dialog.
            All(form).OfType<Button>().First(b => b.Text == text).PerformClick();
        }

        /// <summary>
        /// Presses the stylus in the signature box and drags it from (10, 50) to (100, 50).
        /// </summary>
        private static void Stroke(Form form)
        {
            Control box = form.Controls["signature"];
            // OnMouseDown and OnMouseMove are protected, so they are called by reflection; being
            // virtual, they run the signature box's overrides.
            MethodInfo down = typeof(Control).GetMethod("OnMouseDown", BindingFlags.NonPublic | BindingFlags.Instance);
            MethodInfo move = typeof(Control).GetMethod("OnMouseMove", BindingFlags.NonPublic | BindingFlags.Instance);
            down.Invoke(box, new object[] { new MouseEventArgs(MouseButtons.Left, 1, 10, 50, 0) });
            // The move carries the left button, which the signature box requires before it draws.
            move.Invoke(box, new object[] { new MouseEventArgs(MouseButtons.Left, 0, 100, 50, 0) });
        }

        /// <summary>
        /// Whether the PNG is all white.
        /// </summary>
        private static bool IsBlank(string file)
        {
            using (Bitmap png = new Bitmap(file))
            {
                for (int x = 0; x < png.Width; x++)
                {
                    for (int y = 0; y < png.Height; y++)
                    {
                        // Whole ARGB values are compared, so a pixel that differs only in alpha
                        // also counts as not blank.
                        if (png.GetPixel(x, y).ToArgb() != Color.White.ToArgb())
                        {
                            return false;
                        }
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Runs action; each window that opens meanwhile, such as a message box, is handed to
        /// answer, which closes it. Returns those windows.
        /// </summary>
        private static List<Form> Answer(Action action, Action<Form> answer)
        {
            // Forms already open, such as the main window in most tests, are recorded up front so
            // that only new ones are answered.
            List<Form> seen = Application.OpenForms.Cast<Form>().ToList();
            int before = seen.Count;
            // A Windows Forms timer ticks only while messages are pumped, such as inside a modal
            // dialog's loop during action. Every 200 ms, each form not yet seen is answered once.
            using (Timer timer = new Timer { Interval = 200 })
            {
                timer.Tick += delegate
                {
                    foreach (Form form in Application.OpenForms.Cast<Form>().Except(seen).ToList())
                    {
                        seen.Add(form);
                        answer(form);
                    }
                };
                timer.Start();
                action();
            }
            // The forms added after the first before entries are the ones opened during action, in
            // the order they were seen.
            return seen.Skip(before).ToList();
        }
    }
}
