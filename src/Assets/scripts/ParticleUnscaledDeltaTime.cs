using UnityEngine;

public class ParticleUnscaledDeltaTime : MonoBehaviour {

    ParticleSystem particleSystem;
    // Use this for initialization
    void Start () {
        particleSystem = GetComponent<ParticleSystem>();
    }
	
	// Update is called once per frame
	void Update () {
        particleSystem.Simulate(Time.unscaledDeltaTime, true, false);
    }
}
