/*
 * Holds one pinned file or folder path for the list. The short name is the last path segment, and
 * the folder flag and icon come from a FileDetails made once in the constructor.
 */
using System.IO;
using System.Windows.Media;
using IAStorUtil;

namespace IAStorViewModel.Pinning
{
    public class PinItemViewModel : NotifyPropertyChanged
    {
        private readonly FileDetails _fileDetails;
       
        public PinItemViewModel(NormalizedPath path)
        {
            FullPath = path.ToString();
            // Path.GetFileName turns C:\data\report.txt into report.txt; a path ending in a
            // separator gives an empty name.
            ShortName = Path.GetFileName(FullPath);
            _fileDetails = new FileDetails(FullPath);
        }

        public string ShortName { get; }
        public string FullPath { get; }

        public bool IsDirectory => _fileDetails.IsDirectory;
        public ImageSource WindowsIcon => _fileDetails.ImageSrc;

        /// <summary>
        /// Returns ShortName, so a control that shows the object itself shows the short name.
        /// </summary>
        public override string ToString()
        {
            return ShortName;
        }
    }
}
