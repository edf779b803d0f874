// Stand-in for Unity's AudioClip and AudioSource (Unity is not on this machine).
namespace UnityEngine
{
    public class AudioClip : Object
    {
        public float length { get; private set; }
        public AudioClip(string name, float length) { this.name = name; this.length = length; }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool mute, loop;
        public float volume = 1f, pitch = 1f;
        bool playing;
        float startTime;

        public bool isPlaying => playing && clip != null && enabled && gameObject.activeInHierarchy
            && (loop || Time.realtimeSinceStartup - startTime < clip.length);

        public void Play()
        {
            if (!enabled || !gameObject.activeInHierarchy || clip == null) return;
            playing = true;
            startTime = Time.realtimeSinceStartup;
            // Play here only prints the clip name and makes no sound, unlike Unity.
            if (!mute) Host.Print("sound: " + clip.name);
        }

        public void Stop() => playing = false;
    }
}
