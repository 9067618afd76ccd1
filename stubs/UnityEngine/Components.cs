// Stand-in for the Unity engine's built-in components and assets: camera, renderers, meshes,
// materials, textures, webcam, audio, animator and the physics types. Nothing renders, plays
// or simulates; each keeps the state the project sets and reads.
using System.Collections.Generic;
using System.IO;
using StbImageWriteSharp;

namespace UnityEngine
{
    public sealed class Camera : Behaviour
    {
        public float orthographicSize = 5f;

        /// <summary>The first enabled camera tagged MainCamera.</summary>
        public static Camera main
        {
            get
            {
                foreach (GameObject go in Host.SceneObjects())
                {
                    var cam = go.GetComponent<Camera>();
                    if (cam != null && go.tag == "MainCamera" && cam.isActiveAndEnabled) return cam;
                }
                return null;
            }
        }
    }

    public class Shader : Object { }

    public class Material : Object
    {
        public Color color = Color.white;
        public Texture mainTexture;
        Dictionary<string, Matrix4x4> matrices = new Dictionary<string, Matrix4x4>();

        /// <summary>
        /// The shader is ignored here, unlike Unity, where the new material is made with that
        /// shader and its default properties.
        /// </summary>
        public Material(Shader shader) { }

        public Material(Material source)
        {
            name = source.name;
            color = source.color;
            mainTexture = source.mainTexture;
            matrices = new Dictionary<string, Matrix4x4>(source.matrices);
        }

        public void SetMatrix(string name, Matrix4x4 value) { matrices[name] = value; }
        public Matrix4x4 GetMatrix(string name) { Matrix4x4 m; return matrices.TryGetValue(name, out m) ? m : Matrix4x4.identity; }
    }

    public class Renderer : Component
    {
        public Material[] sharedMaterials = { new Material((Shader)null) };
        bool ownMaterials;

        /// <summary>The renderer's own copies of its shared materials, made on first use.</summary>
        public Material[] materials
        {
            get
            {
                if (!ownMaterials)
                {
                    for (int i = 0; i < sharedMaterials.Length; i++) sharedMaterials[i] = new Material(sharedMaterials[i]);
                    ownMaterials = true;
                }
                return (Material[])sharedMaterials.Clone();
            }
        }

        public Material material { get { return materials[0]; } }
    }

    public sealed class MeshRenderer : Renderer { }

    public sealed class SkinnedMeshRenderer : Renderer
    {
        public Mesh sharedMesh;
        Dictionary<int, float> weights = new Dictionary<int, float>();

        public void SetBlendShapeWeight(int index, float value) { weights[index] = value; }
        public float GetBlendShapeWeight(int index) { float w; return weights.TryGetValue(index, out w) ? w : 0f; }
    }

    public sealed class MeshFilter : Component
    {
        public Mesh mesh;
    }

    public sealed class Mesh : Object
    {
        readonly List<string> blendShapes = new List<string>();

        public Vector3[] vertices;
        public Vector3[] normals;
        public int[] triangles;
        public Vector2[] uv;

        /// <summary>
        /// Only the shape's name is kept here; Unity also stores each frame's weight and its
        /// vertex, normal and tangent deltas.
        /// </summary>
        public void AddBlendShapeFrame(string shapeName, float frameWeight, Vector3[] deltaVertices, Vector3[] deltaNormals, Vector3[] deltaTangents)
        {
            if (!blendShapes.Contains(shapeName)) blendShapes.Add(shapeName);
        }

        public int GetBlendShapeIndex(string blendShapeName) { return blendShapes.IndexOf(blendShapeName); }
    }

    public class Texture : Object
    {
        public virtual int width { get; protected set; }
        public virtual int height { get; protected set; }
    }

    public sealed class Texture2D : Texture
    {
        readonly byte[] pixels;

        /// <summary>A blank (transparent black) RGBA texture.</summary>
        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
            pixels = new byte[width * height * 4];
        }

