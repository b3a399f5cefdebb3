using System.Text;
using UnityEngine;

/// <summary>
/// Measures text by showing it in its own TextMesh and reading the renderer's bounds.
/// </summary>
public class TextSize
{
	private TextMesh _TextMesh;
	private Renderer _Renderer;

	public TextSize(TextMesh textMesh)
	{
		_TextMesh = textMesh;
		_Renderer = textMesh.GetComponent<Renderer>();
	}

	public float GetTextWidth(string text)
	{
		_TextMesh.text = text;
		return _Renderer.bounds.size.x;
	}

	/// <summary>
	/// The longest start of the text that fits the width.
	/// </summary>
	public string GetClampedText(float width, string text)
	{
		int length = text.Length;
		while (length > 0 && GetTextWidth(text.Substring(0, length)) > width)
		{
			--length;
		}
		return text.Substring(0, length);
	}

	/// <summary>
	/// Breaks the text between words so that each line fits the width; a word longer than the
	/// width keeps a line of its own.
	/// </summary>
	public string GetWrappedText(string text, float width)
	{
		StringBuilder result = new StringBuilder();
		foreach (string paragraph in text.Split('\n'))
		{
			string line = string.Empty;
			foreach (string word in paragraph.Split(' '))
			{
				string candidate = line.Length == 0 ? word : line + " " + word;
				if (line.Length > 0 && GetTextWidth(candidate) > width)
				{
					result.Append(line).Append('\n');
					line = word;
				}
				else
				{
					line = candidate;
				}
			}
			result.Append(line).Append('\n');
		}
		return result.ToString(0, result.Length - 1);
	}

	public void Destroy()
	{
		if (_TextMesh != null)
		{
			Object.Destroy(_TextMesh.gameObject);
		}
	}
}
