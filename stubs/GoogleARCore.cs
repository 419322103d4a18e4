// Stand-in for the ARCore device service: reports whether the AR package is installed, and installs it on request.
using UnityEngine;

namespace GoogleARCore
{
    public enum ApkAvailabilityStatus
    {
        UnknownError,
        UnknownChecking,
        UnknownTimedOut,
        UnsupportedDeviceNotCapable,
        SupportedNotInstalled,
        SupportedApkTooOld,
        SupportedInstalled
    }

    // A task that is already complete.
    public class AsyncTask<T>
    {
        private class Completed : CustomYieldInstruction
        {
            public override bool keepWaiting
            {
                get { return false; }
            }
        }

        public T Result { get; private set; }

        public AsyncTask(T result)
        {
            Result = result;
        }

        public CustomYieldInstruction WaitForCompletion()
        {
            return new Completed();
        }
    }

    public static class Session
    {
        // The device's state; a test may set it.
        public static ApkAvailabilityStatus Status = ApkAvailabilityStatus.SupportedNotInstalled;

        public static AsyncTask<ApkAvailabilityStatus> CheckApkAvailability()
        {
            return new AsyncTask<ApkAvailabilityStatus>(Status);
        }

        public static void RequestApkInstallation(bool userRequested)
        {
            Status = ApkAvailabilityStatus.SupportedInstalled;
        }
    }
}
