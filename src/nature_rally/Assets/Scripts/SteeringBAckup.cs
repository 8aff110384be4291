/*
 * Turns mouse or touch drags on an on-screen wheel into a clamped wheel angle, and turns presses
 * on accelerator, brake and gear objects into static input values. Start projects the wheel and
 * the three pedal objects into screen space once and builds hit rectangles from them; the
 * rectangles are not rebuilt later. Each Update picks the touch path on Android and the mouse path
 * elsewhere. It runs steering first and then pedal input, which reads the wheelAngle that steering
 * just set. The static fields are shared by every instance and by any reader.
 */
using UnityEngine;

[System.Serializable]
public class SteeringBAckup : MonoBehaviour {
	/// <summary>
	/// Limit in degrees for wheelAngle in either direction, and the divisor that scales
	/// steeringInput on the mouse path.
	/// </summary>
	public float maximumAngle = 500;
	/// <summary>
	/// Width and height in pixels of the wheel's hit rectangle; Start offsets it by a fixed 120, so
	/// it is centred only when this is 240.
	/// </summary>
	public float wheelSize = 240;
	/// <summary>
	/// Degrees per second at which a released wheel turns back toward zero.
	/// </summary>
	public float wheelFreeSpeed = 200;
	public Transform accelerator;
	public Transform breaks;
	public Transform gear;
	public Texture accelPress;
	public Texture accelUp;
	public Texture breaksPress;
	public Texture breaksUp;
	public Texture gearFoward;
	public Texture gearReverse;

	/// <summary>
	/// Accumulated turn in degrees; the transform's z rotation is set to its negative.
	/// </summary>
	private float wheelAngle;
	private bool wheelBeingHeld = false;
	/// <summary>
	/// GUI-space rectangle with origin at top-left, which is why hit tests use Screen.height minus
	/// the pointer y.
	/// </summary>
	private Rect wheelPosition;
	/// <summary>
	/// Centre in screen space with origin at bottom-left, compared directly with raw pointer
	/// positions.
	/// </summary>
	private Vector2 wheelCenter;
	/// <summary>
	/// Pointer angle from screen up on the previous frame; its difference to the current angle is
	/// this frame's turn.
	/// </summary>
	private float wheelTempAngle;
	/// <summary>
	/// fingerId of the touch holding the wheel; -1 until a touch grabs it.
	/// </summary>
	private int touchId = -1;
	private bool isMobile;
	private Rect accelRect;
	private Rect breaksRect;
	private Rect gearRect;
	/// <summary>
	/// Index into the touch list, not a fingerId, of the last stationary touch on the accelerator.
	/// </summary>
	private int currentAccelTouch;
	private int currentBreakTouch;

	//  input
	[System.NonSerialized]
	public static float forwardInput = 0.0f;
	[System.NonSerialized]
	public static float reverseInput = 0.0f;
	[System.NonSerialized]
	public static float breakInput = 0.0f;
	/// <summary>
	/// +1 or -1, flipped by a press on the gear rectangle; Start sets it to 1.
	/// </summary>
	[System.NonSerialized]
	public static float gearInput = 0.0f;
	/// <summary>
	/// Written from wheelAngle at the end of each input pass; the scale differs between the mouse
	/// and touch paths.
	/// </summary>
	[System.NonSerialized]
	public static float steeringInput = 0.0f;

	public void  Start () {
		if(Application.platform == RuntimePlatform.Android) isMobile = true; else isMobile = false;
		//----------- Steering -----------
		wheelBeingHeld = false;
		// The corner goes 120 pixels left of and above the projected centre, with y flipped into
		// GUI space. Example: a centre at (300, 200) on a 600-high screen gives a rect starting at
		// (180, 280).
		wheelPosition = new Rect(Camera.main.WorldToScreenPoint(transform.position).x-120, Screen.height-(Camera.main.WorldToScreenPoint(transform.position).y+120), wheelSize, wheelSize);
		wheelCenter = new Vector2(Camera.main.WorldToScreenPoint(transform.position).x, Camera.main.WorldToScreenPoint(transform.position).y);

		// Each pedal rect is centred on its object's projected position with fixed pixel sizes;
		// the accelerator spans 120 by 230.
		accelRect = new Rect(Camera.main.WorldToScreenPoint(accelerator.transform.position).x-60, Screen.height-(Camera.main.WorldToScreenPoint(accelerator.transform.position).y+115), 120, 230);
		breaksRect = new Rect(Camera.main.WorldToScreenPoint(breaks.transform.position).x-40, Screen.height-(Camera.main.WorldToScreenPoint(breaks.transform.position).y+80), 80, 160);
		gearRect = new Rect(Camera.main.WorldToScreenPoint(gear.transform.position).x-60, Screen.height-(Camera.main.WorldToScreenPoint(gear.transform.position).y+70), 120, 140);

		gearInput = 1;
		wheelAngle = 0;
	}
	
