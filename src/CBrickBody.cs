/*
 * Builds a flat white mesh for a brick outline from vertices given as consecutive pairs. The input
 * can be a CBrickShape or a plain list, and both SetShape overloads build the same mesh. Init must
 * run before SetShape so the MeshFilter is found, and OnDestroy releases the mesh.
 */
using UnityEngine;

public class CBrickBody : MonoBehaviour
{
    MeshFilter _MeshFilter;

    public void Init()
    {
        _MeshFilter = GetComponent<MeshFilter>();
    }

    public void SetShape(CBrick.CBrickShape brickShape)
    {
        var sharedMesh = _MeshFilter.GetMeshForEdit();

        var vertices = new Vector3[brickShape._Vertices.Length];
        for (var i = 0; i < brickShape._Vertices.Length; ++i)
        {
            vertices[i] = brickShape._Vertices[i];
        }
        sharedMesh.vertices = vertices;

        var colors = new Color[vertices.Length];
        for (var i = 0; i < colors.Length; ++i)
        {
            colors[i] = Color.white;
        }
        sharedMesh.colors = colors;

        // Each step of i covers the quad between pairs (i, i+1) and (i+2, i+3) and writes two
        // triangles, six indices in all. For example, 6 vertices give 4 triangles and 12 indices,
        // written at i = 0 and i = 2.
        var nTriangles = vertices.Length - 2;
        var triangles = new int[nTriangles * 3];
        for (var i = 0; i < nTriangles; i += 2)
        {
            // Both triangles use the same winding, so the whole strip faces the same way as the
            // -forward normals.
            triangles[i * 3 + 0] = i;
            triangles[i * 3 + 1] = i + 2;
            triangles[i * 3 + 2] = i + 1;
            triangles[i * 3 + 3] = i + 1;
            triangles[i * 3 + 4] = i + 2;
            triangles[i * 3 + 5] = i + 3;
        }
        sharedMesh.triangles = triangles;

        var normals = new Vector3[vertices.Length];
        for (var i = 0; i < normals.Length; ++i)
        {
            normals[i] = -Vector3.forward;
        }
        sharedMesh.normals = normals;

        // Every UV is the texture centre, so the body shows one texture sample combined with the
        // white vertex colour.
        var uv = new Vector2[vertices.Length];
        for (var i = 0; i < uv.Length; ++i)
        {
            uv[i] = new Vector2(0.5f, 0.5f);
        }
        sharedMesh.uv = uv;

        _MeshFilter.mesh = sharedMesh;
    }

    /// <summary>
    /// Same mesh build as the overload above, taking the vertices from a list instead of a
    /// CBrickShape.
    /// </summary>
    public void SetShape(System.Collections.Generic.List<Vector3> shapeVertices)
    {
        var sharedMesh = _MeshFilter.GetMeshForEdit();

        var vertices = new Vector3[shapeVertices.Count];
        for (var i = 0; i < vertices.Length; ++i)
        {
            vertices[i] = shapeVertices[i];
        }
        sharedMesh.vertices = vertices;

        var colors = new Color[vertices.Length];
        for (var i = 0; i < colors.Length; ++i)
        {
            colors[i] = Color.white;
        }
        sharedMesh.colors = colors;

        var nTriangles = vertices.Length - 2;
        var triangles = new int[nTriangles * 3];
        for (var i = 0; i < nTriangles; i += 2)
        {
            triangles[i * 3 + 0] = i;
            triangles[i * 3 + 1] = i + 2;
            triangles[i * 3 + 2] = i + 1;
            triangles[i * 3 + 3] = i + 1;
            triangles[i * 3 + 4] = i + 2;
            triangles[i * 3 + 5] = i + 3;
        }
        sharedMesh.triangles = triangles;

        var normals = new Vector3[vertices.Length];
        for (var i = 0; i < normals.Length; ++i)
        {
            normals[i] = -Vector3.forward;
        }
        sharedMesh.normals = normals;

        var uv = new Vector2[vertices.Length];
        for (var i = 0; i < uv.Length; ++i)
        {
            uv[i] = new Vector2(0.5f, 0.5f);
        }
        sharedMesh.uv = uv;

        _MeshFilter.mesh = sharedMesh;
    }

    public void OnDestroy()
    {
        _MeshFilter.DestroyMesh();
    }
}
