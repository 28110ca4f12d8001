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
		ty = Mathf.Sqrt (2f * g * h);
		float A = g;
		float B = -2 * ty;
		float C = 2 * h0;
		dat = (-B + Mathf.Sqrt ( (B*B) - (4* A * C)))/(2*A);

		tx = - (STARTPOS.x - ENDPOS.x) / dat;
		tz = - (STARTPOS.z - ENDPOS.z) / dat;
		_t = 0.0f;
	}

	void OnDrawGizmos()
	{
		Gizmos.color = Color.magenta;
		Gizmos.DrawLine (Vector3.zero, transform.localPosition);
	}

	private float _t;
	private float g = 9.8f;
	private float tx;
	private float ty;
	private float tz;
	private float v;
	private float MAX_HIGHT;
	private Vector3 STARTPOS;
	private Vector3 ENDPOS;
	private float dat;
	// Update is called once per frame
	void Update () 
	{
		_t += Time.deltaTime;
		float x = STARTPOS.x + tx * _t;
		float y = STARTPOS.y + ty * _t - 0.5f * g * _t * _t;
		float z = STARTPOS.z + tz * _t;
		transform.localPosition = new Vector3(x, y, z);
	}
}
