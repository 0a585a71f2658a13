// Stand-in for IAStorUtil.NotifyPropertyChanged (outside helper assembly): base class of the pinning view models.
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace IAStorUtil
{
    public class NotifyPropertyChanged : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
