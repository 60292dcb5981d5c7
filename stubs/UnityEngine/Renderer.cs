// Stand-in for the engine's renderers, Material and Shader (UnityEngine): plain drawing state, nothing is drawn.
namespace UnityEngine
{
	public class Renderer : Component
	{
		public bool enabled = true;
		public int sortingOrder;
		public int sortingLayerID;
		public string sortingLayerName = "Default";
		Material mat;

		public Material sharedMaterial { get { return mat ?? (mat = new Material((Shader)null)); } set { mat = value; } }
		// As the engine does: the first read gives this renderer its own copy of the shared material.
		public Material material
		{
			get
			{
				if (sharedMaterial.owner != this) mat = new Material(mat) { owner = this };
				return mat;
			}
			set { mat = value; }
		}
	}

	public class SpriteRenderer : Renderer
	{
		public Sprite sprite;
		public Color color = Color.white;
	}

	public class LineRenderer : Renderer
	{
		public void SetWidth(float start, float end) { }
	}

	public class Shader : Object { }

	public class Material : Object
	{
		public Shader shader;
		public Color color = Color.white;
		internal Renderer owner;
		public Material(Shader shader) { this.shader = shader; }
		public Material(Material source) { shader = source.shader; color = source.color; name = source.name + " (Instance)"; }
	}
}
