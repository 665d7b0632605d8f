/*
 * Models one circular track. On Start it gathers the switch points that name it as circle1 or
 * circle2, takes its radius from the nearest of them, and groups each switch with its
 * peerSwitchPoint into SwitchPeers ordered by angle. Angles are bearings in degrees around the
 * centre: getAngleOfObject produces them and getPositionFromAngle turns them back into rim points.
 * adjustTakeCorner and betweenAcuteAngle use the pairs to decide whether a car is on the arc
 * facing the neighbouring circle. Start must run before these queries, since it sets peers and
 * radius.
 */
using UnityEngine;
using System.Collections.Generic;

public class Circle : MonoBehaviour {
	private float radius;
	[SerializeField]
	public bool isQuarter;
	/// <summary>
	/// Filled in Start with pairs of a switch and its peerSwitchPoint when both belong to this
	/// circle.
	/// </summary>
	private List<SwitchPeers> peers;
	private float reverseTimer;
	private bool reverseTimerCounting = false;
	public bool isParkWay;

    /// <summary>
    /// Holds two peer switches so that, measured on the circle passed to the constructor, minPeer's
    /// angle is never larger than maxPeer's; on equal angles peer2 becomes minPeer.
    /// </summary>
    public class SwitchPeers {
    	public SwitchPoint minPeer;
    	public SwitchPoint maxPeer;
    	public int id;

    	public SwitchPeers(SwitchPoint peer1, SwitchPoint peer2, Circle circle) {
    		float angle1, angle2;
    		angle1 = peer1.getAnglePosition(circle);
    		angle2 = peer2.getAnglePosition(circle);
    		if(angle1 < angle2) {
    			minPeer = peer1;
    			maxPeer = peer2;

    		} else {
				minPeer = peer2;
    			maxPeer = peer1;    			
    		}
    	}
    }

	// Use this for initialization
	void Start () {
		// Park-way circles still run the setup below; only their mesh is hidden.
		if(isParkWay) {
			GetComponent<MeshRenderer>().enabled = false;
		}
		Objects objectController = GameObject.Find("Game Manager").GetComponent<Objects>();
		List<SwitchPoint> switches = new List<SwitchPoint>();
		peers = new List<SwitchPeers>();
		SwitchPoint[] allSwitches = objectController.getSwitches();
		for(int i = 0;i < allSwitches.Length;i++) {
			// A switch whose circle1 and circle2 are both this object is added twice.
			if(allSwitches[i].GetComponent<SwitchPoint>().circle1 == this.gameObject) {
				switches.Add(allSwitches[i].GetComponent<SwitchPoint>());
			}
			if(allSwitches[i].GetComponent<SwitchPoint>().circle2 == this.gameObject) {
				switches.Add(allSwitches[i].GetComponent<SwitchPoint>());
			}
		}
		// Needs at least one switch on this circle, or switches[0] throws; a switch 999 or more
		// away never replaces the first one.
		GameObject closestObject = switches[0].gameObject;
		float distanceMin = 999;
		for(int i = 0;i < switches.Count;i++) {
			if(distanceMin > Vector3.Distance(switches[i].transform.position, this.transform.position)) {
				closestObject = switches[i].gameObject;
				distanceMin = Vector3.Distance(closestObject.transform.position, this.transform.position);
			}
		}

		// The radius is the distance to the nearest switch, so switch points are taken to lie on
		// the rim.
		radius = Vector3.Distance(closestObject.transform.position, this.transform.position);
		for(int i = 0;i < switches.Count;i++) {
			SwitchPoint peer = switches[i];
			for(int j = 0;j < switches.Count;j++) {
				// After a pair is stored, both switches leave the list and the counters are reset,
				// so scanning continues over the shortened list.
				if(peer != null && peer.peerSwitchPoint != null && switches[j] != null) {
					if(peer.peerSwitchPoint.gameObject == switches[j].gameObject) {
						peers.Add(new SwitchPeers(peer, peer.peerSwitchPoint.GetComponent<SwitchPoint>(), this));
						switches.Remove(peer);
						switches.Remove(peer.peerSwitchPoint.GetComponent<SwitchPoint>());
						j = 0;
						i = 0;
					}
				}
			}
		}
	}
	
	/// <summary>
	/// Acts only for the car whose activeCircle is this one, passing the matching pair, or null, to
	/// the car's changeSelfAngle.
	/// </summary>
	public void adjustTakeCorner(CarMovement car, bool inverse, bool singleWay) {
		if(car.activeCircle == this.gameObject) {
			car.changeSelfAngle(betweenAcuteAngle(car, car.getNextSwitchPoint()), inverse, singleWay);
		}
	}

	public float getRadius() {
		return radius;
	}

