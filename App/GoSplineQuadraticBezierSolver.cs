using UnityEngine;
using System.Collections.Generic;

public class GoSplineQuadraticBezierSolver : AbstractGoSplineSolver
{
	public GoSplineQuadraticBezierSolver( List<Vector3> nodes )
	{
		// The list is kept by reference, not copied, so later changes to it move the curve.
		_nodes = nodes;
	}

	/// <summary>
	/// instead of the numerical integration used by getApproximateLength we can actually solve the equation for arc-length which involves 
	/// taking the integral of the bezier function.
	/// </summary>
	protected float quadBezierLength( Vector3 startPoint, Vector3 controlPoint, Vector3 endPoint )
	{
		var a = new Vector3[2];
		a[0] = controlPoint - startPoint;
		a[1] = startPoint - 2 * controlPoint + endPoint;

		float length = 0;
		// A zero second difference means the control point is the midpoint and the curve is a
		// straight segment.
		if( a[1] != Vector3.zero )
		{
			// A, B and C are the t², t and constant coefficients of the squared speed |B'(t)|²,
			// integrated in closed form over t from 0 to 1.
			var A = 4.0f * Vector3.Dot( a[1], a[1] );
			var B = 8.0f * Vector3.Dot( a[0], a[1] );
			var C = 4.0f * Vector3.Dot( a[0], a[0] );

			var discriminant = 4.0f * C * A - B * B;
			var twoAplusB = 2.0f * A + B;
			var sumABC = A + B + C;
			var quarterOverA = 0.25f / A;
			var logFactor = discriminant / ( 8.0f * Mathf.Pow( A, 1.5f ) );

			length = quarterOverA * ( twoAplusB * Mathf.Sqrt( sumABC ) - B * Mathf.Sqrt( C ) ) + logFactor * ( Mathf.Log( 2.0f * Mathf.Sqrt( A * sumABC ) + twoAplusB ) - Mathf.Log( 2.0f * Mathf.Sqrt( A * C ) + B ) );
		}
		else
		{
			// Straight case: start (0,0,0), control (1,0,0) and end (2,0,0) give 2 * 1 = 2.
			length = 2.0f * a[ 0 ].magnitude;
		}

		return length;
	}


	public override void closePath()
	{
	}
	
	
	/// <summary>
	/// Expects at least three nodes; t = 0 gives node 0 and t = 1 gives node 2.
	/// </summary>
	public override Vector3 getPoint( float t )
	{
		var oneMinusT = 1f - t;
	
		// nasty but effective quadratic bezier implementation
		return oneMinusT * oneMinusT * _nodes[0] + 2 * oneMinusT * t * _nodes[1] + t * t * _nodes[2];
	}

	
	public override void drawGizmos()
	{
		var color = Gizmos.color;
		Gizmos.color = Color.red;
		
		// draw the control points
		Gizmos.DrawLine( _nodes[0], _nodes[1] );
		Gizmos.DrawLine( _nodes[1], _nodes[2] );
	
		Gizmos.color = color;
	}
}
