/*
 * Moves a GameObject along a Catmull-Rom spline through controlPoints and draws that spline as
 * gizmos in the editor. PutOnPath maps a fraction in [0, 1] to one curve segment and evaluates it
 * with OneCR. The first and last control points only shape the ends, so the path runs from
 * controlPoints[1] to controlPoints[Length - 2].
 */
using UnityEngine;

namespace drataVio.core {

	public class vTween : MonoBehaviour {

		public bool showHandles;
		public Vector3[] controlPoints;

		public void PutOnPath(GameObject go, float at) {
			if (at < 0 || at > 1) {
				throw new System.ArgumentOutOfRangeException("at", at, "[0, 1]");
			}

			// Example: with 6 points there are 3 segments; at = 0.5 gives pp = 1.5, so segment 1
			// with u = 0.5 uses points 1 to 4.
			int num_patch = controlPoints.Length - 3;
			float pp = num_patch * at;

			if (num_patch - pp <= Mathf.Epsilon) {
				go.transform.localPosition = controlPoints[num_patch+1];
			} else {
				int patch = (int)pp;
				float u = pp - patch;
				if(patch < num_patch) {
					go.transform.localPosition = OneCR(u, controlPoints[patch], controlPoints[patch+1], controlPoints[patch+2], controlPoints[patch+3]);
				}
			}
		}

		private static Vector3 OneCR(float t, Vector3 p0, Vector3 p1, Vector3 p2, Vector3 p3) {

			var v1 = 2 * p1;
			var v2 = p2 - p0;
			var v3 = 2 * p0 - 5 * p1+ 4*p2 - p3;
			var v4 = - p0 + 3 * (p1 - p2) + p3;

			return 0.5f * ( v1 + t * (v2 + t * (v3 + t * v4)) );
		}

		private void OnDrawGizmosSelected() {

			Gizmos.color = Color.white;

			for (int i=1; i < controlPoints.Length-2; i++) {

				Vector3 p0 = controlPoints[i-1];
				Vector3 p1 = controlPoints[i];
				Vector3 p2 = controlPoints[i+1];
				Vector3 p3 = controlPoints[i+2];
				
				Vector3 p_prev = p1;
				Gizmos.DrawCube(p_prev, 0.05f * Vector3.one);

				for (float t = 0.1f; t < 1f; t+=0.1f) {
					var pos = OneCR(t, p0, p1, p2, p3);
					Gizmos.DrawLine(p_prev, pos);
					p_prev = pos;
				}
				
				Gizmos.DrawLine(p_prev, p2);
			}

			Gizmos.DrawCube(controlPoints[controlPoints.Length -2], 0.05f * Vector3.one);	//	last point
		}

	}
}
