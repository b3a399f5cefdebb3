/*
 * Builds a single quad of _Width by _Height that shows a sprite from _Atlas with _Left, _Right,
 * _Top and _Bottom pixels trimmed from its edges. The anchor shifts the quad so the chosen point
 * sits at the local origin, and the UVs cover the trimmed pixel rectangle divided by the atlas
 * size. The quad size is independent of the trim, so trimming crops the sampled area rather than
 * the on-screen size. Without an atlas or sprite the mesh is cleared, and base.CreateMesh runs in
 * both cases.
 */
using UnityEngine;

public class FUICroppedSprite : FUISpriteBase
{
    public bool _PixelPerfect;
    public float _Left, _Right, _Top, _Bottom;

    protected override void CreateMesh()
    {
        Init();
        if (_Atlas != null && _Sprite != null)
        {
            Vector3 anchorOffset = Vector3.zero;
            // Moves the quad so the anchor point lands on the origin; CENTER puts it half a width
            // left and half a height down, BOTTOM_LEFT leaves it unmoved.
            switch (_Anchor)
            {
                case EAnchor.CENTER: anchorOffset = new Vector3(-_Width / 2f, -_Height / 2f, 0f); break;
                case EAnchor.TOP_LEFT: anchorOffset = new Vector3(0f, -_Height, 0f); break;
                case EAnchor.TOP: anchorOffset = new Vector3(-_Width / 2f, -_Height, 0f); break;
                case EAnchor.TOP_RIGHT: anchorOffset = new Vector3(-_Width, -_Height, 0f); break;
                case EAnchor.LEFT: anchorOffset = new Vector3(0f, -_Height / 2f, 0f); break;
                case EAnchor.RIGHT: anchorOffset = new Vector3(-_Width, -_Height / 2f, 0f); break;
                case EAnchor.BOTTOM_LEFT: anchorOffset = new Vector3(0f, 0f, 0f); break;
                case EAnchor.BOTTOM: anchorOffset = new Vector3(-_Width / 2f, 0f, 0f); break;
                case EAnchor.BOTTOM_RIGHT: anchorOffset = new Vector3(-_Width, 0f, 0f); break;
            }

            Mesh mesh = CUtils.GetMeshForEdit(_MeshFilter);

            // create vertices
            Vector3[] vertices = new Vector3[4];
            // Vertex order is bottom-left, bottom-right, top-left, top-right, which the triangles
            // and UVs below rely on.
            vertices[0] = new Vector3(0f, 0f, 0f) + anchorOffset;
            vertices[1] = new Vector3(_Width, 0f, 0f) + anchorOffset;
            vertices[2] = new Vector3(0f, _Height, 0f) + anchorOffset;
            vertices[3] = new Vector3(_Width, _Height, 0f) + anchorOffset;
            mesh.vertices = vertices;

            // create colors
            Color[] colors = new Color[4];
            for (int i = 0; i < 4; i++)
                colors[i] = _Color; 
            mesh.colors = colors;

            // create triangles
            int[] triangles = new int[] {
				0, 2, 1,
				2, 3, 1
			};
            // Both triangles wind clockwise as seen from -z, so the quad faces a camera looking
            // along +z, matching the -forward normals.
            mesh.triangles = triangles;

            Vector3[] normals = new Vector3[4];
            normals[0] = -Vector3.forward;
            normals[1] = -Vector3.forward;
            normals[2] = -Vector3.forward;
            normals[3] = -Vector3.forward;
            mesh.normals = normals;

            // create uv's
            Vector2 left, size;
            // Trim shrinks the sampled rectangle: offset (100,200), dimensions (64,32), side trims
            // 4 and top and bottom trims 2 on a 1024 atlas give pixels (104,202) to (160,230), so
            // UV origin (0.1016, 0.1973) and size (0.0547, 0.0273).
            Vector2 uvSize = new Vector2(_Sprite._Dimensions.x - _Left - _Right, _Sprite._Dimensions.y - _Top - _Bottom);
            Vector2 uvOffset = new Vector2(_Sprite._Offset.x + _Left, _Sprite._Offset.y + _Bottom);
            left = new Vector2(uvOffset.x / _Atlas._TextureWidth, uvOffset.y / _Atlas._TextureHeight);
            size = new Vector2(uvSize.x / _Atlas._TextureWidth, uvSize.y / _Atlas._TextureHeight);
            Vector2[] uvs = new Vector2[4];
            uvs[0] = new Vector2(0f, 0f) + left; 
            uvs[1] = new Vector2(size.x, 0f) + left;
            uvs[2] = new Vector2(0, size.y) + left;
            uvs[3] = new Vector2(size.x, size.y) + left;
            mesh.uv = uvs;

            _MeshFilter.mesh = mesh;
        }
        else
        {
            // Leaves an empty mesh when there is nothing to draw.
            _MeshFilter.mesh.Clear();
        }

        base.CreateMesh();
    }

    public void OnDestroy()
    {
        // Calls Init before using _MeshFilter, as CreateMesh does.
        Init();
        CUtils.DestroyMesh(_MeshFilter);
    }
}
