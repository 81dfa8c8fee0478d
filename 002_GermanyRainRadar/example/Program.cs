using System;
using System.Windows.Forms;
using GermanyRainRadar;

// The host's part: a form holding one rain radar control at the control's own size.
static class Program
{
    [STAThread]
    static void Main()
    {
        var viewer = new IViewer();
        var form = new Form { Text = "Rain radar", ClientSize = viewer.Size };
        form.Controls.Add(viewer);
        Application.Run(form);
    }
}
