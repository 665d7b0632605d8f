using UnityEngine;

public class CanvasActivator : MonoBehaviour
{
    public GameObject canvas;

    // Use this for initialization
    void Awake()
    {
        canvas.SetActive(true);
    }

    // Update is called once per frame
    void Update()
    {

    }
}
