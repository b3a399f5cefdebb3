/*
 * Holds a label's source text and layout mode; the text actually shown is produced by a scene
 * object named "_LabelMeasurement" carrying FUILabelMeasurement, which writes into _TextMesh. The
 * lookup happens on the first SetText and is cached. A yellow gizmo marks the width box around the
 * anchor.
 */
using UnityEngine;

public class FUILabel : MonoBehaviour
{
	/// <summary>
	/// NONE shows the text as is, CLAMP cuts it to _Width with an ellipsis, WRAP breaks it to
	/// _Width.
	/// </summary>
	public enum EMode
	{
		NONE,
		CLAMP,
		WRAP
	}

	public EMode _Mode;
	public TextMesh _TextMesh;
	public float _Width;
	/// <summary>
	/// Source text; _TextMesh.text holds the processed result.
	/// </summary>
	public string _Text;
	public string _EllipsisString = "...";

	private FUILabelMeasurement _Measurement;

	private void Start()
	{
		SetText(_Text);
	}

	[ContextMenu("Break Text")]
	public void BreakText()
	{
		SetText(_Text);
	}

	private void OnDrawGizmosSelected()
	{
		if (_Width > 0f)
		{
			// The box height is ten times characterSize; each case shifts the box centre so the
			// anchor sits on the matching edge or corner, e.g. UpperLeft moves it right by half
			// the width and down by half the height.
			Vector3 size = new Vector3(_Width, (_TextMesh.characterSize * 10f), 0f);
			Vector3 half_size = new Vector3(size.x/2f, size.y/2f, 0f);
			Gizmos.color = Color.yellow;
			switch (_TextMesh.anchor)
			{
				case TextAnchor.LowerCenter: Gizmos.DrawWireCube(transform.position + new Vector3(0f, half_size.y, 0f), size); break;
				case TextAnchor.LowerLeft: Gizmos.DrawWireCube(transform.position + new Vector3(half_size.x, half_size.y, 0f), size); break;
				case TextAnchor.LowerRight: Gizmos.DrawWireCube(transform.position + new Vector3(-half_size.x, half_size.y, 0f), size); break;
				case TextAnchor.MiddleCenter: Gizmos.DrawWireCube(transform.position, size); break;
				case TextAnchor.MiddleLeft: Gizmos.DrawWireCube(transform.position + new Vector3(half_size.x, 0f, 0f), size); break;
				case TextAnchor.MiddleRight: Gizmos.DrawWireCube(transform.position + new Vector3(-half_size.x, 0f, 0f), size); break;
				case TextAnchor.UpperCenter: Gizmos.DrawWireCube(transform.position + new Vector3(0f, -half_size.y, 0f), size); break;
				case TextAnchor.UpperLeft: Gizmos.DrawWireCube(transform.position + new Vector3(half_size.x, -half_size.y, 0f), size); break;
				case TextAnchor.UpperRight: Gizmos.DrawWireCube(transform.position + new Vector3(-half_size.x, -half_size.y, 0f), size); break;
			}
		}
	}

	public void SetText(string text)
	{
		_Text = text;
		if (_Measurement == null)
		{
			GameObject measurement = GameObject.Find ("_LabelMeasurement");
			// If the measurer is missing, _Text is still stored but the mesh text stays unchanged;
			// the lookup is retried on the next call.
			if (measurement == null)
			{
				Debug.LogError("Can't find gameobject \"_LabelMeasurement\" with component FUILabelMeasurement!");
				return;
			}
			_Measurement = measurement.GetComponent<FUILabelMeasurement>();
		}
		_Measurement.UpdateText (this);
	}

	/// <summary>
	/// Counts newlines in the displayed text plus one, so empty text still reports one line.
	/// </summary>
	public int GetLineCount()
	{
		int lines = 1;
		for (int i = 0; i < _TextMesh.text.Length; i++)
		{
			if (_TextMesh.text[i] == '\n') ++lines;
		}
		return lines;
	}
}
