/*
 * Result sent to views: success flag, whether login failed, and a message to show.
 */
using System;

namespace Jalvilia.Urenadministratie.ViewModels.Response
{
    public class DisplayMessageEventArgs : EventArgs
    {
        public bool Success { get; set; }

        public bool LoginFailed { get; set; }

        public string DisplayMessage { get; set; }
    }
}
