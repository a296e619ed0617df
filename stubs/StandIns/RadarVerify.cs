// Stand-in: the registration module that RightHelp.IsFormalUser and LogHelp.UploadFile call, written
// from those callers only. It registers nothing: this copy always answers as an unregistered trial.
using System;

namespace ixsavo.radarVerify
{
    public class BaseMethod
    {
        /// <summary>An unregistered trial copy's id; the comma is what marks a trial.</summary>
        public static string GetRegId()
        {
            return "trial," + GetHardId();
        }

        /// <summary>An id of this machine.</summary>
        public static string GetHardId()
        {
            return Environment.MachineName;
        }
    }
}
