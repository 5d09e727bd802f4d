// Stand-in for Unity's engine, written from what the scripts under src/ and the example call; not Unity's code.
// Sound and video that run for their clip's length in unscaled time, pictures as plain pixel arrays, renderers.
// There is no renderer: the screen that ReadPixels reads is blank, and art is a named placeholder.
using System;

namespace UnityEngine
{
    public sealed class AudioClip : Object
    {
        public float length { get; private set; }

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream) =>
            new AudioClip { name = name, length = (float)lengthSamples / frequency };
    }

    public class AudioSource : Behaviour
    {
        float playedTime, oneShotLeft;
        bool playing, paused;

        public AudioClip clip;
        public bool playOnAwake = true;
        public bool loop;

        public bool isPlaying => (playing && !paused) || oneShotLeft > 0f;

        public void Play()
        {
            playing = clip != null;
            paused = false;
            playedTime = 0f;
        }

        public void Pause() => paused = true;
        public void UnPause() => paused = false;
        /// <summary>
        /// Only the time left on the latest one-shot is kept, so a second call replaces the first
        /// one's remaining length instead of overlapping it as Unity's sounds do.
        /// </summary>
        public void PlayOneShot(AudioClip oneShot) => oneShotLeft = oneShot != null ? oneShot.length : 0f;

        internal override void EngineStart()
        {
            if (playOnAwake) Play();
        }

        internal override void EngineTick(float unscaledDeltaTime)
        {
            oneShotLeft = Math.Max(0f, oneShotLeft - unscaledDeltaTime);
            if (!playing || paused) return;
            playedTime += unscaledDeltaTime;
            if (playedTime < clip.length) return;
            playedTime = 0f;
            playing = loop;
        }

        internal override void OnDeactivate() => playing = false;
    }

    public static class AudioListener
    {
        public static float volume { get; set; } = 1f;
    }

    public enum TextureFormat { RGB24, RGBA32 }

    public class Texture : Object
    {
        internal Color[] pixels;

        public int width { get; protected set; }
        public int height { get; protected set; }

        protected Texture(int width, int height)
        {
            this.width = width;
            this.height = height;
            pixels = new Color[width * height];
        }
    }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain) : base(width, height) { }

        // Reads from RenderTexture.active, else from the screen, which no renderer draws: it is blank.
        public void ReadPixels(Rect source, int destX, int destY)
        {
            var from = RenderTexture.active;
            for (int y = 0; y < (int)source.height && destY + y < height; y++)
                for (int x = 0; x < (int)source.width && destX + x < width; x++)
                    pixels[(destY + y) * width + destX + x] = from == null ? Color.black
                        : from.pixels[((int)source.y + y) * from.width + (int)source.x + x];
        }

        /// <summary>
        /// Apply has an empty body: the pixel array is already what GetPixels copies, while Unity
        /// uploads the pixels to the graphics card here.
        /// </summary>
        public void Apply() { }
        public Color[] GetPixels() => (Color[])pixels.Clone();
        public void SetPixels(Color[] colors) => Array.Copy(colors, pixels, pixels.Length);
    }

    public class RenderTexture : Texture
    {
        RenderTexture(int width, int height) : base(width, height) { }

        public static RenderTexture active { get; set; }
        public static RenderTexture GetTemporary(int width, int height) => new RenderTexture(width, height);
        public static void ReleaseTemporary(RenderTexture temp) => temp.destroyed = true;
    }

    public static class Graphics
    {
        // A scaled copy, nearest pixel.
        public static void Blit(Texture source, RenderTexture dest)
        {
            for (int y = 0; y < dest.height; y++)
                for (int x = 0; x < dest.width; x++)
                    dest.pixels[y * dest.width + x] = source.pixels[y * source.height / dest.height * source.width + x * source.width / dest.width];
        }
    }

    // A placeholder: it carries a name, and a photo's says its size.
    public class Sprite : Object
    {
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit) =>
            new Sprite { name = $"photo {(int)rect.width}x{(int)rect.height}" };
    }

    public class Material
    {
        public Color color = Color.white;
        /// <summary>
        /// Only "_Color" is reported as present, whatever the material, whereas Unity checks the
        /// shader's real properties.
        /// </summary>
        public bool HasProperty(string name) => name == "_Color";
    }

    public class Renderer : Component
    {
        public Material material { get; } = new Material();
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    public class CanvasRenderer : Component
    {
        float alpha = 1f;

        public void SetAlpha(float value) => alpha = value;
        public float GetAlpha() => alpha;
    }

    public class CanvasGroup : Behaviour
    {
        public float alpha = 1f;
    }
}

namespace UnityEngine.Video
{
    public sealed class VideoClip : Object
    {
        public double length { get; set; }
    }

    public class VideoPlayer : Behaviour
    {
        double playedTime;

        public VideoClip clip;
        public bool playOnAwake = true;
        public bool isPlaying { get; private set; }

        public delegate void EventHandler(VideoPlayer source);
        public event EventHandler loopPointReached;

        public void Play() => isPlaying = gameObject.activeInHierarchy && clip != null;

        public void Stop()
        {
            isPlaying = false;
            playedTime = 0;
        }

        internal override void EngineStart()
        {
            if (playOnAwake) Play();
        }

        internal override void EngineTick(float unscaledDeltaTime)
        {
            if (!isPlaying) return;
            playedTime += unscaledDeltaTime;
            if (playedTime < clip.length) return;
            Stop();
            loopPointReached?.Invoke(this);
        }

        internal override void OnDeactivate() => Stop();
    }
}
