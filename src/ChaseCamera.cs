/*
 * Each frame, eases the camera toward viewTarget plus positionAdjust with a fixed rotation and
 * widens the field of view with vertical input. Once deathCam is set, it instead tracks the
 * target's full position and narrows toward fovMin.
 */
using UnityEngine;

public class ChaseCamera : MonoBehaviour {

    public Transform viewTarget;
    public Vector3 positionAdjust = Vector3.zero;
    public Vector3 angleAdjust = Vector3.zero;
    public float fovMin = 60.0f;
    public float fovMax = 90.0f;

    public bool deathCam;

    private float fovDamp;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {

        //Just stick to the GameObject.. we'll call it a chase camera!
        if (viewTarget != null)
        {

            //back line
            Debug.DrawLine(this.gameObject.transform.position, viewTarget.transform.position, Color.yellow);
            
            if (deathCam == false)
            {
                Chase();
                FOV();
            }

            else
            {
                // Death mode follows all three axes of the target, so the camera keeps up with the
                // ship as it spins off sideways.
                Death();
            }
        }
	}

    void Death()
    {
        Camera.main.fieldOfView = Mathf.Lerp(Camera.main.fieldOfView, fovMin, Time.deltaTime * 5.0f);
        this.gameObject.transform.eulerAngles = angleAdjust;
        this.gameObject.transform.localPosition = Vector3.Lerp (this.gameObject.transform.localPosition,positionAdjust + viewTarget.transform.position, Time.deltaTime * 5.0f);
    }

    void Chase()
    {
        this.gameObject.transform.eulerAngles = angleAdjust;
        // In chase mode x comes only from positionAdjust, so strafing the target left or right
        // does not move the camera.
        this.gameObject.transform.localPosition = Vector3.Lerp (this.gameObject.transform.localPosition,positionAdjust + new Vector3(0,viewTarget.transform.position.y,viewTarget.transform.position.z), Time.deltaTime * 5.0f);
    }

    void FOV()
    {
        // Input is scaled by 100 and clamped. For example, 0.8 gives 80, full forward gives 100
        // and clamps to 90, and zero or reverse gives fovMin 60.
        float fov = Mathf.Clamp(Input.GetAxis("Vertical") * 100.0f, fovMin, fovMax);
        // fovDamp is a slow first smoothing stage before the faster camera lerp. It starts at 0,
        // so in early frames it pulls the view below fovMin.
        fovDamp = Mathf.Lerp(fovDamp, fov, Time.deltaTime);
        Camera.main.fieldOfView = Mathf.Lerp(Camera.main.fieldOfView, fovDamp, Time.deltaTime * 5.0f);
    }
}
