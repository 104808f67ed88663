// Stand-in for the Unity engine: renderers draw nothing; sprites, clips and materials are named placeholders.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Sprite : Object
	{
		public Sprite(string name) { this.name = name; }
	}

	public class Material : Object
	{
		public Color color = Color.white;
		public Vector2 mainTextureOffset;
		readonly Dictionary<string, float> floats = new Dictionary<string, float>();
		public Material(string name) { this.name = name; }
		public Material(Material source) : this(source.name)
		{
			color = source.color;
			mainTextureOffset = source.mainTextureOffset;
			floats = new Dictionary<string, float>(source.floats);
		}
		public void SetFloat(string property, float value) => floats[property] = value;
		public float GetFloat(string property) => floats.TryGetValue(property, out var v) ? v : 0;
	}

	public class Renderer : Component
	{
		public bool enabled { get; set; } = true;
		public int sortingOrder { get; set; }
		public Material sharedMaterial { get; set; }
		[NonSerialized] bool ownMaterial;

		/// <summary>The renderer's own copy, made on first use, as in Unity.</summary>
		public Material material
		{
			get
			{
				if (!ownMaterial && sharedMaterial != null) sharedMaterial = new Material(sharedMaterial);
				ownMaterial = true;
				return sharedMaterial;
			}
			set { sharedMaterial = value; ownMaterial = false; }
		}

		/// <summary>
		/// Only checks enabled and active; Unity's isVisible is true only when some camera actually
		/// renders it.
		/// </summary>
		public bool isVisible => enabled && gameObject.activeInHierarchy;
	}

	public class SpriteRenderer : Renderer
	{
		public Sprite sprite { get; set; }
		public Color color { get; set; } = Color.white;
	}

	public class MeshRenderer : Renderer { }

	public class TextMesh : Component
	{
		public string text { get; set; } = "";
	}
}
