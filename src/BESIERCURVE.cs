using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Returns a curve through repeated linear interpolation of all input points, so the first and last
/// inputs are the curve's ends and the inner ones only pull it.
/// </summary>
public class BesierCurve : MonoBehaviour
{
	//anArray = the array of points
	//smooth = the number of points per leg
	public static Vector3[] SmoothCurve(Vector3[] anArray, float smooth)
	{
		List<Vector3> tempCurve;
		List<Vector3> outCurve;
		int noPts = 0; // no of points in curve
		int noCurvePts = 0; // no of points in bezier smoothed curve
		
		if (smooth < 1)
			smooth = 1;
		
		noPts = anArray.Length;		// number of points on the 'normal' curve
		// With 3 points and smooth 4 this gives 11, and the loop below emits 12 samples from t=0
		// to t=1 inclusive.
		noCurvePts = noPts * Mathf.RoundToInt(smooth) - 1; // number of points on the smooth curve
		outCurve = new List<Vector3>(noCurvePts); // the smoothed curve
		float t = 0.0f;

		// From 0 to noCurvePts
		for (int j = 0; j < noCurvePts + 1; j++)
		{
			
			// InverseLerp maps j onto 0..1; when noCurvePts is 0 (a single point with smooth 1) it
			// returns 0 for every j.
			t = Mathf.InverseLerp(0, noCurvePts, j);
			// We need to make a copy of the anArray here
			tempCurve = new List<Vector3>(anArray);
		
			// Each pass shortens the live part by one; after the last pass element 0 is the curve
			// point at t.
			for (int i = noPts - 1; i > 0; i--)
			{
				for (int n = 0; n < i; n++)
				{
					tempCurve[n] = (1 - t) * tempCurve[n] + t * tempCurve[n + 1];
				}
			}
			outCurve.Add(tempCurve[0]);
		}
		
		return outCurve.ToArray();
	}
}
