// Stand-in for IAStorUtil.Events.UserSettingsEventArgs (outside helper assembly): names the user whose settings changed.
using System;

namespace IAStorUtil.Events
{
    public class UserSettingsEventArgs : EventArgs
    {
        public UserSettingsEventArgs(string user)
        {
            User = user;
        }

        /// <summary>
        /// The account name (as WindowsIdentity.Name gives it) of the user whose settings changed.
        /// </summary>
        public string User { get; }
    }
}
