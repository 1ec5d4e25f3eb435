using UnityEngine;

public class TriggeredLifeTime : MonoBehaviour {
    
	public float lifeTime = 15.0f;
    float _endLife = 100;
    bool _active;
    
	// Use this for initialization
	void Start () {
		
	}

	/// <summary>
	/// The countdown starts only here. Calling this again restarts it from the current time.
	/// </summary>
	public void ActivateDestroy()
	{
		_active = true;
		_endLife = Time.time + lifeTime;
	}
	// Update is called once per frame
	void Update () {
		// Until activated, _endLife is never checked.
		if (!_active) return;
		if(Time.time >= _endLife)
		{
			
			Destroy(this.gameObject);
		}
	}
}
