using UnityEngine;

public class MaterialRemoveShine : MonoBehaviour {

	public float glossiness;
	private Material[] materials;

	// Use this for initialization
	void Start () {
		materials = GetComponent<MeshRenderer> ().materials;
	}
	
	// Update is called once per frame
	void Update () {
		for (int i = 0; i < materials.Length; i++) {
			materials[i].SetFloat("_Glossiness", glossiness);
		}
	}
}