	public float GetAngle () {
		return wheelAngle;
	}

	/// <summary>
	/// Steering runs before input, so the input methods turn this frame's wheelAngle into
	/// steeringInput.
	/// </summary>
	public void  Update () {
		if(isMobile){
			ForMobileSteering();
			ForMobileInput();
		}else{
			ForComputerSteering();
			ForComputerInput();
		}
	}
	
	public void  ForMobileSteering (){
		print(wheelAngle);
		if (wheelBeingHeld){
			// Stays at (0,0) if no listed touch has the tracked fingerId.
			Vector2 currentTouch = new Vector2();
			for (int i = 0; i < Input.touchCount; ++i) {
				if (Input.GetTouch(i).fingerId == touchId) {
					currentTouch = Input.GetTouch(i).position;
					if (Input.GetTouch(i).phase == TouchPhase.Ended || Input.GetTouch(i).phase == TouchPhase.Canceled) wheelBeingHeld = false;
				}
			}
			
			// Vector2.Angle is unsigned (0 to 180), so the pointer's side of the centre sets the
			// sign. Example: moving from 30 to 50 degrees on the right subtracts 20.
			float angle = Vector2.Angle(Vector2.up, currentTouch-wheelCenter);
			
			// Within 20 pixels of the centre no turn is applied, though wheelTempAngle is still
			// updated.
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
						// Seeding the previous angle at grab time means the first held frame adds
						// only the movement since the touch began.
						wheelTempAngle = Vector2.Angle(Vector2.up, Input.GetTouch(i).position-wheelCenter);
						touchId = Input.GetTouch(i).fingerId;
					}
				}
			}
			
			if (!Mathf.Approximately(0, wheelAngle)){
				// Example: at 60 fps and 200 degrees per second, each frame moves about 3.33
				// degrees toward zero.
				float deltaAngle = wheelFreeSpeed*Time.deltaTime;
				
				// When one step would pass zero, the angle snaps to zero and the method returns,
				// skipping the rotation below for that frame.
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
	}
	
	/// <summary>
	/// Same as the touch path, but the left mouse button decides holding: a press inside the wheel
	/// rect grabs it and a release lets it spring back.
	/// </summary>
	public void  ForComputerSteering (){
		print(wheelAngle);
		if (wheelBeingHeld){
			Vector2 mousePosition = Input.mousePosition;
			
			float angle = Vector2.Angle(Vector2.up, mousePosition-wheelCenter);
			
			if (Vector2.Distance(mousePosition, wheelCenter) > 20){
				if (mousePosition.x > wheelCenter.x) wheelAngle -= (angle - wheelTempAngle);
				else wheelAngle += (angle - wheelTempAngle);
			}

			if (wheelAngle > maximumAngle) wheelAngle = maximumAngle;
			else if (wheelAngle < -maximumAngle) wheelAngle = -maximumAngle;
			
			wheelTempAngle = angle;
			// Release is checked after this frame's turn is applied, so the last drag still
			// counts.
			if (Input.GetMouseButtonUp(0)) wheelBeingHeld = false; 
		}else{
			if (Input.GetMouseButtonDown(0)) {
				if (wheelPosition.Contains(new Vector2(Input.mousePosition.x, Screen.height-Input.mousePosition.y))) {
					wheelBeingHeld = true;
					// Input.mousePosition is a Vector3, so wheelCenter is widened for the
					// subtraction and the result is narrowed back for Vector2.Angle.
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
	}
	
	/// <summary>
	/// Hovering, not clicking, drives the pedals. forwardInput rises 0.01 per frame over the
	/// accelerator and falls 0.1 otherwise, clamped to 0..1; from 0 it takes 100 frames to reach 1
	/// and 10 to drop back.
	/// </summary>
	public void  ForComputerInput () {
		if(accelRect.Contains(new Vector2(Input.mousePosition.x, Screen.height-Input.mousePosition.y))) {
			forwardInput += 0.01f;
			forwardInput = Mathf.Clamp(forwardInput, 0.0f, 1.0f);
		}else{
			forwardInput -= 0.1f;
			forwardInput = Mathf.Clamp(forwardInput, 0.0f, 1.0f);
		}
		
		if(breaksRect.Contains(new Vector2(Input.mousePosition.x, Screen.height-Input.mousePosition.y))) breakInput = 1; else breakInput = 0;
		
		// The gear flips only on the frame the button goes down inside its rect, so holding it
		// does not toggle again.
		if(gearRect.Contains(new Vector2(Input.mousePosition.x, Screen.height-Input.mousePosition.y)) && Input.GetMouseButtonDown(0)) if(gearInput > 0) gearInput = -1; else gearInput = 1;
		
		// Example: with maximumAngle 500, a wheelAngle of 250 gives -0.5.
		steeringInput = -wheelAngle/maximumAngle;
	}
	
	/// <summary>
	/// Only touches in the Stationary phase press a pedal, so a finger moving inside the rect does
	/// not count that frame.
	/// </summary>
	public void  ForMobileInput (){
		for (int i = 0; i < Input.touchCount; ++i) {
			if(accelRect.Contains(new Vector2(Input.GetTouch(i).position.x, Screen.height-Input.GetTouch(i).position.y))) {
				if(Input.GetTouch(i).phase == TouchPhase.Stationary){
					forwardInput += 0.01f;
					forwardInput = Mathf.Clamp(forwardInput, 0.0f, 1.0f);
					// Keeps the matching index so the release check below can look at that touch
					// again.
					currentAccelTouch = i;
					accelerator.renderer.material.mainTexture = accelPress;
				}
			}
		}
		
		for (int i = 0; i < Input.touchCount; ++i) {
			if(breaksRect.Contains(new Vector2(Input.GetTouch(i).position.x, Screen.height-Input.GetTouch(i).position.y))) {
				if(Input.GetTouch(i).phase == TouchPhase.Stationary){
					breakInput = 1;
					currentBreakTouch = i;
					breaks.renderer.material.mainTexture = breaksPress;
				}
			}
		}
		
		for (int i = 0; i < Input.touchCount; ++i) {
			if(gearRect.Contains(new Vector2(Input.GetTouch(i).position.x, Screen.height-Input.GetTouch(i).position.y))) {
				// The gear toggles only in the Began phase, once per new touch, and swaps the gear
				// texture.
				if(Input.GetTouch(i).phase == TouchPhase.Began) if(gearInput > 0) {
					gearInput = -1;
					gear.renderer.material.mainTexture = gearReverse;
				}else{
					gearInput = 1;
					gear.renderer.material.mainTexture = gearFoward;
				}
			}
		}
		
		// Releases the accelerator when the kept index is out of range, that touch ended, or it
		// left the rect. The range test comes first, so GetTouch is only called with a valid
		// index.
		if(currentAccelTouch >= Input.touchCount || Input.GetTouch(currentAccelTouch).phase == TouchPhase.Ended || !accelRect.Contains(new Vector2(Input.GetTouch(currentAccelTouch).position.x, Screen.height-Input.GetTouch(currentAccelTouch).position.y))){
			forwardInput -= 0.1f;
			forwardInput = Mathf.Clamp(forwardInput, 0.0f, 1.0f);
			accelerator.renderer.material.mainTexture = accelUp;
		}
		
		// Checked only while the brake is on, with the same release tests as the accelerator.
		if(breakInput == 1) if(currentBreakTouch >= Input.touchCount || Input.GetTouch(currentBreakTouch).phase == TouchPhase.Ended || !breaksRect.Contains(new Vector2(Input.GetTouch(currentBreakTouch).position.x, Screen.height-Input.GetTouch(currentBreakTouch).position.y))){
			breakInput = 0;
			breaks.renderer.material.mainTexture = breaksUp;
		}
		
		// Dividing by maximumAngle+100 keeps touch output short of 1: at full lock of 500 it is
		// -500/600, about -0.83.
		steeringInput = -wheelAngle/(maximumAngle+100);
	}
	
	public void  OnGUI (){
	}
}
