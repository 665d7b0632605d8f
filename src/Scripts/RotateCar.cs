/*
 * Spins the car and tube points of one garage display about the world y axis at 21 degrees per
 * second, but only while the Garage's selected category equals this object's category and no
 * elevation animation is running. The two public methods set and clear that animation flag on the
 * Garage.
 */
using UnityEngine;

public class RotateCar : MonoBehaviour
{
    private Garage garage;
    private const int SLOW = 0; 
    private const int AVERAGE = 1; 
    private const int FAST = 2; 
    private int selectedCategory;
    public int category = 0; 

    private Transform tubeCircle;
    private Transform carCircle;
    
    void Start()
    {
        garage = FindObjectOfType<Garage>();
        carCircle = transform.Find("CarPoint").transform;
        tubeCircle = transform.Find("TubePoint").transform;
    }

    void FixedUpdate ()
    {
        selectedCategory = garage.getSelectedCategory();

        if(!garage.isAnimating() && selectedCategory == category)
        {
            carCircle.Rotate(0, 21 * Time.deltaTime, 0, Space.World);
            tubeCircle.Rotate(0, 21 * Time.deltaTime, 0, Space.World);
        }
    }

    public void elevationAnimationInProgress()
    {
        garage.setAnimationProgress(true);
        
    }

    public void elevationAnimationFinished()
    {
        garage.setAnimationProgress(false);


        
    }
}
