using UnityEngine;

public class CarGallery : MonoBehaviour 
{
    //each gallery one holds every car with different speeds i.e. slowCars.Length = 4, is SLOW_0 SLOW_1 SLOW_2 SLOW_3
    public GameObject[] slowCars;
    public GameObject[] averageCars;
    public GameObject[] fastCars;





    //Returns prefab depending on the speed and index
    public GameObject getSlowCar(int index)
    {
        return slowCars[index];
    }

    public GameObject getAverageCar(int index)
    {
        return averageCars[index];
    }

    public GameObject getFastCar(int index)
    {
        return fastCars[index];
    }
}
