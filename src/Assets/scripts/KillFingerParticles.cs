using UnityEngine;

public class KillFingerParticles : MonoBehaviour {

    ParticleSystem sparkles;

	// Use this for initialization
	void Start () {

        sparkles = transform.Find("Child/Sparkles").GetComponent<ParticleSystem>();
	
	}
	
    // Update is called once per frame
    void Update () {

	
	}

    public void killParticles()
    {
        sparkles.Clear();
    }

    public void startParticles()
    {
        sparkles.Play();
    }
}
