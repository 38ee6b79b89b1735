/*
 * Shows the rear camera feed on a preview object and turns this transform to follow the device,
 * using the gyro for tilt and the compass for heading. StartVideo builds the texture for the first
 * rear-facing camera once and plays it on every call; StopVideo stops it and hides the preview.
 */
using UnityEngine;

public class ARCamera : MonoBehaviour {

	public WebCamTexture wct;
	public GameObject cameraPreviewObj;
	private Quaternion rot;
	
	
	// Use this for initialization
	void Start () {
		Debug.Log ("<color=green>ARCamera:start</color>");
	}
	
	// Update is called once per frame
	void Update () {
		// Maps the gyro attitude into this scene's axes; the trailing (0,0,1,0) quaternion is a
		// 180° turn about z.
		Quaternion offset = Quaternion.Euler(90f, 180f, 0f) * Input.gyro.attitude * new Quaternion (0f, 0f, 1f, 0f);
		Vector3 euler = (offset).eulerAngles.SetY(Input.compass.trueHeading);
		Quaternion converted= Quaternion.Euler(euler);
		// Eases toward the target instead of snapping: at 60 fps t is about 0.05, so each frame
		// covers roughly 5% of the remaining angle.
		rot = Quaternion.Slerp(transform.localRotation, converted, Time.deltaTime * 3);
		transform.localRotation = rot;
	}
	
	void OnPreRender(){
	}
	
	public void StartVideo(){
		Input.gyro.updateInterval = 0.0f;
		Debug.Log(Input.gyro.attitude.eulerAngles.y + "  comp: " + Input.compass.trueHeading);
		
		
		if (!wct){ // (display the camera only once)
			// find a non front facing camera:
			WebCamDevice[] devices = WebCamTexture.devices;
			int i = System.Array.FindIndex (devices, d => !d.isFrontFacing);
			if(i != -1)
			{
			 	wct = new WebCamTexture(devices[i].name, Screen.width, Screen.height, 25);
				// The device reports the video rotation only once capture runs.
				wct.Play ();
 
			    Debug.Log ("Start camera capture " + wct.isPlaying + "\n" + wct.requestedHeight + "\n"+ wct.height);
				// A 90° reported rotation swaps width and height. For example, Screen.width 1080
				// and Screen.height 1920 at UI scale 0.002 give cameraHeight -3.84 and cameraWidth
				// -2.16.
				bool rotatedCameraImage = Mathf.Abs(wct.videoRotationAngle) == 90;
				float uiRootScale = UIRoot.list[0].transform.localScale.x;
				float cameraHeight = -(rotatedCameraImage ? Screen.height * uiRootScale : Screen.width * uiRootScale);
				float cameraWidth = -(rotatedCameraImage ? Screen.width * uiRootScale : Screen.height * uiRootScale);
				cameraPreviewObj.renderer.material.SetMatrix("_Rotation", Matrix4x4.TRS (Vector3.zero, Quaternion.Euler(0, 0, wct.videoRotationAngle + 90), Vector3.one));
				cameraPreviewObj.transform.localScale = new Vector3(cameraWidth, cameraHeight, 1);
				cameraPreviewObj.renderer.material.mainTexture = wct;
				Debug.Log ("WCT dimensions: " + wct.width + "x" + wct.height + "   rot: " + wct.videoRotationAngle);
			}  else {
				Debug.Log ("No backfacing camera device found");
			}
		}
		if (wct != null){
			wct.Play ();
			Debug.Log ("Camera capture: " + wct.isPlaying);
		}	
		cameraPreviewObj.SetActive(true);
	}
	
	public void StopVideo(){
		Debug.Log ("Stop Video");
		Input.gyro.updateInterval = 0.0f;
		if (wct){
			wct.Stop ();
			cameraPreviewObj.SetActive(false);
		}
	}
}
