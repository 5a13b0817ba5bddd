// GoKit stand-in: the base that spline solvers such as the project's GoSplineQuadraticBezierSolver derive from.
using System.Collections.Generic;
using UnityEngine;

public abstract class AbstractGoSplineSolver
{
	protected List<Vector3> _nodes;

	public abstract void closePath();

	// The point at t in 0..1 along the curve.
	public abstract Vector3 getPoint(float t);

	public virtual void drawGizmos() { }
}
