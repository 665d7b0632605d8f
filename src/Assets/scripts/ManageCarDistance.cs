/*
 * Keeps a car spaced behind the next car of its convoy. Each physics step it rebuilds world points
 * at its front and back and turns the gap to the next car's back point into degrees and arc
 * length. While the two cars share a circle and direction, it pushes opposite extra angle speeds
 * onto them and copies the leader's speed. If they drift apart, or the circle or direction
 * differs, it unlinks them.
 */
using UnityEngine;

public class ManageCarDistance : MonoBehaviour {

    Bounds frontBounds;
    Bounds backBounds;

    float frontCenterX;
    float backCenterX;

    GameObject front;
    GameObject back;

    Vector3 backPosition;
    Vector3 frontPosition;

    CarMovement myCar;
    Objects objects;
    CarMovement nextCar;

    /// <summary>
    /// Scaled once in Start by the difficulty coefficient; changeAmount values within plus or minus
    /// this value give no correction.
    /// </summary>
    private float NEEDED_TIME_FOR_SPEED_UP = .1f;

    // Use this for initialization
    void Start()
    {

        float difficultyCoefficient = GameData.getDifficultyCoefficient();
        NEEDED_TIME_FOR_SPEED_UP = NEEDED_TIME_FOR_SPEED_UP * difficultyCoefficient;

        myCar = GetComponent<CarMovement>();
        front = transform.Find("Front").gameObject;
        back = transform.Find("Back").gameObject;

        frontCenterX = front.GetComponent<CapsuleCollider>().center.x;
        backCenterX = back.GetComponent<BoxCollider>().center.x;

        // Bounds are read once, so the end points keep the world-space sizes the colliders had at
        // Start.
        frontBounds = front.GetComponent<CapsuleCollider>().bounds;
        backBounds = back.GetComponent<BoxCollider>().bounds;

        objects = GameObject.Find("Game Manager").GetComponent<Objects>();

	}
    void FixedUpdate()
    {
        setFrontPoint();
        setBackPoint();


        nextCar = myCar.getNextCar();

        if (myCar.getNextCar() != null)
        {
            if (myCar.getNextCar().activeCircle == myCar.activeCircle && myCar.getNextCar().carTurnsClockwise == myCar.carTurnsClockwise)
            {
                var distance = getDistanceBetweenNextCar(nextCar);

                // Degrees become arc length: a 10 degree gap on a perimeter of 36 gives 1. Gaps
                // between -2 and 1 are corrected, gaps above 1 break the convoy, and other values
                // leave the cars alone.
                float timeBetweenCars = ((distance / 360.0f) * nextCar.getPerimeter());

                if (timeBetweenCars > -2f && timeBetweenCars < 1f)
                {
                    var nextSwitchPoint = objects.getNextAnySwitchPoint(nextCar, nextCar.carType);

                    float angleDrift;

                    if (nextCar.carTurnsClockwise)
                    {
                        // Angle from the next car to its next switch point, with the operands
                        // swapped for counter-clockwise travel.
                        angleDrift = nextSwitchPoint.getAnglePosition(nextCar.activeCircle.GetComponent<Circle>()) - nextCar.anglePosition;
                    }
                    else
                    {
                        angleDrift = nextCar.anglePosition - nextSwitchPoint.getAnglePosition(nextCar.activeCircle.GetComponent<Circle>());
                    }

                    // Drift over angle speed per second: a drift of 30, getAngleSpeed() of 0.6 and
                    // a 0.02 step give 30 / 30 = 1.
                    float changeAmount = angleDrift / ( nextCar.getAngleSpeed() / Time.deltaTime );

                    float speedCoefficient;

					if ( changeAmount > -NEEDED_TIME_FOR_SPEED_UP && changeAmount < NEEDED_TIME_FOR_SPEED_UP ) {

                        speedCoefficient = 0;
					}
					else
					{
                        // Continuing the example, a 5 degree gap gives 5 / 1 * 0.02 = 0.1; a
                        // smaller changeAmount gives a larger correction.
                        speedCoefficient = distance / changeAmount * Time.deltaTime;
					}

                    // Skips the step when the division yields no number, such as zero drift over
                    // zero angle speed.
                    if (!float.IsNaN(speedCoefficient))
                    {
                        speedCoefficient = Mathf.Abs(speedCoefficient);

                        // The magnitude goes to both cars with opposite signs; which car gains
                        // depends on the turning direction and on whether the gap is negative.
                        if (nextCar.carTurnsClockwise)
                        {
                            if (timeBetweenCars < 0)
                            {
                                myCar.addExtraAngleSpeed(-speedCoefficient);
                                nextCar.addExtraAngleSpeed(speedCoefficient);
                            }
                            else
                            {
                                myCar.addExtraAngleSpeed(speedCoefficient);
                                nextCar.addExtraAngleSpeed(-speedCoefficient);
                            }
                        }
                        else
                        {
                            if (timeBetweenCars < 0)
                            {
                                myCar.addExtraAngleSpeed(speedCoefficient);
                                nextCar.addExtraAngleSpeed(-speedCoefficient);
                            }
                            else
                            {
                                myCar.addExtraAngleSpeed(-speedCoefficient);
                                nextCar.addExtraAngleSpeed(speedCoefficient);
                            }
                        }

                        // When this car could go at least as fast as the leader, it takes the
                        // leader's speed, with the adjust speed taken from the convoy break speed
                        // if the leader has no next car, else from the leader's own adjust speed.
                        if (myCar.getStartSpeed() >= nextCar.getSpeed())
                        {
                            if (nextCar.getNextCar() == null)
                            {
                                myCar.setSpeed(nextCar.getSpeed());
                                myCar.setAdjustSpeed(nextCar.getConvoyBreakSpeed());
                            }
                            else
                            {
                                myCar.setSpeed(nextCar.getSpeed());
                                myCar.setAdjustSpeed(nextCar.getAdjustSpeed());
                            }
                        }
                    }

                }
                else if (timeBetweenCars > 1)
                {
                    UnityEngine.Debug.Log("break convoy 1");
                    breakConvoy();
                }
            }
            else
            {
                UnityEngine.Debug.Log("break convoy 2");
                breakConvoy();
            }
            
        }

    }

