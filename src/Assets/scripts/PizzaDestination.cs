/*
 * Marks a delivery destination and whether it sits on the inner circle.
 */
using UnityEngine;

public class PizzaDestination : MonoBehaviour {

    public bool onInnerCircle;
}
