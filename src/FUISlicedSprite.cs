/*
 * Builds a nine-slice mesh: sixteen vertices grouped as four corner blocks and eighteen triangles
 * forming a three-by-three grid. The corner cells keep the sprite's border sizes in mesh units,
 * while the edge and middle cells stretch to fill _Width by _Height. Texture coordinates follow
 * the same grid in atlas pixels and are then divided by the atlas texture size. It relies on
 * FUISpriteBase for the sprite lookup, the anchor, size and colour fields, and the MeshFilter
 * cached by Init.
 */
using UnityEngine;

public class FUISlicedSprite : FUISpriteBase
{
	public bool _PixelPerfect;
	
	
	protected override void CreateMesh()
	{
		Init();
		
		// Without an atlas or a resolved sprite, the else branch empties the mesh. _Sprite is set
		// by FUISpriteBase.Start, so a resize before Start also ends up there.
		if ( _Atlas != null && _Sprite != null )
		{
			Vector3 offset = Vector3.zero;
			// Shifts the whole mesh so the chosen anchor point sits at the local origin. For
			// example, _Width 100, _Height 60 and CENTER give an offset of (-50, -30), so vertex 0
			// lands at (-50, -30) and vertex 15 at (50, 30).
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
			// Each group of four is one corner block: 0-3 bottom-left, 4-7 bottom-right, 8-11
			// top-left, 12-15 top-right. With _Width 100, Left 10 and Right 10, the inner columns
			// sit at x 10 and 90 before the offset; if _Width is less than Left plus Right, those
			// columns cross.
			m.vertices = new Vector3[] 
			{ 
				// 16 vertices
				new Vector3(0 , 0 , 0) + offset, new Vector3(_Sprite._Left , 0 , 0) + offset , new Vector3(0 , _Sprite._Bottom , 0) + offset , new Vector3(_Sprite._Left , _Sprite._Bottom , 0) + offset ,
		 		new Vector3(_Width - _Sprite._Right , 0 , 0) + offset , new Vector3(_Width , 0 , 0) + offset , new Vector3(_Width - _Sprite._Right , _Sprite._Bottom , 0) + offset , new Vector3(_Width , _Sprite._Bottom , 0) + offset ,
		 		new Vector3(0 , _Height - _Sprite._Top , 0) + offset, new Vector3(_Sprite._Left , _Height - _Sprite._Top , 0) + offset , new Vector3(0 , _Height , 0) + offset , new Vector3(_Sprite._Left , _Height , 0) + offset ,
		 		new Vector3(_Width - _Sprite._Right , _Height - _Sprite._Top , 0) + offset , new Vector3(_Width , _Height - _Sprite._Top , 0) + offset , new Vector3(_Width - _Sprite._Right , _Height , 0) + offset , new Vector3(_Width , _Height , 0) + offset
			};	
			
			// Every vertex gets _Color; ChangeColor later overwrites this same array without
			// rebuilding the mesh.
			Color[] colors = new Color[ m.vertices.Length ];
			for(int i=0 ; i<colors.Length; ++i )
				colors[i] = _Color;
				
			m.colors = colors;
			
			// Nine cells of two triangles each, listed as bottom, middle and top rows, all split
			// along the same diagonal as the first cell 0, 2, 3 / 0, 3, 1.
			m.triangles = new int[]
			{
				0, 2, 3, 0, 3, 1, 1, 3, 6, 1, 6, 4, 4, 6, 7, 4, 7, 5,
                2, 8, 9, 2, 9, 3, 3, 9, 12, 3, 12, 6, 6, 12, 13, 6, 13, 7,
                8, 10, 11, 8, 11, 9, 9, 11, 14, 9, 14, 12, 12, 14, 15, 12, 15, 13
			};
			
			// each  should have its own normal so that reflection models and the like will be shaded  correctly 
			Vector3[] normals = new Vector3[ m.vertices.Length ]; 
			for ( int i = 0; i < normals.Length ; ++i )
				normals[i] = -Vector3.forward;
				
			m.normals = normals;
			
			Vector2 uvOffset;
			Vector2 uvDimension;
			// Pixel-perfect mode pulls the outer edges in by half a texel, so offset (32, 64) and
			// size (40, 20) become (32.5, 64.5) and (39, 19). The border insets themselves are not
			// adjusted.
			if ( _PixelPerfect )
			{
				uvOffset = new Vector2( _Sprite._Offset.x + 0.5f , _Sprite._Offset.y + 0.5f );
				uvDimension = new Vector2(_Sprite._Dimensions.x - 1f , _Sprite._Dimensions.y - 1f );
			}
		 	else
			{
				uvOffset = new Vector2( _Sprite._Offset.x , _Sprite._Offset.y );
				uvDimension = new Vector2(_Sprite._Dimensions.x , _Sprite._Dimensions.y );
			}
			
			// texture coordinates, also vertex coordinates, but for the texture, (0, 0) is the bottom-left corner and (1,1) is the top-right corner
			Vector2[] uv = new Vector2[] 
			{ 
				new Vector2(0 , 0) + uvOffset, new Vector2(_Sprite._Left , 0) + uvOffset, new Vector2(0 , _Sprite._Bottom) + uvOffset, new Vector2(_Sprite._Left , _Sprite._Bottom) + uvOffset,
				new Vector2(uvDimension.x - _Sprite._Right , 0) + uvOffset, new Vector2(uvDimension.x , 0) + uvOffset , new Vector2(uvDimension.x - _Sprite._Right , _Sprite._Bottom) + uvOffset , new Vector2(uvDimension.x , _Sprite._Bottom ) + uvOffset , 
				new Vector2(0 , uvDimension.y - _Sprite._Top) + uvOffset , new Vector2(_Sprite._Left , uvDimension.y - _Sprite._Top) + uvOffset , new Vector2(0 , uvDimension.y ) + uvOffset , new Vector2(_Sprite._Left , uvDimension.y ) + uvOffset ,
				new Vector2(uvDimension.x - _Sprite._Right , uvDimension.y - _Sprite._Top) + uvOffset, new Vector2(uvDimension.x , uvDimension.y - _Sprite._Top)+ uvOffset , new Vector2(uvDimension.x - _Sprite._Right , uvDimension.y) + uvOffset , new Vector2(uvDimension.x , uvDimension.y) + uvOffset
			};	
			
			// normalized uv coordinates			
			for(int i = 0; i<uv.Length; ++i )
				uv[i] = new Vector2(uv[i].x / _Atlas._TextureWidth , uv[i].y / _Atlas._TextureHeight);
			
			// Every coordinate has now been divided by the atlas texture size; for example, pixel
			// x 71.5 in a 256-wide texture becomes about 0.279.
			m.uv = uv;
			
			_MeshFilter.mesh = m;
		}
		else
		{
			// Empties the existing mesh so nothing from an earlier build is drawn.
			_MeshFilter.mesh.Clear();
		}
		
		// FUISpriteBase.CreateMesh has an empty body, so this call adds no work of its own.
		base.CreateMesh();
    }
    
	/// <summary>
	/// Init runs first because _MeshFilter is cached lazily and may still be null if no mesh was
	/// ever built.
	/// </summary>
	public void OnDestroy()
	{
		Init();
		CUtils.DestroyMesh(_MeshFilter);
	}
}
