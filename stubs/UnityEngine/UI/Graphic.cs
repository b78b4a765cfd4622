// Stands in for Unity's engine: UnityEngine.UI graphics (Graphic, Image, Text) as state holders that draw nothing.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	/// <summary>
	/// Graphics here only hold colour, material, sprite, fill and text, and nothing is drawn or
	/// rebuilt when these change.
	/// </summary>
	[RequireComponent(typeof(RectTransform))]
	public abstract class Graphic : UIBehaviour
	{
		private static Material defaultGraphicMaterial;
		protected Material m_Material;

		public virtual Color color { get; set; } = Color.white;
		public bool raycastTarget { get; set; } = true;
		public RectTransform rectTransform { get { return transform as RectTransform; } }

		public virtual Material material
		{
			get { return m_Material != null ? m_Material : defaultGraphicMaterial ??= new Material(Shader.Find("UI/Default")); }
			set { m_Material = value; }
		}

		public virtual Material materialForRendering { get { return material; } }
	}

	public abstract class MaskableGraphic : Graphic { }

	public class Image : MaskableGraphic
	{
		public Sprite sprite { get; set; }
		public float fillAmount { get { return m_FillAmount; } set { m_FillAmount = Mathf.Clamp01(value); } }

		private float m_FillAmount = 1f;
	}

	public class Text : MaskableGraphic
	{
		private string m_Text = string.Empty;

		public virtual string text { get { return m_Text; } set { m_Text = value ?? string.Empty; } }
		public int fontSize { get; set; } = 14;
		public FontStyle fontStyle { get; set; }
	}
}
