/// <summary>
/// Gaze button that switches the screen controller to the PanoNormal screen type.
/// </summary>
public class ChangeNormalPanoScreenButton : UIButton
{
	public override void Response()
	{
		PlayerManager.Instance.ScreenController.ChangeScreenType(ScreenController.ScreenType.PanoNormal);
	}
}
