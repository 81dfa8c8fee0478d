using System.Windows.Forms;
using System.Runtime.InteropServices;

namespace RalraVan
{
    /// <summary>
    /// Service COM object that encapsulates .NET dialogs that are otherwise
    /// difficult for COM to access.
    /// </summary>
    [GuidAttribute("01E9FAE9-3819-4dd9-B1D9-998A1C62D1F8")]
    public class PririRelService
    {
        // Methods visible as COM methods need to be public.

        /// <summary>
        /// Shows a .NET SaveFileDialog.
        /// </summary>
        /// <param name="fileTypeFilter">The file type filter expression.</param>
        /// <param name="directory">The initial directory.</param>
        /// <param name="filename">The initial filename.</param>
        /// <param name="fileExtension">The file extension.</param>
        /// <returns>The filename and path selected by the user, or null for
        /// cancel.</returns>
        public string ShowSaveAsDialog(
            string fileTypeFilter,
            string directory,
            string filename,
            string fileExtension)
        {
            using (SaveFileDialog saveDialog = new SaveFileDialog())
            {
                // The setter throws ArgumentException unless the filter is description|pattern pairs
                // separated by '|', so a malformed string from the caller fails here, before any
                // dialog appears.
                saveDialog.Filter = fileTypeFilter;
                saveDialog.InitialDirectory = directory;
                saveDialog.FileName = filename;
                // This is appended when the user types a name without an extension.
                saveDialog.DefaultExt = fileExtension;

                // Any result other than OK, including closing the window, is treated as cancel.
                if(saveDialog.ShowDialog() == DialogResult.OK)
                {
                    // After OK this holds the full path, not just the typed name.
                    return saveDialog.FileName;
                }

                // Return null for cancel.
                return null;
            }
        }
    }
}
