/*
 * Draws a two-triangle mask whose shape follows a fill fraction between 0 and 1: the top triangle
 * grows with the fraction while the bottom one shrinks by the same amount. It also moves and
 * x-scales the two round ends so they sit at each triangle's base.
 */
using UnityEngine;


/// <summary>
/// Indicator mask sand.
/// </summary>
public class IndicatorMaskSand : MonoBehaviour 
{
	public Transform round1;
	public Transform round2;

	/// <summary>
	/// Half-base to height ratio of each triangle is tan(80°), about 5.67, so the triangles are
	/// wide and flat.
	/// </summary>
	private float tg_half_alpha = Mathf.Tan(80f * Mathf.PI / 180f);
	private float tg_half_alpha2 = Mathf.Tan(80f * Mathf.PI / 180f);

	/// <summary>
	/// Updates the mesh.
	/// </summary>
	/// <param name="newPercent">New percent.</param>
	public void UpdateMesh(float newPercent)
	{
		// Clamps the input to [0, 1]; for example, 1.4 becomes 1 and -0.2 becomes 0.
		newPercent = newPercent > 1f ? 1f : (newPercent < 0f ? 0f : newPercent);

		float scale = 27.8f;

		// Heights split 27.8 between the two triangles; at 0.25, hw1 = 6.95 and hw2 = 20.85, so
		// the top base width is dx1 = 2 × 6.95 × 5.67 ≈ 78.8.
		float hw1 = scale * newPercent;
		float hw2 = scale * (1 - newPercent);
		float topY = 34.4f;
		float bottomY = -7.8f;
		float dx1 = 2f * hw1 * tg_half_alpha;
		float dx2 = 2f * hw2 * tg_half_alpha2;

		// Each round end sits at the y of its triangle's base and at a fixed z of -3.
		round1.transform.localPosition = new Vector3(0, topY - hw1, -3f);
		round2.transform.localPosition = new Vector3(0, bottomY - hw2, -3f);

		float xscale1 = 1f;
		float xscale2 = 1f;

		// The round-end widths are chosen piecewise, with breakpoints at 0.3 and 0.5, through
		// TimerEngine.LinearY.
		if (newPercent < 0.3f)
		{
			xscale1 = TimerEngine.LinearY(newPercent, 0f, 0.7f, 0.3f, 1.16f);
			xscale2 = xscale1;
		}
		else if (newPercent < 0.5f)
		{
			xscale1 = TimerEngine.LinearY(newPercent, 0.3f, 1.16f, 0.5f, 1.16f);
			xscale2 = TimerEngine.LinearY(newPercent, 0.3f, 1.16f, 0.5f, 1.05f);
		}
		else
		{
			xscale1 = TimerEngine.LinearY(newPercent, 0.5f, 1.16f, 1.0f, 0.4f);
			xscale2 = TimerEngine.LinearY(newPercent, 0.5f, 1.05f, 1.0f, 0.32f);
		}

		round1.transform.localScale = new Vector3(xscale1, 1, 1);
		round2.transform.localScale = new Vector3(xscale2, 1, 1);

		Mesh mesh = GetComponent<MeshFilter>().mesh;
		// Clear comes before the new vertex array so old triangle indices never refer to a
		// mismatched vertex set.
		mesh.Clear();
		
		mesh.vertices = new Vector3[] {
			new Vector3(0, topY, 0), new Vector3(dx1 / 2, topY - hw1, 0), new Vector3(-dx1 / 2, topY - hw1, 0),
			new Vector3(0, bottomY, 0), new Vector3(dx2 / 2, bottomY - hw2, 0), new Vector3(-dx2 / 2, bottomY - hw2, 0)
		};
		
		// Two separate triangles: the apex is vertex 0 or 3, and the base corners follow.
		mesh.triangles = new int[] { 0, 1, 2, 3, 4, 5 };

		Color[] colors = new Color[mesh.vertices.Length];
		for (int i = 0; i < mesh.vertices.Length; i++)
		{			
			colors[i] = Color.black;
		}
		mesh.colors = colors;
	}

	/// <summary>
	/// Start this instance.
	/// </summary>
	void Start () 
	{
		
	}
	
	/// <summary>
	/// Update this instance.
	/// </summary>
	void Update () 
	{
		
	}
}
