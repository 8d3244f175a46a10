// Stand-in for the Unity engine (a host program, not rebuilt here): the engine's components and assets the
// game touches, without rendering or sound: Camera (orthographic math), 2D colliders and Physics2D's
// point test, Sprite, textures, Material, MeshRenderer, Animator (the current state's name), AudioSource
// (reported to the host when it plays), AudioClip, ParticleSystem, CanvasRenderer.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        // The math below is orthographic whatever this says.
        public bool orthographic = true;
        public float orthographicSize = 5f;
        public Rect rect = new Rect(0f, 0f, 1f, 1f);
        public RenderTexture targetTexture;

        // The enabled camera of an active object tagged "MainCamera".
        public static Camera main
        {
            get
            {
                foreach (GameObject g in World.objects)
                {
                    if (g.tag == "MainCamera" && World.IsLive(g))
                    {
                        Camera c = (Camera)g.GetComponentInternal(typeof(Camera));
                        if (c != null && c.enabledField)
                        {
                            return c;
                        }
                    }
                }
                return null;
            }
        }

        Rect PixelRect()
        {
            if (targetTexture != null)
            {
                return new Rect(0f, 0f, targetTexture.width, targetTexture.height);
            }
            return new Rect(rect.x * Screen.width, rect.y * Screen.height, rect.width * Screen.width, rect.height * Screen.height);
        }

        public float aspect
        {
            get
            {
                Rect p = PixelRect();
                return p.height == 0f ? 1f : p.width / p.height;
            }
        }

        public Vector3 ScreenToViewportPoint(Vector3 position)
        {
            Rect p = PixelRect();
            return new Vector3((position.x - p.x) / p.width, (position.y - p.y) / p.height, position.z);
        }

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            // The camera's rotation is ignored here, unlike Unity, whose conversion follows the
            // camera's whole transform; WorldToViewportPoint below ignores it too.
            Vector3 v = ScreenToViewportPoint(position);
            Vector3 c = transform.position;
            float halfHeight = orthographicSize;
            float halfWidth = orthographicSize * aspect;
            return new Vector3(c.x + (v.x - 0.5f) * 2f * halfWidth, c.y + (v.y - 0.5f) * 2f * halfHeight, c.z + position.z);
        }

        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            Vector3 c = transform.position;
            float halfHeight = orthographicSize;
            float halfWidth = orthographicSize * aspect;
            return new Vector3((position.x - c.x) / (2f * halfWidth) + 0.5f, (position.y - c.y) / (2f * halfHeight) + 0.5f, position.z - c.z);
        }
    }

    public class Collider2D : Behaviour
    {
        internal virtual Bounds GetBounds()
        {
            return new Bounds(ownerObject.transformField.position, Vector3.zero);
        }

        public Bounds bounds
        {
            get { Check(); return GetBounds(); }
        }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = new Vector2(1f, 1f);

        internal override Bounds GetBounds()
        {
            Transform t = ownerObject.transformField;
            Vector3 scale = t.LossyScale();
            return new Bounds(t.position, new Vector3(Math.Abs(size.x * scale.x), Math.Abs(size.y * scale.y), 0f));
        }
    }

    public struct RaycastHit2D
    {
        Collider2D colliderValue;

        internal RaycastHit2D(Collider2D collider)
        {
            colliderValue = collider;
        }

        public Transform transform
        {
            get { return colliderValue == null ? null : colliderValue.transform; }
        }
    }

    public static class Physics2D
    {
        // With a zero direction: every enabled collider of an active object whose bounds hold the point,
        // nearest the camera (lowest z) first, and among equal z the one created last first.
        public static RaycastHit2D[] RaycastAll(Vector2 origin, Vector2 direction)
        {
            // direction is never read in this stub, so any direction gives this point test,
            // whereas Unity casts a ray along a non-zero direction.
            List<Collider2D> hits = new List<Collider2D>();
            List<int> order = new List<int>();
            int index = 0;
            foreach (GameObject g in World.objects)
            {
                index++;
                if (!World.IsLive(g))
                {
                    continue;
                }
                foreach (Component c in g.components)
                {
                    Collider2D collider = c as Collider2D;
                    if (collider == null || !collider.enabledField)
                    {
                        continue;
                    }
                    Bounds b = collider.GetBounds();
                    if (origin.x >= b.min.x && origin.x <= b.max.x && origin.y >= b.min.y && origin.y <= b.max.y)
                    {
                        hits.Add(collider);
                        order.Add(index);
                    }
                }
            }
            int[] indexes = new int[hits.Count];
            for (int i = 0; i < indexes.Length; i++)
            {
                indexes[i] = i;
            }
            Array.Sort(indexes, (a, b) =>
            {
                float za = hits[a].ownerObject.transformField.position.z;
                float zb = hits[b].ownerObject.transformField.position.z;
                if (za != zb)
                {
                    return za.CompareTo(zb);
                }
                return order[b].CompareTo(order[a]);
            });
            RaycastHit2D[] result = new RaycastHit2D[hits.Count];
            for (int i = 0; i < indexes.Length; i++)
            {
                result[i] = new RaycastHit2D(hits[indexes[i]]);
            }
            return result;
        }
    }

    public class Texture : Object
    {
        internal int widthValue;
        internal int heightValue;

        public int width
        {
            get { return widthValue; }
        }

        public int height
        {
            get { return heightValue; }
        }
    }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height)
        {
            widthValue = width;
            heightValue = height;
        }
    }

    public class RenderTexture : Texture
    {
        public RenderTexture(int width, int height, int depth)
        {
            widthValue = width;
            heightValue = height;
        }
    }

    public class Sprite : Object
    {
        Rect rectValue;
        Texture2D textureValue;

        Sprite()
        {
        }

        public Rect textureRect
        {
            get { return rectValue; }
        }

        public Texture2D texture
        {
            get { return textureValue; }
        }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            // The pivot argument is dropped in this stub; Unity keeps it as the sprite's pivot.
            Sprite s = new Sprite();
            s.textureValue = texture;
            s.rectValue = rect;
            return s;
        }
    }

    public class Material : Object
    {
        internal Material()
        {
        }

        Dictionary<string, Vector2> offsets = new Dictionary<string, Vector2>(); // kept, not drawn

        public void SetTextureOffset(string name, Vector2 value)
        {
            offsets[name] = value;
        }

        public Vector2 GetTextureOffset(string name)
        {
            Vector2 value;
            return offsets.TryGetValue(name, out value) ? value : Vector2.zero;
        }
    }

    public class MeshRenderer : Component
    {
        Material materialValue;

        public Material material
        {
            get
            {
                if (materialValue == null)
                {
                    // This stub gives a blank Material, where Unity hands out a copy of the
                    // renderer's shared material on first read.
                    materialValue = new Material();
                }
                return materialValue;
            }
            set { materialValue = value; }
        }
    }

    public class Animator : Behaviour
    {
        // The controllers' default state.
        internal string stateName = "Empty";

        public void Play(string stateName, int layer, float normalizedTime)
        {
            // The state changes at once here, and layer and normalizedTime are ignored; in Unity
            // the new state shows in GetCurrentAnimatorStateInfo only after the animator next
            // updates.
            this.stateName = stateName;
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            return new AnimatorStateInfo(stateName);
        }

        public void StopPlayback()
        {
        }
    }

    public struct AnimatorStateInfo
    {
        string stateName;

        internal AnimatorStateInfo(string stateName)
        {
            this.stateName = stateName;
        }

        public bool IsName(string name)
        {
            return name == stateName || name == "Base Layer." + stateName;
        }
    }

    public class AudioClip : Object
    {
        internal float seconds = 1f;

        AudioClip()
        {
        }

        // A silent clip of that many samples.
        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            AudioClip clip = new AudioClip();
            clip.name = name;
            clip.seconds = frequency > 0 ? (float)lengthSamples / frequency : 0f;
            return clip;
        }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop;
        bool playing;
        double playStart;

        public void Play()
        {
            if (clip == null)
            {
                return;
            }
            if (!enabledField || !World.IsLive(ownerObject))
            {
                EngineHost.Emit("Can not play a disabled audio source");
                return;
            }
            playing = true;
            playStart = World.time;
            EngineHost.Emit("sound: " + clip.name);
        }

        public void Stop()
        {
            playing = false;
        }

        public bool isPlaying
        {
            get { return playing && clip != null && (loop || World.time < playStart + clip.seconds); }
        }
    }

    public class ParticleSystem : Component
    {
        /// <summary>
        /// Does nothing in this stub; Unity starts the system emitting.
        /// </summary>
        public void Play()
        {
        }
    }

    public class CanvasRenderer : Component
    {
    }
}
