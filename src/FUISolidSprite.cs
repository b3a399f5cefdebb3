/*
 * Builds a single anchored quad of _Width by _Height whose four texture coordinates are all the
 * same point. The quad therefore shows one flat sample taken from the middle of the sprite's atlas
 * area rather than the sprite image. Layout, anchor offset and colours match the plain four-vertex
 * sprite; only the texture mapping differs.
 */
using UnityEngine;

public class FUISolidSprite : FUISpriteBase
{
	protected override void CreateMesh()
	{
		Init();
		
		// A missing atlas or sprite takes the else branch, which empties the mesh instead of
		// building one.
		if ( _Atlas != null && _Sprite != null )
		{
			Vector3 offset = Vector3.zero;
			// Moves the anchor point to the local origin; for instance, BOTTOM_RIGHT with _Width
			// 80 shifts x by -80.
			switch ( _Anchor )
			{
				case EAnchor.CENTER		:		offset.x = - _Width / 2.0f;
												offset.y = - _Height / 2.0f;
												break;
				case EAnchor.TOP_LEFT	:		offset.x = 0f;
												offset.y = - _Height;
												break;
				case EAnchor.TOP		:		offset.x = - _Width / 2.0f;
												offset.y = - _Height;
												break;
				case EAnchor.TOP_RIGHT	:		offset.x = - _Width;
												offset.y = - _Height;
												break;
				case EAnchor.LEFT		:		offset.x = 0f;
												offset.y = - _Height / 2.0f;
												break;
				case EAnchor.RIGHT		:		offset.x = - _Width;
												offset.y = - _Height / 2.0f;
												break;
				case EAnchor.BOTTOM_LEFT:		offset.x = 0f;
												offset.y = 0f;
												break;
				case EAnchor.BOTTOM		:		offset.x = - _Width / 2.0f;
												offset.y = 0f;
												break;
				case EAnchor.BOTTOM_RIGHT:		offset.x = - _Width;
												offset.y = 0f;
												break;
			}
			Mesh m = CUtils.GetMeshForEdit(_MeshFilter);
			// Vertex order is bottom-left, bottom-right, top-left, top-right, which the triangle
			// list below depends on.
			m.vertices = new Vector3[] 
			{ 
				// 4 vertices
				new Vector3(0 , 0 , 0) + offset, new Vector3(_Width , 0 , 0) + offset , new Vector3(0 , _Height , 0) + offset , new Vector3(_Width , _Height , 0) + offset
			};	
			
			Color[] colors = new Color[ m.vertices.Length ];
			for(int i=0 ; i<colors.Length; ++i )
				colors[i] = _Color;
				
			m.colors = colors;
			
			// Two triangles, 0-2-1 and 2-3-1, share the diagonal from vertex 1 to vertex 2.
			m.triangles = new int[]
			{
				0, 2, 1, 2, 3, 1
			};
			
			// each  should have its own normal so that reflection models and the like will be shaded  correctly 
			Vector3[] normals = new Vector3[ m.vertices.Length ]; 
			normals[0] = -Vector3.forward;
			normals[1] = -Vector3.forward;
			normals[2] = -Vector3.forward;
			normals[3] = -Vector3.forward;
				
			m.normals = normals;
			
			// Example: offset (64, 0), size (32, 32) and a 256-pixel texture give uvOffset (0.25,
			// 0) and uvDimension (0.125, 0.125), so every vertex samples (0.3125, 0.0625).
			Vector2 uvOffset = new Vector2(_Sprite._Offset.x / _Atlas._TextureWidth , _Sprite._Offset.y / _Atlas._TextureHeight);
			Vector2 uvDimension = new Vector2(_Sprite._Dimensions.x / _Atlas._TextureWidth , _Sprite._Dimensions.y / _Atlas._TextureHeight);
			// every vertex samples the centre of the sprite
			m.uv = new Vector2[] 
			{ 
				new Vector2( uvDimension.x / 2 , uvDimension.y / 2 ) + uvOffset, new Vector2( uvDimension.x / 2, uvDimension.y / 2 ) + uvOffset, new Vector2( uvDimension.x / 2, uvDimension.y / 2 ) + uvOffset, new Vector2( uvDimension.x / 2, uvDimension.y / 2 ) + uvOffset
			};	
						
			_MeshFilter.mesh = m;
		}
		else
		{
			_MeshFilter.mesh.Clear();
		}
		
		base.CreateMesh();
    }
    
	/// <summary>
	/// Init makes sure the MeshFilter is cached even if CreateMesh never ran.
	/// </summary>
	public void OnDestroy()
	{
		Init();
		CUtils.DestroyMesh(_MeshFilter);
	}

}
