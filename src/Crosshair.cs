/*
 * Each frame, places a crosshair a fixed distance along the camera rig's center-eye forward ray
 * and raycasts along that ray to drive gaze input on UIButton components. It tracks the one button
 * under the gaze, calling CrossHairExit on the old button before CrossHairEnter on the new one, so
 * only the button being looked at runs its dwell timer. A shoulder button cycles a mode that tints
 * the material. With no display present, the crosshair is hidden and no raycast is made.
 */
using UnityEngine;

public class Crosshair : MonoBehaviour
{
	public enum CrosshairMode
	{
		Dynamic,
		DynamicObjects,
		FixedDepth
	}

	public CrosshairMode mode = CrosshairMode.FixedDepth;
	public int objectLayer = 8;
	public float offsetFromObjects = 0.1f;
	public float fixedDepth = 3f;
	public MITEMEXCameraRig cameraController;

	private Transform thisTransform;
	private Material crosshairMaterial;
	/// <summary>
	/// Button currently under the crosshair; null when the ray misses layer 5 or hits a layer-5
	/// object without a UIButton.
	/// </summary>
	private UIButton uibuttonIn;

	private void Awake()
	{
		thisTransform = transform;

		// Without the rig nothing can be placed, so the component disables itself rather than
		// failing every frame.
		if (cameraController == null)
		{
			Debuger.LogError("ERROR: missing camera controller object on " + name);
			enabled = false;
			return;
		}

		// Renderer.material returns a per-renderer copy, which is why OnDestroy destroys it.
		crosshairMaterial = GetComponent<Renderer>().material;
	}

	private void OnDestroy()
	{
		if (crosshairMaterial != null)
			Object.Destroy(crosshairMaterial);
	}

	private void LateUpdate()
	{
		if (Input.GetButtonDown("Right Shoulder"))
		{
			// Cycles Dynamic, DynamicObjects, FixedDepth and back; placement below ignores the
			// mode and always uses fixedDepth.
			switch (mode)
			{
			case CrosshairMode.Dynamic:
				mode = CrosshairMode.DynamicObjects;
				crosshairMaterial.color = Color.red;
				break;
			case CrosshairMode.DynamicObjects:
				mode = CrosshairMode.FixedDepth;
				crosshairMaterial.color = Color.blue;
				break;
			case CrosshairMode.FixedDepth:
				mode = CrosshairMode.Dynamic;
				crosshairMaterial.color = Color.white;
				break;
			}
			Debuger.Log("Mode: " + mode);
		}

		if (MITEMEXManager.display.isPresent)
		{
			Vector3 camPos = cameraController.centerEyeAnchor.position;
			Vector3 camDir = cameraController.centerEyeAnchor.forward;

			// With fixedDepth 3 the crosshair sits 3 units ahead of the eye; facing -camDir turns
			// it toward the viewer.
			thisTransform.position = camPos + camDir * fixedDepth;
			thisTransform.forward = -camDir;


			
			Ray ray = new Ray(camPos, camDir);
			RaycastHit hit;
			// No distance or layer mask is passed, so the nearest hit collider decides, even one
			// in front of a button.
			if (Physics.Raycast(ray, out hit))
			{
				Transform hitTransform = hit.transform;
				if (hitTransform.gameObject.layer == 5) //UIButton
				{
					UIButton uibutton = hitTransform.GetComponent<UIButton>();
					// Same button as last frame: returning without calling CrossHairEnter keeps
					// its dwell timer running; the renderer is enabled here because the return
					// skips the line at the end.
					if (uibuttonIn == uibutton)
					{
						GetComponent<Renderer>().enabled = true;
						return;
					}
					if (uibuttonIn != null)
					{
						uibuttonIn.CrossHairExit();
					}
					uibuttonIn = uibutton;
					if (uibuttonIn == null)
					{
                        // The previous button has already exited, and uibuttonIn stays null until
                        // a real button is hit.
                        GameObject.Find("debug_text").GetComponent<TextMesh>().text = "未找到UIButton脚本";
					}
					else
					{
						uibuttonIn.CrossHairEnter(hit);
					}
				}
				else
				{
					// Looking off buttons resets the previous button's timer and pressed state.
					if (uibuttonIn != null)
					{
						uibuttonIn.CrossHairExit();
						uibuttonIn = null;
					}
				}
			}
			else
			{
				if (uibuttonIn != null)
				{
					uibuttonIn.CrossHairExit();
					uibuttonIn = null;
				}
			}
			GetComponent<Renderer>().enabled = true;
		}
		else
		{
			GetComponent<Renderer>().enabled = false;
		}
	}
}
