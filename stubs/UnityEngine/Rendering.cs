// Stand-in for UnityEngine rendering types: Renderer, Material, Shader, Texture, Sprite (state only, nothing is drawn).
using UnityEngine.Rendering;

namespace UnityEngine.Rendering
{
	/// <summary>
	/// Keeps renderer, material and texture state as plain fields; nothing is drawn or decoded.
	/// </summary>
	public enum ShadowCastingMode { Off, On, TwoSided, ShadowsOnly }
}

namespace UnityEngine
{
	public class Shader : Object
	{
		public static Shader Find(string name) => new Shader { name = name };
	}

	public class Material : Object
	{
		public Color color = Color.white;
		public Texture mainTexture;
		public Shader shader;
		public Material(Shader shader) { this.shader = shader; }
		public Material(Material source) { name = source.name; color = source.color; mainTexture = source.mainTexture; shader = source.shader; }
		public void SetColor(string property, Color c) { if (property == "_Color") color = c; }
		/// <summary>
		/// Ignores the property name and returns the one stored color, while Unity returns the
		/// value of the named property.
		/// </summary>
		public Color GetColor(string property) => color;
	}

	public class Texture : Object
	{
		public int width, height;
	}

	public class Texture2D : Texture
	{
		public Texture2D(int width, int height) { this.width = width; this.height = height; }
		public bool LoadImage(byte[] data) => data != null && data.Length > 0;
		public void Apply() { }
	}

	public class Sprite : Object
	{
		public Texture2D texture;
		public Rect rect;
	}

	public class Renderer : Component
	{
		bool on = true;
		Material instance;
		public Material sharedMaterial;
		public bool enabled { get => on; set => on = value; }
		public ShadowCastingMode shadowCastingMode = ShadowCastingMode.On;
		public bool receiveShadows = true;
		public bool isVisible => on && go.activeInHierarchy;
		public Bounds bounds => new Bounds(transform.position, transform.lossyScale);
		// Like Unity, reading material gives this renderer its own copy of the shared one.
		public Material material
		{
			get
			{
				if (instance == null) { instance = sharedMaterial != null ? new Material(sharedMaterial) { name = sharedMaterial.name + " (Instance)" } : new Material((Shader)null); sharedMaterial = instance; }
				return instance;
			}
			set { instance = value; sharedMaterial = value; }
		}
		public Material[] materials { get => new[] { material }; set => material = value != null && value.Length > 0 ? value[0] : null; }
		public Material[] sharedMaterials { get => new[] { sharedMaterial }; set => sharedMaterial = value != null && value.Length > 0 ? value[0] : null; }
	}

	public class MeshRenderer : Renderer { }
	public class MeshFilter : Component { }
}
