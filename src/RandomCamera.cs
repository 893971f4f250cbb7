/*
 * Moves the camera along a four-point path sampled with iTween.PointOnPath while it looks at
 * _target, which starts at quabetixLogo. While Time.time is below dropTime the path slides
 * forward: once fraction passes two thirds, the points shift by one and a new random point is
 * added. After dropTime the children of quabetix become non-kinematic so that physics drops them,
 * and the camera and target ease toward a fixed position and gameLogo.
 */
using UnityEngine;

[System.Serializable]
public class RandomCamera : MonoBehaviour
{
	public float speed = 2.0f;
	private float randomPointsEnd = 2.0f;
	private float dropTime = 4.0f;
	public Transform _target;
	public Transform quabetixLogo;
	public Transform gameLogo;
	private Transform[] markers = new Transform[4];
	private Vector3[] path = new Vector3[4];
	private float fraction = 0.0f;
	private float _speed = 0.0f;
	private float boundary = 2.0f / 3.0f;
	private bool godown;
	
	public Transform quabetix;
	public Transform cubes;
	public Transform games;
	void Start()
	{
		for (int i = 0; i < path.Length; i++)
		{
			if(i < 10)
				path[i] = new Vector3(0.0f, 0.0f, -1.0f);
			else
				path[i] = RandomPoint();

			GameObject gm = new GameObject();
			gm.transform.localScale = new Vector3(0.2f, 0.2f, 0.2f);
			gm.transform.position = path[i];
			markers[i] = gm.transform;
		}
		
		// Turns speed into a fraction per second: a path 4 units long with speed 2 advances 0.5
		// per second.
		_speed = speed / GetPathLength();
		
		_target.position = quabetixLogo.position;
	}
	
	void Update()
	{
		if (Time.time < dropTime)
		{
			transform.position = iTween.PointOnPath(path, fraction);
			transform.LookAt(_target);
			
			fraction += Time.deltaTime * _speed;
			if(fraction > boundary)
			{
				// Making the current position path[1] and resetting fraction to one third lets
				// sampling resume near where the camera already is.
				path[0] = path[1];
				path[1] = transform.position;
				path[2] = path[3];
				path[3] = RandomPoint();
				fraction = 1.0f / 3.0f;
				_speed = speed / GetPathLength();
				SetMarkers();
			}
		}
		else
		{
			if (!godown)
			{
				foreach (Transform item in quabetix)
				{
					item.GetComponent<Rigidbody>().isKinematic = false;
					item.GetComponent<Rigidbody>().WakeUp();
				}
				godown = true;
			}
		}
		
		if (godown)
		{
			// Lerp by Time.deltaTime*2 covers a share of the remaining distance each frame, which
			// slows the move as it nears the goal.
			_target.position = Vector3.Lerp(_target.position, gameLogo.position, Time.deltaTime * 2);
			transform.position = Vector3.Lerp(transform.position, new Vector3(0, -1.0f, -1.5f), Time.deltaTime * 2);
			transform.LookAt(_target);
		}
	}
	
	void SetMarkers()
	{
		for (int i = 0; i < markers.Length; i++)
			markers[i].position = path[i];
	}
	
	float GetPathLength()
	{
		float length = 0;
		for (int i = 1; i < path.Length; i++)
			length += Vector3.Distance(path[i-1], path[i]);
		
		return length;
	}
	
	Vector3 RandomPoint()
	{
		// Random points are made only before randomPointsEnd; after that each new point is the
		// fixed start position, so the path settles there before the drop.
		if(Time.time < randomPointsEnd)
		{
			float x = Random.Range(-0.5f, 0.5f);
			float y = Random.Range(-0.3f, 0.3f);
			float z = Random.Range(-0.3f, -1.0f);
			
			return new Vector3(x, y, z);
		}
		else
			return new Vector3(0.0f, 0.0f, -1.0f);
	}
}
