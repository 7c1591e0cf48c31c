/*
 * Plays sound resources named by a "Sounds/" path through Android's MediaPlayer, optionally after
 * a delay, unless the client settings turn sounds off. Each started player is kept in a shared
 * static list, and finished players are pruned from it whenever a new sound starts, so a player
 * stays referenced while it plays.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Android.App;
using Android.Media;
using Dorladex;
using Dorladex.Data;

namespace Dorladex.Controls
{
    internal sealed class MBSound
    {
        private static readonly List<MediaPlayer> Players;
        private readonly string path;

        static MBSound()
        {
            Players = new List<MediaPlayer>();
        }

        public MBSound(string path)
        {
            this.path = path;
        }

        public void Play()
        {
            Play(System.TimeSpan.Zero);
        }

        /// <summary>
        /// Because this is async void, exceptions thrown here, such as the NotSupportedException
        /// from GetSoundId, do not reach the caller.
        /// </summary>
        public async void Play(System.TimeSpan delay)
        {
            // The setting is checked only before the delay, so turning sounds off during the wait
            // does not stop the sound.
            if (IsSoundsDisabled())
            {
                return;
            }

            if (delay != System.TimeSpan.Zero)
            {
                await Task.Delay(delay);
            }

            var resourceId = GetSoundId();
            // MediaPlayer.Create returns null when the resource cannot be prepared; the sound is
            // then skipped without any error.
            var player = MediaPlayer.Create(Application.Context, resourceId);

            if (player != null)
            {
                SavePlayer(player);
                player.SetVolume(0.25f, 0.25f);
                player.Start();
            }
        }

        private static bool IsSoundsDisabled()
        {
            return DorladexApplication.Current.Client.Settings.SoundsDisabled;
        }

        private void SavePlayer(MediaPlayer newPlayer)
        {
            // The loop runs over a copy so that finished players can be removed from Players
            // during it.
            var players = Players.ToArray();

            foreach (var player in players)
            {
                if (!player.IsPlaying)
                {
                    Players.Remove(player);
                }
            }

            Players.Add(newPlayer);
        }

        private int GetSoundId()
        {
            if (path.StartsWith("Sounds/"))
            {
                var application = Application.Context;
                var resources = application.Resources;

                // Example: "Sounds/click" becomes "click", which is looked up as a raw resource of
                // the app package.
                string filename = path.Substring("Sounds/".Length);

                return resources.GetIdentifier(filename, "raw", application.PackageName);
            }

            throw new System.NotSupportedException("Cannot load sound from path '" + path + "'");
        }
    }
}
