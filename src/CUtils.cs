using UnityEngine;

/// <summary>
/// Small helpers shared by the scripts: vector and colour copies with one part changed, progress
/// steps over time, random and lerp over a range, and mesh and child clean-up.
/// </summary>
public static class CUtils
{
	public static Vector3 WithX(this Vector3 v, float x)
	{
		return new Vector3(x, v.y, v.z);
	}

	public static Vector3 WithY(this Vector3 v, float y)
	{
		return new Vector3(v.x, y, v.z);
	}

	public static Vector3 WithZ(this Vector3 v, float z)
	{
		return new Vector3(v.x, v.y, z);
	}

	public static Vector3 AddToY(this Vector3 v, float y)
	{
		return new Vector3(v.x, v.y + y, v.z);
	}

	public static Color WithAlpha(this Color c, float alpha)
	{
		return new Color(c.r, c.g, c.b, alpha);
	}

	/// <summary>
	/// Moves the phase by this frame's time over the period, within 0..1; a negative period runs
	/// it back.
	/// </summary>
	public static float UpdateProgress(float phase, float period)
	{
		return Mathf.Clamp01(phase + Time.deltaTime / period);
	}

	public static float UpdateProgressFixed(float phase, float period)
	{
		return Mathf.Clamp01(phase + Time.fixedDeltaTime / period);
	}

	/// <summary>
	/// As UpdateProgressFixed, but wrapping past 1 back to the start.
	/// </summary>
	public static float UpdateCyclicProgressFixed(float phase, float period)
	{
		float next = phase + Time.fixedDeltaTime / period;
		return next - Mathf.Floor(next);
	}

	public static float Random(Vector2 range)
	{
		return UnityEngine.Random.Range(range.x, range.y);
	}

	public static float Lerp(Vector2 range, float t)
	{
		return Mathf.Lerp(range.x, range.y, t);
	}

	public static void DestroyChildren(Transform parent)
	{
		for (int i = 0; i < parent.childCount; i++)
		{
			Object.Destroy(parent.GetChild(i).gameObject);
		}
	}

	/// <summary>
	/// The filter's own mesh, made when it has none, emptied for a rebuild.
	/// </summary>
	public static Mesh GetMeshForEdit(this MeshFilter filter)
	{
		Mesh mesh = filter.sharedMesh;
		if (mesh == null)
		{
			mesh = new Mesh();
			filter.sharedMesh = mesh;
		}
		mesh.Clear();
		return mesh;
	}

	public static void DestroyMesh(this MeshFilter filter)
	{
		if (filter != null && filter.sharedMesh != null)
		{
			Object.Destroy(filter.sharedMesh);
			filter.sharedMesh = null;
		}
	}
}
