/*
 * Turns drags on an on-screen wheel into a wheel angle in degrees, rotates this object to match,
 * and publishes a steering value in the static steeringInput. Start projects the object's position
 * into screen space once to build the grab rectangle and centre. Update picks the touch path on
 * Android and the mouse path elsewhere. The touch path derives steeringInput from wheelAngle. The
 * mouse path still turns the wheel with the mouse but publishes the Horizontal input axis instead.
 */
using UnityEngine;

[System.Serializable]
public class steering : MonoBehaviour {
	
	public float maximumAngle = 500;
	/// <summary>
	/// Size in pixels of the grab rectangle; Start offsets it by a fixed 180, so it is centred only
	/// when this is 360.
	/// </summary>
	public float wheelSize = 360;
	public float wheelFreeSpeed = 200;
	
	private float wheelAngle;
	private bool wheelBeingHeld = false;
	private Rect wheelPosition;
	private Vector2 wheelCenter;
	/// <summary>
	/// Pointer angle on the previous frame; the difference to the current angle is this frame's
	/// turn.
	/// </summary>
	private float wheelTempAngle;
	private int touchId = -1;
	private bool isMobile;
	
	//  input
	[System.NonSerialized]
	public static float steeringInput = 0.0f;
	
	public void  Start () {
		if(Application.platform == RuntimePlatform.Android) isMobile = true; else isMobile = false;
		//----------- Steering -----------
		wheelBeingHeld = false;
		// Example: a projected centre at (400, 250) on a 720-high screen gives a 360-square rect
		// starting at (220, 290) in GUI space.
		wheelPosition = new Rect(Camera.main.WorldToScreenPoint(transform.position).x-180, Screen.height-(Camera.main.WorldToScreenPoint(transform.position).y+180), wheelSize, wheelSize);
		wheelCenter = new Vector2(Camera.main.WorldToScreenPoint(transform.position).x, Camera.main.WorldToScreenPoint(transform.position).y);
		wheelAngle = 0;
	}
	
	public float GetAngle () {
		return wheelAngle;
	}

	public void  Update () {
		if(isMobile) ForMobileSteering();
		else ForComputerSteering(); 
	}
	
	public void  ForMobileSteering (){
		if (wheelBeingHeld){
			Vector2 currentTouch = new Vector2();
			for (int i = 0; i < Input.touchCount; ++i) {
				if (Input.GetTouch(i).fingerId == touchId) {
					currentTouch = Input.GetTouch(i).position;
					if (Input.GetTouch(i).phase == TouchPhase.Ended || Input.GetTouch(i).phase == TouchPhase.Canceled) wheelBeingHeld = false;
				}
			}
			
			// The angle is unsigned, so the pointer's side of the centre decides whether the
			// change adds or subtracts.
			float angle = Vector2.Angle(Vector2.up, currentTouch-wheelCenter);
			
			// Inside 20 pixels of the centre no turn is applied, but wheelTempAngle still updates.
			if (Vector2.Distance(currentTouch, wheelCenter) > 20){
				if (currentTouch.x > wheelCenter.x) wheelAngle -= (angle - wheelTempAngle);
				else wheelAngle += (angle - wheelTempAngle);
			}
			
			if (wheelAngle > maximumAngle) wheelAngle = maximumAngle;
			else if (wheelAngle < -maximumAngle) wheelAngle = -maximumAngle;
			
			wheelTempAngle = angle;
		}else{
			for (int i = 0; i < Input.touchCount; ++i) {
				if (Input.GetTouch(i).phase == TouchPhase.Began) {
					if (wheelPosition.Contains(new Vector2(Input.GetTouch(i).position.x, Screen.height-Input.GetTouch(i).position.y))) {
						wheelBeingHeld = true;
						wheelTempAngle = Vector2.Angle(Vector2.up, Input.GetTouch(i).position-wheelCenter);
						touchId = Input.GetTouch(i).fingerId;
					}
				}
			}
			
			if (!Mathf.Approximately(0, wheelAngle)){
				float deltaAngle = wheelFreeSpeed*Time.deltaTime;
				
				// The early return skips the rotation and the steeringInput update for that frame,
				// so steeringInput keeps its previous small value.
				if (Mathf.Abs(deltaAngle) > Mathf.Abs(wheelAngle)) {
					wheelAngle = 0;
					return;
				}
				
				// Return the wheel to the default direction.
				if (wheelAngle > 0) wheelAngle -= deltaAngle;
				else wheelAngle += deltaAngle;
			}
		}
		// Rotate the wheel.
		gameObject.transform.localEulerAngles = new Vector3(gameObject.transform.localEulerAngles.x, gameObject.transform.localEulerAngles.y, -wheelAngle);
		
		// Example: a wheelAngle of -100 with maximumAngle 500 gives 0.2.
		steeringInput = -wheelAngle/maximumAngle; 
	}
	
	public void  ForComputerSteering (){
		if (wheelBeingHeld){
			Vector2 mousePosition = Input.mousePosition;
			
			float angle = Vector2.Angle(Vector2.up, mousePosition-wheelCenter);
			
			// Same 20-pixel dead zone as the touch path.
			if (Vector2.Distance(mousePosition, wheelCenter) > 20){
				if (mousePosition.x > wheelCenter.x) wheelAngle -= (angle - wheelTempAngle);
				else wheelAngle += (angle - wheelTempAngle);
			}

			if (wheelAngle > maximumAngle) wheelAngle = maximumAngle;
			else if (wheelAngle < -maximumAngle) wheelAngle = -maximumAngle;
			
			wheelTempAngle = angle;
			if (Input.GetMouseButtonUp(0)) wheelBeingHeld = false; 
		}else{
			if (Input.GetMouseButtonDown(0)) {
				if (wheelPosition.Contains(new Vector2(Input.mousePosition.x, Screen.height-Input.mousePosition.y))) {
					wheelBeingHeld = true;
					wheelTempAngle = Vector2.Angle(Vector2.up, Input.mousePosition-(Vector3)wheelCenter);
				}
			}
			
			if (!Mathf.Approximately(0, wheelAngle)){
				float deltaAngle = wheelFreeSpeed*Time.deltaTime;
				
				if (Mathf.Abs(deltaAngle) > Mathf.Abs(wheelAngle)) {
					wheelAngle = 0;
					return;
				}
				
				// Return the wheel to the default direction.
				if (wheelAngle > 0) wheelAngle -= deltaAngle;
				else wheelAngle += deltaAngle;
			}
		}
		// Rotate the wheel.
		
		gameObject.transform.localEulerAngles = new Vector3(gameObject.transform.localEulerAngles.x, gameObject.transform.localEulerAngles.y, -wheelAngle);
	
		// On this path the mouse-driven wheel only sets the visual rotation. steeringInput comes
		// from the Horizontal axis, clamped to -1..1, and is set only on frames without the early
		// return above.
		steeringInput = Mathf.Clamp( Input.GetAxis("Horizontal"), -1.0f, 1.0f);
	}
}
