using System;
using System.Drawing;
using System.ComponentModel;
using System.Net;
using System.Runtime.InteropServices;
using System.IO;
using System.Windows.Forms;
using System.Threading;

namespace GermanyRainRadar {
    [ComVisible(true)]
    [Guid("63B37C19-36FB-4345-A84D-5D0B940FE792")]
    public partial class IViewer:UserControl {
        private const int _updateInterval = 15; // in minutes
        private readonly BackgroundWorker _worker;

        public IViewer() {
            InitializeComponent();
            _run = true;
            _nextUpdate = DateTime.Now;
            _worker = new BackgroundWorker();
            _worker.DoWork += _worker_DoWork;
            _worker.WorkerSupportsCancellation = true;
            _worker.RunWorkerAsync();
        }

        protected override void Dispose(bool disposing) {
            try {
                if (_worker != null) {
                    if (_worker.IsBusy) {
                        _run = false;
                        // Clearing _run and waiting 200 ms gives the loop, which checks the flag
                        // every 100 ms, a chance to exit on its own.
                        Thread.Sleep(200);
                        if (_worker.IsBusy) {
                            _worker.CancelAsync();
                        }
                    }
                }
            } catch // it is only cleanup, if it does not work we don't care
            {
            }
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private bool _run = true;
        private DateTime _nextUpdate;

        /// <summary>
        /// Polls every 100 ms and fetches only once the next update time has passed, so one fetch
        /// runs once the control has its window and then at most one per 15 minutes. The loop ends
        /// only when _run goes false.
        /// </summary>
        void _worker_DoWork(object sender, DoWorkEventArgs e) {
            while (_run) {
                // Waits for the window handle, which Invoke needs to show the images on the UI thread.
                if ((DateTime.Now > _nextUpdate) && IsHandleCreated) {
                    Image back = null, rain = null;
                    try {
                        back = GetImageFromUrl(_back);
                        rain = GetImageFromUrl(_rain);
                        // Both images are replaced together or not at all, so the map and overlay
                        // shown are always from the same fetch.
                        if ((back != null) && (rain != null)) {
                            using (Graphics gr = Graphics.FromImage(back)) {
                                // Alpha 90 of 255 lays black over the whole map at about 35%
                                // opacity, darkening it so the rain overlay stands out.
                                gr.FillRectangle(_FillBrush, 0, 0, back.Width, back.Height);
                            }
                            // Controls may only be changed on the thread that created them.
                            Invoke((MethodInvoker)delegate {
                                Image oldBack = pbImage.BackgroundImage, oldRain = pbImage.Image;
                                pbImage.BackgroundImage = back;
                                pbImage.Image = rain;
                                oldBack?.Dispose();
                                oldRain?.Dispose();
                            });
                            back = rain = null;
                        }
                    } catch {
                    }
                    // Releases an image that was fetched but not shown.
                    back?.Dispose();
                    rain?.Dispose();
                    // Set after the try block, so a failed download also waits the full interval
                    // before the next attempt.
                    _nextUpdate = DateTime.Now.AddMinutes(_updateInterval);
                }
                Thread.Sleep(100);
            }
        }
        
        private Image GetImageFromUrl(string url) {
            Image retImage = null;
            var rq = (HttpWebRequest)WebRequest.Create(url);
            using (var response = (HttpWebResponse)rq.GetResponse()) {
                // A missing length is reported as -1, so such responses yield null and count as a
                // failed fetch.
                if (response.ContentLength > 0) {
                    Stream st = response.GetResponseStream();
                    if (st != null) {
                        // The image reads its stream for as long as it lives, so it gets a copy that
                        // stays open when the response is closed.
                        var copy = new MemoryStream();
                        st.CopyTo(copy);
                        Image image = Image.FromStream(copy);
                        if (image.Width > 0) {
                            retImage = image;
                        }
                    }
                }
            }
            return retImage;
        }

        string _back = "http://www.wetterspiegel.de/img/land/radar/karten/radarhintergrund.jpg";
        string _rain = "http://www.wetterspiegel.de/img/land/radar/animgif/anim_radar_deutschland_3.gif";
        SolidBrush _FillBrush = new SolidBrush(Color.FromArgb(90, 0, 0, 0));

        protected override void OnSizeChanged(EventArgs e) {
            base.OnSizeChanged(e);
        }
    }
}
