/*
 * Plays one sound file at a time through the native aygshell sound functions, keeping the open
 * handle in a static field guarded by lockObject. PlaySound opens the file and starts it playing
 * asynchronously, and StopPlaying stops it, closes it and clears the handle, so further PlaySound
 * calls are ignored until StopPlaying runs. Each method raises its event after leaving the lock,
 * with a fresh object as sender.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;

namespace Zenterex.Mobile.WhereAmI
{
    public static class CustomSoundPlayer
    {
        [DllImport("aygshell.dll")]
        internal static extern uint SndOpen(String file, ref IntPtr phSound);
        [DllImport("aygshell.dll")]
        internal static extern uint SndPlayAsync(IntPtr hSound, uint flags);

        [DllImport("aygshell.dll")]
        internal static extern uint SndStop(int soundScope, IntPtr hSound);

        public enum SndScope
        {
            Process = 1
        }

        [DllImport("aygshell.dll")]
        internal static extern uint SndClose(IntPtr hSound);

        static IntPtr soundHandle;
        static object lockObject = new object();

        public static event EventHandler<EventArgs> PlayingSound;
        
        public static event EventHandler<EventArgs> StoppedPlaying;

        public static void PlaySound(string path)
        {
            lock (lockObject)
            {
                // A nonzero handle means a sound is still open, so the call returns without
                // playing or raising PlayingSound.
                if (soundHandle != IntPtr.Zero) return;

                if (!File.Exists(path))
                {
                    throw new InvalidOperationException("Cannot play sound. File " + path + " does not exist.");
                }

                SndOpen(path, ref soundHandle);
                SndPlayAsync(soundHandle, 1);
            }

            if (PlayingSound != null) PlayingSound(new object(), new EventArgs());
        }

        public static void StopPlaying()
        {
            lock (lockObject)
            {
                if (soundHandle == IntPtr.Zero) return;

                // Stops sounds at process scope, so no handle is passed here.
                SndStop((int)SndScope.Process, IntPtr.Zero);
                SndClose(soundHandle);
                soundHandle = IntPtr.Zero;
            }

            if (StoppedPlaying != null) StoppedPlaying(new object(), new EventArgs());
        }
    }
}