	/// <summary>
	/// Returns the pair holding the car's next switch only when both switches are active and the
	/// car lies on the same side of the pair as the neighbouring circle. Example: min 30, max 120,
	/// other circle at 75: a car at 90 gets the pair, a car at 200 gets null; with the other circle
	/// at 300, the car at 200 gets it.
	/// </summary>
	public SwitchPeers betweenAcuteAngle(CarMovement car, GameObject nextSwitchPoint) {
		SwitchPeers result = null;
		if(nextSwitchPoint == null) {
			return null;
		}
		for(int i = 0;i < peers.Count;i++) {
			if(ReferenceEquals(nextSwitchPoint, peers[i].maxPeer.gameObject) || ReferenceEquals(nextSwitchPoint, peers[i].minPeer.gameObject)) {
				result = peers[i];
				i = 9999;
			}
		}

		if(result != null) {
			float betweenAngle = car.getAnglePosition();
			// Only one wrap is removed: 400 becomes 40.
			if(betweenAngle > 360) {
				betweenAngle -= 360;
			}
			Circle otherCircle = findOtherCircle(result);
			float otherCircleAngle = getAngleOfObject(otherCircle.gameObject);
			float min = result.minPeer.getAnglePosition(this);
			float max = result.maxPeer.getAnglePosition(this);
			if(result.maxPeer.isSwitchActive() && result.minPeer.isSwitchActive()) {
				if(otherCircleAngle < max && otherCircleAngle > min) {
					if(betweenAngle < max && betweenAngle > min) {
						return result;
					}
				} else {
					if(otherCircleAngle > max || otherCircleAngle < min) {
						if(betweenAngle < min || betweenAngle > max) {
							return result;
						}
					}
				}
			}

		}

		return null;
	}

	/// <summary>
	/// Turns atan2 of (this − obj) on x and z into a bearing from this centre to obj in [0, 360).
	/// Example: obj toward +x gives 180, then 450, then 450 − 720 = −270, then 90; obj toward +z
	/// gives −90, 180, then 0.
	/// </summary>
	public float getAngleOfObject(GameObject obj) {
		float angle = Mathf.Rad2Deg * Mathf.Atan2(this.transform.position.z - obj.transform.position.z, this.transform.position.x - obj.transform.position.x);

		angle += 270;
		angle -= 2*Mathf.Abs(90-Mathf.Abs(angle));

		if(angle < 0) {
			angle += 360;
		}
		return angle;
	}

	/// <summary>
	/// Bearing 0 gives the point radius along +z, 90 the point radius along +x, at the centre's y.
	/// </summary>
	public Vector3 getPositionFromAngle(float angle) {
		return new Vector3(this.transform.position.x+radius*Mathf.Sin(Mathf.Deg2Rad*angle), this.transform.position.y, this.transform.position.z+radius*Mathf.Cos(Mathf.Deg2Rad*angle));
	}

	/// <summary>
	/// True only when this is one of maxPeer's circles, the other's radius exceeds the centre
	/// distance and ours does not. Example: centres 3 apart, other radius 5, ours 2 gives true;
	/// ours 4 gives false.
	/// </summary>
	public bool isInsideCircle(SwitchPeers atAcuteAngle) {
		bool result = false;
		GameObject circle = atAcuteAngle.maxPeer.circle1;
		GameObject circle2 = atAcuteAngle.maxPeer.circle2;
		GameObject us = this.gameObject;
		float radius1 = circle.GetComponent<Circle>().getRadius();
		float radius2 = circle2.GetComponent<Circle>().getRadius();
		if(us == circle2) {
			if(radius1 > Vector2.Distance(new Vector2(circle2.transform.position.x, circle2.transform.position.z), new Vector2(circle.transform.position.x, circle.transform.position.z))) {
				result = true;
				if(radius2 > Vector2.Distance(new Vector2(circle.transform.position.x, circle.transform.position.z), new Vector2(circle2.transform.position.x, circle2.transform.position.z))) {
					result = false;
				}
			} else {
				result = false;
			}
		} else if(us == circle) {
			if(radius2 > Vector2.Distance(new Vector2(circle.transform.position.x, circle.transform.position.z), new Vector2(circle2.transform.position.x, circle2.transform.position.z))) {
				result = true;
				if(radius1 > Vector2.Distance(new Vector2(circle2.transform.position.x, circle2.transform.position.z), new Vector2(circle.transform.position.x, circle.transform.position.z))) {
					result = false;
				}
			} else {
				result = false;
			}
		} else {
			result = false;
		}

		return result;
	}

	private Circle findOtherCircle(SwitchPeers peers) {
		// If circle1 is this object, circle2 is returned as the other one.
		if(peers.maxPeer.circle1 != this.gameObject) {
			return peers.maxPeer.circle1.GetComponent<Circle>();
		}
		return peers.maxPeer.circle2.GetComponent<Circle>();
	}
}