    void breakConvoy()
    {
        // The next car is reached through myCar.getNextCar(), so this must run before the forward
        // link is cleared.
        myCar.getNextCar().setPreviousCar(null);
        myCar.setNextCar(null);

        myCar.cancelMemberOfConvoy();
    }

    void setFrontPoint()
    {
        // Local x of the front collider's low-x side: center minus half the width.
        float pointX = -frontBounds.size.x * 0.5f + frontCenterX;

        float rotationAngle = this.gameObject.transform.rotation.eulerAngles.y;

        float offsetX = front.transform.position.x;
        float offsetZ = front.transform.position.z;

        // Rotating by the negative yaw carries the local x offset into world x and z as Unity's y
        // rotation does; at a yaw of 90, an offset of 2 lands 2 units toward -z of the front
        // object.
        float pointTransformedX = Mathf.Cos(-rotationAngle * (Mathf.PI / 180)) * (pointX) + offsetX;
        float pointTransformedZ = Mathf.Sin(-rotationAngle * (Mathf.PI / 180)) * (pointX) + offsetZ;

        frontPosition = new Vector3(pointTransformedX, 1f, pointTransformedZ);
    }

    void setBackPoint()
    {
        // High-x side of the back collider, opposite to the side the front point uses.
        float pointX = backBounds.size.x * 0.5f + backCenterX;

        float rotationAngle = this.gameObject.transform.rotation.eulerAngles.y;

        float offsetX = back.transform.position.x;
        float offsetZ = back.transform.position.z;

        float pointTransformedX = Mathf.Cos(-rotationAngle * (Mathf.PI / 180)) * (pointX) + offsetX;
        float pointTransformedZ = Mathf.Sin(-rotationAngle * (Mathf.PI / 180)) * (pointX) + offsetZ;

        backPosition = new Vector3(pointTransformedX, 1f, pointTransformedZ);
    }
    
    public Vector3 getBackPoint()
    {
        return backPosition;
    }

    // 0.1 guvenlik icin
    public Vector3 getCarBackPoint()
    {
        // Low-x side of the back collider, pushed 0.1 further along local -x, returned at height
        // 0.01.
        float pointX = -backBounds.size.x * 0.5f + backCenterX - .1f;

        float rotationAngle = this.gameObject.transform.rotation.eulerAngles.y;

        float offsetX = back.transform.position.x;
        float offsetZ = back.transform.position.z;

        float pointTransformedX = Mathf.Cos(-rotationAngle * (Mathf.PI / 180)) * (pointX) + offsetX;
        float pointTransformedZ = Mathf.Sin(-rotationAngle * (Mathf.PI / 180)) * (pointX) + offsetZ;

        return new Vector3(pointTransformedX, .01f, pointTransformedZ);
    }

    public Vector3 getFrontPoint()
    {
        return frontPosition;
    }

    private float getDistanceBetweenNextCar(CarMovement nextCarMovement)
    {

        ManageCarDistance nextCarManageCar = nextCarMovement.GetComponent<ManageCarDistance>();

        float distance;

        if (nextCarMovement.carTurnsClockwise)
        {
            // Both angles are taken on this car's circle; for clockwise travel the gap is positive
            // when the leader's back has the larger angle.
            distance = getAngleOnCircle(nextCarManageCar.getBackPoint(), myCar.activeCircle) - getAngleOnCircle(frontPosition, myCar.activeCircle);
        }
        else
        {
            distance = getAngleOnCircle(frontPosition, myCar.activeCircle) - getAngleOnCircle(nextCarManageCar.getBackPoint(), myCar.activeCircle);

        }

        return distance;

    }

    private float getAngleOnCircle(Vector3 objectPosition, GameObject activeCircle)
    {
        // calculate angle
        var angle = 180 / Mathf.PI * Mathf.Atan2(activeCircle.transform.position.z - objectPosition.z, activeCircle.transform.position.x - objectPosition.x);

        angle = angle + 270;

        // With the +270 this maps +z of the center to 0, +x to 90, -z to 180 and -x to 270, so
        // angles grow clockwise seen from above; after the wrap, results lie in [0, 360).
        angle = angle - 2 * Mathf.Abs(90 - Mathf.Abs(angle));

        if (angle < 0)
        {
            angle = angle + 360;
        }
        
        else if (angle > 360)
        {
            angle = angle - 360;
        }

        return angle;
    }

    public Vector3 getCameraPoint()
    {
        // The point sits 1.5 units along the rotated local x axis from the car position shifted by
        // 2 in x and z, at height 6.
        float cameraDistance = 1.5f;
        float rotationAngle = this.gameObject.transform.rotation.eulerAngles.y;

        float offsetX = transform.position.x + 2;
        float offsetZ = transform.position.z + 2;

        float pointTransformedX = Mathf.Cos(-rotationAngle * (Mathf.PI / 180)) * (cameraDistance) + offsetX;
        float pointTransformedZ = Mathf.Sin(-rotationAngle * (Mathf.PI / 180)) * (cameraDistance) + offsetZ;

        return new Vector3(pointTransformedX, 6, pointTransformedZ);
    }

}
