// Part of the plain stand-in for the Unity engine: Sprite, TextMesh, Light, ParticleSystem.
namespace UnityEngine
{
    public class Sprite : Object { }

    public class TextMesh : Component
    {
        public string text;
        public Color color = Color.white;
        public float characterSize = 1f;
    }

    public class Light : Behaviour { }

    public class ParticleSystem : Component
    {
        public bool isPlaying { get; private set; }

        public void Play() { isPlaying = true; }
    }
}
