/*
 * Draws a fan of rotating, pulsing light rays as a generated mesh and cross-fades the background
 * between random textures. Initialize creates six rays. From then on each FixedUpdate advances the
 * width pulse and the rotation, recomputes every ray's angles in UpdateRays and rebuilds the whole
 * mesh through CreateMesh. OnResize fits both background planes to the camera aspect. The
 * BlendBackground coroutine swaps the plain background for a blend plane until the fade is
 * finished.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(MeshFilter), typeof(MeshRenderer))]
public class CBackgroundAnimation : FUISpriteBase, IFUICameraListener
{
    /// <summary>
    /// Angular span of one ray in radians. The Range attributes limit only inspector editing;
    /// UpdateRays writes these values freely.
    /// </summary>
    [Serializable]
    public class CBackgroundRay
    {
        [Range(-3.1415f, 3.1415f)]
        public float _AngleFrom;

        [Range(-3.1415f, 3.1415f)]
        public float _AngleTo;
    }

    public FUIPlane _Background;
    public FUIPlane _BackgroundBlend;
    /// <summary>
    /// Filled only by Initialize. While the list is empty, CreateMesh clears the mesh instead of
    /// building one.
    /// </summary>
    List<CBackgroundRay> _Rays = new List<CBackgroundRay>(); 

    public float _BackgroundBlendTime;
    public List<Texture> _BackgroundTextures;
    public AnimationCurve _BackgroundBlendAnimation;

    public float _Center;
    public float _Radius;

    public float _RayWidth;
    public float _RayOffset;
    public float _WidthAnimationTime;
    public AnimationCurve _WidthAnimation;
    public Vector2 _WidthAnimationRange;

    public float _RotationSpeed;

    /// <summary>
    /// _Phase is the position in the width pulse, kept in [0,1). _RaysRotation is the extra fan
    /// angle, wrapped by one ray spacing.
    /// </summary>
    float _Phase;
    float _RaysRotation;

    public void Initialize()
    {
        for (var i=0; i<6; ++i)
        {
            _Rays.Add(new CBackgroundRay());
        }
        UpdateRays();
    }

    public void OnResize(Camera camera)
    {
        // The height is the width divided by the aspect; for example, width 1080 at aspect 0.5625
        // gives height 1920. The blend plane copies the main background's width so both planes
        // match.
        _Background.SetSize(_Background._Width, _Background._Width / camera.aspect);
        _BackgroundBlend.SetSize(_Background._Width, _Background._Width / camera.aspect);
        // Raises the rays by half the background height plus a fixed 370; a height of 1920 gives y
        // = 1330.
        transform.localPosition = transform.localPosition.WithY(0.5f * _Background._Width / camera.aspect + 370f);
    }

    void FixedUpdate()
    {
        // For example, with fixedDeltaTime 0.02 and _WidthAnimationTime 2 the phase grows by 0.01
        // per step and wraps after 100 steps.
        _Phase = (_Phase + Time.fixedDeltaTime / _WidthAnimationTime) % 1f;
        // The curve's output picks a width between the x and y ends of _WidthAnimationRange.
        _RayWidth = Mathf.Lerp(_WidthAnimationRange.x, _WidthAnimationRange.y, _WidthAnimation.Evaluate(_Phase));

        _RaysRotation -= _RotationSpeed * Time.fixedDeltaTime;
        // Wrapping by exactly one spacing moves every ray onto its neighbour's angle, which keeps
        // the value bounded.
        if (_RaysRotation < -_RayOffset)
        {
            _RaysRotation += _RayOffset;
        }

        UpdateRays();
    }

    /// <summary>
    /// Each ray is one triangle. Its apex is at (0, _Center) and its other two corners lie on a
    /// circle of _Radius at the ray's two angles. Vertices are not shared between rays, so the
    /// triangle indices are simply 0 to n-1. The To point is listed before the From point, and that
    /// order sets the winding.
    /// </summary>
    protected override void CreateMesh()    
    {
        Init();
  		if (_Atlas != null && _Sprite != null && _Rays.Count > 0)
		{
            var sharedMesh = _MeshFilter.GetMeshForEdit();
         
            var n = _Rays.Count * 3;
   		    var vertices = new Vector3[n];
            for (var i = 0; i < _Rays.Count; ++i)
			{
                var ray = _Rays[i];
    			vertices[i * 3    ] = new Vector3(         0.0f,                              _Center, 0.0f);
    			vertices[i * 3 + 1] = new Vector3(Mathf.Cos(ray._AngleTo) * _Radius, _Center + Mathf.Sin(ray._AngleTo) * _Radius, 0.0f);
    			vertices[i * 3 + 2] = new Vector3(Mathf.Cos(ray._AngleFrom) * _Radius, _Center + Mathf.Sin(ray._AngleFrom) * _Radius, 0.0f);
			}
            sharedMesh.vertices = vertices;

            var colors = new Color[n];
            for (var i = 0; i < colors.Length; ++i)
            {
                colors[i] = _Color;
            }
            sharedMesh.colors = colors;

    		var triangles = new int[n];
            for (var i = 0; i < n; ++i)
			{
				triangles[i] = i;
			}
		    sharedMesh.triangles = triangles;

            var normals = new Vector3[n];
            for (var i = 0; i < normals.Length; ++i)
            {
                normals[i] = -Vector3.forward;
            }
            sharedMesh.normals = normals;

            // Every vertex samples the centre of the sprite's rectangle in the atlas, so each ray
            // shows a single texture sample combined with the vertex colour _Color.
            var spriteOffset = new Vector2(_Sprite._Offset.x / _Atlas._TextureWidth, _Sprite._Offset.y / _Atlas._TextureHeight);
            var spriteSize   = new Vector2(_Sprite._Dimensions.x / _Atlas._TextureWidth, _Sprite._Dimensions.y / _Atlas._TextureHeight);
    		var uv = new Vector2[n];
            for (var i = 0; i < _Rays.Count; ++i)
            {
                uv[i*3    ] = new Vector2(spriteSize.x * 0.5f, spriteSize.y * 0.5f) + spriteOffset;
                uv[i*3 + 1] = new Vector2(spriteSize.x * 0.5f, spriteSize.y * 0.5f) + spriteOffset;
                uv[i*3 + 2] = new Vector2(spriteSize.x * 0.5f, spriteSize.y * 0.5f) + spriteOffset;
    		}
		    sharedMesh.uv = uv;

            _MeshFilter.mesh = sharedMesh;
        }
  		else
		{
            // Without an atlas, a sprite or any rays, the mesh is emptied rather than left showing
            // old geometry.
            _MeshFilter.mesh.Clear();
        }

        // The base CreateMesh runs in both branches.
        base.CreateMesh();
	}

    public void OnDestroy()
    {
        Init();
    	_MeshFilter.DestroyMesh();
    }

    void UpdateRays()
    {
        // Centres the fan on -π/2 plus the current rotation. For example, with 6 rays and
        // _RayOffset 0.3 the first ray sits 0.75 before that centre and the last sits 0.75 after
        // it.
        var angle = _RaysRotation - _RayOffset * 0.5f * (_Rays.Count - 1) - Mathf.PI * 0.5f;
        for (var i=0; i<_Rays.Count; ++i)
        {
            var ray = _Rays[i];
            ray._AngleFrom = angle + _RayOffset * i - _RayWidth / 2f;
            ray._AngleTo   = angle + _RayOffset * i + _RayWidth / 2f;
        }
        // The mesh is rebuilt on every call, so each FixedUpdate regenerates all vertices.
        CreateMesh();
    }

    public IEnumerator BlendBackground()
    {
        var aTexture = _Background.GetComponent<Renderer>().material.mainTexture;
        Texture bTexture;
        do 
        {
            // Draws again while the pick equals the current texture, but only if some other
            // texture exists; a list that holds only the current texture ends the loop with that
            // same texture.
            bTexture = _BackgroundTextures[UnityEngine.Random.Range(0, _BackgroundTextures.Count)];
        }while(bTexture == aTexture && _BackgroundTextures.Exists(t => t != aTexture));

        // The main plane is hidden while the blend plane's shader mixes _TextureA and _TextureB by
        // _Blend.
        _Background.gameObject.SetActive(false); 
        _BackgroundBlend.GetComponent<Renderer>().material.SetTexture("_TextureA", aTexture);
        _BackgroundBlend.GetComponent<Renderer>().material.SetTexture("_TextureB", bTexture);
        _BackgroundBlend.gameObject.SetActive(true);

        var phase = 0f;
        while (phase < 1f)
        {
            phase = CUtils.UpdateProgress(phase, _BackgroundBlendTime);
            _BackgroundBlend.GetComponent<Renderer>().material.SetFloat("_Blend", _BackgroundBlendAnimation.Evaluate(phase));
            yield return 0;
        }

        _BackgroundBlend.gameObject.SetActive(false);
        // The main plane takes the new texture before it is shown again, so the final frame
        // matches the end of the blend.
        _Background.GetComponent<Renderer>().material.mainTexture = bTexture;
        _Background.gameObject.SetActive(true);
    }
}
