/*
 * Moves the object along a ballistic arc to a point 30 units along x, with vertical speed chosen
 * so the arc peaks at height 10 under gravity g. Start solves for the flight time and velocities,
 * and Update places the object from the total elapsed time.
 */
using UnityEngine;

public class TempCurveTeset : MonoBehaviour {

	private float _timer;

	// Use this for initialization
	void Start () 
	{
		STARTPOS = transform.position;
		ENDPOS = new Vector3(STARTPOS.x + 30f, STARTPOS.y, STARTPOS.z);
		MAX_HIGHT = 10f;

		float h0 = ENDPOS.y - STARTPOS.y;
		float h  = MAX_HIGHT - STARTPOS.y;

		// vy^2 = 2gh
		_velocityY = Mathf.Sqrt (2f * g * h);
		float A = g;
		float B = -2 * _velocityY;
		float C = 2 * h0;
		// The larger root of g t² − 2 vy t + 2 h0 = 0 is the landing time; from y 0, vy is 14, so
		// t = 56 / 19.6 ≈ 2.86 s and the x speed is about 10.5.
		_flightTime = (-B + Mathf.Sqrt ( (B*B) - (4* A * C)))/(2*A);

		_velocityX = - (STARTPOS.x - ENDPOS.x) / _flightTime;
		_velocityZ = - (STARTPOS.z - ENDPOS.z) / _flightTime;
		_t = 0.0f;
	}

	void OnDrawGizmos()
	{
		Gizmos.color = Color.magenta;
		Gizmos.DrawLine (Vector3.zero, transform.localPosition);
	}

	private float _t;
	private float g = 9.8f;
	private float _velocityX;
	private float _velocityY;
	private float _velocityZ;
	private float v;
	private float MAX_HIGHT;
	private Vector3 STARTPOS;
	private Vector3 ENDPOS;
	private float _flightTime;
	// Update is called once per frame
	void Update () 
	{
		_t += Time.deltaTime;
		float x = STARTPOS.x + _velocityX * _t;
		// Position is computed in closed form from _t and is not accumulated, so frame rate
		// changes do not add drift.
		float y = STARTPOS.y + _velocityY * _t - 0.5f * g * _t * _t;
		float z = STARTPOS.z + _velocityZ * _t;
		transform.localPosition = new Vector3(x, y, z);
	}
}
