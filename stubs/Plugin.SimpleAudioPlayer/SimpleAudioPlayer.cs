// Stand-in for Plugin.SimpleAudioPlayer: this phone has no speaker, so the player loads and plays
// nothing.
namespace Plugin.SimpleAudioPlayer
{
    public interface ISimpleAudioPlayer
    {
        bool Load(string fileName);
        void Play();
    }

    public static class CrossSimpleAudioPlayer
    {
        public static ISimpleAudioPlayer Current { get; } = new SilentPlayer();

        class SilentPlayer : ISimpleAudioPlayer
        {
            public bool Load(string fileName) => false;

            public void Play()
            {
            }
        }
    }
}
