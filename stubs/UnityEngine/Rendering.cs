// Stand-in for the Unity engine: textures, materials, meshes, renderers, cameras, particles, render settings and terrain as plain state (nothing is drawn).
using System.Collections.Generic;

namespace UnityEngine
{
    public class Texture : Object
    {
        public virtual int width { get; set; }
        public virtual int height { get; set; }
    }

    // Pixels left to right, bottom to top, as Unity's GetPixels; a new texture is white.
    public class Texture2D : Texture
    {
        Color[] pixels;
        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
            pixels = new Color[width * height];
            for (int i = 0; i < pixels.Length; i++) pixels[i] = Color.white;
        }
        public Color[] GetPixels() { return (Color[])pixels.Clone(); }
        public void SetPixels(Color[] colors) { pixels = (Color[])colors.Clone(); }
        internal void SetPixelsInternal(Color[] colors) { pixels = colors; }

        Color Pixel(int x, int y)
        {
            x = ((x % width) + width) % width;
            y = ((y % height) + height) % height;
            return pixels[y * width + x];
        }
        // Bilinear filtering, coordinates wrapping around (Repeat).
        public Color GetPixelBilinear(float u, float v)
        {
            float x = u * width - 0.5f, y = v * height - 0.5f;
            int x0 = (int)Mathf.Floor(x), y0 = (int)Mathf.Floor(y);
            float fx = x - x0, fy = y - y0;
            Color bottom = Pixel(x0, y0) * (1 - fx) + Pixel(x0 + 1, y0) * fx;
            Color top = Pixel(x0, y0 + 1) * (1 - fx) + Pixel(x0 + 1, y0 + 1) * fx;
            return bottom * (1 - fy) + top * fy;
        }
    }

    // Nothing plays: a movie ends at once.
    public class MovieTexture : Texture
    {
        public bool isPlaying { get { return false; } }
        public void Play() { }
    }

    public class GUITexture : Behaviour
    {
        public Color color = new Color(0.5f, 0.5f, 0.5f, 0.5f);
        public Texture texture;
    }

    public class Shader : Object
    {
        /// <summary>
        /// Always returns a new shader carrying the given name, even a name no shader has, unlike
        /// Unity, which returns null when the shader is not found.
        /// </summary>
        public static Shader Find(string name) { return new Shader { name = name }; }
    }

    public class Material : Object
    {
        Dictionary<string, Color> colors = new Dictionary<string, Color>();
        Dictionary<string, Texture> textures = new Dictionary<string, Texture>();
        public Shader shader;
        public Vector2 mainTextureOffset;

        public Material(Shader shader) { this.shader = shader; }
        public Material(Material source)
        {
            shader = source.shader;
            mainTextureOffset = source.mainTextureOffset;
            colors = new Dictionary<string, Color>(source.colors);
            textures = new Dictionary<string, Texture>(source.textures);
        }

        public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
        public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }
        public void SetColor(string propertyName, Color color) { colors[propertyName] = color; }
        public Color GetColor(string propertyName) { Color c; return colors.TryGetValue(propertyName, out c) ? c : Color.white; }
        public void SetTexture(string propertyName, Texture texture) { textures[propertyName] = texture; }
        public Texture GetTexture(string propertyName) { Texture t; return textures.TryGetValue(propertyName, out t) ? t : null; }
    }

    public class Mesh : Object
    {
        public Vector3[] vertices = new Vector3[0], normals = new Vector3[0];
        public int[] triangles = new int[0];
        Color[] m_Colors = new Color[0];
        // A copy each way, as in Unity.
        public Color[] colors { get { return (Color[])m_Colors.Clone(); } set { m_Colors = (Color[])value.Clone(); } }
        public Vector2[] uv = new Vector2[0];
    }

    public class Renderer : Component
    {
        public bool enabled { get; set; } = true;
        public Material[] materials = new Material[0];
        /// <summary>
        /// Hands back the array's first material itself, unlike Unity's renderer.material, which
        /// clones a material shared with other renderers before returning it.
        /// </summary>
        public Material material
        {
            get
            {
                if (materials.Length == 0) materials = new Material[] { new Material(Shader.Find("Diffuse")) };
                return materials[0];
            }
            set
            {
                if (materials.Length == 0) materials = new Material[1];
                materials[0] = value;
            }
        }
        /// <summary>
        /// A box of zero size at the transform's position, unlike Unity, whose bounds enclose the
        /// rendered geometry in world space.
        /// </summary>
        public Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }
    }

    public class SkinnedMeshRenderer : Renderer
    {
        public Mesh sharedMesh;
        public bool updateWhenOffscreen;
    }

    public class Camera : Behaviour
    {
        public float fieldOfView = 60f, nearClipPlane = 0.3f, farClipPlane = 1000f;
        /// <summary>
        /// Read from the screen once, when the camera is made, unlike Unity, where the aspect
        /// follows the screen until it is set.
        /// </summary>
        public float aspect = (float)Screen.width / Screen.height;
        public float fov { get { return fieldOfView; } set { fieldOfView = value; } }

        // The first enabled camera on an active object tagged "MainCamera".
        public static Camera main
        {
            get
            {
                foreach (GameObject go in Engine.objects)
                {
                    if (!go.active || go.destroyed || go.tag != "MainCamera") continue;
                    Camera c = go.camera;
                    if (c != null && c.enabled) return c;
                }
                return null;
            }
        }

        // Perspective ray through a screen point (pixels, y from the bottom), starting on the near plane.
        public Ray ScreenPointToRay(Vector3 position)
        {
            float h = Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
            Vector3 local = new Vector3((position.x / Screen.width * 2f - 1f) * h * aspect, (position.y / Screen.height * 2f - 1f) * h, 1f);
            Vector3 dir = transform.rotation * local;
            return new Ray(transform.position + dir * nearClipPlane, dir);
        }

        // Its inverse: pixels, y from the bottom; z the depth in front of the camera.
        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            float h = Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
            Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            return new Vector3((local.x / (local.z * h * aspect) + 1f) * 0.5f * Screen.width, (local.y / (local.z * h) + 1f) * 0.5f * Screen.height, local.z);
        }
    }

    public static class RenderSettings
    {
        public static bool fog;
    }

    public class ParticleEmitter : Component
    {
        public bool emit = true, enabled = true;
        public float minEmission, maxEmission;
    }

    public class ParticleAnimator : Component
    {
    }

    public class Terrain : MonoBehaviour
    {
        public TerrainData terrainData;
        public int heightmapMaximumLOD;
    }

    // Heights kept as [y, x] from 0 to 1 of size.y; splat (alpha) maps as [y, x, layer]; the textures pack four layers each in r, g, b, a.
    public class TerrainData : Object
    {
        float[,] heights = new float[33, 33];
        public Vector3 size = new Vector3(2000, 600, 2000);

        public int heightmapResolution
        {
            get { return heights.GetLength(0); }
            set { heights = new float[value, value]; }
        }

        // The height above the terrain's position at (x, z) over its size, each from 0 to 1 (bilinear).
        public float GetInterpolatedHeight(float x, float y)
        {
            int n = heightmapResolution - 1;
            float fx = Mathf.Clamp01(x) * n, fy = Mathf.Clamp01(y) * n;
            int x0 = Mathf.Min((int)fx, n - 1), y0 = Mathf.Min((int)fy, n - 1);
            float tx = fx - x0, ty = fy - y0;
            float h = (heights[y0, x0] * (1 - tx) + heights[y0, x0 + 1] * tx) * (1 - ty) + (heights[y0 + 1, x0] * (1 - tx) + heights[y0 + 1, x0 + 1] * tx) * ty;
            return h * size.y;
        }

        float[,,] alphamaps = new float[0, 0, 0];
        public int alphamapResolution { get; set; } = 16;
        /// <summary>
        /// Settable here, unlike Unity, where the layer count is read-only and comes from the
        /// terrain's layers. Changing it, or the resolution, makes Maps replace every weight with
        /// zero on next use.
        /// </summary>
        public int alphamapLayers { get; set; } = 1;

        float[,,] Maps
        {
            get
            {
                if (alphamaps.GetLength(0) != alphamapResolution || alphamaps.GetLength(2) != alphamapLayers)
                    alphamaps = new float[alphamapResolution, alphamapResolution, alphamapLayers];
                return alphamaps;
            }
        }

        public float[,,] GetAlphamaps(int x, int y, int width, int height)
        {
            float[,,] maps = Maps, part = new float[height, width, alphamapLayers];
            for (int j = 0; j < height; j++)
                for (int i = 0; i < width; i++)
                    for (int l = 0; l < alphamapLayers; l++) part[j, i, l] = maps[y + j, x + i, l];
            return part;
        }

        public void SetAlphamaps(int x, int y, float[,,] map)
        {
            float[,,] maps = Maps;
            for (int j = 0; j < map.GetLength(0); j++)
                for (int i = 0; i < map.GetLength(1); i++)
                    for (int l = 0; l < map.GetLength(2) && l < alphamapLayers; l++) maps[y + j, x + i, l] = map[j, i, l];
        }

        public int alphamapTextureCount { get { return (alphamapLayers + 3) / 4; } }

        /// <summary>
        /// Builds new textures from the weights on every read, so writing to their pixels leaves
        /// the maps unchanged, unlike Unity, which hands back the terrain's own textures.
        /// </summary>
        public Texture2D[] alphamapTextures
        {
            get
            {
                float[,,] maps = Maps;
                int res = alphamapResolution;
                Texture2D[] textures = new Texture2D[alphamapTextureCount];
                for (int t = 0; t < textures.Length; t++)
                {
                    Color[] pixels = new Color[res * res];
                    for (int y = 0; y < res; y++)
                        for (int x = 0; x < res; x++)
                        {
                            Color c = new Color(0, 0, 0, 0);
                            for (int k = 0; k < 4 && t * 4 + k < alphamapLayers; k++) c[k] = maps[y, x, t * 4 + k];
                            pixels[y * res + x] = c;
                        }
                    textures[t] = new Texture2D(res, res) { name = "SplatAlpha " + t };
                    textures[t].SetPixelsInternal(pixels);
                }
                return textures;
            }
        }
    }
}
