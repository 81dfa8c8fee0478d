/*
 * Drives the Save As service on the test thread, clicking dialog buttons by their text, and checks
 * the returned path, the null on cancel and the early throw on a bad filter.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using RalraVan;
using Xunit;

public class RalraVanTests
{
    // Runs the service while a timer on the same thread clicks the named button of the dialog it shows.
    static string SaveAs(string filter, string directory, string button)
    {
        // This timer ticks on the test thread's message loop, which keeps running while the dialog
        // is shown modally.
        var timer = new Timer { Interval = 200 };
        timer.Tick += (s, e) =>
        {
            Form dialog = Application.OpenForms.Cast<Form>().FirstOrDefault();
            Button found = dialog?.Controls.OfType<Button>().FirstOrDefault(b => b.Text == button);
            if (found != null)
            {
                // Stopping first keeps later ticks from clicking again.
                timer.Stop();
                found.PerformClick();
            }
        };
        timer.Start();
        try
        {
            return new PririRelService().ShowSaveAsDialog(filter, directory, "report", "txt");
        }
        finally
        {
            timer.Dispose();
        }
    }

    [Fact]
    public void SaveReturnsFullPathWithExtensionAppended()
    {
        string directory = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Path.GetRandomFileName())).FullName;
        // "report" and "txt" are what SaveAs passes, so the expected result is report.txt inside
        // the chosen folder.
        Assert.Equal(Path.Combine(directory, "report.txt"), SaveAs("Text files (*.txt)|*.txt", directory, "Save"));
    }

    [Fact]
    public void CancelReturnsNull()
    {
        Assert.Null(SaveAs("Text files (*.txt)|*.txt", Path.GetTempPath(), "Cancel"));
    }

    [Fact]
    public void FilterWithoutPairsThrowsBeforeAnyDialog()
    {
        Assert.Throws<ArgumentException>(() => new PririRelService().ShowSaveAsDialog("Text files", Path.GetTempPath(), "report", "txt"));
        // No open form shows the filter was rejected before a dialog appeared.
        Assert.Empty(Application.OpenForms);
    }
}
