// Stands in for Mono.Android: Android.Media (MediaPlayer, audio attributes, streams).
using System;
using Android.Content;
using Android.OS;

namespace Android.Media
{
    public enum Stream
    {
        VoiceCall = 0,
        System = 1,
        Ring = 2,
        Music = 3,
        Alarm = 4,
        Notification = 5,
    }

    public enum AudioContentType
    {
        Unknown = 0,
        Speech = 1,
        Music = 2,
        Movie = 3,
        Sonification = 4,
    }

    public enum AudioUsageKind
    {
        Unknown = 0,
        Media = 1,
        Alarm = 4,
        Notification = 5,
    }

    public sealed class AudioAttributes : Java.Lang.Object, IParcelable
    {
        private AudioAttributes()
        {
        }

        public AudioContentType ContentType { get; private set; }
        public AudioUsageKind Usage { get; private set; }
        internal Stream LegacyStreamType { get; private set; }

        public sealed class Builder : Java.Lang.Object
        {
            private readonly AudioAttributes result = new AudioAttributes();

            public Builder SetContentType(AudioContentType contentType) { result.ContentType = contentType; return this; }
            public Builder SetUsage(AudioUsageKind usage) { result.Usage = usage; return this; }
            /// <summary>
            /// This only records the stream. Android's builder also sets usage and content type
            /// from it, such as media usage with music content for the music stream.
            /// </summary>
            public Builder SetLegacyStreamType(Stream streamType) { result.LegacyStreamType = streamType; return this; }

            public AudioAttributes Build()
            {
                return new AudioAttributes { ContentType = result.ContentType, Usage = result.Usage, LegacyStreamType = result.LegacyStreamType };
            }
        }
    }

    /// <summary>Plays a raw resource: the device has no speaker, so playing takes no time and ends at once.</summary>
    public class MediaPlayer : Java.Lang.Object
    {
        private MediaPlayer(int resid)
        {
            ResourceId = resid;
        }

        internal int ResourceId { get; }

        internal float LeftVolume { get; private set; } = 1;

        internal float RightVolume { get; private set; } = 1;

        internal int PlayCount { get; private set; }

        public bool IsPlaying { get; private set; }

        public event EventHandler Completion;

        public static MediaPlayer Create(Context context, int resid)
        {
            try
            {
                Android.Content.Res.Resources.NameOf(resid);
            }
            catch (Android.Content.Res.Resources.NotFoundException)
            {
                return null;
            }

            return new MediaPlayer(resid);
        }

        public void SetVolume(float leftVolume, float rightVolume)
        {
            LeftVolume = leftVolume;
            RightVolume = rightVolume;
        }

        public void Start()
        {
            PlayCount++;
            IsPlaying = true;
            new Handler(Looper.MainLooper).Post(() =>
            {
                IsPlaying = false;
                Completion?.Invoke(this, EventArgs.Empty);
            });
        }

        /// <summary>
        /// Stop and Release only clear IsPlaying, so the completion that Start posted still raises
        /// Completion. Android raises none after stopping or releasing, and it throws on use after
        /// release.
        /// </summary>
        public void Stop()
        {
            IsPlaying = false;
        }

        public void Release()
        {
            IsPlaying = false;
        }
    }
}
