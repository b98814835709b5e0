/// <summary>
/// Gaze button that switches the screen controller to the PanoTopDown3D screen type.
/// </summary>
public class ChangeTD3DPanoScreenButton : UIButton
{
	public override void Response()
	{
		PlayerManager.Instance.ScreenController.ChangeScreenType(ScreenController.ScreenType.PanoTopDown3D);
	}
}
