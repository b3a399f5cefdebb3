/*
 * Builds one anchored quad of _Width by _Height and maps the sprite's whole atlas rectangle onto
 * it, so the image stretches to the quad's size. The anchor picks which point of the quad sits at
 * the local origin. Colours come from _Color, and an optional pixel-perfect mode insets the
 * sampled rectangle by half a texel. The build runs from FUISpriteBase.Start and the size setters
 * through the overridden CreateMesh.
 */
using UnityEngine;

public class FUISprite : FUISpriteBase
{
	public bool _PixelPerfect;
	
	
	protected override void CreateMesh()
	{
		Init();
		
		if ( _Atlas != null && _Sprite != null )
		{
			Vector3 offset = Vector3.zero;
			switch ( _Anchor )
			{
				// CENTER with _Width 100 and _Height 40 shifts the quad by (-50, -20), so its
				// corners span from (-50, -20) to (50, 20).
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
			// The order is bottom-left, bottom-right, top-left, top-right; the triangles and the
			// UVs below both index into it.
			m.vertices = new Vector3[] 
			{ 
				// 4 vertices
				new Vector3(0 , 0 , 0) + offset, new Vector3(_Width , 0 , 0) + offset , new Vector3(0 , _Height , 0) + offset , new Vector3(_Width , _Height , 0) + offset
			};	
			
			Color[] colors = new Color[ m.vertices.Length ];
			for(int i=0 ; i<colors.Length; ++i )
				colors[i] = _Color;
				
			m.colors = colors;
			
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
			
			Vector2 uvOffset;
			Vector2 uvDimension;
			// Adding half a texel to the offset and taking one texel off the size puts the edge
			// UVs on texel centres. For example, offset 32 and size 40 in a 256 texture give
			// 32.5/256 and 39/256.
			if ( _PixelPerfect )
			{
				uvOffset = new Vector2( (_Sprite._Offset.x + 0.5f) / _Atlas._TextureWidth  , (_Sprite._Offset.y + 0.5f) / _Atlas._TextureHeight);
				uvDimension = new Vector2( (_Sprite._Dimensions.x - 1f) / _Atlas._TextureWidth , (_Sprite._Dimensions.y - 1f) / _Atlas._TextureHeight);
			}
		 	else
			{
				uvOffset = new Vector2(_Sprite._Offset.x / _Atlas._TextureWidth , _Sprite._Offset.y / _Atlas._TextureHeight);
				uvDimension = new Vector2(_Sprite._Dimensions.x / _Atlas._TextureWidth , _Sprite._Dimensions.y / _Atlas._TextureHeight);
			}
			// texture coordinates, also vertex coordinates, but for the texture, (0, 0) is the bottom-left corner and (1,1) is the top-right corner
			m.uv = new Vector2[] 
			{ 
				new Vector2(0 , 0) + uvOffset, new Vector2(uvDimension.x , 0) + uvOffset, new Vector2(0 , uvDimension.y) + uvOffset, new Vector2(uvDimension.x , uvDimension.y) + uvOffset
			};	
						
			// Assigns the mesh back to the filter after all arrays are filled.
			_MeshFilter.mesh = m;
		}
		else
		{
			// A missing atlas or sprite leaves an empty mesh.
			_MeshFilter.mesh.Clear();
		}
		
		base.CreateMesh();
    }
    
	/// <summary>
	/// Init runs first because _MeshFilter may still be null if no mesh was ever built.
	/// </summary>
	public void OnDestroy()
	{
		Init();
		CUtils.DestroyMesh(_MeshFilter);
	}

}
