/*
 * Builds a single-colour quad mesh of _Width by _Height, with its origin at the chosen anchor. It
 * also runs in edit mode. CreateMesh writes vertices, colours, normals, UVs and triangles into a
 * mesh from CUtils.GetMeshForEdit, and OnDestroy releases it through CUtils.DestroyMesh.
 * ChangeColor edits vertex colours in place, while SetSize rebuilds the whole quad.
 */
using UnityEngine;

[RequireComponent(typeof(MeshFilter))]
[RequireComponent(typeof(MeshRenderer))]
[ExecuteInEditMode]
public class FUIPlane : MonoBehaviour
{
	public Color _Color = Color.white;
	public float _Width = 100;
	public float _Height = 100;
	public EAnchor _Anchor;
	protected MeshFilter _MeshFilter;

	private void Start()
	{
		CreateMesh();
	}

	protected void Init()
	{
		if (_MeshFilter == null) _MeshFilter = GetComponent<MeshFilter>();
	}

	public void CreateMesh()
	{
		Init();
		Vector3 offset = Vector3.zero;
		// The offset moves the quad so the anchor lands on the local origin: CENTER with 100×100
		// spans (-50, -50) to (50, 50).
		switch (_Anchor)
		{
		case EAnchor.CENTER: offset = new Vector3(-_Width/2f, -_Height/2f, 0f); break;
		case EAnchor.TOP_LEFT: offset = new Vector3(0f, -_Height, 0f); break;
		case EAnchor.TOP: offset = new Vector3(-_Width/2f, -_Height, 0f); break;
		case EAnchor.TOP_RIGHT: offset = new Vector3(-_Width, -_Height, 0f); break;
		case EAnchor.LEFT: offset = new Vector3(0f, -_Height/2f, 0f); break;
		case EAnchor.RIGHT: offset = new Vector3(-_Width, -_Height/2f, 0f); break;
		case EAnchor.BOTTOM_LEFT: offset = new Vector3(0f, 0f, 0f); break;
		case EAnchor.BOTTOM: offset = new Vector3(-_Width/2f, 0f, 0f); break;
		case EAnchor.BOTTOM_RIGHT: offset = new Vector3(-_Width, 0f, 0f); break;
		}
		Mesh mesh = CUtils.GetMeshForEdit(_MeshFilter);
		// The order is bottom-left, bottom-right, top-left, top-right; the triangle indices depend
		// on it.
		mesh.vertices = new Vector3[4] {
			new Vector3(0, 0, 0) + offset,
			new Vector3(_Width, 0, 0) + offset,
			new Vector3(0, _Height, 0) + offset,
			new Vector3(_Width, _Height, 0) + offset
		};
		Color[] colors = new Color[4];
		for(int i = 0; i < 4; i++) colors[i] = _Color;
		mesh.colors = colors;
		// Both triangles run clockwise when seen from the -z side, matching the normals that face
		// -z.
		mesh.triangles = new int[] { 0, 2, 1, 2, 3, 1 };
		mesh.normals = new Vector3[4] {
			-Vector3.forward, -Vector3.forward, -Vector3.forward, -Vector3.forward
		};
		Vector2 offset2 = new Vector2(0f, 0f);
		Vector2 size = new Vector2(1f, 1f);
		// The UVs cover the full texture from 0 to 1.
		mesh.uv = new Vector2[4] {
			new Vector2(0, 0) + offset2,
			new Vector2(size.x, 0) + offset2,
			new Vector2(0, size.y) + offset2,
			new Vector2(size.x, size.y) + offset2
		};
		_MeshFilter.mesh = mesh;
	}

	public void OnDestroy()
	{
		Init();
		CUtils.DestroyMesh(_MeshFilter);
	}

	public void ChangeColor(Color color)
	{
		_Color = color;
		Init();
		Mesh mesh = _MeshFilter.mesh;
		// Without a mesh only _Color is stored, and it is applied on the next CreateMesh.
		if (mesh != null)
		{
			Color[] colors = mesh.colors;
			for(int i = 0; i < colors.Length; i++) colors[i] = color;
			mesh.colors = colors;
		}
	}

	public void SetSize(float width, float height)
	{
		Init();
		_Width = width;
		_Height = height;
		CreateMesh();
	}
}
