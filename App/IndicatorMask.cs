/*
 * Draws a circular progress mask: UpdateMesh clamps a fraction to 0–1, turns it into an angle
 * measured clockwise from twelve o'clock, moves the round2 marker to that point on an orbit, and
 * rebuilds this object's mesh as a fan covering the sweep from that angle around to twelve
 * o'clock. With countdown set, the angle is reversed, so the covered part grows as the fraction
 * falls. Near either end, both round pieces are squeezed horizontally so they fade out smoothly.
 */
using UnityEngine;

public class IndicatorMask : MonoBehaviour
{
	public bool countdown = true;
	public bool isKitchenTimer = false;
	public Transform round1;
	public Transform round2;
	
	public void UpdateMesh(float newPercent)
	{
		if (newPercent > 1f) { newPercent = 1f; }
		else if (newPercent < 0f) { newPercent = 0f; }
		
		
		// The angle is in radians and grows clockwise, because x takes the sine and y takes the
		// cosine. For example, a fraction of 0.25 gives π/2, which is three o'clock.
		float angle = newPercent * 2f * Mathf.PI;
		if (countdown) { angle = (2f * Mathf.PI) - angle; }
		
		float sin = Mathf.Sin(angle);
		float cos = Mathf.Cos(angle);
		float orbitRadius     = 35.81757f; 
		float kitchenOrbitRadius = 23.82f;
		
		// The kitchen timer uses a smaller orbit, 23.82 instead of 35.81757.
		if (isKitchenTimer)	orbitRadius = kitchenOrbitRadius;
		
		round2.transform.localPosition = new Vector3(orbitRadius * sin, orbitRadius * cos, -3f);
		round2.transform.localRotation = Quaternion.Euler(0, 0, ((2f * Mathf.PI) - angle) * Mathf.Rad2Deg);
		
		// Within 0.05 of either end, the x scale shrinks linearly to zero. For example, 0.98
		// becomes 1 − 0.98 = 0.02, and 0.02 / 0.05 gives a scale of 0.4.
		if (newPercent > 0.95f || newPercent < 0.05f)
		{
			float percent = newPercent;
			if (newPercent > 0.95)
			{
				percent = 1f - percent;
			}
			
			Vector3 newScale = new Vector3(percent / ((1f - 0.95f)), 1f, 1f);
			round1.transform.localScale = newScale;
			round2.transform.localScale = newScale;
		}
		else
		{
			Vector3 newScale = new Vector3(1f, 1f, 1f);
			round1.transform.localScale = newScale;
			round2.transform.localScale = newScale;
		}

		
		float orbitRadMag = 52f;
		
		// dia is 52·√2, about 73.54. The fan's outer edges join points on the axes at this
		// distance, so each edge passes 52 units from the centre, and the mask covers a circle of
		// radius 52.
		float dia = Mathf.Sqrt((2f * orbitRadMag) * (orbitRadMag));
		
		float x = dia * sin;
		float y = dia * cos;

		Mesh m = GetComponent<MeshFilter>().mesh;
		m.Clear();
		
		// An angle of 2π leaves nothing to cover, so the mesh stays empty after the Clear above.
		if ((countdown && newPercent <= 0f) || (!countdown && newPercent >= 1f))
		{
			return;
		}
		
		if (angle < 1 * Mathf.PI * 0.5f)
		{
			// Only the top right pie piece
			m.vertices  = new Vector3[] {new Vector3(0f, 0f, 0f), new Vector3(x, y, 0), new Vector3(dia, 0, 0), new Vector3(0, -dia, 0), new Vector3(-dia, 0, 0), new Vector3(0, dia, 0)};
			// UVs map the square from −dia to dia onto 0–1, which puts the centre at 0.5, 0.5.
			m.uv        = new Vector2[] {new Vector2(0.5f, 0.5f), new Vector2((x + dia) / (2 * dia), (y + dia) / (2 * dia)), new Vector2(1, 0.5f), new Vector2(0.5f, 0), new Vector2(0, 0.5f), new Vector2(0.5f, 1)};
			m.triangles = new int[] {0, 1, 2, 0, 2, 3, 0, 3, 4, 0, 4, 5};
		}
		else if (angle < 2 * Mathf.PI * 0.5f)
		{
			// Top right pie piece, and top left pie piece
			m.vertices  = new Vector3[] {new Vector3(0f, 0f, 0f), new Vector3(x, y, 0), new Vector3(0, -dia, 0), new Vector3(-dia, 0, 0), new Vector3(0, dia, 0)};
			m.uv        = new Vector2[] {new Vector2(0.5f, 0.5f), new Vector2((x + dia) / (2 * dia), (y + dia) / (2 * dia)), new Vector2(0.5f, 0), new Vector2(0, 0.5f), new Vector2(0.5f, 1)};
			m.triangles = new int[] {0, 1, 2, 0, 2, 3, 0, 3, 4};
		}
		else if (angle < 3 * Mathf.PI * 0.5f)
		{
			// Top right pie piece, top left, and bottom left
			m.vertices  = new Vector3[] {new Vector3(0f, 0f, 0f), new Vector3(x, y, 0), new Vector3(-dia, 0, 0), new Vector3(0, dia, 0)};
			m.uv        = new Vector2[] {new Vector2(0.5f, 0.5f), new Vector2((x + dia) / (2 * dia), (y + dia) / (2 * dia)), new Vector2(0, 0.5f), new Vector2(0.5f, 1)};
			m.triangles = new int[] {0, 1, 2, 0, 2, 3};
		}
		else
		{
			// Only the top right
			m.vertices  = new Vector3[] {new Vector3(0f, 0f, 0f), new Vector3(x, y, 0), new Vector3(0, dia, 0)};
			m.uv        = new Vector2[] {new Vector2(0.5f, 0.5f), new Vector2((x + dia) / (2 * dia), (y + dia) / (2 * dia)), new Vector2(0.5f, 1)};
			m.triangles = new int[] {0, 1, 2};
		}
	}
	
	void Start ()
	{
	
	}
	
	void Update ()
	{
	
	}
}
