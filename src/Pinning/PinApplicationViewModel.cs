/*
 * Holds one pinned application for display. It keeps the path and name it was given, and reads the
 * icon and the existence flag from a single FileDetails built from the executable path.
 */
using System.Windows.Media;
using IAStorUtil;
using Intel.Optane.Pinning;

namespace IAStorViewModel.Pinning
{
    public class PinApplicationViewModel : NotifyPropertyChanged
    {
        private readonly FileDetails _fileDetails;
        public string DisplayName { get; private set; }
        public string ExePath { get; private set; }
        public ImageSource AppIcon => _fileDetails.ImageSrc;

        public bool Exists => _fileDetails.Exists;
        
        /// <summary>
        /// Copies the API record's path and name into the main constructor, which builds the
        /// FileDetails.
        /// </summary>
        public PinApplicationViewModel(PinApplication pinApp) : this(pinApp.ExecutablePath, pinApp.DisplayName)
        {
        }

        public PinApplicationViewModel(string exePath, string dispName)
        {
            ExePath = exePath;
            DisplayName = dispName;
            _fileDetails = new FileDetails(ExePath);
        }
    }
}
