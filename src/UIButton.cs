/*
 * Base for gaze-activated buttons: the Crosshair reports enter and exit, Update adds up how long
 * the crosshair stays, and after more than 0.5 seconds the button marks itself pressed and calls
 * the virtual Response once. It stays pressed and fires no more until CrossHairExit clears the
 * state.
 */
using UnityEngine;

public class UIButton : MonoBehaviour
{
    protected bool anim = true;
	private float crosshairStayTime = 0;

	private bool isCrosshairIn = false;

	private bool isPressed = false;

	public bool IsPressed
	{
		get { return isPressed; }
		set
		{
			isPressed = value;

			if(!anim)
				return;
			if ( isPressed )
			{
			  // X and z grow by 1.2 from the size captured in Start; y is set to 1, not restored
			  // from originSize.
			  thisTransform.localScale = new Vector3( originSize.x*1.2f, 1f, originSize.z*1.2f); 
            }
			else
			{
			  thisTransform.localScale = new Vector3( originSize.x, 1f, originSize.z);
            }
		
		}
	}

	private Transform thisTransform;
	/// <summary>
	/// Set only in CrossHairEnter, so it holds the entry point, not where the crosshair later
	/// rests.
	/// </summary>
	protected RaycastHit hit;
    private Vector3 originSize;

    // Use this for initialization
    protected void Start()
	{
		crosshairStayTime = 0;
		thisTransform = transform;
	    originSize = transform.localScale;
	}

	// Update is called once per frame
	protected void Update()
	{
		if (!IsPressed)
		{
			if (isCrosshairIn)
			{
				crosshairStayTime += Time.deltaTime;
				if (crosshairStayTime > 0.5)
				{
					// Setting IsPressed first stops further Response calls until the crosshair
					// exits.
					IsPressed = true;
					Response();
				}
			}
		}
	}

	public void CrossHairEnter(RaycastHit hitInfo)
	{
		isCrosshairIn = true;
		// Each entry starts its dwell from zero.
		crosshairStayTime = 0;
		hit = hitInfo;
	}

	public void CrossHairExit()
	{
		isCrosshairIn = false;
		IsPressed = false;
		crosshairStayTime = 0;
    }

	public virtual void Response()
	{

	}
}
