// Replacement for the missing XELibrary: plays the game's cues as MonoGame sound effects.
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;

namespace XELibrary
{
    /// <summary>
    /// Each cue is the sound effect of that name under the given content folder. The game tells
    /// which category each cue belongs to; a cue it does not name is in "Default".
    /// </summary>
    public class SoundManager
    {
        private readonly Game game;
        private readonly string folder;
        private readonly IDictionary<string, string> categories;
        private readonly Dictionary<string, float> volumes = new Dictionary<string, float>();
        private readonly Dictionary<string, List<SoundEffectInstance>> playing = new Dictionary<string, List<SoundEffectInstance>>();

        public SoundManager(Game game, string folder, IDictionary<string, string> categories)
        {
            this.game = game;
            this.folder = folder;
            this.categories = categories;
        }

        private string CategoryOf(string cue)
        {
            string category;
            return categories.TryGetValue(cue, out category) ? category : "Default";
        }

        private float GetVolume(string category)
        {
            float volume;
            return volumes.TryGetValue(category, out volume) ? volume : 1f;
        }

        public void Play(string cue)
        {
            SoundEffect effect = game.Content.Load<SoundEffect>(folder + "/" + cue);
            SoundEffectInstance instance = effect.CreateInstance();
            instance.Volume = GetVolume(CategoryOf(cue));
            instance.Play();
            List<SoundEffectInstance> list;
            if (!playing.TryGetValue(cue, out list))
                playing[cue] = list = new List<SoundEffectInstance>();
            list.RemoveAll(i => i.State == SoundState.Stopped);
            list.Add(instance);
        }

        public bool IsPlaying(string cue)
        {
            List<SoundEffectInstance> list;
            return playing.TryGetValue(cue, out list) && list.Exists(i => i.State == SoundState.Playing);
        }

        public void Stop(string cue)
        {
            List<SoundEffectInstance> list;
            if (!playing.TryGetValue(cue, out list))
                return;
            foreach (SoundEffectInstance instance in list)
                instance.Stop();
            list.Clear();
        }

        public void StopAll()
        {
            foreach (string cue in new List<string>(playing.Keys))
                Stop(cue);
        }

        /// <summary>Sets a category's volume, 0 to 1, on its playing cues and on later ones.</summary>
        public void SetVolume(string category, float volume)
        {
            volumes[category] = MathHelper.Clamp(volume, 0f, 1f);
            foreach (KeyValuePair<string, List<SoundEffectInstance>> pair in playing)
                if (CategoryOf(pair.Key) == category)
                    foreach (SoundEffectInstance instance in pair.Value)
                        instance.Volume = volumes[category];
        }
    }
}
