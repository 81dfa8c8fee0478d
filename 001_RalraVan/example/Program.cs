using System;
using RalraVan;

// The caller's part: passes the filter, folder, name and extension to the service and prints its answer.
static class Program
{
    [STAThread]
    static void Main(string[] args)
    {
        string path = new PririRelService().ShowSaveAsDialog(args[0], args[1], args[2], args[3]);
        Console.WriteLine(path ?? "The Save As dialog was cancelled.");
    }
}
