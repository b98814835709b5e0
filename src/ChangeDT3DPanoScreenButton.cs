/// <summary>
/// Gaze button that switches the screen controller to the PanoDownTop3D screen type.
/// </summary>
public class ChangeDT3DPanoScreenButton : UIButton
{
	public override void Response()
	{
		PlayerManager.Instance.ScreenController.ChangeScreenType(ScreenController.ScreenType.PanoDownTop3D);
	}
}
