/*
 * Draws an atlas sprite as a pie slice from _From to _To degrees, as a triangle fan from the
 * centre to points on the sprite's rectangle. GenerateAngles adds every diagonal crossed between
 * the two ends, so the fan reaches the rectangle's corners. Start resolves the sprite by GUID and
 * builds the mesh. Without an atlas or sprite, the mesh is cleared. Setup rebuilds only when the
 * angles change.
 */
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(MeshFilter))]
[RequireComponent(typeof(MeshRenderer))]
[ExecuteInEditMode]
public class FUIRadialSprite : MonoBehaviour
{
	public FUIAtlas _Atlas;
	public string _SpriteGUID;
	public EAnchor _Anchor;
	public Color _Color = Color.white;
	public float _Width = 100;
	public float _Height = 100;
	public float _From;
	public float _To;

	private CSpriteInfo _Sprite;
	private MeshFilter _MeshFilter;
	private List<float> _Angles = new List<float>();
	
	private void Init()
	{
		if (_MeshFilter == null) _MeshFilter = GetComponent<MeshFilter>();
	}

	private void Start()
	{
		if (_Atlas != null) _Sprite = _Atlas.GetSprite(_SpriteGUID);
		CreateMesh();
	}

	[ContextMenu("Create Mesh")]
	private void CreateMesh()
	{
		Init();
		GenerateAngles();
		if (_Atlas != null && _Sprite != null)
		{
			Vector3 offset = Vector3.zero;
			switch (_Anchor)
			{
			case EAnchor.CENTER: offset = new Vector3(0f, 0f, 0f); break;
			case EAnchor.TOP_LEFT: offset = new Vector3(_Width/2f, -_Height/2f, 0f); break;
			case EAnchor.TOP: offset = new Vector3(0f, -_Height/2f, 0f); break;
			case EAnchor.TOP_RIGHT: offset = new Vector3(-_Width/2f, -_Height/2f, 0f); break;
			case EAnchor.LEFT: offset = new Vector3(_Width/2f, 0f, 0f); break;
			case EAnchor.RIGHT: offset = new Vector3(-_Width/2f, 0f, 0f); break;
			case EAnchor.BOTTOM_LEFT: offset = new Vector3(_Width/2f, _Height/2f, 0f); break;
			case EAnchor.BOTTOM: offset = new Vector3(0f, _Height/2f, 0f); break;
			case EAnchor.BOTTOM_RIGHT: offset = new Vector3(-_Width/2f, _Height/2f, 0f); break;
			}
			Mesh mesh = CUtils.GetMeshForEdit(_MeshFilter);
			// The sprite's pixel offset and size become 0–1 UVs by dividing by the atlas texture
			// size.
			Vector2 uv_offset = new Vector2(_Sprite._Offset.x / _Atlas._TextureWidth, _Sprite._Offset.y / _Atlas._TextureHeight);
			Vector2 uv_size = new Vector2(_Sprite._Dimensions.x / _Atlas._TextureWidth, _Sprite._Dimensions.y / _Atlas._TextureHeight);
			Vector3[] vertices = new Vector3[_Angles.Count + 1];
			Color[] colors = new Color[vertices.Length];
			Vector3[] normals = new Vector3[vertices.Length];
			Vector2[] uvs = new Vector2[vertices.Length];
			vertices[0] = new Vector3(0f, 0f, 0f) + offset;
			colors[0] = _Color;
			normals[0] = -Vector3.forward;
			// The centre vertex maps to the middle of the sprite's UV rectangle.
			uvs[0] = new Vector2(uv_size.x * 0.5f, uv_size.y * 0.5f) + uv_offset;
			for (int i = 0; i < _Angles.Count; ++i)
			{
				float cos = Mathf.Cos(_Angles[i]);
				float sin = Mathf.Sin(_Angles[i]);
				float ratio = sin/cos;
				// The ray hits a side edge when it is more horizontal than vertical: at 30°, ratio
				// is about 0.577, giving (0.5w, 0.289h). Otherwise it hits the top or bottom edge
				// at x = ±0.5/ratio·w. Angles are measured on a unit square that is then stretched
				// to _Width by _Height.
				if (Mathf.Abs(cos) > Mathf.Abs(sin))
				{
					float h = cos > 0f ? 0.5f : -0.5f;
					vertices[i+1] = new Vector3(h * _Width, h * ratio * _Height, 0f) + offset;
					uvs[i+1] = uvs[0] + new Vector2(h * uv_size.x, h * ratio * uv_size.y);
				}
				else
				{
					float v = sin > 0f ? 0.5f : -0.5f;
					vertices[i+1] = new Vector3(v / ratio * _Width, v * _Height, 0f) + offset;
					uvs[i+1] = uvs[0] + new Vector2(v / ratio * uv_size.x, v * uv_size.y);
				}
				colors[i+1] = _Color;
				normals[i+1] = -Vector3.forward;
			}
			// Each consecutive pair of rim points forms a triangle with the centre, so n rim
			// points give n-1 triangles. The order (0, i, i-1) is clockwise seen from -z, because
			// angles grow counter-clockwise.
			int[] triangles = new int[(vertices.Length-2)*3];
			int j = 0;
			for (int i = 2; i < vertices.Length; ++i)
			{
				triangles[j++] = 0;
				triangles[j++] = i;
				triangles[j++] = i-1;
			}

			mesh.vertices = vertices;
			mesh.colors = colors;
			mesh.normals = normals;
			mesh.uv = uvs;
			mesh.triangles = triangles;
			_MeshFilter.mesh = mesh;
		}
		else
		{
			_MeshFilter.mesh = null;
		}
	}

	private void GenerateAngles()
	{
		// Normalises the start into (0, 720) while keeping the span. The loop starts at the first
		// diagonal above the start: from 10 it is 45, and from exactly 45 it is 135, since 45 is
		// already the start. So 10 to 100 yields 10, 45 and 100.
		float from = _From % 360f + 360f;
		float to = from + (_To - _From);
		_Angles.Clear();
		_Angles.Add(from * Mathf.Deg2Rad);
		for (float i = (Mathf.FloorToInt((from + 45f) / 90f) + 1) * 90f - 45f; i < to; i+=90f)
		{
			_Angles.Add(i * Mathf.Deg2Rad);
		}
		_Angles.Add(to * Mathf.Deg2Rad);
	}

	public void Setup(float from, float to)
	{
		// Exact comparison means only a real change triggers a rebuild.
		if (_From != from || _To != to)
		{
			Init();
			_From = from;
			_To = to;
			CreateMesh();
		}
	}

	public void OnDestroy()
	{
		// Releases the generated mesh through CUtils.
		Init();
		CUtils.DestroyMesh(_MeshFilter);
	}
}
