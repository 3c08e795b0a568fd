// Stand-in for TextMeshPro: TMP_Text, the base of the text components. It holds the text and its
// colour, alpha, size and material; Reposition counts the visible characters (rich-text tags left
// out) into textInfo. Drawing is the renderer's and stays plain.

using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;

namespace TMPro
{
	public class TMP_Text : MaskableGraphic, IUIText
	{
		static readonly Regex s_tags = new Regex("<[^<>]*>");

		[SerializeField] protected string m_text = string.Empty;
		[SerializeField] protected Color m_fontColor = Color.white;
		[SerializeField] protected float m_fontSize = 36f;
		[SerializeField] protected int m_lineWidth = 0;
		[SerializeField] protected Material m_fontMaterial;

		readonly TMP_TextInfo m_textInfo = new TMP_TextInfo();

		public virtual string text
		{
			get { return m_text; }
			set { m_text = value; }
		}

		public override Color color { get { return m_fontColor; } set { m_fontColor = value; } }

		public float alpha
		{
			get { return m_fontColor.a; }
			set { Color c = m_fontColor; c.a = value; m_fontColor = c; }
		}

		/// <summary>
		/// Width in pixels at which lines wrap (0: no limit).
		/// </summary>
		public int lineWidth { get { return m_lineWidth; } set { m_lineWidth = value; } }

		/// <summary>
		/// This text's own material instance, made on first use.
		/// </summary>
		public Material fontMaterial
		{
			get
			{
				if (m_fontMaterial == null) m_fontMaterial = new Material(Shader.Find("TextMeshPro/Distance Field"));
				return m_fontMaterial;
			}
			set { m_fontMaterial = value; }
		}

		public TMP_TextInfo textInfo { get { return m_textInfo; } }

		/// <summary>
		/// How many characters are drawn, from the start of the text.
		/// </summary>
		public int maxVisibleCharacters { get; set; } = 99999;

		/// <summary>
		/// Lays the text out again: textInfo then describes the present text.
		/// </summary>
		public void Reposition()
		{
			string shown = string.IsNullOrEmpty(m_text) ? string.Empty : s_tags.Replace(m_text, string.Empty);
			m_textInfo.characterCount = shown.Length;
		}
	}
}
