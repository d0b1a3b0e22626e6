// Stand-in for Unity's ParticleSystem, Renderer, MeshRenderer, Material, Shader, Texture, Texture2D and RenderSettings (UnityEngine), written for this project: blank art, state only.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Shader : Object
	{
		static Dictionary<string, Shader> shaders = new Dictionary<string, Shader>();

		/// <summary>
		/// In this stub, a name not asked for before gives a new, empty Shader with that name, and
		/// later calls with that name return the same Shader. Unity instead returns null for a
		/// shader it cannot find.
		/// </summary>
		public static Shader Find(string name)
		{
			Shader shader;
			if (!shaders.TryGetValue(name, out shader) || shader == null) {
				shader = new Shader();
				shader.name = name;
				shaders[name] = shader;
			}
			return shader;
		}
	}

	public class Texture : Object
	{
	}

	public class Texture2D : Texture
	{
	}

	public class Material : Object
	{
		public Shader shader;
		public Color color = Color.white;
		public Texture mainTexture;
		public Vector2 mainTextureOffset = Vector2.zero;

		public Material(Shader shader)
		{
			this.shader = shader;
		}

		public Material(Material source)
		{
			name = source.name;
			shader = source.shader;
			color = source.color;
			mainTexture = source.mainTexture;
			mainTextureOffset = source.mainTextureOffset;
		}
	}

	public static class RenderSettings
	{
		public static Material skybox;
	}

	public class Renderer : Component
	{
		public bool enabled = true;
		public Material[] sharedMaterials = new Material[0];
		bool instanced;

		public Material sharedMaterial
		{
			get { return sharedMaterials.Length > 0 ? sharedMaterials[0] : null; }
			set
			{
				if (sharedMaterials.Length == 0)
					sharedMaterials = new Material[1];
				sharedMaterials[0] = value;
				instanced = false;
			}
		}

		// Reading material or materials gives this renderer its own copies of the materials set, as in Unity.
		public Material material
		{
			get
			{
				Instance();
				return sharedMaterial;
			}
			set { sharedMaterial = value; }
		}

		public Material[] materials
		{
			get
			{
				Instance();
				return (Material[])sharedMaterials.Clone();
			}
			set
			{
				sharedMaterials = (Material[])value.Clone();
				instanced = false;
			}
		}

		void Instance()
		{
			if (instanced)
				return;
			instanced = true;
			for (int i = 0; i < sharedMaterials.Length; i++) {
				if (sharedMaterials[i] == null)
					continue;
				Material copy = new Material(sharedMaterials[i]);
				copy.name = sharedMaterials[i].name + " (Instance)";
				sharedMaterials[i] = copy;
			}
		}
	}

	public class MeshRenderer : Renderer
	{
	}

	public class ParticleSystem : Component
	{
		public bool enableEmission = true;

		// Blank art: there are no particles to show.
		public void Play()
		{
		}

		/// <summary>
		/// Does nothing and ignores count, whereas Unity emits that many particles at once.
		/// </summary>
		public void Emit(int count)
		{
		}
	}
}
