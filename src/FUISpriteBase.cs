/*
 * Shared base for sprite components. It resolves the sprite from the atlas once in Start and
 * rebuilds the mesh through the overridable CreateMesh whenever the size changes.
 */
using UnityEngine;

[ExecuteInEditMode()]
[RequireComponent(typeof(MeshFilter) , typeof(MeshRenderer))]
public class FUISpriteBase : MonoBehaviour
{
	public FUIAtlas		_Atlas;	
		
	public string		_SpriteGUID;
	public EAnchor		_Anchor;
			
	public float		_Width = 100;
	public float		_Height = 100;
	public	Color		_Color = Color.white;
	
	protected CSpriteInfo 		_Sprite;
	protected MeshFilter 		_MeshFilter;
	
	// Use this for initialization
	protected void	Init () 
	{
		// Caches the MeshFilter lazily, so methods called before Start still find it.
		if ( _MeshFilter == null )
		{
			_MeshFilter = GetComponent<MeshFilter>();
		}
	}
	
	// Use this for initialization
	void Start () 
	{	
		// Retrieve the UI Sprite. 
		
		if ( _Atlas != null )
		{
			// _Sprite is only resolved here, so with no atlas no mesh is built, and later rebuilds
			// clear the mesh.
			_Sprite = _Atlas.GetSprite(_SpriteGUID);
			CreateMesh();
		}
	}
	
	//Create ENTITY from provided parameters.
	[ContextMenu("Create Mesh")]
	protected virtual void CreateMesh()
	{}
	
	//The entity just changes colors.
	public void	ChangeColor(Color color)
	{
		// Stored so the next CreateMesh keeps the colour; the recolouring below edits only the
		// existing vertex colours.
		_Color = color;
		
		Init();		
		
		Mesh m = _MeshFilter.mesh;
		if ( m != null )
		{
			Color[] colors = m.colors;
			for(int i=0;i<colors.Length;++i)
				colors[i] = color;
			
			m.colors = colors;
		}
	}
	
	public void SetWidth(float width)
	{
		Init();
		_Width = width;
		CreateMesh();
	}
	
	public void SetHeight(float height)
	{
		Init();
		_Height = height;
		
		CreateMesh();
	}
	 
	public void SetSize(float width , float height)
	{
		Init();
		_Width = width;
		_Height = height;
		
		
		CreateMesh();
	}
	
}
