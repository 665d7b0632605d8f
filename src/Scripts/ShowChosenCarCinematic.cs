/*
 * Replaces the placeholder cars of a cinematic scene with the cars the player chose, grouped by
 * speed class. Start collects every CarCinematic in the scene and sorts them into slow, average
 * and fast lists. It reads the chosen gallery indices for each class from PlayerPrefsX, and for
 * each valid choice it creates the gallery prefab at a placeholder's position and rotation and
 * then destroys the placeholder. removeAndAddComponents turns each new instance into a cinematic
 * car by removing its gameplay components and giving it a fresh CarCinematic with the
 * placeholder's circle, angle, direction and speed settings.
 */
using System.Collections.Generic;
using UnityEngine;

public class ShowChosenCarCinematic: MonoBehaviour {

    public GameObject carGalleryPrefab;

    // Use this for initialization
    void Start () {
        List<CarCinematic> cars = new List<CarCinematic>();
        cars.AddRange(FindObjectsOfType<CarCinematic>());

        int[] chosenSlowCars = PlayerPrefsX.GetIntArray("chosenSlowCars");
        int[] chosenAverageCars = PlayerPrefsX.GetIntArray("chosenAverageCars");
        int[] chosenFastCars = PlayerPrefsX.GetIntArray("chosenFastCars");

        int slowCount = 0;
        int averageCount = 0;
        int fastCount = 0;

        List<GameObject> slowCars =new List<GameObject>();
        List<GameObject> averageCars = new List<GameObject>();
        List<GameObject> fastCars = new List<GameObject>();

        CarGallery carGallery = carGalleryPrefab.GetComponent<CarGallery>();
        
        for (int i = 0; i < cars.Count; i++)
        {
            if (cars[i].carType == GameData.CarType.SLOW)
            {
                slowCount++;
                slowCars.Add(cars[i].gameObject);
            }
            else if (cars[i].carType == GameData.CarType.AVERAGE)
            {
                averageCount++;
                averageCars.Add(cars[i].gameObject);
            }
            else if (cars[i].carType == GameData.CarType.FAST)
            {
                fastCount++;
                fastCars.Add(cars[i].gameObject);
            }
        }

        // newCarIndex advances only on a replacement, so -1 entries skip a choice without using up
        // a scene car: with choices [-1, 4, 2] and two slow cars, car 4 replaces the first
        // placeholder and car 2 the second.
        int newCarIndex = 0;
        for (int i = 0; i < chosenSlowCars.Length; i++)
        {
            // This loop runs over the choices and stops replacing once every slow placeholder is
            // used.
            if (chosenSlowCars[i] != -1 && slowCars.Count > newCarIndex)
            {
                CarCinematic oldCar = slowCars[newCarIndex].GetComponent<CarCinematic>();
                GameObject newCar = Instantiate(carGallery.getSlowCar(chosenSlowCars[i]), oldCar.transform.position, oldCar.transform.rotation);
                removeAndAddComponents(newCar, oldCar.radius, oldCar.activeCircle, oldCar.anglePosition, oldCar.carTurnsClockwise, oldCar.carType,
                    oldCar.specificSpeedEnabled, oldCar.specificSpeed);
                cars[cars.IndexOf(oldCar)] = newCar.GetComponent<CarCinematic>();

                Destroy(oldCar.gameObject);
                newCarIndex++;
            }
        }

        newCarIndex = 0;
        // Unlike the slow loop, this one runs over the scene cars, so choices past their count are
        // never read: with two average cars and choices [-1, 3, 5], only car 3 is placed.
        for (int i = 0; i < averageCars.Count; i++)
        {
            if (i < chosenAverageCars.Length && chosenAverageCars[i] != -1 && averageCars.Count > newCarIndex)
            {
                CarCinematic oldCar = averageCars[newCarIndex].GetComponent<CarCinematic>();
                GameObject newCar = Instantiate(carGallery.getAverageCar(chosenAverageCars[i]), oldCar.transform.position, oldCar.transform.rotation);
                removeAndAddComponents(newCar, oldCar.radius, oldCar.activeCircle, oldCar.anglePosition, oldCar.carTurnsClockwise, oldCar.carType,
                    oldCar.specificSpeedEnabled, oldCar.specificSpeed);
                cars[cars.IndexOf(oldCar)] = newCar.GetComponent<CarCinematic>();

                Destroy(oldCar.gameObject);
                newCarIndex++;
            }
        }

        newCarIndex = 0;
        for (int i = 0; i < fastCars.Count; i++)
        {
            // Same bounds as the average loop, with the checks in another order.
            if (fastCars.Count > newCarIndex && i < chosenFastCars.Length && chosenFastCars[i] != -1)
            {
                CarCinematic oldCar = fastCars[newCarIndex].GetComponent<CarCinematic>();
                GameObject newCar = Instantiate(carGallery.getFastCar(chosenFastCars[i]), oldCar.transform.position, oldCar.transform.rotation);
                removeAndAddComponents(newCar, oldCar.radius, oldCar.activeCircle, oldCar.anglePosition, oldCar.carTurnsClockwise, oldCar.carType,
                    oldCar.specificSpeedEnabled, oldCar.specificSpeed);
                cars[cars.IndexOf(oldCar)] = newCar.GetComponent<CarCinematic>();

                Destroy(oldCar.gameObject);
                newCarIndex++;
            }
        }
    }

    private void removeAndAddComponents(GameObject car, float radius, GameObject circle, float angle, bool clockwise, GameData.CarType carType,
        bool specificSpeedEnabled, float specificSpeed)
    {
        // Removes the gameplay movement, distance and detector components; Unity applies Destroy
        // at the end of the frame.
        Destroy(car.GetComponent<CarMovement>());
        Destroy(car.GetComponent<ManageCarDistance>());
        Destroy(car.GetComponentInChildren<CarDetector>());

        CarCinematic newCarCinematic = car.AddComponent<CarCinematic>();
        newCarCinematic.activeCircle = circle;
        newCarCinematic.radius = radius;
        newCarCinematic.anglePosition = angle;
        newCarCinematic.carTurnsClockwise = clockwise;
        newCarCinematic.carType = carType;
        // Speed comes from the difficulty setting for the car class, passed as the enum's integer
        // value; an enabled specific speed then replaces it.
        newCarCinematic.setSpeedAccordingToDifficulty((int)carType);

        if (specificSpeedEnabled)
        {
            newCarCinematic.setSpeedAccordingChoice(specificSpeed);
            Debug.Log(specificSpeed);
        }
    }
}
