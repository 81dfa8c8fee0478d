/*
 * Each test starts a Python HTTP server on a free loopback port, serving files written into a new
 * temp folder, and makes it the default proxy so that every web request the viewer control makes
 * reaches that server. A test writes one-colour images under img/land/radar, hosts the control in
 * a shown form, and pumps messages until the picture fills or the server logs a 404. The server's
 * stderr output is gathered in log, so tests can check which requests were served and with what
 * status.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Windows.Forms;
using GermanyRainRadar;
using Xunit;

// The forms that these tests show are open to every thread's tests, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test runs the stand-in for www.wetterspiegel.de on a free port, serving a folder of its own.
public class GermanyRainRadarTests : IDisposable
{
    readonly string folder = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Path.GetRandomFileName())).FullName;
    readonly Process server;
    string log = "";

    public GermanyRainRadarTests()
    {
        // Port 0 lets the system pick a free port; the listener is stopped at once so the server
        // can bind that port.
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        int port = ((IPEndPoint)listener.LocalEndpoint).Port;
        listener.Stop();
        string script = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../../../stubs/wetterspiegel/server.py");
        server = Process.Start(new ProcessStartInfo("python3", $"\"{script}\" {port} \"{folder}\"") { UseShellExecute = false, RedirectStandardError = true });
        server.ErrorDataReceived += (s, e) => log += e.Data + "\n";
        server.BeginErrorReadLine();
        // Polls connections until the server accepts, at most 100 tries of 100 ms, about 10
        // seconds.
        WaitFor(() => { try { new TcpClient("127.0.0.1", port).Close(); return true; } catch (SocketException) { return false; } });
        // Through a proxy the server receives every request, whatever host its URL names.
        WebRequest.DefaultWebProxy = new WebProxy("127.0.0.1", port);
    }

    public void Dispose()
    {
        server.Kill();
    }

    static void WaitFor(Func<bool> done)
    {
        // DoEvents runs the form's queued messages while waiting; on timeout it returns quietly
        // and the test's asserts report the failure.
        for (int i = 0; i < 100 && !done(); i++)
        {
            Application.DoEvents();
            Thread.Sleep(100);
        }
    }

    // Shows the control in a form as the host does, with the check on calls from other threads that
    // .NET makes under a debugger.
    static Form Host(IViewer viewer)
    {
        // With this on, touching the control from a thread other than its own throws, so such
        // updates fail the test.
        Control.CheckForIllegalCrossThreadCalls = true;
        var form = new Form { ClientSize = viewer.Size };
        form.Controls.Add(viewer);
        form.Show();
        return form;
    }

    void Serve(string name, Color color, ImageFormat format)
    {
        string path = Path.Combine(folder, "img/land/radar", name);
        Directory.CreateDirectory(Path.GetDirectoryName(path));
        // The pixel read at (20, 20) lies inside this 40 by 40 image.
        using (var bitmap = new Bitmap(40, 40))
        using (Graphics gr = Graphics.FromImage(bitmap))
        {
            gr.Clear(color);
            bitmap.Save(path, format);
        }
    }

    [Fact]
    public void ShowsDarkenedMapUnderRainOverlay()
    {
        Serve("karten/radarhintergrund.jpg", Color.FromArgb(200, 120, 40), ImageFormat.Jpeg);
        Serve("animgif/anim_radar_deutschland_3.gif", Color.Blue, ImageFormat.Gif);
        using (var viewer = new IViewer())
        using (Host(viewer))
        {
            var picture = (PictureBox)viewer.Controls[0];
            WaitFor(() => picture.Image != null);
            // The ranges sit well below the served 200 and 120, showing the map was darkened.
            Color pixel = ((Bitmap)picture.BackgroundImage).GetPixel(20, 20);
            Assert.InRange(pixel.R, 125, 134);
            Assert.InRange(pixel.G, 74, 81);
            // A GIF raw format shows the overlay is the downloaded file itself.
            Assert.Equal(ImageFormat.Gif, picture.Image.RawFormat);
        }
    }

    [Fact]
    public void MissingOverlayLeavesBothPicturesEmpty()
    {
        Serve("karten/radarhintergrund.jpg", Color.White, ImageFormat.Jpeg);
        using (var viewer = new IViewer())
        using (Host(viewer))
        {
            var picture = (PictureBox)viewer.Controls[0];
            WaitFor(() => log.Contains(" 404 "));
            // Gives the control time to set a background, if it were going to.
            Thread.Sleep(500);
            // The map was served, so the empty background comes from the control, not from a
            // failed download.
            Assert.Contains("radarhintergrund.jpg HTTP/1.1\" 200", log);
            Assert.Null(picture.BackgroundImage);
            Assert.Null(picture.Image);
        }
    }
}