        public byte[] EncodeToPNG()
        {
            var stream = new MemoryStream();
            new ImageWriter().WritePng(pixels, width, height, ColorComponents.RedGreenBlueAlpha, stream);
            return stream.ToArray();
        }

        public byte[] EncodeToJPG()
        {
            var stream = new MemoryStream();
            new ImageWriter().WriteJpg(pixels, width, height, ColorComponents.RedGreenBlueAlpha, stream, 75);
            return stream.ToArray();
        }
    }

    public struct WebCamDevice
    {
        readonly string deviceName;
        readonly bool frontFacing;

        /// <summary>Host: describes a camera of the device.</summary>
        public WebCamDevice(string name, bool isFrontFacing)
        {
            deviceName = name;
            frontFacing = isFrontFacing;
        }

        public string name { get { return deviceName; } }
        public bool isFrontFacing { get { return frontFacing; } }
    }

    public sealed class WebCamTexture : Texture
    {
        /// <summary>Host: the device's cameras, none by default.</summary>
        public static WebCamDevice[] devices { get; set; }

        public string deviceName { get; private set; }
        public bool isPlaying { get; private set; }

        readonly int requestedWidth, requestedHeight;

        /// <summary>As in the engine, the size is a 16x16 placeholder until the feed plays.</summary>
        public WebCamTexture(string deviceName, int requestedWidth, int requestedHeight, int requestedFPS)
        {
            this.deviceName = deviceName;
            this.requestedWidth = requestedWidth;
            this.requestedHeight = requestedHeight;
            width = height = 16;
        }

        /// <summary>
        /// Here Play takes the requested size at once; in Unity the size comes from the camera's
        /// feed and can differ from the request.
        /// </summary>
        public void Play() { isPlaying = true; width = requestedWidth; height = requestedHeight; }
        public void Stop() { isPlaying = false; }
    }

    public sealed class Sprite : Object { }

    public sealed class TextAsset : Object
    {
        public TextAsset(string text) { this.text = text; }
        public string text { get; private set; }
    }

    public sealed class AudioClip : Object { }

    public sealed class AudioSource : Behaviour
    {
        float level = 1f;

        public AudioClip clip;
        public bool mute;
        public bool loop;
        public bool playOnAwake = true;
        public bool isPlaying { get; private set; }
        public float volume { get { return level; } set { level = Mathf.Clamp01(value); } }

        /// <summary>
        /// Playing is only a flag here and stays true until Stop, while in Unity it turns false
        /// when a clip that does not loop ends; PlayOneShot plays nothing here.
        /// </summary>
        public void Play() { isPlaying = true; }
        public void Stop() { isPlaying = false; }
        public void PlayOneShot(AudioClip clip) { }
    }

    public sealed class Animator : Behaviour
    {
        readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();

        /// <summary>As in the engine, an animator that is not active ignores the value.</summary>
        public void SetBool(string name, bool value) { if (isActiveAndEnabled) bools[name] = value; }
        public bool GetBool(string name) { bool b; return bools.TryGetValue(name, out b) && b; }
    }

    public enum RigidbodyConstraints { None = 0, FreezePositionX = 2, FreezePositionY = 4, FreezePositionZ = 8 }
    public enum ForceMode { Force = 0, Acceleration = 5, Impulse = 1, VelocityChange = 2 }

    public sealed class Rigidbody : Component
    {
        public RigidbodyConstraints constraints;
        public bool useGravity = true;
        public float angularDrag = 0.05f;

        /// <summary>
        /// Empty here: the torque is ignored, unlike Unity, which applies it to the body's
        /// rotation.
        /// </summary>
        public void AddRelativeTorque(Vector3 torque, ForceMode mode) { }
    }

    public class Collider : Component { }

    public sealed class SphereCollider : Collider { }

    public sealed class Collision
    {
        public GameObject gameObject { get; internal set; }
        public Collider collider { get; internal set; }
    }

    public static class Physics
    {
        /// <summary>
        /// Empty here; in Unity the two colliders stop colliding with each other.
        /// </summary>
        public static void IgnoreCollision(Collider collider1, Collider collider2) { }
    }
}
